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
        public void LevenbergMarquardt_FromItsStartPoint_EndsLowerAndNearTheGridMinimum(ModelOptions option)
        {
            StabilityModel model = Model(option, SearchAlgorithm.LevenbergMarquardt);
            StabilityModel start = Model(option, SearchAlgorithm.Grid);
            start.OnlyMinimumSafetyCurve = true;
            start.MinimumSafetyCurve = option == ModelOptions.Bishop
                                           ? (SlidingCurve) new SlidingCircle { Center = new GeometryPoint(32, 8), Radius = 9 }
                                           : new SlidingDualCircle { ActiveCircle = { X = 26, Z = 3 }, PassiveCircle = { X = 34, Z = 1 }, TangentLine = -3, LeftCircleIsActive = true };

            new StabilityCalculation().RunCalculation(model);
            new StabilityCalculation().RunCalculation(start);

            Assert.True(model.MinimumSafetyCurve.SafetyFactor < start.MinimumSafetyCurve.SafetyFactor);
            Assert.InRange(model.MinimumSafetyCurve.SafetyFactor, 0.98 * GridMinimum(option, true), 1.02 * GridMinimum(option, true));
        }

        [Theory]
        [InlineData(ModelOptions.Bishop)]
        [InlineData(ModelOptions.UpliftVan)]
        public void GeneticAlgorithm_OverTheGrid_RepeatsAndEndsNearTheGridMinimum(ModelOptions option)
        {
            StabilityModel first = Model(option, SearchAlgorithm.GeneticAlgorithm);
            StabilityModel second = Model(option, SearchAlgorithm.GeneticAlgorithm);

            new StabilityCalculation().RunCalculation(first);
            new StabilityCalculation().RunCalculation(second);

            Assert.Equal(first.MinimumSafetyCurve.SafetyFactor, second.MinimumSafetyCurve.SafetyFactor);
            Assert.InRange(first.MinimumSafetyCurve.SafetyFactor, 0.97 * GridMinimum(option, false), 1.03 * GridMinimum(option, false));
        }

        private static StabilityModel Model(ModelOptions option, SearchAlgorithm algorithm)
        {
            StabilityModel model = TestModels.Dike();
            model.ModelOption = option;
            model.SearchAlgorithm = algorithm;
            return model;
        }

        private static double GridMinimum(ModelOptions option, bool moveGrid)
        {
            StabilityModel model = Model(option, SearchAlgorithm.Grid);
            model.MoveGrid = moveGrid;
            new StabilityCalculation().RunCalculation(model);
            return model.MinimumSafetyCurve.SafetyFactor;
        }
    }
}
