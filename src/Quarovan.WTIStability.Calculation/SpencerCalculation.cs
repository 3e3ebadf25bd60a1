using System;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// Calculates the safety factor of a free sliding plane with Spencer's method.
    /// </summary>
    public class SpencerCalculation : SlidingCurveCalculation
    {
        /// <summary>
        /// Creates the slices of the plane.
        /// </summary>
        public override void CreateSlices(SlidingCurve slidingCurve)
        {
            throw new NotImplementedException();
        }
    }
}
