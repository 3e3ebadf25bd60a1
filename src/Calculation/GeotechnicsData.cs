using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// The waternets of a model.
    /// </summary>
    public class GeotechnicsData
    {
        private Waternet currentWaternet = new Waternet();
        /// <summary>
        /// Unlike CurrentWaternet, which starts as an empty waternet, this stays null until set, so
        /// callers must check it before use.
        /// </summary>
        private Waternet currentWaternetDaily;

        /// <summary>
        /// Gets or sets the waternet.
        /// </summary>
        public Waternet CurrentWaternet
        {
            get { return currentWaternet; }
            set { currentWaternet = value; }
        }

        /// <summary>
        /// Gets or sets the waternet of daily conditions, named "WaternetDaily".
        /// </summary>
        public Waternet CurrentWaternetDaily
        {
            get { return currentWaternetDaily; }
            set { currentWaternetDaily = value; }
        }
    }
}
