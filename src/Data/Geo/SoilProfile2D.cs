using System;
using System.Collections.Generic;
using Quarovan.WTIStability.Calculation;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A 2D soil profile: soil layers as polygons in the cross section.
    /// </summary>
    public class SoilProfile2D
    {
        private const double tolerance = 1e-6;
        private readonly List<SoilLayer2D> surfaces = new List<SoilLayer2D>();
        private readonly List<PreConsolidationStress> preconsolidationStresses = new List<PreConsolidationStress>();

        /// <summary>
        /// Gets the layers.
        /// </summary>
        public List<SoilLayer2D> Surfaces
        {
            get { return surfaces; }
        }

        /// <summary>
        /// Gets the preconsolidation stresses.
        /// </summary>
        public List<PreConsolidationStress> PreconsolidationStresses
        {
            get { return preconsolidationStresses; }
        }

        /// <summary>
        /// Gets the layers met by the vertical at x, cut from the polygons, from the top down.
        /// </summary>
        /// <param name="x">The horizontal coordinate.</param>
        /// <returns>The 1D profile at x.</returns>
        public SoilProfile1D GetSoilProfile1D(double x)
        {
            var levels = new List<double>();
            foreach (SoilLayer2D layer in surfaces)
            {
                levels.AddRange(layer.GeometrySurface.OuterLoop.GetAllZatXForLine(x));
            }
            levels.Sort();
            levels.Reverse();

            var profile = new SoilProfile1D();
            SoilLayer2D previous = null;
            for (int i = 1; i < levels.Count; i++)
            {
                if (levels[i - 1] - levels[i] < tolerance)
                {
                    continue;
                }
                SoilLayer2D layer = GetSoilLayer(new Point2D(x, 0.5 * (levels[i - 1] + levels[i])));
                if (layer == null)
                {
                    previous = null;
                }
                else if (layer == previous)
                {
                    profile.Layers[profile.LayerCount - 1].BottomLevel = levels[i];
                }
                else
                {
                    profile.Layers.Add(new SoilLayer1D { TopLevel = levels[i - 1], BottomLevel = levels[i], Soil = layer.Soil, IsAquifer = layer.IsAquifer });
                    previous = layer;
                }
            }
            return profile;
        }

        /// <summary>
        /// Gets the layer whose polygon holds a point; a point on the boundary counts as held.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns>The layer, or null when no polygon holds the point.</returns>
        public SoilLayer2D GetSoilLayer(Point2D point)
        {
            foreach (SoilLayer2D layer in surfaces)
            {
                if (IsInLoop(layer.GeometrySurface.OuterLoop.CalcPoints, point))
                {
                    return layer;
                }
            }
            return null;
        }

        private static bool IsInLoop(List<Point2D> loop, Point2D point)
        {
            bool inside = false;
            for (int i = 0, j = loop.Count - 1; i < loop.Count; j = i++)
            {
                Point2D a = loop[j];
                Point2D b = loop[i];
                double length = HelpFunctions.Distance2D(a.X, a.Z, b.X, b.Z);
                double cross = (b.X - a.X) * (point.Z - a.Z) - (b.Z - a.Z) * (point.X - a.X);
                if (Math.Abs(cross) <= tolerance * Math.Max(length, 1.0) &&
                    point.X >= Math.Min(a.X, b.X) - tolerance && point.X <= Math.Max(a.X, b.X) + tolerance &&
                    point.Z >= Math.Min(a.Z, b.Z) - tolerance && point.Z <= Math.Max(a.Z, b.Z) + tolerance)
                {
                    return true;
                }
                if ((a.Z > point.Z) != (b.Z > point.Z) &&
                    point.X < a.X + (point.Z - a.Z) * (b.X - a.X) / (b.Z - a.Z))
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }
}
