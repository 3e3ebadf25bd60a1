using System.Collections.Generic;

namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// The characteristic points of a surface line, by type.
    /// </summary>
    public class CharacteristicPointSet : Dictionary<CharacteristicPointType, GeometryPoint>
    {
        /// <summary>
        /// Gets the point of a type.
        /// </summary>
        /// <param name="type">The type of the point.</param>
        /// <returns>The point, or null when the surface line has none of that type.</returns>
        public GeometryPoint GetGeometryPoint(CharacteristicPointType type)
        {
            GeometryPoint point;
            return TryGetValue(type, out point) ? point : null;
        }
    }
}
