namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// The side of the active circle of an Uplift-Van plane.
    /// </summary>
    public enum ActiveSideType
    {
        /// <summary>
        /// The left circle is active.
        /// </summary>
        Left,

        /// <summary>
        /// The right circle is active.
        /// </summary>
        Right
    }
}
