namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// The phreatic line: the free water level.
    /// </summary>
    public class PhreaticLine : GeometryPointString
    {
    }
}
