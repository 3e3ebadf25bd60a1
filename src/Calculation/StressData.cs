/*
 * Holds a pore pressure and a total pressure at one vertical coordinate.
 */
namespace Quarovan.WTIStability.Calculation
{
    public struct StressData
    {
        public double ZCoordinate;

        public double PorePressure;

        public double TotalPressure;
    }
}
