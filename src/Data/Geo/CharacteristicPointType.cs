namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// Types of the characteristic points of a surface line.
    /// </summary>
    public enum CharacteristicPointType
    {
        /// <summary>
        /// The outer (river side) end of the traffic load.
        /// </summary>
        TrafficLoadOutside,

        /// <summary>
        /// The inner (polder side) end of the traffic load.
        /// </summary>
        TrafficLoadInside,

        /// <summary>
        /// The leftmost point where a slip plane may enter the surface.
        /// </summary>
        EntryPointL,

        /// <summary>
        /// Former name of TrafficLoadOutside.
        /// </summary>
        DikeTrafficLoadOutside = TrafficLoadOutside,

        /// <summary>
        /// Former name of TrafficLoadInside.
        /// </summary>
        DikeTrafficLoadInside = TrafficLoadInside
    }
}
