using System.Collections.Generic;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A 1D soil profile: the layers on a vertical, from the top down.
    /// </summary>
    public class SoilProfile1D
    {
        private readonly List<SoilLayer1D> layers = new List<SoilLayer1D>();

        /// <summary>
        /// Gets the layers, from the top down.
        /// </summary>
        public List<SoilLayer1D> Layers
        {
            get { return layers; }
        }

        /// <summary>
        /// Gets the number of layers.
        /// </summary>
        public int LayerCount
        {
            get { return layers.Count; }
        }

        /// <summary>
        /// Gets the level of the top of the profile.
        /// </summary>
        public double TopLevel
        {
            get { return layers.Count > 0 ? layers[0].TopLevel : double.NaN; }
        }

        /// <summary>
        /// Gets the aquifer layers, from the top down.
        /// </summary>
        public List<SoilLayer1D> GetAquiferLayers()
        {
            return layers.FindAll(layer => layer.IsAquifer);
        }

        /// <summary>
        /// Gets the level of the top of the highest aquifer, or NaN when there is none.
        /// </summary>
        public double GetTopLevelOfHighestAquifer()
        {
            List<SoilLayer1D> aquifers = GetAquiferLayers();
            return aquifers.Count > 0 ? aquifers[0].TopLevel : double.NaN;
        }
    }
}
