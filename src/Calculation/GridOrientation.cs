namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// Directions of the slip planes searched.
    /// </summary>
    public enum GridOrientation
    {
        /// <summary>
        /// Sliding inwards, towards the polder.
        /// </summary>
        Inwards,

        /// <summary>
        /// Sliding outwards, towards the river.
        /// </summary>
        Outwards,

        /// <summary>
        /// Sliding inwards with the traffic load on the dike.
        /// </summary>
        CountryPath
    }
}
