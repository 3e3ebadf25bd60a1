namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// The degree of consolidation of a layer under a consolidator.
    /// </summary>
    public class ConsolidationValue
    {
        private object consolidator;
        private object consolidated;
        private double percentage = 100;

        /// <summary>
        /// Gets or sets the consolidator, such as a uniform load.
        /// </summary>
        public object Consolidator
        {
            get { return consolidator; }
            set { consolidator = value; }
        }

        /// <summary>
        /// Gets or sets the consolidated soil layer.
        /// </summary>
        public object Consolidated
        {
            get { return consolidated; }
            set { consolidated = value; }
        }

        /// <summary>
        /// Gets or sets the degree of consolidation (%).
        /// </summary>
        public double Value
        {
            get { return percentage; }
            set { percentage = value; }
        }
    }
}
