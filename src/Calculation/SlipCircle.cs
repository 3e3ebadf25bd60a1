namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// The search area of Bishop slip circles.
    /// </summary>
    public class SlipCircle
    {
        /// <summary>
        /// Both parts start as new objects, so a new search area holds all-zero grid and tangent
        /// settings rather than nulls.
        /// </summary>
        private SlipCircleGrid slipCircleGrid = new SlipCircleGrid();
        private SlipCircleTangentLine slipCircleTangentLine = new SlipCircleTangentLine();
        private bool auto;

        /// <summary>
        /// Gets or sets the grid of centres.
        /// </summary>
        public SlipCircleGrid SlipCircleGrid
        {
            get { return slipCircleGrid; }
            set { slipCircleGrid = value; }
        }

        /// <summary>
        /// Gets or sets the tangent lines.
        /// </summary>
        public SlipCircleTangentLine SlipCircleTangentLine
        {
            get { return slipCircleTangentLine; }
            set { slipCircleTangentLine = value; }
        }

        /// <summary>
        /// Gets or sets whether the tangent lines lie at the soil layer boundaries.
        /// </summary>
        public bool Auto
        {
            get { return auto; }
            set { auto = value; }
        }
    }
}
