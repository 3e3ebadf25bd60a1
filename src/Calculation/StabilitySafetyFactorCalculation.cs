using Quarovan.WTIStability.Data.Standard;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// Stability calculation class for calculations with the Dutch settings at a certain location.
    /// </summary>
    public class StabilitySafetyFactorCalculation
    {
        /// <summary>
        /// Execute the stability calculation.
        /// </summary>
        /// <returns>Calculation result</returns>
        public AssessmentCalculationResult Execute(StabilityModel stabilityModel)
        {
            var calculation = new StabilityCalculation();
            calculation.RunCalculation(stabilityModel);

            // With no minimum curve both values are NaN and Calculated is false. Otherwise ZValue
            // is the factor minus one, so a factor of 1.25 gives 0.25.
            var result = new AssessmentCalculationResult
                             {
                                 FactorOfSafety = stabilityModel.MinimumSafetyCurve != null ? stabilityModel.MinimumSafetyCurve.SafetyFactor : double.NaN,
                                 ZValue = stabilityModel.MinimumSafetyCurve != null ? stabilityModel.MinimumSafetyCurve.SafetyFactor - 1.0 : double.NaN,
                                 Calculated = stabilityModel.MinimumSafetyCurve != null
                             };

            result.Messages.AddRange(calculation.LogMessages);

            return result;
        }
    }
}
