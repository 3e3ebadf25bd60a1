using System.Collections.Generic;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// The tangent lines of the slip circles.
    /// </summary>
    public class SlipCircleTangentLine
    {
        private double tangentLineZTop;
        private double tangentLineZBottom;
        private int tangentLineNumber;
        private bool isAutomaticGrid;
        /// <summary>
        /// The getter returns this same list, which is filled in place and never replaced.
        /// </summary>
        private readonly List<BoundaryHeight> boundaryHeights = new List<BoundaryHeight>();

        /// <summary>
        /// Gets or sets the level of the top tangent line.
        /// </summary>
        public double TangentLineZTop
        {
            get { return tangentLineZTop; }
            set { tangentLineZTop = value; }
        }

        /// <summary>
        /// Gets or sets the level of the bottom tangent line.
        /// </summary>
        public double TangentLineZBottom
        {
            get { return tangentLineZBottom; }
            set { tangentLineZBottom = value; }
        }

        /// <summary>
        /// Gets or sets the number of tangent lines.
        /// </summary>
        public int TangentLineNumber
        {
            get { return tangentLineNumber; }
            set { tangentLineNumber = value; }
        }

        /// <summary>
        /// Gets or sets whether the tangent lines follow the soil layer boundaries.
        /// </summary>
        public bool IsAutomaticGrid
        {
            get { return isAutomaticGrid; }
            set { isAutomaticGrid = value; }
        }

        /// <summary>
        /// Gets the tangent levels, filled by RTOCalculationgrid.
        /// </summary>
        public List<BoundaryHeight> BoundaryHeights
        {
            get { return boundaryHeights; }
        }

        /// <summary>
        /// Tells whether the tangent lines lie at the soil layer boundaries.
        /// </summary>
        public bool IsAutomaticAtBoundaries()
        {
            // This returns the same field as IsAutomaticGrid.
            return isAutomaticGrid;
        }
    }
}
