namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A point of the geometry, such as a characteristic point or the centre of a slip circle.
    /// </summary>
    public class GeometryPoint : Point2D
    {
        /// <summary>
        /// Creates a point at the origin.
        /// </summary>
        public GeometryPoint()
        {
        }

        /// <summary>
        /// Creates a point.
        /// </summary>
        /// <param name="x">The horizontal coordinate.</param>
        /// <param name="z">The vertical coordinate.</param>
        public GeometryPoint(double x, double z) : base(x, z)
        {
        }
    }
}
