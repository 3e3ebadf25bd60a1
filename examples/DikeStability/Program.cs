/*
 * Checks two command-line names, a calculation method and a search algorithm, and builds a fixed
 * sample dike model. It sets both names on the model and runs the stability calculation. It then
 * prints the result, the minimum safety curve if there is one, and the calculation's log messages.
 * The exit code is 1 for bad arguments, 0 when the calculation succeeds and 2 otherwise.
 */
using System;
using Quarovan.WTIStability.Calculation;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;

namespace DikeStability
{
    /// <summary>
    /// Calculates the safety factor against inward sliding of a sample dike with a chosen method and search algorithm.
    /// </summary>
    public static class Program
    {
        private static readonly string[] methods = { "Bishop", "UpliftVan", "Spencer" };
        private static readonly string[] algorithms = { "Grid", "GeneticAlgorithm", "LevenbergMarquardt", "LmAfterGa" };

        /// <summary>
        /// Runs the calculation: arguments are the method and the search algorithm.
        /// </summary>
        public static int Main(string[] args)
        {
            // Array.IndexOf uses an exact, case-sensitive match, so "bishop" fails here and prints
            // the usage line instead of reaching Enum.Parse.
            if (args.Length != 2 || Array.IndexOf(methods, args[0]) < 0 || Array.IndexOf(algorithms, args[1]) < 0)
            {
                Console.WriteLine("usage: DikeStability <{0}> <{1}>", string.Join("|", methods), string.Join("|", algorithms));
                return 1;
            }

            StabilityModel model = CreateSampleDike();
            // Each string in the two arrays must be the name of a ModelOptions or SearchAlgorithm
            // member, because Enum.Parse throws on any other name.
            model.ModelOption = (ModelOptions) Enum.Parse(typeof(ModelOptions), args[0]);
            model.SearchAlgorithm = (SearchAlgorithm) Enum.Parse(typeof(SearchAlgorithm), args[1]);

            var calculation = new StabilityCalculation();
            CalculationResult result = calculation.RunCalculation(model);

            Console.WriteLine("Result: {0}", result);
            SlidingCurve curve = model.MinimumSafetyCurve;
            // MinimumSafetyCurve can be null when no curve is found; then only the result and the
            // log are printed.
            if (curve != null)
            {
                Console.WriteLine("Safety factor: {0:F3}", curve.SafetyFactor);
                Console.WriteLine("Critical curve: {0}", Describe(curve));
            }
            foreach (LogMessage message in calculation.LogMessages)
            {
                Console.WriteLine("{0}: {1}", message.MessageType, message.Message);
            }
            return result == CalculationResult.Succeeded ? 0 : 2;
        }

        /// <summary>
        /// Tests the curve as a circle, then as two circles, then as a plane; any other curve type
        /// is described by its end points and slice count only.
        /// </summary>
        private static string Describe(SlidingCurve curve)
        {
            string ends = string.Format("from ({0:F2}, {1:F2}) to ({2:F2}, {3:F2}), {4} slices",
                                        curve.LeftPoint.X, curve.LeftPoint.Z, curve.RightPoint.X, curve.RightPoint.Z, curve.Slices.Count);
            var circle = curve as SlidingCircle;
            if (circle != null)
            {
                return string.Format("circle, centre ({0:F2}, {1:F2}), radius {2:F2}, {3}", circle.Center.X, circle.Center.Z, circle.Radius, ends);
            }
            var dualCircle = curve as SlidingDualCircle;
            if (dualCircle != null)
            {
                return string.Format("two circles, active centre ({0:F2}, {1:F2}), passive centre ({2:F2}, {3:F2}), tangent line {4:F2}, {5}",
                                     dualCircle.ActiveCircle.X, dualCircle.ActiveCircle.Z, dualCircle.PassiveCircle.X,
                                     dualCircle.PassiveCircle.Z, dualCircle.TangentLine, ends);
            }
            var plane = curve as SlidingPlane;
            if (plane != null)
            {
                return "plane through " + string.Join(" ", plane.SpencerSlipPlane.ConvertAll(p => string.Format("({0:F2}, {1:F2})", p.X, p.Z))) + ", " + ends;
            }
            return ends;
        }

        /// <summary>
        /// A clay dike on a clay blanket over a sand aquifer, with a high river level.
        /// </summary>
        private static StabilityModel CreateSampleDike()
        {
            // All coordinates are (x, z) pairs in metres. The dike crest runs from x 24 to 28 at z
            // 6, with its toes at x 12 and 43 on a ground level of 0.
            var model = new StabilityModel();
            var clay = new Soil { Name = "Dike clay", AbovePhreaticLevel = 17, BelowPhreaticLevel = 18, Cohesion = 7, FrictionAngle = 28 };
            var blanket = new Soil { Name = "Blanket clay", AbovePhreaticLevel = 15, BelowPhreaticLevel = 15.5, Cohesion = 5, FrictionAngle = 22 };
            var sand = new Soil { Name = "Sand", AbovePhreaticLevel = 18, BelowPhreaticLevel = 20, FrictionAngle = 32 };
            model.SoilProfile.Surfaces.Add(Layer(clay, false, 12, 0, 24, 6, 28, 6, 43, 0));
            // The blanket lies from z 0 to -4 over the full width 0–80, under the dike polygon,
            // and the sand aquifer lies below it down to -25.
            model.SoilProfile.Surfaces.Add(Layer(blanket, false, 0, 0, 12, 0, 43, 0, 80, 0, 80, -4, 0, -4));
            model.SoilProfile.Surfaces.Add(Layer(sand, true, 0, -4, 80, -4, 80, -25, 0, -25));
            // The surface line follows the tops of the layer polygons, so the geometry and the
            // surface agree.
            model.SurfaceLine2.Geometry = Line<GeometryPointString>(0, 0, 12, 0, 24, 6, 28, 6, 43, 0, 80, 0);
            model.SurfaceLine2.CharacteristicPoints.Add(CharacteristicPointType.EntryPointL, new GeometryPoint(24, 6));
            model.SurfaceLine2.CharacteristicPoints.Add(CharacteristicPointType.TrafficLoadOutside, new GeometryPoint(24.5, 6));
            model.SurfaceLine2.CharacteristicPoints.Add(CharacteristicPointType.TrafficLoadInside, new GeometryPoint(27.5, 6));

            Waternet waternet = model.GeotechnicsData.CurrentWaternet;
            // The phreatic line falls from 5 on the river side to -0.3 inland of the toe.
            waternet.PhreaticLine = Line<PhreaticLine>(0, 5, 20, 5, 28, 3.5, 43, -0.3, 80, -0.3);
            var aquiferLine = Line<WaternetLine>(0, -4, 80, -4);
            // The head in the aquifer drops linearly from 3 at x 0 to 0 at x 80; for example, at x
            // 40 it is 1.5. The same HeadLine object is referenced by the waternet line and by the
            // head-line list.
            aquiferLine.HeadLine = Line<HeadLine>(0, 3, 80, 0);
            waternet.HeadLineList.Add(aquiferLine.HeadLine);
            waternet.WaternetLineList.Add(aquiferLine);

            // The circle centre grid spans x 32–42 and z 6–14 with 10 and 8 intervals, giving 1 m
            // cells.
            model.SlipCircle.SlipCircleGrid = Grid(32, 42, 6, 14, 10, 8);
            model.SlipCircle.SlipCircleTangentLine = new SlipCircleTangentLine { TangentLineZTop = 0, TangentLineZBottom = -4, TangentLineNumber = 5 };
            // The left grid has 1 m cells, while the right grid, with 8 m and 4 m split into 4
            // intervals each, has 2 m by 1 m cells.
            model.SlipPlaneUpliftVan.SlipPlaneLeftGrid = Grid(30, 36, 4, 10, 6, 6);
            model.SlipPlaneUpliftVan.SlipPlaneRightGrid = Grid(44, 52, 1, 5, 4, 4);
            model.SlipPlaneUpliftVan.SlipPlaneTangentLine = new SlipCircleTangentLine { TangentLineZTop = -2, TangentLineZBottom = -4, TangentLineNumber = 5 };
            // Both Spencer planes run from the crest at (26, 6) to the inland surface at (54, 0);
            // the second dips nearly to the sand top at -4.
            model.SlipPlanes.Add(Line<SlipPlane>(26, 6, 30, 4.5, 34, 3, 38, 1.5, 42, 0, 46, -0.5, 50, -0.5, 54, 0));
            model.SlipPlanes.Add(Line<SlipPlane>(26, 6, 30, 1, 34, -2, 38, -3.8, 42, -3.9, 46, -3.9, 50, -2, 54, 0));
            return model;
        }

        private static SlipCircleGrid Grid(double xLeft, double xRight, double zBottom, double zTop, int xIntervals, int zIntervals)
        {
            return new SlipCircleGrid { GridXLeft = xLeft, GridXRight = xRight, GridZBottom = zBottom, GridZTop = zTop, XIntervalNumber = xIntervals, ZIntervalNumber = zIntervals };
        }

        private static SoilLayer2D Layer(Soil soil, bool isAquifer, params double[] xz)
        {
            var layer = new SoilLayer2D { Soil = soil, IsAquifer = isAquifer };
            // The pairs form a GeometryLoop, which joins the last point to the first, so the first
            // point is not repeated.
            layer.GeometrySurface.OuterLoop = Line<GeometryLoop>(xz);
            return layer;
        }

        private static T Line<T>(params double[] xz) where T : GeometryPointString, new()
        {
            var line = new T();
            // The array must hold an even number of values; an odd count makes xz[i + 1] throw
            // IndexOutOfRangeException.
            for (int i = 0; i < xz.Length; i += 2)
            {
                line.CalcPoints.Add(new Point2D(xz[i], xz[i + 1]));
            }
            return line;
        }
    }
}
