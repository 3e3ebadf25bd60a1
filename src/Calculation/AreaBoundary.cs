/*
 * Stores a left and a right double value, with no logic.
 */
namespace Quarovan.WTIStability.Calculation
{
    public class AreaBoundary
    {
        public double RightValue { get; set; }

        public double LeftValue { get; set; }
    }
}
