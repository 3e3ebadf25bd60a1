using System.Collections.Generic;
using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// A free sliding plane, calculated with Spencer's method.
    /// </summary>
    public class SlidingPlane : SlidingCurve
    {
        /// <summary>
        /// The points must run left to right. CreateSlices copies them into the point string it
        /// slices.
        /// </summary>
        private List<Point2D> spencerSlipPlane = new List<Point2D>();

        /// <summary>
        /// Gets or sets the points of the plane from left to right.
        /// </summary>
        public List<Point2D> SpencerSlipPlane
        {
            get { return spencerSlipPlane; }
            set { spencerSlipPlane = value; }
        }
    }
}
