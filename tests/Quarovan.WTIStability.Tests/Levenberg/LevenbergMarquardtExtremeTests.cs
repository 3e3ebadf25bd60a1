/*
 * Makes the test class the function that LevenbergMarquardtExtreme minimises, starting from (13,
 * 9, -5). By default it is a bowl weighted by i + 1 around minimum, with the power as the exponent
 * of each distance. With curvedValley set it is the Rosenbrock function, with its minimum at
 * (1,1), and the third parameter is ignored.
 */
using System;
using Quarovan.WTIStability.Levenberg;
using Xunit;

namespace Quarovan.WTIStability.Tests.Levenberg
{
    public class LevenbergMarquardtExtremeTests : IExtremeCalculation
    {
        private static readonly double[] minimum = { 3.0, -1.0, 5.0 };
        private double power = 2.0;
        private bool curvedValley;

        public double ComputeExtremeResult(double[] aGenome)
        {
            if (curvedValley)
            {
                return 100 * Math.Pow(aGenome[1] - aGenome[0] * aGenome[0], 2) + Math.Pow(1 - aGenome[0], 2);
            }
            double result = 0;
            for (int i = 0; i < minimum.Length; i++)
            {
                result += (i + 1) * Math.Pow(Math.Abs(aGenome[i] - minimum[i]), power);
            }
            return result;
        }

        [Fact]
        public void Calculation_QuadraticBowl_ReachesMinimum()
        {
            LevenbergMarquardtExtreme optimiser = CreateOptimiser(new LevenbergMarquardtOptions());

            optimiser.Calculation();

            for (int i = 0; i < minimum.Length; i++)
            {
                Assert.Equal(minimum[i], optimiser.Parameters[i], 3);
            }
        }

        [Fact]
        public void Calculation_IterationLimitOne_StopsShortOfMinimum()
        {
            // A fourth power is very flat near the minimum, so one iteration leaves parameter 0
            // more than 3 away from 3.
            power = 4.0;
            LevenbergMarquardtExtreme optimiser = CreateOptimiser(new LevenbergMarquardtOptions { IterationLimit = 1 });

            optimiser.Calculation();

            Assert.True(optimiser.Parameters[0] - minimum[0] > 3.0);
        }

        [Fact]
        public void Calculation_LongCurvedValley_FollowsItToTheMinimum()
        {
            curvedValley = true;
            LevenbergMarquardtExtreme optimiser = CreateOptimiser(new LevenbergMarquardtOptions());
            // The usual Rosenbrock start, on the far side of the curved valley from (1,1).
            optimiser.Parameters[0] = -1.2;
            optimiser.Parameters[1] = 1.0;

            optimiser.Calculation();

            Assert.InRange(optimiser.Parameters[0], 0.99, 1.01);
            Assert.InRange(optimiser.Parameters[1], 0.99, 1.01);
        }

        private LevenbergMarquardtExtreme CreateOptimiser(LevenbergMarquardtOptions options)
        {
            LevenbergMarquardtExtreme optimiser = new LevenbergMarquardtExtreme();
            optimiser.LevenbergMarquardtOptions = options;
            // Sets three parameters and three variables, matching the three values used by the
            // bowl.
            optimiser.ParameterCount = 3;
            optimiser.VariableCount = 3;
            optimiser.Parameters[0] = 13.0;
            optimiser.Parameters[1] = 9.0;
            optimiser.Parameters[2] = -5.0;
            optimiser.LevenbergMarquardtCalculation = this;
            return optimiser;
        }
    }
}
