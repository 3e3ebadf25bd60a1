namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A preconsolidation stress measured at a point.
    /// </summary>
    public class PreConsolidationStress
    {
        private double x;
        private double z;
        private double stressValue;

        /// <summary>
        /// Gets or sets the x of the point.
        /// </summary>
        public double X
        {
            get { return x; }
            set { x = value; }
        }

        /// <summary>
        /// Gets or sets the z of the point.
        /// </summary>
        public double Z
        {
            get { return z; }
            set { z = value; }
        }

        /// <summary>
        /// Gets or sets the preconsolidation stress (kPa).
        /// </summary>
        public double StressValue
        {
            get { return stressValue; }
            set { stressValue = value; }
        }
    }
}
