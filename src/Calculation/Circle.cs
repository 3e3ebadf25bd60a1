namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// Object consisting of the parameters of a slip circle.
    /// </summary>
    public class Circle
    {
        /// <summary>
        /// x-coordinate of the centre of the slip circle
        /// </summary>
        public double Xcentre { get; set; }

        /// <summary>
        /// z-coordinate of the centre of the slip circle
        /// </summary>
        public double Zcentre { get; set; }

        /// <summary>
        /// Radius of the slip circle
        /// </summary>
        public double Radius { get; set; }

        /// <summary>
        /// x-coordinate of most left point part of the circle
        /// </summary>
        public double XleftSide { get; set; }

        /// <summary>
        /// x-coordinate of most right point part of the circle
        /// </summary>
        public double XrightSide { get; set; }
    }
}
