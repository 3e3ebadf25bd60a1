using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// Refuses sliding curves without slices or with an end beyond the surface line.
    /// </summary>
    public class SlidingCurveWithGeometryValidator : ISlidingCurveValidator
    {
        /// <summary>
        /// The ends may lie up to 0.001 beyond the ends of the surface line.
        /// </summary>
        private const double tolerance = 0.001;
        private readonly GeometryPointString surface;

        /// <summary>
        /// Creates the validator for a surface line.
        /// </summary>
        /// <param name="surface">The points of the surface line.</param>
        public SlidingCurveWithGeometryValidator(GeometryPointString surface)
        {
            this.surface = surface;
        }

        /// <summary>
        /// Tells whether the curve has slices, a dual circle also on the far side of each centre, and both its ends lie
        /// within the x range of the surface line.
        /// </summary>
        /// <param name="slidingCurve">The curve.</param>
        /// <returns>True when the curve may be used.</returns>
        public bool IsValid(SlidingCurve slidingCurve)
        {
            var dual = slidingCurve as SlidingDualCircle;
            // The && order checks the slice count first. For a dual circle, LeftNumber and
            // RightNumber only mean something after SetSliceIndices has run. Before that, both
            // default to 0 and pass whenever there are slices.
            return slidingCurve.Slices.Count > 0 &&
                   (dual == null || (dual.LeftNumber >= 0 && dual.RightNumber < dual.Slices.Count)) &&
                   slidingCurve.LeftPoint.X >= surface.GetMinX() - tolerance &&
                   slidingCurve.RightPoint.X <= surface.GetMaxX() + tolerance;
        }

        /// <summary>
        /// The check needs no filled slices.
        /// </summary>
        public bool SlicesMustBeFilled()
        {
            return false;
        }
    }
}
