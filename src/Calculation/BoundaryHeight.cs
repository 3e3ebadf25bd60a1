namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// A level of a tangent line at a soil layer boundary.
    /// </summary>
    public class BoundaryHeight
    {
        /// <summary>
        /// Used as a tangent level: a circle's radius is its centre z minus this height.
        /// </summary>
        private double height;

        /// <summary>
        /// Gets or sets the level.
        /// </summary>
        public double Height
        {
            get { return height; }
            set { height = value; }
        }
    }
}
