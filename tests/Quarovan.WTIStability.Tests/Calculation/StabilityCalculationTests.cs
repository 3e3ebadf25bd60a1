/*
 * Runs StabilityCalculation end to end on models from TestModels and reads each outcome back from
 * the model, whose MinimumSafetyCurve holds the critical curve after RunCalculation. It covers the
 * Bishop and Uplift-Van grid searches, recalculating one given curve, grid moving, automatic
 * tangent lines, automatic forbidden zones, a country-path traffic load and the case with no valid
 * slip plane. The last group checks how StabilitySafetyFactorCalculation and
 * StabilityInwardsCalculation turn such a run into an assessment result. Each test builds its own
 * models and calculations, and the expected factors follow from the exact geometry in
 * TestModels.Dike.
 */
using System;
using Quarovan.WTIStability.Calculation;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;
using Xunit;

namespace Quarovan.WTIStability.Tests.Calculation
{
    public class StabilityCalculationTests
    {
        [Fact]
        public void RunCalculation_BishopGrid_FindsCriticalCircleAndOnlyMinimumRecalculatesIt()
        {
            StabilityModel model = TestModels.Dike();

            CalculationResult result = new StabilityCalculation().RunCalculation(model);

            // With the model option left as Dike sets it, the critical curve is a single circle,
            // so the cast holds.
            var circle = (SlidingCircle) model.MinimumSafetyCurve;
            Assert.Equal(CalculationResult.Succeeded, result);
            Assert.Equal(1.031, circle.SafetyFactor, 3);
            // Only the centre and radius are copied into a new circle, so the second run has to
            // compute the factor again rather than reuse the stored one.
            model.MinimumSafetyCurve = new SlidingCircle { Center = new GeometryPoint(circle.Center.X, circle.Center.Z), Radius = circle.Radius };
            model.OnlyMinimumSafetyCurve = true;
            new StabilityCalculation().RunCalculation(model);
            // The single-curve run must give the grid search's factor to six decimals, so both
            // paths score a circle in the same way.
            Assert.Equal(circle.SafetyFactor, model.MinimumSafetyCurve.SafetyFactor, 6);
        }

        [Fact]
        public void RunCalculation_UpliftVanGrid_FindsCriticalDualCircle()
        {
            StabilityModel model = TestModels.Dike();
            // Uplift-Van searches the left and right grids and the tangent lines set in
            // SlipPlaneUpliftVan instead of the Bishop grid.
            model.ModelOption = ModelOptions.UpliftVan;

            CalculationResult result = new StabilityCalculation().RunCalculation(model);

            Assert.Equal(CalculationResult.Succeeded, result);
            Assert.IsType<SlidingDualCircle>(model.MinimumSafetyCurve);
            Assert.Equal(1.058, model.MinimumSafetyCurve.SafetyFactor, 3);
        }

        [Fact]
        public void RunCalculation_DualCircleMeetingTheSurfaceWithinAMillimetreOfItsCentre_IsRefused()
        {
            StabilityModel model = TestModels.UpliftPolder();
            model.ModelOption = ModelOptions.UpliftVan;
            model.OnlyMinimumSafetyCurve = true;
            // The given active circle, with its centre at x = 42.6444, is taken as the only curve
            // to evaluate, through OnlyMinimumSayfetyCurve set above.
            model.MinimumSafetyCurve = new SlidingDualCircle { ActiveCircle = { X = 42.6444, Z = 4.1877 }, PassiveCircle = { X = 41.9325, Z = -1.9994 }, TangentLine = -4.0271, LeftCircleIsActive = true };

            CalculationResult result = new StabilityCalculation().RunCalculation(model);

            // The run still reports success; the refusal shows only as the factor 9999.999 on the
            // curve.
            Assert.Equal(CalculationResult.Succeeded, result);
            Assert.Equal(9999.999, model.MinimumSafetyCurve.SafetyFactor);
        }

        [Fact]
        public void RunCalculation_MinimumOnGridEdge_MoveGridFollowsItToALowerFactor()
        {
            StabilityModel fixedGrid = TestModels.Dike();
            // Both models get the same narrow grid, whose right edge lies at x = 30.
            fixedGrid.SlipCircle.SlipCircleGrid = TestModels.Grid(26, 30, 6, 10, 4, 4);
            // The second model keeps MoveGrid at the model's default, and the assertions expect
            // that default to let the grid move.
            fixedGrid.MoveGrid = false;
            StabilityModel movingGrid = TestModels.Dike();
            movingGrid.SlipCircle.SlipCircleGrid = TestModels.Grid(26, 30, 6, 10, 4, 4);

            new StabilityCalculation().RunCalculation(fixedGrid);
            new StabilityCalculation().RunCalculation(movingGrid);

            // The fixed search stops on the grid's edge at x = 30, while the moving one passes it
            // and finds a lower factor.
            Assert.Equal(30, ((SlidingCircle) fixedGrid.MinimumSafetyCurve).Center.X, 6);
            Assert.True(((SlidingCircle) movingGrid.MinimumSafetyCurve).Center.X > 30);
            Assert.True(movingGrid.MinimumSafetyCurve.SafetyFactor < fixedGrid.MinimumSafetyCurve.SafetyFactor);
        }

        [Fact]
        public void RunCalculation_AutoTangentLines_LieAtLayerBoundariesAndUpliftVanRefinesThem()
        {
            StabilityModel bishop = TestModels.Dike();
            // Auto replaces the SlipCircleTangentLine settings with tangent lines chosen from the
            // soil layers.
            bishop.SlipCircle.Auto = true;
            StabilityModel upliftVan = TestModels.Dike();
            upliftVan.SlipCircle.Auto = true;
            upliftVan.ModelOption = ModelOptions.UpliftVan;

            new StabilityCalculation().RunCalculation(bishop);
            new StabilityCalculation().RunCalculation(upliftVan);

            var circle = (SlidingCircle) bishop.MinimumSafetyCurve;
            // The circle's lowest point, centre z minus radius, must lie on one of Dike's layer
            // boundaries: the ground surface at 0 or the top of the sand at -3.
            Assert.Contains(Math.Round(circle.Center.Z - circle.Radius, 6), new[] { 0.0, -3.0 });
            double tangentLine = ((SlidingDualCircle) upliftVan.MinimumSafetyCurve).TangentLine;
            // Uplift-Van may shift its tangent line from such a boundary by at most 0.4; the 1e-9
            // absorbs rounding.
            Assert.True(Math.Abs(tangentLine + 3) <= 0.4 + 1e-9 || Math.Abs(tangentLine) <= 0.4 + 1e-9);
        }

        [Fact]
        public void RunCalculation_AutomaticForbiddenZones_LimitEntryToEntryPointLOrWarnWithoutIt()
        {
            StabilityModel dike = TestModels.Dike();
            // EntryPointL moves from the crest start at 20 to x = 23.
            dike.SurfaceLine2.CharacteristicPoints[CharacteristicPointType.EntryPointL] = new GeometryPoint(23, 5);
            dike.SlipPlaneConstraints.CreateZones = true;
            dike.SlipPlaneConstraints.AutomaticForbiddenZones = true;
            // DrySlope has no EntryPointL, so the automatic zones cannot be placed and a warning
            // is expected.
            StabilityModel slope = TestModels.DrySlope();
            slope.MinimumSafetyCurve = new SlidingCircle { Center = new GeometryPoint(22, 18), Radius = 21 };
            slope.SlipPlaneConstraints.CreateZones = true;
            slope.SlipPlaneConstraints.AutomaticForbiddenZones = true;
            // Kept in a variable so its LogMessages can be read after the run.
            var slopeCalculation = new StabilityCalculation();

            new StabilityCalculation().RunCalculation(dike);
            slopeCalculation.RunCalculation(slope);

            // The automatic zone takes its minimum entry x from EntryPointL, and the critical
            // curve enters no further left.
            Assert.Equal(23, dike.SlipPlaneConstraints.XEntryMin);
            Assert.True(dike.MinimumSafetyCurve.LeftPoint.X >= 23);
            Assert.Contains(slopeCalculation.LogMessages, m => m.MessageType == LogMessageType.Warning && m.Message == Text("NoEntryPointL"));
        }

        [Fact]
        public void RunCalculation_NoCircleMeetsTheSurface_ReportsNoValidSlipCircles()
        {
            StabilityModel model = UpliftVanInTheAir();
            var calculation = new StabilityCalculation();

            CalculationResult result = calculation.RunCalculation(model);

            // Finding no circle at all counts as an unexpected error rather than a refused factor.
            Assert.Equal(CalculationResult.UnexpectedError, result);
            Assert.Contains(calculation.LogMessages, m => m.Message == Text("NoValidSlipCircles"));
        }

        [Fact]
        public void RunCalculation_CountryPathWithoutLoads_AddsUnconsolidatedTrafficLoad()
        {
            StabilityModel inwards = TestModels.Dike();
            StabilityModel countryPath = TestModels.Dike();
            countryPath.GridOrientation = GridOrientation.CountryPath;
            countryPath.SoilProfile.Surfaces.Reverse();
            // Separate pre-processing of the country-path model, so its generated loads and pore
            // pressures can be read directly.
            var preProces = new PreProcesStabilityCalculation();
            preProces.InitializePreProcessStabilityCalculation(countryPath);
            preProces.StartPreProcessing(null);

            new StabilityCalculation().RunCalculation(inwards);
            new StabilityCalculation().RunCalculation(countryPath);

            // The added load spans Dike's traffic-load points, 21 to 23.5, with a magnitude of
            // 13.3.
            UniformLoad trafficLoad = preProces.UniformLoads[0];
            Assert.Equal(new[] { 21, 23.5, 13.3 }, new[] { trafficLoad.XStart, trafficLoad.XEnd, trafficLoad.Magnitude });
            // At x = 22 and z = 1, inside the dike body, the whole load shows as excess pore
            // pressure; at z = -5, in the sand, none does.
            Assert.Equal(13.3, ExcessPorePressure(preProces, 1.0), 6);
            Assert.Equal(0.0, ExcessPorePressure(preProces, -5.0), 6);
            Assert.True(countryPath.MinimumSafetyCurve.SafetyFactor < inwards.MinimumSafetyCurve.SafetyFactor);
        }

        [Fact]
        public void SafetyFactorExecute_Bishop_GivesFactorAndZValue()
        {
            StabilityModel model = TestModels.Dike();

            AssessmentCalculationResult result = new StabilitySafetyFactorCalculation().Execute(model);

            Assert.True(result.Calculated);
            Assert.Equal(model.MinimumSafetyCurve.SafetyFactor, result.FactorOfSafety);
            // ZValue is the factor minus one, so a factor of 1.031 gives 0.031.
            Assert.Equal(result.FactorOfSafety - 1, result.ZValue, 9);
        }

        [Fact]
        public void InwardsExecute_LiftvanAlgemeenAndLiftvanWithOneLoadOnOutwardGrid_RunBishopAndUpliftVanAndReportTrafficLoad()
        {
            StabilityModel bishop = TestModels.Dike();
            bishop.ModelOption = ModelOptions.LiftvanAlgemeen;
            bishop.GridOrientation = GridOrientation.Outwards;
            // One uniform load on the crest, matching the load that the country-path test expects.
            bishop.UniformLoads.Add(new UniformLoad { XStart = 21, XEnd = 23.5, Magnitude = 13.3, LoadType = UniformLoad.LoadTypeEnum.Uniform });
            StabilityModel upliftVan = TestModels.Dike();
            upliftVan.ModelOption = ModelOptions.Liftvan;

            StabilityAssessmentCalculationResult bishopResult = new StabilityInwardsCalculation().Execute(bishop);
            StabilityAssessmentCalculationResult upliftVanResult = new StabilityInwardsCalculation().Execute(upliftVan);

            Assert.IsType<SlidingCircle>(bishopResult.Curve);
            // The result holds the model's own load list and consolidation matrix, not copies.
            Assert.Same(bishop.UniformLoads, bishopResult.TrafficLoad);
            Assert.Same(bishop.ConsolidationMatrix, bishopResult.DegreeOfConsolidationMatrix);
            Assert.IsType<SlidingDualCircle>(upliftVanResult.Curve);
            Assert.Equal(upliftVanResult.Curve.SafetyFactor, upliftVanResult.FactorOfSafety);
            // This model has no loads, and no traffic load is reported for it.
            Assert.Null(upliftVanResult.TrafficLoad);
        }

        [Fact]
        public void InwardsExecute_LiftvanWithoutValidCircle_ReportsTheMessages()
        {
            StabilityModel model = UpliftVanInTheAir();
            model.ModelOption = ModelOptions.Liftvan;

            StabilityAssessmentCalculationResult result = new StabilityInwardsCalculation().Execute(model);

            Assert.False(result.Calculated);
            Assert.True(double.IsNaN(result.FactorOfSafety));
            Assert.Contains(result.Messages, m => m.Message == Text("NoValidSlipCircles"));
            // The inwards wrapper adds its own error to the calculation's messages.
            Assert.Contains(result.Messages, m => m.Message == Text("UpliftVanCalculationError") && m.MessageType == LogMessageType.Error);
        }

        [Fact]
        public void InwardsExecute_OtherModelOption_Throws()
        {
            StabilityModel model = TestModels.Dike();
            model.ModelOption = ModelOptions.RingToets;

            // Only the Liftvan model options are handled; any other option throws.
            Assert.Throws<NotSupportedException>(() => new StabilityInwardsCalculation().Execute(model));
        }

        /// <summary>
        /// Grids at z 21 to 24 and tangent lines at z 19 to 20 put every circle's lowest point
        /// above the highest ground level, 5 on the crest, so no circle meets the surface.
        /// </summary>
        private static StabilityModel UpliftVanInTheAir()
        {
            StabilityModel model = TestModels.Dike();
            model.ModelOption = ModelOptions.UpliftVan;
            model.SlipPlaneUpliftVan.SlipPlaneTangentLine = new SlipCircleTangentLine { TangentLineZTop = 20, TangentLineZBottom = 19, TangentLineNumber = 2 };
            model.SlipPlaneUpliftVan.SlipPlaneLeftGrid = TestModels.Grid(26, 30, 21, 24, 4, 3);
            model.SlipPlaneUpliftVan.SlipPlaneRightGrid = TestModels.Grid(34, 40, 21, 24, 3, 3);
            return model;
        }

        private static string Text(string key)
        {
            // Looks up the same text the calculation logs, so the assertions stay independent of
            // the wording.
            return LocalizationManager.GetTranslatedText(null, key);
        }

        /// <summary>
        /// Reads the column at x = 22, inside the traffic load from 21 to 23.5, and runs
        /// DetermineParameters on the area before reading its excess pore pressure.
        /// </summary>
        private static double ExcessPorePressure(PreProcesStabilityCalculation preProces, double z)
        {
            InterpolationArea area = preProces.GetColumnAtX(22).GetArea(z, 0.0);
            area.DetermineParameters();
            return area.PorePressureDueToDegreeofConsolidationLoad;
        }
    }
}
