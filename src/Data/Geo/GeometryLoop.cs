namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A closed string of points: the last point joins the first, which is not repeated.
    /// </summary>
    public class GeometryLoop : GeometryPointString
    {
        /// <summary>
        /// Gets whether the last point joins the first: always for a loop.
        /// </summary>
        protected override bool IsClosed
        {
            get { return true; }
        }
    }
}
