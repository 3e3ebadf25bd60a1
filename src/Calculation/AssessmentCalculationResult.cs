using System.Collections.Generic;
using Quarovan.WTIStability.Data.Standard;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// The result of a safety factor calculation.
    /// </summary>
    public class AssessmentCalculationResult
    {
        /// <summary>
        /// ZValue is stored separately from FactorOfSafety; setting one never updates the other, so
        /// callers set both.
        /// </summary>
        private double factorOfSafety;
        private double zValue;
        private bool calculated;
        /// <summary>
        /// The list is created once and never replaced; callers add messages to it through
        /// Messages.
        /// </summary>
        private readonly List<LogMessage> messages = new List<LogMessage>();

        /// <summary>
        /// Gets or sets the safety factor.
        /// </summary>
        public double FactorOfSafety
        {
            get { return factorOfSafety; }
            set { factorOfSafety = value; }
        }

        /// <summary>
        /// Gets or sets the safety factor less one.
        /// </summary>
        public double ZValue
        {
            get { return zValue; }
            set { zValue = value; }
        }

        /// <summary>
        /// Gets or sets whether a critical slip plane was found.
        /// </summary>
        public bool Calculated
        {
            get { return calculated; }
            set { calculated = value; }
        }

        /// <summary>
        /// Gets the log messages.
        /// </summary>
        public List<LogMessage> Messages
        {
            get { return messages; }
        }
    }
}
