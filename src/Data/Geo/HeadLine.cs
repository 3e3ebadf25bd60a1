namespace Quarovan.WTIStability.Data.Geo
{
    /// <summary>
    /// A head line: the piezometric level of a waternet line.
    /// </summary>
    public class HeadLine : GeometryPointString
    {
    }
}
