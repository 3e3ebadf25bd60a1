namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// Refuses sliding curves that enter the surface outside the entry limits.
    /// </summary>
    public class SlidingCurveValidator : ISlidingCurveValidator
    {
        private readonly SlipPlaneConstraints slipPlaneConstraints;

        /// <summary>
        /// Creates the validator for the limits of entry.
        /// </summary>
        /// <param name="slipPlaneConstraints">The limits; they apply when CreateZones is set, NaN is no limit.</param>
        public SlidingCurveValidator(SlipPlaneConstraints slipPlaneConstraints)
        {
            this.slipPlaneConstraints = slipPlaneConstraints;
        }

        /// <summary>
        /// Tells whether the left end of the curve lies within [XEntryMin, XEntryMax].
        /// </summary>
        /// <param name="slidingCurve">The curve.</param>
        /// <returns>True when the curve may be used.</returns>
        public bool IsValid(SlidingCurve slidingCurve)
        {
            // With CreateZones off, every curve passes whatever the limits hold.
            if (!slipPlaneConstraints.CreateZones)
            {
                return true;
            }
            double x = slidingCurve.LeftPoint.X;
            // The negated comparisons make a NaN limit refuse nothing, since any comparison with
            // NaN is false. With XEntryMin NaN and XEntryMax 10, x = 12 fails and x = -5 passes.
            return !(x < slipPlaneConstraints.XEntryMin) && !(x > slipPlaneConstraints.XEntryMax);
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
