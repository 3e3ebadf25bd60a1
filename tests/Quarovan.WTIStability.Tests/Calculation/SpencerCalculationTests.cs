/*
 * Exercises the Spencer model through StabilityCalculation and StabilityInwardsCalculation. One
 * test searches with each algorithm and checks that the result stays between the boundary planes,
 * ends on the surface and comes within 5% of a given plane. Another requires Levenberg-Marquardt
 * after the genetic algorithm to end no higher than the genetic algorithm alone. Single fixed
 * planes from SinglePlane are then tested three ways: a circular arc must be kept as given and
 * match Bishop within 5%, a sharply kinked plane must be refused, and a model without planes must
 * report the Spencer error.
 */
using System;
using System.Collections.Generic;
using Quarovan.WTIStability.Calculation;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;
using Quarovan.WTIStability.Levenberg;
using Xunit;

namespace Quarovan.WTIStability.Tests.Calculation
{
    public class SpencerCalculationTests
    {
        [Theory]
        [InlineData(SearchAlgorithm.GeneticAlgorithm)]
        [InlineData(SearchAlgorithm.LevenbergMarquardt)]
        [InlineData(SearchAlgorithm.LmAfterGa)]
        public void RunCalculation_SpencerSearchOnTheUpliftPolder_FindsAPlaneBetweenTheBoundaryPlanesAtMostNearAGivenOne(SearchAlgorithm algorithm)
        {
            StabilityModel model = TestModels.UpliftPolder();
            model.ModelOption = ModelOptions.Spencer;
            model.SearchAlgorithm = algorithm;
            // This is the reference plane, eight points from x = 28 to 56. Its factor bounds the
            // search result with a 5% margin.
            StabilityModel given = SinglePlane(TestModels.UpliftPolder(), TestModels.Line<SlipPlane>(28, 5, 32, 1.05, 36, -1.32, 40, -2.68, 44, -3.2, 48, -2.97, 52, -1.95, 56, 0).CalcPoints);

            CalculationResult result = new StabilityCalculation().RunCalculation(model);
            new StabilityCalculation().RunCalculation(given);

            Assert.Equal(CalculationResult.Succeeded, result);
            List<Point2D> points = ((SlidingPlane) model.MinimumSafetyCurve).SpencerSlipPlane;
            for (int i = 1; i < points.Count - 1; i++)
            {
                // Points are compared index by index, so the found plane must have as many points
                // as the boundary planes. For each inner point, SlipPlanes[1] gives the lower
                // bound and SlipPlanes[0] the upper bound; the end points are excluded.
                Assert.InRange(points[i].Z, model.SlipPlanes[1].CalcPoints[i].Z - 1e-9, model.SlipPlanes[0].CalcPoints[i].Z + 1e-9);
            }
            // The last point of the found plane must lie on the surface line.
            Assert.Equal(model.SurfaceLine2.Geometry.GetZatX(points[points.Count - 1].X), points[points.Count - 1].Z, 6);
            Assert.True(model.MinimumSafetyCurve.SafetyFactor <= 1.05 * given.MinimumSafetyCurve.SafetyFactor);
        }

        [Fact]
        public void RunCalculation_LmAfterGa_EndsNoHigherThanTheGeneticAlgorithmAlone()
        {
            StabilityModel geneticAlgorithm = DikeSearch(SearchAlgorithm.GeneticAlgorithm);
            StabilityModel lmAfterGa = DikeSearch(SearchAlgorithm.LmAfterGa);

            new StabilityCalculation().RunCalculation(geneticAlgorithm);
            new StabilityCalculation().RunCalculation(lmAfterGa);

            // Refining the genetic algorithm's result with Levenberg-Marquardt must never raise
            // the factor.
            Assert.True(lmAfterGa.MinimumSafetyCurve.SafetyFactor <= geneticAlgorithm.MinimumSafetyCurve.SafetyFactor);
        }

        [Fact]
        public void InwardsExecute_Spencer_CalculatesAPlaneOrReportsSpencerError()
        {
            StabilityModel model = TestModels.Dike();
            model.ModelOption = ModelOptions.Spencer;
            StabilityModel withoutPlanes = TestModels.Dike();
            withoutPlanes.ModelOption = ModelOptions.Spencer;
            // With no slip planes, Execute must return Calculated false with the translated
            // SpencerCalculationError message.
            withoutPlanes.SlipPlanes.Clear();

            StabilityAssessmentCalculationResult result = new StabilityInwardsCalculation().Execute(model);
            StabilityAssessmentCalculationResult failed = new StabilityInwardsCalculation().Execute(withoutPlanes);

            Assert.True(result.Calculated);
            Assert.IsType<SlidingPlane>(result.Curve);
            Assert.False(failed.Calculated);
            Assert.Contains(failed.Messages, m => m.Message == LocalizationManager.GetTranslatedText(null, "SpencerCalculationError"));
        }

        [Theory]
        [InlineData(false, 22, 18, 21, 10, 20)]
        [InlineData(true, 42, 10, 15, 5, 13)]
        public void RunCalculation_SinglePlaneFollowingACircle_IsCalculatedAsItIsWithinFivePercentOfBishop(bool upliftPolder, double xCentre, double zCentre, double radius, double zCrest, int count)
        {
            StabilityModel bishop = upliftPolder ? TestModels.UpliftPolder() : TestModels.DrySlope();
            bishop.OnlyMinimumSafetyCurve = true;
            bishop.MinimumSafetyCurve = new SlidingCircle { Center = new GeometryPoint(xCentre, zCentre), Radius = radius };
            StabilityModel spencer = SinglePlane(upliftPolder ? TestModels.UpliftPolder() : TestModels.DrySlope(), Arc(xCentre, zCentre, radius, zCrest, count));

            new StabilityCalculation().RunCalculation(bishop);
            CalculationResult result = new StabilityCalculation().RunCalculation(spencer);

            Assert.Equal(CalculationResult.Succeeded, result);
            // A single plane is used exactly as given, so SpencerSlipPlane equals the input
            // points.
            Assert.Equal(spencer.SlipPlanes[0].CalcPoints, ((SlidingPlane) spencer.MinimumSafetyCurve).SpencerSlipPlane);
            double expected = bishop.MinimumSafetyCurve.SafetyFactor;
            Assert.InRange(spencer.MinimumSafetyCurve.SafetyFactor, 0.95 * expected, 1.05 * expected);
        }

        [Fact]
        public void RunCalculation_PlaneWithKinkBeyondAllowedAngle_IsRefused()
        {
            // The first segment falls 13 over 12.42, about 46.3°. The second rises 3 over 17.8,
            // about 9.6°. The kink therefore turns by roughly 56°.
            StabilityModel model = SinglePlane(TestModels.DrySlope(), new List<Point2D> { new Point2D(2.58, 10), new Point2D(15, -3), new Point2D(32.8, 0) });
            var calculation = new StabilityCalculation();

            CalculationResult result = calculation.RunCalculation(model);

            // A refused plane leaves no valid slip plane, so the run ends with UnexpectedError and
            // logs both messages.
            Assert.Equal(CalculationResult.UnexpectedError, result);
            Assert.Contains(calculation.LogMessages, m => m.Message.StartsWith("The smallest maximum angle between slices found is 5"));
            Assert.Contains(calculation.LogMessages, m => m.Message == LocalizationManager.GetTranslatedText(null, "NoValidSlipCircles"));
        }

        private static StabilityModel DikeSearch(SearchAlgorithm algorithm)
        {
            StabilityModel model = TestModels.Dike();
            model.ModelOption = ModelOptions.Spencer;
            model.SearchAlgorithm = algorithm;
            // A population of 20 over 10 generations keeps the two dike searches small.
            model.GeneticAlgorithmOptions = new GeneticAlgorithmOptions { PopulationCount = 20, GenerationCount = 10 };
            return model;
        }

        private static StabilityModel SinglePlane(StabilityModel model, List<Point2D> points)
        {
            // This leaves exactly one plane in SlipPlanes for the Spencer run, replacing any
            // planes the model had.
            model.OnlyMinimumSafetyCurve = false;
            model.ModelOption = ModelOptions.Spencer;
            model.SearchAlgorithm = SearchAlgorithm.GeneticAlgorithm;
            var plane = new SlipPlane();
            plane.CalcPoints.AddRange(points);
            model.SlipPlanes.Clear();
            model.SlipPlanes.Add(plane);
            return model;
        }

        private static List<Point2D> Arc(double xCentre, double zCentre, double radius, double zCrest, int count)
        {
            // The ends match HandCalculation in the Bishop test: the arc starts where the circle
            // crosses zCrest and ends where it reaches z = 0.
            double xLeft = xCentre - Math.Sqrt(radius * radius - (zCentre - zCrest) * (zCentre - zCrest));
            double xRight = xCentre + Math.Sqrt(radius * radius - zCentre * zCentre);
            var points = new List<Point2D>();
            for (int i = 0; i < count; i++)
            {
                // There are count points, evenly spaced and including both ends, so count must be
                // at least 2.
                double x = xLeft + i * (xRight - xLeft) / (count - 1);
                // Math.Max keeps the square root's argument from going negative when rounding at
                // the ends pushes it just below zero.
                points.Add(new Point2D(x, zCentre - Math.Sqrt(Math.Max(0, radius * radius - (x - xCentre) * (x - xCentre)))));
            }
            return points;
        }
    }
}
