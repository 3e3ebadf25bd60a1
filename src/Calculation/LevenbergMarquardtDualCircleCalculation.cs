/*
 * Searches for the lowest safety factor of a dual-circle sliding curve by letting a
 * Levenberg–Marquardt optimizer vary five parameters. The constructor takes the left and right
 * grids and the tangent line from the model. Initialize seeds the optimizer from them and
 * registers this object as its calculation. Calculate then runs the optimizer, and each trial
 * parameter set reaches ComputeExtremeResult, which builds a curve, scores it and keeps the
 * lowest-scoring one, so Initialize must run before Calculate.
 */
using Quarovan.WTIStability.Levenberg;

namespace Quarovan.WTIStability.Calculation
{
    internal class LevenbergMarquardtDualCircleCalculation : SlidingCurvesProcessor, IExtremeCalculation
    {
        private readonly LevenbergMarquardtExtreme levenbergMarquardtExtreme = new LevenbergMarquardtExtreme();

        private readonly SlipCircleGrid leftGridActive;
        /// <summary>
        /// Lowest-safety curve found in the current Calculate run; it is reset to null at the start
        /// of each run and stays null if no trial is evaluated.
        /// </summary>
        private SlidingCurve minimumSlidingCurve;
        private readonly SlipCircleGrid rightGridPassive;
        private readonly SlipCircleTangentLine slipCircleTangentLine;
        private readonly SlipPlaneUpliftVan slipPlaneUpliftVan;

        public LevenbergMarquardtDualCircleCalculation(StabilityModel stabilityModel)
        {
            slipPlaneUpliftVan = stabilityModel.SlipPlaneUpliftVan;
            leftGridActive = slipPlaneUpliftVan.SlipPlaneLeftGrid;
            rightGridPassive = slipPlaneUpliftVan.SlipPlaneRightGrid;
            slipCircleTangentLine = stabilityModel.SlipCircle.SlipCircleTangentLine;
        }

        public override void Initialize(StabilityModel stabilityModel)
        {
            base.Initialize(stabilityModel);
            levenbergMarquardtExtreme.LevenbergMarquardtOptions = stabilityModel.LevenbergMarquardtOptions;
            // The five slots are active circle x and z, passive circle x and z, and tangent line
            // z, in the same order that ComputeExtremeResult reads them.
            levenbergMarquardtExtreme.ParameterCount = 5;
            levenbergMarquardtExtreme.VariableCount = 5;
            // The start values are the left and bottom edges of each grid and the bottom of the
            // tangent line range, not the grid centres.
            levenbergMarquardtExtreme.Parameters[0] = leftGridActive.GridXLeft;
            levenbergMarquardtExtreme.Parameters[1] = leftGridActive.GridZBottom;
            levenbergMarquardtExtreme.Parameters[2] = rightGridPassive.GridXLeft;
            levenbergMarquardtExtreme.Parameters[3] = rightGridPassive.GridZBottom;
            levenbergMarquardtExtreme.Parameters[4] = slipCircleTangentLine.TangentLineZBottom;
            levenbergMarquardtExtreme.LevenbergMarquardtCalculation = this;
        }

        public override SlidingCurve Calculate()
        {
            minimumSlidingCurve = null;
            // The optimizer reports each trial through the calculation registered in Initialize,
            // which fills minimumSlidingCurve while this call runs.
            levenbergMarquardtExtreme.Calculation();
            return minimumSlidingCurve;
        }

        #region IExtremeCalculation Members

        public double ComputeExtremeResult(double[] aGenome)
        {
            // The left circle counts as active when the left grid starts further left than the
            // right grid; for example, GridXLeft values of 5 and 12 give true.
            var slidingDualCircle = new SlidingDualCircle
                                        {
                                            ActiveCircle =
                                                {
                                                    X = aGenome[0],
                                                    Z = aGenome[1]
                                                },
                                            PassiveCircle =
                                                {
                                                    X = aGenome[2],
                                                    Z = aGenome[3]
                                                },
                                            TangentLine = aGenome[4],
                                            LeftCircleIsActive = slipPlaneUpliftVan.SlipPlaneLeftGrid.GridXLeft <
                                                                 slipPlaneUpliftVan.SlipPlaneRightGrid.GridXLeft
                                        };

            double result = GetSafetyFactor(slidingDualCircle);

            // Only strictly lower results replace the minimum, so for safety factors 1.3, 1.1 and
            // 1.1 the second curve is kept; the score is returned unchanged so the optimizer sees
            // every result.
            if (minimumSlidingCurve == null || result < minimumSlidingCurve.SafetyFactor)
            {
                minimumSlidingCurve = slidingDualCircle;
            }
            return result;
        }

        #endregion
    }
}
