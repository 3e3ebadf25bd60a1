/*
 * Runs one stability calculation for the model option held by a StabilityModel and turns its
 * outcome into a StabilityAssessmentCalculationResult. The public Execute maps the option to a
 * method, and the private Execute sends it to a Run method. That method first overwrites the
 * model's search settings, then runs StabilitySafetyFactorCalculation and gathers its messages
 * into LogMessages. The curve is read back from the model's MinimumSafetyCurve, so the model is
 * both input and output and is changed by the run. LogMessages is cleared at the start of each
 * run, so it holds only the latest run's messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// Calculate stability for a given supported model option.
    /// </summary>
    [XmlOldName("Quarovan.Ringtoets.StabilityInwardsCalculation")]
    public class StabilityInwardsCalculation
    {
        /// <summary>
        /// All Run methods share this object; its Execute creates a new StabilityCalculation on
        /// each call, so no calculation object is reused between runs.
        /// </summary>
        internal StabilitySafetyFactorCalculation StabilitySafetyFactorCalculation = new StabilitySafetyFactorCalculation();
        private readonly List<LogMessage> logMessages = new List<LogMessage>();

        /// <summary>
        /// List with log messages added to make a calculation.
        /// </summary>
        public List<LogMessage> LogMessages
        {
            get
            {
                return logMessages;
            }
        }

        /// <summary>
        /// Execute calculation for given parameters
        /// </summary>
        /// <param name="stabilityModel"></param>
        public StabilityAssessmentCalculationResult Execute(StabilityModel stabilityModel)
        {
            // LiftvanAlgemeen maps to Bishop and Liftvan maps to UpliftVan; any other option
            // throws NotSupportedException before the model is touched.
            switch (stabilityModel.ModelOption)
            {
                case ModelOptions.LiftvanAlgemeen:
                    {
                        return Execute(stabilityModel, StabilityMethod.Bishop);
                    }
                case ModelOptions.Spencer:
                    {
                        return Execute(stabilityModel, StabilityMethod.Spencer);
                    }
                case ModelOptions.Liftvan:
                    {
                        return Execute(stabilityModel, StabilityMethod.UpliftVan);
                    }

                default:
                    throw new NotSupportedException(stabilityModel.ModelOption.ToString());
            }
        }

        private StabilityAssessmentCalculationResult Execute(StabilityModel stabilityModel, StabilityMethod stabilityMethod)
        {
            LogMessages.Clear();
            // This is read before the Run methods because their settings always set
            // GridOrientation to Inwards; the traffic load check below therefore uses the
            // orientation the caller gave.
            GridOrientation gridOrientation = stabilityModel.GridOrientation;

            SlidingCurve calculatedSlidingCurve;
            switch (stabilityMethod)
            {
                case StabilityMethod.Bishop:
                    calculatedSlidingCurve = RunBishop(stabilityModel);
                    break;
                case StabilityMethod.Spencer:
                    calculatedSlidingCurve = RunSpencer(stabilityModel);
                    break;
                case StabilityMethod.UpliftVan:
                    calculatedSlidingCurve = RunUpliftVan(stabilityModel);
                    break;
                default:
                    throw new NotImplementedException(string.Format("Modeloption {0} not implemented", stabilityModel.ModelOption));
            }

            // A null curve means there is no result: the factor of safety and ZValue become NaN
            // and Calculated is false. Otherwise ZValue is the safety factor minus one; for
            // example, 1.25 gives 0.25. ModelOption is read after the run, so it holds the value
            // that the settings method wrote.
            var result = new StabilityAssessmentCalculationResult()
                   {
                       FactorOfSafety = calculatedSlidingCurve != null ? calculatedSlidingCurve.SafetyFactor : Double.NaN,
                       ZValue = calculatedSlidingCurve != null ? calculatedSlidingCurve.SafetyFactor - 1 : Double.NaN,
                       Calculated = calculatedSlidingCurve != null,
                       Curve = calculatedSlidingCurve,
                       Waternet = stabilityModel.GeotechnicsData.CurrentWaternet,
                       WaternetDaily = stabilityModel.GeotechnicsData.CurrentWaternetDaily,
                       Location = stabilityModel.Location,
                       LocationDaily = stabilityModel.LocationDaily,
                       ModelOption = stabilityModel.ModelOption,
                       IsGridAuto = stabilityModel.SlipCircle.Auto,
                       AreForbiddenZonesAuto = stabilityModel.SlipPlaneConstraints.CreateZones && stabilityModel.SlipPlaneConstraints.AutomaticForbiddenZones,
                       SlipPlaneUpliftVan = stabilityModel.SlipPlaneUpliftVan,
                       XMinEntry = stabilityModel.SlipPlaneConstraints.XEntryMin,
                       XMaxEntry = stabilityModel.SlipPlaneConstraints.XEntryMax
                   };

            // Traffic load and the consolidation matrix are copied only when there is exactly one
            // uniform load, the caller's orientation was Outwards, and both traffic load
            // characteristic points are defined on the surface line.
            if (stabilityModel.UniformLoads.Count == 1 &&
                gridOrientation == GridOrientation.Outwards &&
                stabilityModel.SurfaceLine2.IsDefined(CharacteristicPointType.TrafficLoadInside) &&
                stabilityModel.SurfaceLine2.IsDefined(CharacteristicPointType.TrafficLoadOutside))
            {
                result.TrafficLoad = stabilityModel.UniformLoads;
                result.DegreeOfConsolidationMatrix = stabilityModel.ConsolidationMatrix;
            }
            
            // Copies the collected entries into the result; they include the inner calculation's
            // messages and any error added by the Run method.
            result.Messages.AddRange(LogMessages);

            return result;
        }

        internal SlidingCurve RunUpliftVan(StabilityModel locationInfo)
        {
            SetUpliftVanSettings(locationInfo);
            
            AssessmentCalculationResult result = StabilitySafetyFactorCalculation.Execute(locationInfo);
            
            LogMessages.AddRange(result.Messages);

            // The inner result counts as calculated only when the model received a minimum safety
            // curve, so when no curve is found an error is logged and null is returned.
            if (!result.Calculated)
            {
                LogMessages.Add(new LogMessage(LogMessageType.Error, this, LocalizationManager.GetTranslatedText(this, "UpliftVanCalculationError")));
            }
            return locationInfo.MinimumSafetyCurve;
        }

        internal SlidingCurve RunSpencerHigh(StabilityModel stabilityModel)
        {
            // Sets the slip plane position on the model before the normal Spencer run, and the
            // changed position stays on the model afterwards; RunSpencerLow works the same way.
            stabilityModel.SlipPlanePosition = SlipPlanePosition.High;
            return RunSpencer(stabilityModel);
        }

        internal SlidingCurve RunSpencerLow(StabilityModel stabilityModel)
        {
            stabilityModel.SlipPlanePosition = SlipPlanePosition.Low;
            return RunSpencer(stabilityModel);
        }

        internal SlidingCurve RunSpencer(StabilityModel stabilityModel)
        {
            // The settings go into the model before the run because the model is the only input
            // passed on.
            SetSpencerSettings(stabilityModel);

            AssessmentCalculationResult result = StabilitySafetyFactorCalculation.Execute(stabilityModel);

            LogMessages.AddRange(result.Messages);

            if (!result.Calculated)
            {
                LogMessages.Add(new LogMessage(LogMessageType.Error, this, LocalizationManager.GetTranslatedText(this, "SpencerCalculationError")));
            }
            return stabilityModel.MinimumSafetyCurve;
        }

        /// <summary>
        /// Uplift-Van runs with inward grid orientation, the Liftvan option and the grid search
        /// algorithm.
        /// </summary>
        private static void SetUpliftVanSettings(StabilityModel stabilityModel)
        {
            stabilityModel.GridOrientation = GridOrientation.Inwards;
            stabilityModel.ModelOption = ModelOptions.Liftvan;
            stabilityModel.SearchAlgorithm = SearchAlgorithm.Grid;
        }

        private SlidingCurve RunBishop(StabilityModel stabilityModel)
        {
            SetBishopSettings(stabilityModel);

            AssessmentCalculationResult result = StabilitySafetyFactorCalculation.Execute(stabilityModel);

            LogMessages.AddRange(result.Messages);

            if (!result.Calculated)
            {
                LogMessages.Add(new LogMessage(LogMessageType.Error, this, LocalizationManager.GetTranslatedText(this, "UpliftVanCalculationError")));
            }
            return stabilityModel.MinimumSafetyCurve;

        }

        /// <summary>
        /// Bishop uses the same inward orientation and grid search as Uplift-Van and differs only
        /// in the LiftvanAlgemeen option.
        /// </summary>
        private static void SetBishopSettings(StabilityModel stabilityModel)
        {
            stabilityModel.GridOrientation = GridOrientation.Inwards;
            stabilityModel.ModelOption = ModelOptions.LiftvanAlgemeen;
            stabilityModel.SearchAlgorithm = SearchAlgorithm.Grid;
        }

        private static void SetSpencerSettings(StabilityModel locationInfo)
        {
            locationInfo.GridOrientation = GridOrientation.Inwards;
            locationInfo.ModelOption = ModelOptions.Spencer;
            locationInfo.SearchAlgorithm = SearchAlgorithm.Spencer;
            // Ensures the Spencer search has at least one slip plane by adding a default SlipPlane
            // when the list is empty; a list that already has entries is left as it is.
            if (!locationInfo.SlipPlanes.Any())
            {
                locationInfo.SlipPlanes.Add(new SlipPlane());
            }
        }
    }
}
