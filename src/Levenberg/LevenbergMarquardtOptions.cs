namespace Quarovan.WTIStability.Levenberg
{
    /// <summary>
    /// Settings of the Levenberg-Marquardt search.
    /// </summary>
    public class LevenbergMarquardtOptions
    {
        private int iterationLimit = 50;
        private double derivativeStep = 0.05;
        private double convergenceTolerance = 0.0001;

        /// <summary>
        /// Gets or sets the maximum number of iterations (derivative evaluations) of a search.
        /// </summary>
        public int IterationLimit
        {
            get
            {
                return iterationLimit;
            }
            set
            {
                iterationLimit = value;
            }
        }

        /// <summary>
        /// Gets or sets the first step used for the numerical (central difference) derivatives; the search halves it,
        /// down to a hundredth, when no step from a point lowers the value.
        /// </summary>
        public double DerivativeStep
        {
            get
            {
                return derivativeStep;
            }
            set
            {
                derivativeStep = value;
            }
        }

        /// <summary>
        /// Gets or sets the change of the value below which a step does not count as lowering it, so that the search
        /// is converged.
        /// </summary>
        public double ConvergenceTolerance
        {
            get
            {
                return convergenceTolerance;
            }
            set
            {
                convergenceTolerance = value;
            }
        }
    }
}
