using System.Collections.Generic;
using Quarovan.WTIStability.Calculation;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// Geometric routines in the x-z plane.
    /// </summary>
    public static class Routines2D
    {
        /// <summary>
        /// Gets the points where a circle crosses a line segment.
        /// </summary>
        /// <param name="x">The x of the centre.</param>
        /// <param name="z">The z of the centre.</param>
        /// <param name="r">The radius.</param>
        /// <param name="x1">The x of the start of the segment.</param>
        /// <param name="x2">The x of the end of the segment.</param>
        /// <param name="z1">The z of the start of the segment.</param>
        /// <param name="z2">The z of the end of the segment.</param>
        /// <returns>None, one or two points.</returns>
        public static List<Point2D> IntersectCircleline(double x, double z, double r, double x1, double x2, double z1, double z2)
        {
            int count;
            double xs1, zs1, xs2, zs2;
            HelpFunctions.Intersect_Circle_line(x, z, r, x1, x2, z1, z2, out count, out xs1, out zs1, out xs2, out zs2);
            var result = new List<Point2D>();
            if (count > 0)
            {
                result.Add(new Point2D(xs1, zs1));
            }
            if (count > 1)
            {
                result.Add(new Point2D(xs2, zs2));
            }
            return result;
        }
    }
}
