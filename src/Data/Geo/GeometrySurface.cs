namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A surface of the geometry, bounded by its outer loop.
    /// </summary>
    public class GeometrySurface
    {
        private GeometryLoop outerLoop = new GeometryLoop();

        /// <summary>
        /// Gets or sets the outer loop.
        /// </summary>
        public GeometryLoop OuterLoop
        {
            get { return outerLoop; }
            set { outerLoop = value; }
        }
    }
}
