namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// The search area of Uplift-Van slip planes: a grid for each circle and the tangent lines.
    /// </summary>
    public class SlipPlaneUpliftVan
    {
        private SlipCircleGrid slipPlaneLeftGrid = new SlipCircleGrid();
        private SlipCircleGrid slipPlaneRightGrid = new SlipCircleGrid();
        private SlipCircleTangentLine slipPlaneTangentLine = new SlipCircleTangentLine();
        private ActiveSideType activeSide;

        /// <summary>
        /// Gets or sets the grid of the left circle's centres.
        /// </summary>
        public SlipCircleGrid SlipPlaneLeftGrid
        {
            get { return slipPlaneLeftGrid; }
            set { slipPlaneLeftGrid = value; }
        }

        /// <summary>
        /// Gets or sets the grid of the right circle's centres.
        /// </summary>
        public SlipCircleGrid SlipPlaneRightGrid
        {
            get { return slipPlaneRightGrid; }
            set { slipPlaneRightGrid = value; }
        }

        /// <summary>
        /// Gets or sets the tangent lines.
        /// </summary>
        public SlipCircleTangentLine SlipPlaneTangentLine
        {
            get { return slipPlaneTangentLine; }
            set { slipPlaneTangentLine = value; }
        }

        /// <summary>
        /// Gets or sets the tangent lines: the same object as SlipPlaneTangentLine.
        /// </summary>
        public SlipCircleTangentLine SlipCircleTangentLine
        {
            // SlipCircleTangentLine and SlipPlaneTangentLine read and write one field, so setting
            // either one replaces what the other returns.
            get { return slipPlaneTangentLine; }
            set { slipPlaneTangentLine = value; }
        }

        /// <summary>
        /// Gets or sets the side of the active circle.
        /// </summary>
        public ActiveSideType ActiveSide
        {
            get { return activeSide; }
            set { activeSide = value; }
        }
    }
}
