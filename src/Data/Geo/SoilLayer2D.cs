namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A layer of a 2D soil profile: a soil within a surface.
    /// </summary>
    public class SoilLayer2D
    {
        private GeometrySurface geometrySurface = new GeometrySurface();
        private Soil soil;
        private bool isAquifer;

        /// <summary>
        /// Gets or sets the surface of the layer.
        /// </summary>
        public GeometrySurface GeometrySurface
        {
            get { return geometrySurface; }
            set { geometrySurface = value; }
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
