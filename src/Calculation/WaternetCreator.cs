namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// Creates waternets for a location.
    /// </summary>
    public class WaternetCreator
    {
        /// <summary>
        /// The hydraulic conditions at a location from which a waternet is made.
        /// </summary>
        public class Location
        {
        }
    }
}
