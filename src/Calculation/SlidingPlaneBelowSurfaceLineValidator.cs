/*
 * Rejects a sliding plane when the midpoint of any slice bottom lies above the given surface line,
 * allowing a tolerance of delta; other sliding curve types always pass.
 */
using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability.Calculation
{
    public class SlidingPlaneBelowSurfaceLineValidator : ISlidingCurveValidator
    {
        private const double delta = 0.00001;

        private readonly GeometryPointString geometryPointString;

        public SlidingPlaneBelowSurfaceLineValidator(GeometryPointString geometryPointString)
        {
            this.geometryPointString = geometryPointString;
        }

        #region ISlidingCurveValidator implementation

        public bool IsValid(SlidingCurve slidingCurve)
        {
            if (slidingCurve is SlidingPlane)
            {
                foreach (Slice slice in slidingCurve.Slices)
                {
                    // Only the middle of the slice base is checked; for example, a surface at z
                    // 2.0 accepts a midpoint at 2.000005 but rejects one at 2.0001.
                    double z = (slice.BottomLeftZ + slice.BottomRightZ) / 2;
                    double x = (slice.BottomLeftX + slice.BottomRightX) / 2;
                    double zSurfaceLine = geometryPointString.GetZatX(x);
                    if (z > zSurfaceLine + delta)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false, so slices need not be filled before this check runs.
        /// </summary>
        public bool SlicesMustBeFilled()
        {
            return false;
        }

        #endregion
    }
}
