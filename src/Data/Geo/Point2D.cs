using System;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A point in the vertical x-z plane; points compare by x, then by z.
    /// </summary>
    public class Point2D : IComparable<Point2D>
    {
        private double x;
        private double z;

        /// <summary>
        /// Creates a point at the origin.
        /// </summary>
        public Point2D()
        {
        }

        /// <summary>
        /// Creates a point.
        /// </summary>
        /// <param name="x">The horizontal coordinate.</param>
        /// <param name="z">The vertical coordinate.</param>
        public Point2D(double x, double z)
        {
            this.x = x;
            this.z = z;
        }

        /// <summary>
        /// Gets or sets the horizontal coordinate.
        /// </summary>
        public double X
        {
            get { return x; }
            set { x = value; }
        }

        /// <summary>
        /// Gets or sets the vertical coordinate.
        /// </summary>
        public double Z
        {
            get { return z; }
            set { z = value; }
        }

        /// <summary>
        /// Compares by x, then by z.
        /// </summary>
        /// <param name="other">The point to compare with.</param>
        /// <returns>Less than zero when this point comes first.</returns>
        public int CompareTo(Point2D other)
        {
            int result = x.CompareTo(other.x);
            return result != 0 ? result : z.CompareTo(other.z);
        }
    }
}
