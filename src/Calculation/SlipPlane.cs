using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// A free slip plane: its points from left to right.
    /// </summary>
    public class SlipPlane : GeometryPointString
    {
    }
}
