using System;
using System.Collections.Generic;
using Quarovan.WTIStability.Levenberg;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// Searches the critical free slip plane between the model's two boundary planes.
    /// </summary>
    public class GeneticAlgorithmFreePlaneCalculation : SlidingCurvesProcessor, IExtremeCalculation
    {
        private readonly List<SearchAlgorithm> calculationSequence = new List<SearchAlgorithm>();
        private bool isLmCalculation;

        /// <summary>
        /// Creates the search for a model.
        /// </summary>
        public GeneticAlgorithmFreePlaneCalculation(StabilityModel stabilityModel)
        {
        }

        /// <summary>
        /// Gets the algorithms to run, in order.
        /// </summary>
        public List<SearchAlgorithm> CalculationSequence
        {
            get { return calculationSequence; }
        }

        /// <summary>
        /// Gets or sets whether Levenberg-Marquardt starts from the middle of the search area.
        /// </summary>
        public bool IsLmCalculation
        {
            get { return isLmCalculation; }
            set { isLmCalculation = value; }
        }

        /// <summary>
        /// Gets the safety factor of the plane of a genome.
        /// </summary>
        public double ComputeExtremeResult(double[] aGenome)
        {
            throw new NotImplementedException();
        }
    }
}
