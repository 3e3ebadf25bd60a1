namespace Quarovan.WTIStability.Levenberg
{
    /// <summary>
    /// A calculation of which the result is minimised by an optimiser.
    /// </summary>
    public interface IExtremeCalculation
    {
        /// <summary>
        /// Computes the value to minimise for the given parameters.
        /// </summary>
        /// <param name="aGenome">The parameters (genes) of the candidate.</param>
        /// <returns>The value to minimise.</returns>
        double ComputeExtremeResult(double[] aGenome);
    }
}
