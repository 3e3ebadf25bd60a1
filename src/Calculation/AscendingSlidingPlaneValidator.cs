/*
 * Checks a sliding curve: a sliding plane fails when any Spencer slip-plane point has a smaller X
 * than the point before it. Equal X values pass. Every other curve type passes, and slices need
 * not be filled.
 */
using Quarovan.WTIStability.Calculation;

namespace Quarovan.WTIStability.Calculation
{
    public class AscendingSlidingPlaneValidator : ISlidingCurveValidator
    {
        #region ISlidingCurveValidator Members

        public bool IsValid(SlidingCurve slidingCurve)
        {
            if (slidingCurve is SlidingPlane)
            {
                SlidingPlane slidingPlane = (SlidingPlane) slidingCurve;
                for (int i = 1; i < slidingPlane.SpencerSlipPlane.Count; i++)
                {
                    // One backward step anywhere rejects the whole plane, while a plane with fewer
                    // than two points passes.
                    if (slidingPlane.SpencerSlipPlane[i].X < slidingPlane.SpencerSlipPlane[i - 1].X)
                    {
                        return false;
                    }
                }
                return true;
            }
            return true; //other SlidingCurves are valid by default
        }

        public bool SlicesMustBeFilled()
        {
            return false;
        }

        #endregion
    }
}
