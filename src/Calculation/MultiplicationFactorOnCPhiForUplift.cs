namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// A factor on cohesion and tan(phi) for an uplift factor.
    /// </summary>
    public class MultiplicationFactorOnCPhiForUplift
    {
        /// <summary>
        /// One table row. The lookup sorts rows by UpliftFactor, clamps outside the table and
        /// interpolates linearly between neighbouring rows.
        /// </summary>
        private double upliftFactor;
        private double multiplicationFactor;

        /// <summary>
        /// Gets or sets the uplift factor.
        /// </summary>
        public double UpliftFactor
        {
            get { return upliftFactor; }
            set { upliftFactor = value; }
        }

        /// <summary>
        /// Gets or sets the factor on cohesion and tan(phi).
        /// </summary>
        public double MultiplicationFactor
        {
            get { return multiplicationFactor; }
            set { multiplicationFactor = value; }
        }
    }
}
