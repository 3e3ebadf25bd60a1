/*
 * Runs the same models through StabilityCalculation with different SearchAlgorithm values and
 * compares the minimum safety factors they report. Each run gets its own freshly built model,
 * because RunCalculation writes its result into the model's MinimumSafetyCurve. The
 * Levenberg-Marquardt test requires a factor strictly below that of a fixed start curve and at
 * most 3% above the grid search. The genetic algorithm test requires two runs to agree exactly and
 * to land within 3% of a grid minimum.
 */
using Quarovan.WTIStability.Calculation;
using Quarovan.WTIStability.Data.Geo;
using Xunit;

namespace Quarovan.WTIStability.Tests.Calculation
{
    public class SearchAlgorithmTests
    {
        [Theory]
        [InlineData(ModelOptions.Bishop)]
        [InlineData(ModelOptions.UpliftVan)]
        public void LevenbergMarquardt_OnTheUpliftPolder_EndsLowerThanItsStartAndAtMostNearTheGridMinimum(ModelOptions option)
        {
            StabilityModel model = Model(TestModels.UpliftPolder(), option, SearchAlgorithm.LevenbergMarquardt);
            StabilityModel start = Model(TestModels.UpliftPolder(), option, SearchAlgorithm.Grid);
            // Only the given curve is evaluated. Its factor is the bound that the
            // Levenberg-Marquardt result must beat.
            start.OnlyMinimumSafetyCurve = true;
            start.MinimumSafetyCurve = option == ModelOptions.Bishop
                                           ? (SlidingCurve) new SlidingCircle { Center = new GeometryPoint(40, 10), Radius = 12 }
                                           : new SlidingDualCircle { ActiveCircle = { X = 30, Z = 4 }, PassiveCircle = { X = 46, Z = 0 }, TangentLine = -4, LeftCircleIsActive = true };
            StabilityModel grid = Model(TestModels.UpliftPolder(), option, SearchAlgorithm.Grid);

            new StabilityCalculation().RunCalculation(model);
            new StabilityCalculation().RunCalculation(start);
            new StabilityCalculation().RunCalculation(grid);

            Assert.True(model.MinimumSafetyCurve.SafetyFactor < start.MinimumSafetyCurve.SafetyFactor);
            // The 3% margin lets the local search stop slightly above the grid minimum.
            Assert.True(model.MinimumSafetyCurve.SafetyFactor <= 1.03 * grid.MinimumSafetyCurve.SafetyFactor);
        }

        [Theory]
        [InlineData(ModelOptions.Bishop)]
        [InlineData(ModelOptions.UpliftVan)]
        public void GeneticAlgorithm_OverTheGrid_RepeatsAndEndsNearTheGridMinimum(ModelOptions option)
        {
            StabilityModel first = Model(TestModels.Dike(), option, SearchAlgorithm.GeneticAlgorithm);
            StabilityModel second = Model(TestModels.Dike(), option, SearchAlgorithm.GeneticAlgorithm);

            new StabilityCalculation().RunCalculation(first);
            new StabilityCalculation().RunCalculation(second);

            // Exact equality holds only if the genetic algorithm gives the same result on repeated
            // runs.
            Assert.Equal(first.MinimumSafetyCurve.SafetyFactor, second.MinimumSafetyCurve.SafetyFactor);
            Assert.InRange(first.MinimumSafetyCurve.SafetyFactor, 0.97 * GridMinimum(option), 1.03 * GridMinimum(option));
        }

        /// <summary>
        /// Sets the option and algorithm on the model passed in and returns that same instance, so
        /// it can wrap a fresh TestModels model.
        /// </summary>
        private static StabilityModel Model(StabilityModel model, ModelOptions option, SearchAlgorithm algorithm)
        {
            model.ModelOption = option;
            model.SearchAlgorithm = algorithm;
            return model;
        }

        /// <summary>
        /// Each call runs a full grid calculation, so the assertion above runs it twice.
        /// </summary>
        private static double GridMinimum(ModelOptions option)
        {
            StabilityModel model = Model(TestModels.Dike(), option, SearchAlgorithm.Grid);
            model.MoveGrid = false;
            new StabilityCalculation().RunCalculation(model);
            return model.MinimumSafetyCurve.SafetyFactor;
        }
    }
}
