namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A layer of a 1D soil profile.
    /// </summary>
    public class SoilLayer1D
    {
        private double topLevel;
        private double bottomLevel;
        private Soil soil;
        private bool isAquifer;

        /// <summary>
        /// Gets or sets the level of the top.
        /// </summary>
        public double TopLevel
        {
            get { return topLevel; }
            set { topLevel = value; }
        }

        /// <summary>
        /// Gets or sets the level of the bottom.
        /// </summary>
        public double BottomLevel
        {
            get { return bottomLevel; }
            set { bottomLevel = value; }
        }

        /// <summary>
        /// Gets or sets the soil.
        /// </summary>
        public Soil Soil
        {
            get { return soil; }
            set { soil = value; }
        }

        /// <summary>
        /// Gets or sets whether the layer is an aquifer.
        /// </summary>
        public bool IsAquifer
        {
            get { return isAquifer; }
            set { isAquifer = value; }
        }
    }
}
