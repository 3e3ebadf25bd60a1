/*
 * Finds the two-circle sliding curve with the lowest safety factor by letting a genetic algorithm
 * search a five-value genome: active centre X and Z, passive centre X and Z, and tangent level.
 * The constructor captures the grids and tangent line from its model. Initialize gives the
 * algorithm its options, five gene bounds and this object as the evaluator, and Calculate runs it.
 * The algorithm calls ComputeExtremeResult for each genome, which rates the curve and keeps the
 * lowest seen.
 */
using Quarovan.WTIStability.Levenberg;

namespace Quarovan.WTIStability.Calculation
{
    public class GeneticAlgorithmDualCircleCalculation : SlidingCurvesProcessor, IExtremeCalculation
    {
        private readonly GeneticAlgorithm geneticAlgorithm = new GeneticAlgorithm();
        private readonly SlipCircleGrid leftGridActive;
        private SlidingCurve minimumSlidingCurve;
        private readonly SlipCircleGrid rightGridPassive;
        private readonly SlipCircleTangentLine slipCircleTangentLine;
        private readonly SlipPlaneUpliftVan slipPlaneUpliftVan;

        public GeneticAlgorithmDualCircleCalculation(StabilityModel stabilityModel)
        {
            slipPlaneUpliftVan = stabilityModel.SlipPlaneUpliftVan;
            leftGridActive = slipPlaneUpliftVan.SlipPlaneLeftGrid;
            rightGridPassive = slipPlaneUpliftVan.SlipPlaneRightGrid;
            slipCircleTangentLine = slipPlaneUpliftVan.SlipPlaneTangentLine;
        }

        public override void Initialize(StabilityModel stabilityModel)
        {
            base.Initialize(stabilityModel);

            geneticAlgorithm.GeneticAlgorithmOptions = stabilityModel.GeneticAlgorithmOptions;
            // Each gene bound is built from the lower edge and the span of its range, e.g. grid X
            // from 10 to 30 gives 10 and 20; the index order must match how ComputeExtremeResult
            // reads the genome.
            geneticAlgorithm.GenomeCount = 5;

            geneticAlgorithm.SetBounds(0,
                                       new TBounds(leftGridActive.GridXLeft,
                                                   leftGridActive.GridXRight - leftGridActive.GridXLeft));
            geneticAlgorithm.SetBounds(1,
                                       new TBounds(leftGridActive.GridZBottom,
                                                   leftGridActive.GridZTop - leftGridActive.GridZBottom));
            geneticAlgorithm.SetBounds(2,
                                       new TBounds(rightGridPassive.GridXLeft,
                                                   rightGridPassive.GridXRight - rightGridPassive.GridXLeft));
            geneticAlgorithm.SetBounds(3,
                                       new TBounds(rightGridPassive.GridZBottom,
                                                   rightGridPassive.GridZTop - rightGridPassive.GridZBottom));
            geneticAlgorithm.SetBounds(4,
                                       new TBounds(slipCircleTangentLine.TangentLineZBottom,
                                                   slipCircleTangentLine.TangentLineZTop -
                                                   slipCircleTangentLine.TangentLineZBottom));
            geneticAlgorithm.GeneticCalculation = this;
            minimumSlidingCurve = null;
        }

        public override SlidingCurve Calculate()
        {
            minimumSlidingCurve = null;
            geneticAlgorithm.Calculation();

            return minimumSlidingCurve;
        }

        /// <summary>
        /// Rates one genome and records it when it beats the current minimum; the first genome
        /// after Calculate always becomes the minimum, since there is no upper cutoff. The nested
        /// initializers set X and Z on the circle points the new SlidingDualCircle already holds,
        /// and the left circle counts as active when the active grid starts left of the passive
        /// grid.
        /// </summary>
        public double ComputeExtremeResult(double[] aGenome)
        {
            var slidingDualCircle = new SlidingDualCircle
                                        {
                                            ActiveCircle = {X = aGenome[0], Z = aGenome[1]},
                                            PassiveCircle = {X = aGenome[2], Z = aGenome[3]},
                                            TangentLine = aGenome[4],
                                            LeftCircleIsActive = slipPlaneUpliftVan.SlipPlaneLeftGrid.GridXLeft <
                                                                 slipPlaneUpliftVan.SlipPlaneRightGrid.GridXLeft
                                        };
            double safetyFactor = GetSafetyFactor(slidingDualCircle);

            if ((minimumSlidingCurve == null) || (safetyFactor < minimumSlidingCurve.SafetyFactor))
            {
                minimumSlidingCurve = slidingDualCircle;
            }
            return safetyFactor;
        }
    }
}
