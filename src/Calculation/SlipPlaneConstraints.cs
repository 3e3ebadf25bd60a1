namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// Limits on where slip planes may enter the surface.
    /// </summary>
    public class SlipPlaneConstraints
    {
        /// <summary>
        /// CreateZones starts off, so the limits have no effect until it is set.
        /// </summary>
        private bool createZones;
        private bool automaticForbiddenZones;
        /// <summary>
        /// NaN stands for no limit. The validator's negated comparisons let every x pass a NaN
        /// bound.
        /// </summary>
        private double xEntryMin = double.NaN;
        private double xEntryMax = double.NaN;

        /// <summary>
        /// Gets or sets whether the entry limits apply.
        /// </summary>
        public bool CreateZones
        {
            get { return createZones; }
            set { createZones = value; }
        }

        /// <summary>
        /// Gets or sets whether the left entry limit is taken from EntryPointL.
        /// </summary>
        public bool AutomaticForbiddenZones
        {
            get { return automaticForbiddenZones; }
            set { automaticForbiddenZones = value; }
        }

        /// <summary>
        /// Gets or sets the smallest x of entry; NaN is no limit.
        /// </summary>
        public double XEntryMin
        {
            get { return xEntryMin; }
            set { xEntryMin = value; }
        }

        /// <summary>
        /// Gets or sets the largest x of entry; NaN is no limit.
        /// </summary>
        public double XEntryMax
        {
            get { return xEntryMax; }
            set { xEntryMax = value; }
        }
    }
}
