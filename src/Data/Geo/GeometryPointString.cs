using System;
using System.Collections.Generic;
using Quarovan.WTIStability.Calculation;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// An open string of points in the x-z plane, such as a surface line or a waternet line.
    /// </summary>
    public class GeometryPointString
    {
        private const double tolerance = 1e-6;
        private readonly List<Point2D> calcPoints = new List<Point2D>();
        private string name;
        private bool isFrozen;
        private double minX;
        private double maxX;
        private double maxZ;

        /// <summary>
        /// Gets the points of the string.
        /// </summary>
        public List<Point2D> CalcPoints
        {
            get { return calcPoints; }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets whether the last point joins the first.
        /// </summary>
        protected virtual bool IsClosed
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the z of the string at x, linear between the points; beyond the ends the end z is kept.
        /// </summary>
        /// <param name="x">The horizontal coordinate.</param>
        /// <returns>The z at x.</returns>
        public double GetZatX(double x)
        {
            int index = 0;
            return GetZatX(x, ref index);
        }

        /// <summary>
        /// Gets the z of the string at x, starting the search at a given point.
        /// </summary>
        /// <param name="x">The horizontal coordinate.</param>
        /// <param name="index">The index of the point to start from; updated to the segment found.</param>
        /// <returns>The z at x.</returns>
        public double GetZatX(double x, ref int index)
        {
            int count = calcPoints.Count;
            if (count == 0)
            {
                return double.NaN;
            }
            if (x <= calcPoints[0].X)
            {
                return calcPoints[0].Z;
            }
            if (x >= calcPoints[count - 1].X)
            {
                return calcPoints[count - 1].Z;
            }
            if (index < 1 || index >= count || calcPoints[index - 1].X > x)
            {
                index = 1;
            }
            while (index < count - 1 && calcPoints[index].X < x)
            {
                index++;
            }
            Point2D start = calcPoints[index - 1];
            Point2D end = calcPoints[index];
            return HelpFunctions.LinInpolY(start.X, start.Z, end.X, end.Z, x);
        }

        /// <summary>
        /// Gets every z where the vertical at x meets the string.
        /// </summary>
        /// <param name="x">The horizontal coordinate.</param>
        /// <returns>The z coordinates, in the order of the segments.</returns>
        public List<double> GetAllZatXForSurface(double x)
        {
            return GetAllZatXForLine(x);
        }

        /// <summary>
        /// Gets every z where the vertical at x meets the string; a vertical segment at x gives both its ends.
        /// </summary>
        /// <param name="x">The horizontal coordinate.</param>
        /// <returns>The z coordinates, in the order of the segments.</returns>
        public List<double> GetAllZatXForLine(double x)
        {
            var result = new List<double>();
            for (int i = 0; i < SegmentCount(calcPoints, IsClosed); i++)
            {
                Point2D start = calcPoints[i];
                Point2D end = calcPoints[(i + 1) % calcPoints.Count];
                if (x < Math.Min(start.X, end.X) - tolerance || x > Math.Max(start.X, end.X) + tolerance)
                {
                    continue;
                }
                if (Math.Abs(end.X - start.X) < tolerance)
                {
                    AddDistinct(result, start.Z);
                    AddDistinct(result, end.Z);
                }
                else
                {
                    AddDistinct(result, HelpFunctions.LinInpolY(start.X, start.Z, end.X, end.Z, x));
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the crossings of this open string with another string; the closing segment of a loop counts.
        /// </summary>
        /// <param name="other">The other string.</param>
        /// <returns>The crossing points.</returns>
        public List<Point2D> IntersectionXzPointsWithGeometryString(GeometryPointString other)
        {
            return Intersections(calcPoints, false, other.calcPoints, other.IsClosed);
        }

        /// <summary>
        /// Gets the crossings of this string, taken as a closed loop, with an open polyline.
        /// </summary>
        /// <param name="points">The points of the polyline.</param>
        /// <returns>The crossing points.</returns>
        public List<Point2D> ClosedGeometryIntersectionXzPointsWithGeometryPointList(List<Point2D> points)
        {
            return Intersections(calcPoints, true, points, false);
        }

        /// <summary>
        /// Gets the smallest x.
        /// </summary>
        public double GetMinX()
        {
            return isFrozen ? minX : -Largest(point => -point.X);
        }

        /// <summary>
        /// Gets the largest x.
        /// </summary>
        public double GetMaxX()
        {
            return isFrozen ? maxX : Largest(point => point.X);
        }

        /// <summary>
        /// Gets the largest z.
        /// </summary>
        public double GetMaxZ()
        {
            return isFrozen ? maxZ : Largest(point => point.Z);
        }

        /// <summary>
        /// Marks that the points will not change any more, so that the bounds are kept instead of recomputed.
        /// </summary>
        public void Freeze()
        {
            isFrozen = false;
            minX = GetMinX();
            maxX = GetMaxX();
            maxZ = GetMaxZ();
            isFrozen = true;
        }

        private double Largest(Func<Point2D, double> value)
        {
            double result = double.MinValue;
            foreach (Point2D point in calcPoints)
            {
                result = Math.Max(result, value(point));
            }
            return result;
        }

        private static int SegmentCount(List<Point2D> points, bool closed)
        {
            if (points.Count < 2)
            {
                return 0;
            }
            return closed ? points.Count : points.Count - 1;
        }

        private static void AddDistinct(List<double> values, double value)
        {
            foreach (double existing in values)
            {
                if (Math.Abs(existing - value) < tolerance)
                {
                    return;
                }
            }
            values.Add(value);
        }

        /// <summary>
        /// Adds a point unless the list holds one at the same place.
        /// </summary>
        internal static void AddDistinct(List<Point2D> points, Point2D point)
        {
            if (!points.Exists(p => HelpFunctions.Distance2D(p.X, p.Z, point.X, point.Z) < tolerance))
            {
                points.Add(point);
            }
        }

        private static List<Point2D> Intersections(List<Point2D> first, bool firstClosed, List<Point2D> second, bool secondClosed)
        {
            var result = new List<Point2D>();
            int secondCount = SegmentCount(second, secondClosed);
            for (int i = 0; i < SegmentCount(first, firstClosed); i++)
            {
                Point2D a = first[i];
                Point2D b = first[(i + 1) % first.Count];
                for (int j = 0; j < secondCount; j++)
                {
                    Point2D c = second[j];
                    Point2D d = second[(j + 1) % second.Count];
                    double xs, zs;
                    if (HelpFunctions.IntersectLines(a.X, a.Z, b.X, b.Z, c.X, c.Z, d.X, d.Z, out xs, out zs))
                    {
                        AddDistinct(result, new Point2D(xs, zs));
                    }
                }
            }
            return result;
        }
    }
}
