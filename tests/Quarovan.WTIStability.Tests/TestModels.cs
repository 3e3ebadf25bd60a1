using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability.Tests
{
    /// <summary>
    /// Geometry and models made in code for the tests.
    /// </summary>
    public static class TestModels
    {
        public static T Line<T>(params double[] xz) where T : GeometryPointString, new()
        {
            var line = new T();
            for (int i = 0; i < xz.Length; i += 2)
            {
                line.CalcPoints.Add(new Point2D(xz[i], xz[i + 1]));
            }
            return line;
        }

        public static SoilLayer2D Layer(Soil soil, bool isAquifer, params double[] xz)
        {
            var layer = new SoilLayer2D { Soil = soil, IsAquifer = isAquifer };
            layer.GeometrySurface.OuterLoop = Line<GeometryLoop>(xz);
            return layer;
        }

        /// <summary>
        /// A clay blanket from 0 to -3 over a sand aquifer down to -20, from x = 0 to 10.
        /// </summary>
        public static SoilProfile2D BlanketProfile(Soil clay, Soil sand)
        {
            var profile = new SoilProfile2D();
            profile.Surfaces.Add(Layer(clay, false, 0, 0, 10, 0, 10, -3, 0, -3));
            profile.Surfaces.Add(Layer(sand, true, 0, -3, 10, -3, 10, -20, 0, -20));
            return profile;
        }
    }
}
