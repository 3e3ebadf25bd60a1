namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// Positions of the Spencer slip planes.
    /// </summary>
    public enum SlipPlanePosition
    {
        /// <summary>
        /// High slip planes.
        /// </summary>
        High,

        /// <summary>
        /// Low slip planes.
        /// </summary>
        Low
    }
}
