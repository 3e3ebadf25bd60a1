namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// Dilatancy of a soil relative to its friction angle.
    /// </summary>
    public enum DilatancyType
    {
        /// <summary>
        /// Dilatancy equal to the friction angle: cohesion and friction angle are used as they are.
        /// </summary>
        Phi,

        /// <summary>
        /// No dilatancy.
        /// </summary>
        Zero,

        /// <summary>
        /// Dilatancy equal to minus the friction angle.
        /// </summary>
        MinusPhi
    }
}
