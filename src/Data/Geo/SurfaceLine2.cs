namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// The surface line of a cross section with its characteristic points.
    /// </summary>
    public class SurfaceLine2
    {
        private GeometryPointString geometry = new GeometryPointString();
        private readonly CharacteristicPointSet characteristicPoints = new CharacteristicPointSet();

        /// <summary>
        /// Gets or sets the points of the surface line, from river to polder.
        /// </summary>
        public GeometryPointString Geometry
        {
            get { return geometry; }
            set { geometry = value; }
        }

        /// <summary>
        /// Gets the characteristic points.
        /// </summary>
        public CharacteristicPointSet CharacteristicPoints
        {
            get { return characteristicPoints; }
        }

        /// <summary>
        /// Tells whether the surface line has a characteristic point of a type.
        /// </summary>
        /// <param name="type">The type of the point.</param>
        /// <returns>True when the point is defined.</returns>
        public bool IsDefined(CharacteristicPointType type)
        {
            return characteristicPoints.GetGeometryPoint(type) != null;
        }
    }
}
