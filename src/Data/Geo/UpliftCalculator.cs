using System;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// Calculates the safety against uplift of the blanket above the highest aquifer.
    /// </summary>
    public class UpliftCalculator
    {
        private SoilProfile2D soilProfile2D;
        private Waternet waternet;

        /// <summary>
        /// Gets or sets the soil profile.
        /// </summary>
        public SoilProfile2D SoilProfile2D
        {
            get { return soilProfile2D; }
            set { soilProfile2D = value; }
        }

        /// <summary>
        /// Gets or sets the waternet.
        /// </summary>
        public Waternet Waternet
        {
            get { return waternet; }
            set { waternet = value; }
        }

        /// <summary>
        /// Gets the uplift factor at x: the total vertical stress at the top of the highest aquifer divided by the water
        /// pressure there, which follows the head of the waternet line in that aquifer, or else the phreatic level.
        /// </summary>
        /// <param name="x">The horizontal coordinate.</param>
        /// <returns>The uplift factor; NaN when there is no aquifer at x.</returns>
        public double DetermineUpliftPotentialAtXAtTopOfHighestAquiferFromA2DProfile(double x)
        {
            SoilProfile1D profile = soilProfile2D.GetSoilProfile1D(x);
            if (profile.GetAquiferLayers().Count == 0)
            {
                return double.NaN;
            }
            SoilLayer1D aquifer = profile.GetAquiferLayers()[0];
            double zPhreatic = waternet.PhreaticLine != null ? waternet.PhreaticLine.GetZatX(x) : double.MinValue;

            double totalStress = Math.Max(0.0, zPhreatic - profile.TopLevel) * waternet.UnitWeight;
            foreach (SoilLayer1D layer in profile.Layers)
            {
                if (layer == aquifer)
                {
                    break;
                }
                double level = Math.Min(layer.TopLevel, Math.Max(layer.BottomLevel, zPhreatic));
                totalStress += (layer.TopLevel - level) * layer.Soil.AbovePhreaticLevel +
                               (level - layer.BottomLevel) * layer.Soil.BelowPhreaticLevel;
            }

            double head = zPhreatic;
            foreach (Waternet.IntersectWaterLine line in waternet.IntersectListOnlyWaterlines(x))
            {
                if (line.HeadLine != null && line.Z <= aquifer.TopLevel + 1e-3 && line.Z >= aquifer.BottomLevel - 1e-3)
                {
                    head = line.HeadLine.GetZatX(x);
                    break;
                }
            }
            return totalStress / ((head - aquifer.TopLevel) * waternet.UnitWeight);
        }
    }
}
