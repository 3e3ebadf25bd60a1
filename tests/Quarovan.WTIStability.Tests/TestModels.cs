/*
 * Builds the soils, profiles and stability models that the tests share, each from flat lists of
 * coordinates so the shapes can be read straight from the numbers. Line turns pairs into points,
 * Layer wraps such a loop as a soil layer, and the builders combine layers with a surface line,
 * characteristic points, a waternet and search grids. Each call returns new objects, so a test can
 * change its model freely, but the expected values in the tests depend on the exact numbers here.
 */
using Quarovan.WTIStability.Calculation;
using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability.Tests
{
    /// <summary>
    /// Geometry and models made in code for the tests.
    /// </summary>
    public static class TestModels
    {
        /// <summary>
        /// Reads the values as x, z pairs in order, so Line&lt;T&gt;(0, 0, 10, 5) gives (0,0) then
        /// (10,5); an odd count runs past the end.
        /// </summary>
        public static T Line<T>(params double[] xz) where T : GeometryPointString, new()
        {
            var line = new T();
            for (int i = 0; i < xz.Length; i += 2)
            {
                line.CalcPoints.Add(new Point2D(xz[i], xz[i + 1]));
            }
            return line;
        }

        public static SoilLayer2D Layer(Soil soil, bool isAquifer, params double[] xz)
        {
            var layer = new SoilLayer2D { Soil = soil, IsAquifer = isAquifer };
            // The pairs become the layer's outer loop, listed around its outline.
            layer.GeometrySurface.OuterLoop = Line<GeometryLoop>(xz);
            return layer;
        }

        /// <summary>
        /// A clay blanket from 0 to -3 over a sand aquifer down to -20, from x = 0 to 10.
        /// </summary>
        public static SoilProfile2D BlanketProfile(Soil clay, Soil sand)
        {
            var profile = new SoilProfile2D();
            profile.Surfaces.Add(Layer(clay, false, 0, 0, 10, 0, 10, -3, 0, -3));
            profile.Surfaces.Add(Layer(sand, true, 0, -3, 10, -3, 10, -20, 0, -20));
            return profile;
        }

        /// <summary>
        /// A clay dike on a clay blanket over a sand aquifer, with a phreatic line, a waternet line at the top of the
        /// aquifer with its head line, EntryPointL and the traffic load points, grids for Bishop and Uplift-Van and
        /// the upper and lower boundary planes for Spencer.
        /// </summary>
        public static StabilityModel Dike()
        {
            var model = new StabilityModel();
            // Dike and clay have cohesion; the sand has friction only.
            var dike = new Soil { Name = "Dike", AbovePhreaticLevel = 17, BelowPhreaticLevel = 18, Cohesion = 5, FrictionAngle = 25 };
            var clay = new Soil { Name = "Clay", AbovePhreaticLevel = 15, BelowPhreaticLevel = 15, Cohesion = 3, FrictionAngle = 22 };
            var sand = new Soil { Name = "Sand", AbovePhreaticLevel = 18, BelowPhreaticLevel = 20, FrictionAngle = 30 };
            // The dike body rises from x = 10 to a crest at z 5 between 20 and 24, then falls back
            // to 0 at 34.
            model.SoilProfile.Surfaces.Add(Layer(dike, false, 10, 0, 20, 5, 24, 5, 34, 0));
            // The clay's top edge includes the points 10 and 34, so it shares vertices with the
            // dike's base.
            model.SoilProfile.Surfaces.Add(Layer(clay, false, 0, 0, 10, 0, 34, 0, 60, 0, 60, -3, 0, -3));
            model.SoilProfile.Surfaces.Add(Layer(sand, true, 0, -3, 60, -3, 60, -20, 0, -20));
            model.SurfaceLine2.Geometry = Line<GeometryPointString>(0, 0, 10, 0, 20, 5, 24, 5, 34, 0, 60, 0);
            model.SurfaceLine2.CharacteristicPoints.Add(CharacteristicPointType.EntryPointL, new GeometryPoint(20, 5));
            model.SurfaceLine2.CharacteristicPoints.Add(CharacteristicPointType.TrafficLoadOutside, new GeometryPoint(21, 5));
            model.SurfaceLine2.CharacteristicPoints.Add(CharacteristicPointType.TrafficLoadInside, new GeometryPoint(23.5, 5));

            Waternet waternet = model.GeotechnicsData.CurrentWaternet;
            // The phreatic line stays at 4 up to x = 17, then falls through the dike to -0.5
            // behind it.
            waternet.PhreaticLine = Line<PhreaticLine>(0, 4, 17, 4, 24, 2.5, 34, -0.5, 60, -0.5);
            var waternetLine = Line<WaternetLine>(0, -3, 60, -3);
            // The head at the aquifer top falls from 3 at x = 0 to 0 at x = 60, so it is 1.5 at x
            // = 30.
            waternetLine.HeadLine = Line<HeadLine>(0, 3, 60, 0);
            // The same head line goes into HeadLineList and onto the waternet line.
            waternet.HeadLineList.Add(waternetLine.HeadLine);
            waternet.WaternetLineList.Add(waternetLine);

            // Circle centres lie above the inner slope, and the tangent lines reach down to the
            // aquifer top at -3.
            model.SlipCircle.SlipCircleGrid = Grid(28, 36, 5, 11, 8, 6);
            model.SlipCircle.SlipCircleTangentLine = new SlipCircleTangentLine { TangentLineZTop = 1, TangentLineZBottom = -3, TangentLineNumber = 5 };
            model.SlipPlaneUpliftVan.SlipPlaneLeftGrid = Grid(26, 30, 3, 6, 4, 3);
            model.SlipPlaneUpliftVan.SlipPlaneRightGrid = Grid(34, 40, 1, 4, 3, 3);
            // Uplift-Van tangent lines run from -2 down to the aquifer top at -3.
            model.SlipPlaneUpliftVan.SlipPlaneTangentLine = new SlipCircleTangentLine { TangentLineZTop = -2, TangentLineZBottom = -3, TangentLineNumber = 3 };
            // Both planes share their ends at (22,5) and (40,0); the second lies deeper, reaching
            // -1.58 at x = 33.25.
            model.SlipPlanes.Add(Line<SlipPlane>(22, 5, 24.25, 3.2, 26.5, 1.85, 28.75, 0.85, 31, 0.16, 33.25, -0.26, 35.5, -0.42, 37.75, -0.34, 40, 0));
            model.SlipPlanes.Add(Line<SlipPlane>(22, 5, 24.25, 2.19, 26.5, 0.45, 28.75, -0.67, 31, -1.32, 33.25, -1.58, 35.5, -1.45, 37.75, -0.94, 40, 0));
            return model;
        }

        /// <summary>
        /// The uplift polder: a dike on a blanket that the aquifer's head lifts polderwards, with grids for Bishop and
        /// Uplift-Van and the upper and lower boundary planes for Spencer.
        /// </summary>
        public static StabilityModel UpliftPolder()
        {
            var model = new StabilityModel();
            var dike = new Soil { Name = "Dike", AbovePhreaticLevel = 18, BelowPhreaticLevel = 19, Cohesion = 6, FrictionAngle = 26 };
            var blanket = new Soil { Name = "Blanket", AbovePhreaticLevel = 17, BelowPhreaticLevel = 17, Cohesion = 5, FrictionAngle = 22 };
            var sand = new Soil { Name = "Sand", AbovePhreaticLevel = 18, BelowPhreaticLevel = 20, FrictionAngle = 33 };
            // The dike runs from x = 15 to 42 with its crest at z 5 between 25 and 30; the blanket
            // is 4 m thick over the sand.
            model.SoilProfile.Surfaces.Add(Layer(dike, false, 15, 0, 25, 5, 30, 5, 42, 0));
            model.SoilProfile.Surfaces.Add(Layer(blanket, false, 0, 0, 15, 0, 42, 0, 90, 0, 90, -4, 0, -4));
            model.SoilProfile.Surfaces.Add(Layer(sand, true, 0, -4, 90, -4, 90, -30, 0, -30));
            model.SurfaceLine2.Geometry = Line<GeometryPointString>(0, 0, 15, 0, 25, 5, 30, 5, 42, 0, 90, 0);
            model.SurfaceLine2.CharacteristicPoints.Add(CharacteristicPointType.EntryPointL, new GeometryPoint(25, 5));
            model.SurfaceLine2.CharacteristicPoints.Add(CharacteristicPointType.TrafficLoadOutside, new GeometryPoint(26, 5));
            model.SurfaceLine2.CharacteristicPoints.Add(CharacteristicPointType.TrafficLoadInside, new GeometryPoint(29, 5));

            Waternet waternet = model.GeotechnicsData.CurrentWaternet;
            waternet.PhreaticLine = Line<PhreaticLine>(0, 4, 22, 4, 30, 2.5, 42, -0.2, 90, -0.2);
            var waternetLine = Line<WaternetLine>(0, -4, 90, -4);
            // At x = 90 the head is still 3, above the polder surface at 0.
            waternetLine.HeadLine = Line<HeadLine>(0, 4, 90, 3);
            waternet.HeadLineList.Add(waternetLine.HeadLine);
            waternet.WaternetLineList.Add(waternetLine);

            model.SlipCircle.SlipCircleGrid = Grid(34, 46, 6, 14, 6, 4);
            model.SlipCircle.SlipCircleTangentLine = new SlipCircleTangentLine { TangentLineZTop = 0, TangentLineZBottom = -4, TangentLineNumber = 5 };
            model.SlipPlaneUpliftVan.SlipPlaneLeftGrid = Grid(30, 38, 4, 10, 4, 3);
            model.SlipPlaneUpliftVan.SlipPlaneRightGrid = Grid(46, 56, 0, 5, 5, 5);
            model.SlipPlaneUpliftVan.SlipPlaneTangentLine = new SlipCircleTangentLine { TangentLineZTop = -3, TangentLineZBottom = -4, TangentLineNumber = 3 };
            // Both planes share their ends at (28,5) and (56,0); the second dips to -3.9, just
            // above the aquifer top at -4.
            model.SlipPlanes.Add(Line<SlipPlane>(28, 5, 32, 3.5, 36, 2, 40, 0.5, 44, -0.4, 48, -0.6, 52, -0.4, 56, 0));
            model.SlipPlanes.Add(Line<SlipPlane>(28, 5, 32, 0.5, 36, -2.5, 40, -3.8, 44, -3.9, 48, -3.9, 52, -2, 56, 0));
            return model;
        }

        /// <summary>
        /// Takes the x range, then the z range, then the interval counts for x and z, in that
        /// order.
        /// </summary>
        public static SlipCircleGrid Grid(double xLeft, double xRight, double zBottom, double zTop, int xIntervals, int zIntervals)
        {
            return new SlipCircleGrid { GridXLeft = xLeft, GridXRight = xRight, GridZBottom = zBottom, GridZTop = zTop, XIntervalNumber = xIntervals, ZIntervalNumber = zIntervals };
        }

        /// <summary>
        /// The blanket profile with a horizontal surface at 0 and the phreatic line at -1, EntryPointL at the left end.
        /// </summary>
        public static StabilityModel Blanket(Soil clay)
        {
            // The sand has friction only, and no search grids or waternet lines are set.
            var model = new StabilityModel { SoilProfile = BlanketProfile(clay, new Soil { AbovePhreaticLevel = 18, BelowPhreaticLevel = 20, FrictionAngle = 30 }) };
            model.SurfaceLine2.Geometry = Line<GeometryPointString>(0, 0, 10, 0);
            model.SurfaceLine2.CharacteristicPoints.Add(CharacteristicPointType.EntryPointL, new GeometryPoint(0, 0));
            model.GeotechnicsData.CurrentWaternet.PhreaticLine = Line<PhreaticLine>(0, -1, 10, -1);
            return model;
        }

        /// <summary>
        /// Runs the pre-processing of a model and fills a slice from x = 4 to 6 with its bottom at -2.
        /// </summary>
        public static Slice FillSlice(StabilityModel model)
        {
            var preProces = new PreProcesStabilityCalculation();
            preProces.InitializePreProcessStabilityCalculation(model);
            // Pre-processing has to run before SlicesFiller can interpolate from it.
            preProces.StartPreProcessing(null);
            // The slice has vertical sides at x = 4 and 6, and its bottom at -2 lies in the clay,
            // which reaches down to -3.
            var slice = new Slice { TopLeftX = 4, TopRightX = 6, BottomLeftX = 4, BottomRightX = 6, BottomLeftZ = -2, BottomRightZ = -2 };
            new SlicesFiller { PreProces = preProces }.FillSlicesByInterpolation(slice);
            return slice;
        }

        /// <summary>
        /// A dry homogeneous slope from a crest at 10 (x &lt; 10) down to the toe at 0 (x &gt; 30), calculating only
        /// the given MinimumSafetyCurve.
        /// </summary>
        public static StabilityModel DrySlope()
        {
            var soil = new Soil { AbovePhreaticLevel = 18, BelowPhreaticLevel = 18, Cohesion = 10, FrictionAngle = 30 };
            var model = new StabilityModel { OnlyMinimumSafetyCurve = true };
            model.SoilProfile.Surfaces.Add(Layer(soil, false, -20, 10, 10, 10, 30, 0, 60, 0, 60, -10, -20, -10));
            // No characteristic points are set, so EntryPointL is absent.
            model.SurfaceLine2.Geometry = Line<GeometryPointString>(-20, 10, 10, 10, 30, 0, 60, 0);
            // The phreatic line lies just above the base at -10, leaving almost the whole slope
            // dry.
            model.GeotechnicsData.CurrentWaternet.PhreaticLine = Line<PhreaticLine>(-20, -9, 60, -9);
            return model;
        }
    }
}
