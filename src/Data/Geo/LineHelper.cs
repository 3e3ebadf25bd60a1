using System;
using System.Collections.Generic;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// Crossings of polylines with circles.
    /// </summary>
    public static class LineHelper
    {
        /// <summary>
        /// Gets the points where a circle crosses an open polyline.
        /// </summary>
        /// <param name="xCentre">The x of the centre.</param>
        /// <param name="zCentre">The z of the centre.</param>
        /// <param name="radius">The radius.</param>
        /// <param name="points">The points of the polyline.</param>
        /// <returns>The crossings, each once.</returns>
        public static IList<Point2D> IntersectionPointsWithCircle(double xCentre, double zCentre, double radius, List<Point2D> points)
        {
            var result = new List<Point2D>();
            for (int i = 1; i < points.Count; i++)
            {
                foreach (Point2D point in Routines2D.IntersectCircleline(xCentre, zCentre, radius, points[i - 1].X, points[i].X, points[i - 1].Z, points[i].Z))
                {
                    GeometryPointString.AddDistinct(result, point);
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the points where a circle crosses a surface that is extended horizontally beyond both ends.
        /// </summary>
        /// <param name="xCentre">The x of the centre.</param>
        /// <param name="zCentre">The z of the centre.</param>
        /// <param name="radius">The radius.</param>
        /// <param name="surface">The points of the surface, from left to right.</param>
        /// <returns>The crossings, each once.</returns>
        public static List<Point2D> ExtendedSurfaceIntersectionPointsWithCircle(double xCentre, double zCentre, double radius, List<Point2D> surface)
        {
            var extended = new List<Point2D>(surface);
            if (surface.Count > 0)
            {
                Point2D first = surface[0];
                Point2D last = surface[surface.Count - 1];
                extended.Insert(0, new Point2D(Math.Min(first.X, xCentre - radius) - 1.0, first.Z));
                extended.Add(new Point2D(Math.Max(last.X, xCentre + radius) + 1.0, last.Z));
            }
            return (List<Point2D>) IntersectionPointsWithCircle(xCentre, zCentre, radius, extended);
        }
    }
}
