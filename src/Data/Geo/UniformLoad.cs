using System;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A uniform load on the surface between two x coordinates.
    /// </summary>
    public class UniformLoad
    {
        private double xStart;
        private double xEnd;
        private double magnitude;
        private LoadTypeEnum loadType;
        private SurfaceLine2 surfaceLine2;

        /// <summary>
        /// Kinds of uniform loads.
        /// </summary>
        public enum LoadTypeEnum
        {
            /// <summary>
            /// A permanent load.
            /// </summary>
            Permanent,

            /// <summary>
            /// A temporary load, such as traffic.
            /// </summary>
            Uniform
        }

        /// <summary>
        /// Gets or sets the x where the load starts.
        /// </summary>
        public double XStart
        {
            get { return xStart; }
            set { xStart = value; }
        }

        /// <summary>
        /// Gets or sets the x where the load ends.
        /// </summary>
        public double XEnd
        {
            get { return xEnd; }
            set { xEnd = value; }
        }

        /// <summary>
        /// Gets or sets the magnitude (kPa).
        /// </summary>
        public double Magnitude
        {
            get { return magnitude; }
            set { magnitude = value; }
        }

        /// <summary>
        /// Gets or sets the kind of load.
        /// </summary>
        public LoadTypeEnum LoadType
        {
            get { return loadType; }
            set { loadType = value; }
        }

        /// <summary>
        /// Gets or sets the surface line the load stands on.
        /// </summary>
        public SurfaceLine2 SurfaceLine2
        {
            get { return surfaceLine2; }
            set { surfaceLine2 = value; }
        }

        /// <summary>
        /// Gets the moment about x = xCentre of the part of the load between xStart and xEnd,
        /// counter-clockwise positive: (xCentre - middle of the part) x magnitude x length of the part.
        /// </summary>
        /// <param name="xCentre">The x of the point of rotation.</param>
        /// <param name="xStart">The left end of the part to count.</param>
        /// <param name="xEnd">The right end of the part to count.</param>
        /// <returns>The moment (kNm/m).</returns>
        public double GetMomentRoundX(double xCentre, double xStart, double xEnd)
        {
            double left = Math.Max(this.xStart, xStart);
            double right = Math.Min(this.xEnd, xEnd);
            if (right <= left)
            {
                return 0.0;
            }
            return (xCentre - 0.5 * (left + right)) * magnitude * (right - left);
        }
    }
}
