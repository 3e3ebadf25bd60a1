namespace Quarovan.WTIStability.Levenberg
{
    /// <summary>
    /// The interval [start, start + range] in which a gene of the genetic algorithm lies.
    /// </summary>
    public class TBounds
    {
        private readonly double start;
        private readonly double range;

        /// <summary>
        /// Initializes a new instance of the <see cref="TBounds"/> class.
        /// </summary>
        /// <param name="start">The lowest value of the gene.</param>
        /// <param name="range">The width of the interval, so the highest value is start + range.</param>
        public TBounds(double start, double range)
        {
            this.start = start;
            this.range = range;
        }

        /// <summary>
        /// Gets the lowest value of the gene.
        /// </summary>
        internal double Start
        {
            get
            {
                return start;
            }
        }

        /// <summary>
        /// Gets the width of the interval.
        /// </summary>
        internal double Range
        {
            get
            {
                return range;
            }
        }
    }
}
