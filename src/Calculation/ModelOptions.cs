namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// Stability methods of a model.
    /// </summary>
    public enum ModelOptions
    {
        /// <summary>
        /// Bishop's method on slip circles.
        /// </summary>
        Bishop,

        /// <summary>
        /// Spencer's method on free slip planes.
        /// </summary>
        Spencer,

        /// <summary>
        /// The Uplift-Van method on two circles joined by a horizontal part.
        /// </summary>
        UpliftVan,

        /// <summary>
        /// Bishop's method, as used in Ringtoets.
        /// </summary>
        RingToets,

        /// <summary>
        /// Former name of UpliftVan.
        /// </summary>
        Liftvan = UpliftVan,

        /// <summary>
        /// Former name of Bishop.
        /// </summary>
        LiftvanAlgemeen = Bishop
    }
}
