namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// Algorithms that search the critical slip plane.
    /// </summary>
    public enum SearchAlgorithm
    {
        /// <summary>
        /// A genetic algorithm.
        /// </summary>
        GeneticAlgorithm,

        /// <summary>
        /// A grid of centres and tangent lines.
        /// </summary>
        ResultsTransferObject,

        /// <summary>
        /// Levenberg-Marquardt from a start point.
        /// </summary>
        LevenbergMarquardt,

        /// <summary>
        /// A genetic algorithm followed by Levenberg-Marquardt.
        /// </summary>
        LmAfterGa,

        /// <summary>
        /// The grid search.
        /// </summary>
        Grid = ResultsTransferObject,

        /// <summary>
        /// The search for Spencer slip planes.
        /// </summary>
        Spencer = LmAfterGa
    }
}
