using System.Collections.Generic;
using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// A sliding curve: the slip plane with its slices and safety factor.
    /// </summary>
    public class SlidingCurve
    {
        /// <summary>
        /// The getter returns this same list, so callers add and remove slices in place; the field
        /// itself is never replaced.
        /// </summary>
        private readonly List<Slice> slices = new List<Slice>();
        private double safetyFactor;
        private double maximumSliceWidth;
        /// <summary>
        /// Both ends start as new points, so LeftPoint and RightPoint are not null unless a caller
        /// sets them to null.
        /// </summary>
        private Point2D leftPoint = new Point2D();
        private Point2D rightPoint = new Point2D();

        /// <summary>
        /// Gets the slices, from left to right.
        /// </summary>
        public List<Slice> Slices
        {
            get { return slices; }
        }

        /// <summary>
        /// Gets or sets the safety factor.
        /// </summary>
        public double SafetyFactor
        {
            get { return safetyFactor; }
            set { safetyFactor = value; }
        }

        /// <summary>
        /// Gets or sets the largest width of a slice.
        /// </summary>
        public double MaximumSliceWidth
        {
            get { return maximumSliceWidth; }
            set { maximumSliceWidth = value; }
        }

        /// <summary>
        /// Gets or sets the left end on the surface.
        /// </summary>
        public Point2D LeftPoint
        {
            get { return leftPoint; }
            set { leftPoint = value; }
        }

        /// <summary>
        /// Gets or sets the right end on the surface.
        /// </summary>
        public Point2D RightPoint
        {
            get { return rightPoint; }
            set { rightPoint = value; }
        }

        /// <summary>
        /// Sets the indices of the slices that mark the parts of the curve; a curve of one part has none.
        /// </summary>
        public virtual void SetSliceIndices()
        {
        }

        /// <summary>
        /// Sets the cohesion of the given slices.
        /// </summary>
        /// <param name="value">The cohesion.</param>
        /// <param name="indices">The indices of the slices.</param>
        public void UpdateCohesioniInSlices(double value, List<int> indices)
        {
            // Every index must lie in 0..Slices.Count-1, or the indexer throws. A repeated index
            // only sets the same value again, and an empty list changes nothing.
            foreach (int index in indices)
            {
                slices[index].Cohesion = value;
            }
        }

        /// <summary>
        /// Sets the friction angle of the given slices.
        /// </summary>
        /// <param name="value">The friction angle.</param>
        /// <param name="indices">The indices of the slices.</param>
        public void UpdatePhiInSlices(double value, List<int> indices)
        {
            // The same index rules apply as for the cohesion.
            foreach (int index in indices)
            {
                slices[index].Phi = value;
            }
        }
    }
}
