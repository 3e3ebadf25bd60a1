/*
 * Finds the single slip circle with the lowest safety factor by letting a Levenberg–Marquardt
 * optimizer vary three parameters: centre x, centre z and tangent line z. Initialize seeds these
 * at the middle of the slip circle grid and of the tangent line range. Calculate then runs the
 * optimizer, and each trial passes through ComputeExtremeResult, which keeps the lowest-scoring
 * circle.
 */
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;
using Quarovan.WTIStability.Levenberg;

namespace Quarovan.WTIStability.Calculation
{
    public class LevenbergMarquardtSingleCircleCalculation : SlidingCurvesProcessor, IExtremeCalculation
    {
        private LevenbergMarquardtExtreme levenbergMarquardtExtreme = new LevenbergMarquardtExtreme();
        private SlipCircleGrid calculationgrid;
        private SlidingCircle minimumSlidingCurve;
        private SlipCircleTangentLine slipCircleTangentLine;

        public LevenbergMarquardtSingleCircleCalculation(SlipCircle slipCircle)
        {
            calculationgrid = slipCircle.SlipCircleGrid;
            slipCircleTangentLine = slipCircle.SlipCircleTangentLine;
        }

        public override void Initialize(StabilityModel stabilityModel)
        {
            base.Initialize(stabilityModel);
            levenbergMarquardtExtreme.LevenbergMarquardtOptions = stabilityModel.LevenbergMarquardtOptions;
            levenbergMarquardtExtreme.ParameterCount = 3;
            levenbergMarquardtExtreme.VariableCount = 3;
            // Each parameter starts at the middle of its range; for example, a grid x from 10 to
            // 30 and tangent lines from -4 to -2 give x 20 and tangent z -3.
            levenbergMarquardtExtreme.Parameters[0] = (calculationgrid.GridXLeft + calculationgrid.GridXRight)/2;
            levenbergMarquardtExtreme.Parameters[1] = (calculationgrid.GridZBottom + calculationgrid.GridZTop)/2;
            levenbergMarquardtExtreme.Parameters[2] =
                (slipCircleTangentLine.TangentLineZBottom + slipCircleTangentLine.TangentLineZTop)/2;
            levenbergMarquardtExtreme.LevenbergMarquardtCalculation = this;
        }

        public override SlidingCurve Calculate()
        {
            minimumSlidingCurve = null;
            levenbergMarquardtExtreme.Calculation();
            return minimumSlidingCurve;
        }

        #region IExtremeCalculation Members

        public double ComputeExtremeResult(double[] aGenome)
        {
            // The radius is the height of the centre above the tangent line, so the circle just
            // touches that line; for example, centre z 8 and tangent z -3 give radius 11.
            var slidingCircle = new SlidingCircle
                                    {
                                        Center = new GeometryPoint(aGenome[0], aGenome[1]),
                                        Radius = aGenome[1] - aGenome[2]
                                    };

            double result = GetSafetyFactor(slidingCircle);

            // Only strictly lower results replace the minimum, so the first of several equal
            // safety factors is kept.
            if (minimumSlidingCurve == null || result < minimumSlidingCurve.SafetyFactor)
            {
                minimumSlidingCurve = slidingCircle;
            }
            return result;
        }

        #endregion
    }
}
