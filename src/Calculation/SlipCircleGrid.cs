namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// A grid of slip circle centres.
    /// </summary>
    public class SlipCircleGrid
    {
        /// <summary>
        /// All bounds and interval numbers start at zero. Nothing here keeps left below right or
        /// top above bottom, or the numbers positive, so callers must set consistent values.
        /// </summary>
        private double gridXLeft;
        private double gridXRight;
        private double gridZTop;
        private double gridZBottom;
        private int xIntervalNumber;
        private int zIntervalNumber;

        /// <summary>
        /// Gets or sets the x of the left side.
        /// </summary>
        public double GridXLeft
        {
            get { return gridXLeft; }
            set { gridXLeft = value; }
        }

        /// <summary>
        /// Gets or sets the x of the right side.
        /// </summary>
        public double GridXRight
        {
            get { return gridXRight; }
            set { gridXRight = value; }
        }

        /// <summary>
        /// Gets or sets the z of the top.
        /// </summary>
        public double GridZTop
        {
            get { return gridZTop; }
            set { gridZTop = value; }
        }

        /// <summary>
        /// Gets or sets the z of the bottom.
        /// </summary>
        public double GridZBottom
        {
            get { return gridZBottom; }
            set { gridZBottom = value; }
        }

        /// <summary>
        /// Gets or sets the number of intervals in x.
        /// </summary>
        public int XIntervalNumber
        {
            get { return xIntervalNumber; }
            set { xIntervalNumber = value; }
        }

        /// <summary>
        /// Gets or sets the number of intervals in z.
        /// </summary>
        public int ZIntervalNumber
        {
            get { return zIntervalNumber; }
            set { zIntervalNumber = value; }
        }
    }
}
