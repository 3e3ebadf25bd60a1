using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Levenberg;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// Searches the critical slip circle with a genetic algorithm over the centre and the tangent level.
    /// </summary>
    public class GeneticAlgorithmSingleCircleCalculation : SlidingCurvesProcessor, IExtremeCalculation
    {
        private readonly GeneticAlgorithm geneticAlgorithm = new GeneticAlgorithm();
        private readonly SlipCircleGrid calculationGrid;
        private readonly SlipCircleTangentLine slipCircleTangentLine;
        private SlidingCurve minimumSlidingCurve;

        /// <summary>
        /// Creates the search over the grid and tangent lines of a slip circle.
        /// </summary>
        /// <param name="slipCircle">The search area.</param>
        public GeneticAlgorithmSingleCircleCalculation(SlipCircle slipCircle)
        {
            calculationGrid = slipCircle.SlipCircleGrid;
            slipCircleTangentLine = slipCircle.SlipCircleTangentLine;
        }

        /// <summary>
        /// Sets the options and the bounds of the genes: centre x, centre z and tangent level.
        /// </summary>
        /// <param name="stabilityModel">The model.</param>
        public override void Initialize(StabilityModel stabilityModel)
        {
            base.Initialize(stabilityModel);
            geneticAlgorithm.GeneticAlgorithmOptions = stabilityModel.GeneticAlgorithmOptions;
            geneticAlgorithm.GenomeCount = 3;
            // The second argument passed is the extent (right minus left), not the right edge. The
            // other two genes are given the same form.
            geneticAlgorithm.SetBounds(0, new TBounds(calculationGrid.GridXLeft, calculationGrid.GridXRight - calculationGrid.GridXLeft));
            geneticAlgorithm.SetBounds(1, new TBounds(calculationGrid.GridZBottom, calculationGrid.GridZTop - calculationGrid.GridZBottom));
            geneticAlgorithm.SetBounds(2, new TBounds(slipCircleTangentLine.TangentLineZBottom,
                                                      slipCircleTangentLine.TangentLineZTop - slipCircleTangentLine.TangentLineZBottom));
            geneticAlgorithm.GeneticCalculation = this;
        }

        /// <summary>
        /// Runs the search.
        /// </summary>
        /// <returns>The circle with the lowest safety factor.</returns>
        public override SlidingCurve Calculate()
        {
            // The minimum is reset so that each run reports only its own circles.
            minimumSlidingCurve = null;
            geneticAlgorithm.Calculation();
            return minimumSlidingCurve;
        }

        /// <summary>
        /// Gets the safety factor of the circle of a genome and keeps the lowest.
        /// </summary>
        /// <param name="aGenome">Centre x, centre z and tangent level.</param>
        /// <returns>The safety factor.</returns>
        public double ComputeExtremeResult(double[] aGenome)
        {
            var slidingCircle = new SlidingCircle
                                    {
                                        Center = new GeometryPoint(aGenome[0], aGenome[1]),
                                        Radius = aGenome[1] - aGenome[2]
                                    };
            double safetyFactor = GetSafetyFactor(slidingCircle);
            // The first circle evaluated always becomes the minimum, whatever its factor,
            // including 9999.999.
            if (minimumSlidingCurve == null || safetyFactor < minimumSlidingCurve.SafetyFactor)
            {
                minimumSlidingCurve = slidingCircle;
            }
            return safetyFactor;
        }
    }
}
