/*
 * Runs one slope stability calculation from a StabilityModel and reports the outcome as a
 * CalculationResult plus a list of log messages. RunCalculation first picks a calculation class
 * for the model option and runs the pre-processing. It then picks a search processor from the
 * search algorithm and model option, attaches validators and the calculation to it, and either
 * searches for the minimum safety curve or evaluates a curve already given. Messages from the
 * pre-processing, the calculation and, on failure, the smooth-plane validators are merged into one
 * shared list. Any exception is turned into an error message instead of being thrown to the
 * caller.
 */
using System;
using System.Collections.Generic;
using Quarovan.WTIStability.Data.Standard;
using System.Linq;
using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// De class die de berekening start. Een nieuwe berekening wordt gestart door de functie RunCalculation te starten.
    /// </summary>
    
    public class StabilityCalculation
    {
        /// <summary>
        /// Holds the messages of the latest run only: RunCalculation clears it on entry, so one
        /// instance keeps no messages from earlier runs.
        /// </summary>
        private readonly List<LogMessage> logMessages = new List<LogMessage>();
        
        /// <summary>
        /// Getter voor de log berichten.
        /// </summary>
        public List<LogMessage> LogMessages
        {
            // Returns the live list, not a copy, so callers see later runs clear and refill it.
            get { return logMessages; }
        }

        /// <summary>
        /// Functie om de instabiliteitsberekening te starten.
        /// </summary>
        /// <param name="stabilityModel">Het invoer model dat aangeeft wat voor berekening moet worden gedaan.</param>
        /// <returns>CalculationResult.Succeeded indien er geen fouten waren, CalculationResult.UnexpectedError indien er wel fouten zijn waren</returns>
        public CalculationResult RunCalculation(StabilityModel stabilityModel)
        {
            try
            {
                 // Cleared before the model option is checked, so even an unsupported option
                 // leaves only the new error message.
                 LogMessages.Clear();
                //Select the calculation method.
                SlidingCurveCalculation calculation = GetStabilityCalculation(stabilityModel.ModelOption);

                //Create and initialise the pre-process of the calculation
                PreProcesStabilityCalculation preProcessStabilityCalculation = new PreProcesStabilityCalculation();
                // The pre-processing is initialised and started before it is handed to the
                // calculation, so the calculation receives an already processed state.
                preProcessStabilityCalculation.InitializePreProcessStabilityCalculation(stabilityModel);
                preProcessStabilityCalculation.StartPreProcessing(null);

                // Surface, phreatic line and water unit weight come from the model's current
                // waternet and surface line; a missing one raises an exception that the catch
                // below turns into UnexpectedError.
                calculation.PreProcessCalculation = preProcessStabilityCalculation;             
                calculation.Surface = stabilityModel.SurfaceLine2.Geometry;
                calculation.PhreaticLine = stabilityModel.GeotechnicsData.CurrentWaternet.PhreaticLine;
                calculation.GammaWater = stabilityModel.GeotechnicsData.CurrentWaternet.UnitWeight;

                //Select the algorithm to be used.
                SlidingCurvesProcessor processor = GetSlidingCurvesCalculator(stabilityModel);

                //Initialize the algorithm.
                processor.Initialize(stabilityModel);

                //Add some validators based on the model options.
                if (stabilityModel.IsSpencer)
                {
                    //By default the Spencer calculations need also validation of the forces acting on the slice.
                    processor.SlidingCurveValidators.Add(new SmoothSlidingPlaneValidator(
                        stabilityModel.MaxAllowedAngleBetweenSlices, stabilityModel.RequiredForcePointsInSlices));
                    // For Spencer these three validators are added ahead of the two general ones,
                    // so a Spencer run checks smoothness, ascent and position below the surface
                    // line before the constraints and geometry checks.
                    processor.SlidingCurveValidators.Add(new AscendingSlidingPlaneValidator());
                    processor.SlidingCurveValidators.Add(new SlidingPlaneBelowSurfaceLineValidator(stabilityModel.SurfaceLine2.Geometry));
                }

                // These two validators are added for every model option, after
                // processor.Initialize has run.
                processor.SlidingCurveValidators.Add(new SlidingCurveValidator(stabilityModel.SlipPlaneConstraints));
                processor.SlidingCurveValidators.Add(new SlidingCurveWithGeometryValidator(stabilityModel.SurfaceLine2.Geometry));
                
                // The calculation is attached only after the validators, right before the search
                // or evaluation that uses it.
                processor.Calculation = calculation;

                //Get the safety factor for the calc curve, only OR also calculate the minimum curve.
                if (stabilityModel.OnlyMinimumSafetyCurve && stabilityModel.MinimumSafetyCurve != null)
                {
                    // Evaluates only the given curve and ignores the returned factor;
                    // MinimumSafetyCurve stays non-null, so this branch ends as Succeeded unless
                    // something throws. If OnlyMinimumSafetyCurve is set but no curve is given,
                    // the full search runs instead.
                    processor.GetSafetyFactor(stabilityModel.MinimumSafetyCurve);
                }
                else
                {
                    //Perform the calculation.
                    stabilityModel.MinimumSafetyCurve = processor.Calculate();
                }

                //Get the results from the logmessages.
                LogMessages.AddRange(preProcessStabilityCalculation.LogMessages);
                // Messages are merged in a fixed order: pre-processing first, then calculation. If
                // an exception is thrown earlier, neither set is copied and only the exception
                // message remains.
                LogMessages.AddRange(calculation.LogMessages);

                //Get validators' logmessages.
                if (stabilityModel.MinimumSafetyCurve == null)
                {
                    // Smooth-plane evaluations are reported only when the search found no curve,
                    // to explain why the candidate planes were rejected.
                    foreach (var validator in processor.SlidingCurveValidators)
                    {
                        if (validator is SmoothSlidingPlaneValidator)
                        {
                            LogMessages.AddRange(((SmoothSlidingPlaneValidator) validator).LogEvaluations());
                        }
                    }
                }

                // A null curve after the search means no valid sliding plane was found; it is
                // reported as an error and returns UnexpectedError rather than Succeeded.
                if (stabilityModel.MinimumSafetyCurve == null)
                {
                    var logmessage = new LogMessage(LogMessageType.Error, this,
                        LocalizationManager.GetTranslatedText(this, "NoValidSlipCircles"));

                    LogMessages.Add(logmessage);
                    return CalculationResult.UnexpectedError;
                }                

                return CalculationResult.Succeeded;
            }
            catch (Exception exception)
            {
                // Any failure during selection, pre-processing or the search ends here: its
                // message is logged and UnexpectedError is returned.
                var logmessage = new LogMessage(LogMessageType.Error, this,
                    exception.Message);

                LogMessages.Add(logmessage);
                return CalculationResult.UnexpectedError;
            }
        }

        /// <summary>
        /// Selectie functie voor de class die de gevraagde instabiliteitsberekening uit gaat voeren.
        /// </summary>
        /// <param name="option">De opties (BishopsOption of UpliftVanOption) waarop de class geselecteerd gaat worden.</param>
        /// <returns>De class die de gevraagde instabiliteitsberekening uit gaat voeren.</returns>
        public SlidingCurveCalculation GetStabilityCalculation(ModelOptions option)
        {
            // Bishop and RingToets share BishopCalculation. Any other unlisted option throws with
            // the option name, and RunCalculation catches and logs that.
            switch (option)
            {
                case ModelOptions.UpliftVan:
                    return new UpliftVanCalculation();
                case ModelOptions.Bishop:
                case ModelOptions.RingToets:
                    return new BishopCalculation();
                case ModelOptions.Spencer:
                    return new SpencerCalculation();
                default:
                    throw new NotImplementedException(option.ToString());
            }
        }

        /// <summary>
        /// Selectie functie voor de class die het zoek algoritme uit gaat voeren.
        /// </summary>
        /// <param name="stabilityModel">Het invoer model met het geselecteerde zoek algoritme en de model opties.</param>
        /// <returns>De class die het gevraagde zoek algoritme uit gaat voeren.</returns>
        private SlidingCurvesProcessor GetSlidingCurvesCalculator(StabilityModel stabilityModel)
        {
            // The grid is created and filled from the model before any processor is chosen, for
            // every search algorithm.
            RTOCalculationgrid calculationgrid = new RTOCalculationgrid(stabilityModel);

            calculationgrid.CreateGrid(stabilityModel);

            // The search algorithm is checked first and the model option second. Spencer always
            // gets GeneticAlgorithmFreePlaneCalculation, with its sequence set per algorithm.
            if (stabilityModel.SearchAlgorithm == SearchAlgorithm.GeneticAlgorithm)
            {
                switch (stabilityModel.ModelOption)
                {
                    case ModelOptions.UpliftVan:
                        return new GeneticAlgorithmDualCircleCalculation(stabilityModel);
                    case ModelOptions.Bishop:
                    case ModelOptions.RingToets:
                        return new GeneticAlgorithmSingleCircleCalculation(stabilityModel.SlipCircle);
                    case ModelOptions.Spencer:
                        GeneticAlgorithmFreePlaneCalculation calculation = new GeneticAlgorithmFreePlaneCalculation(stabilityModel);
                        // The sequence is cleared before adding, so only the steps listed here
                        // run. For GeneticAlgorithm that is the genetic step alone, with
                        // IsLmCalculation false.
                        calculation.CalculationSequence.Clear();
                        calculation.CalculationSequence.Add(SearchAlgorithm.GeneticAlgorithm);
                        calculation.IsLmCalculation = false;

                        return calculation;
                    default:
                        throw new NotImplementedException("SlidingCurvesCalculator " + stabilityModel.ModelOption);
                }
            }
            // UpliftVan and Bishop get control calculations here. Spencer gets the same setup as
            // in the genetic branch: the genetic step only, with IsLmCalculation false.
            if (stabilityModel.SearchAlgorithm == SearchAlgorithm.ResultsTransferObject)
            {
                switch (stabilityModel.ModelOption)
                {
                    case ModelOptions.UpliftVan:
                        return new ControlUpliftcalculation();
                    case ModelOptions.Bishop:
                    case ModelOptions.RingToets:
                        return new ControlBishopCalculation(stabilityModel.SlipCircle);
                    case ModelOptions.Spencer:
                        GeneticAlgorithmFreePlaneCalculation calculation = new GeneticAlgorithmFreePlaneCalculation(stabilityModel);
                        calculation.CalculationSequence.Clear();
                        calculation.CalculationSequence.Add(SearchAlgorithm.GeneticAlgorithm);
                        calculation.IsLmCalculation = false;
                        return calculation;
                        
                    default:
                        throw new NotImplementedException("SlidingCurvesCalculator " + stabilityModel.ModelOption);
                }
            }

            // Only in this branch does Spencer get IsLmCalculation true, with Levenberg–Marquardt
            // as its single step.
            if (stabilityModel.SearchAlgorithm == SearchAlgorithm.LevenbergMarquardt)
            {
                switch (stabilityModel.ModelOption)
                {
                    case ModelOptions.UpliftVan:
                        return new LevenbergMarquardtDualCircleCalculation(stabilityModel);
                    case ModelOptions.Bishop:
                    case ModelOptions.RingToets:
                        return new LevenbergMarquardtSingleCircleCalculation(stabilityModel.SlipCircle);
                    // For example, the sequence becomes [LevenbergMarquardt] with IsLmCalculation
                    // true, while LmAfterGa below gives [GeneticAlgorithm, LevenbergMarquardt]
                    // with IsLmCalculation false.
                    case ModelOptions.Spencer:
                        GeneticAlgorithmFreePlaneCalculation calculation = new GeneticAlgorithmFreePlaneCalculation(stabilityModel);
                        calculation.CalculationSequence.Clear();
                        calculation.CalculationSequence.Add(SearchAlgorithm.LevenbergMarquardt);
                        calculation.IsLmCalculation = true;
                        return calculation;
                    default:
                        throw new NotImplementedException("SlidingCurvesCalculator " + stabilityModel.ModelOption);
                }
            }

            // For UpliftVan, Bishop and RingToets this branch builds the same Levenberg–Marquardt
            // processors as the branch above; only Spencer is set up differently.
            if (stabilityModel.SearchAlgorithm == SearchAlgorithm.LmAfterGa)
            {
                switch (stabilityModel.ModelOption)
                {
                    case ModelOptions.UpliftVan:
                        return new LevenbergMarquardtDualCircleCalculation(stabilityModel);
                    case ModelOptions.Bishop:
                    case ModelOptions.RingToets:
                        return new LevenbergMarquardtSingleCircleCalculation(stabilityModel.SlipCircle);
                    case ModelOptions.Spencer:
                        // Two steps are queued in order, first genetic and then
                        // Levenberg–Marquardt, so the second step runs after the first.
                        GeneticAlgorithmFreePlaneCalculation calculation = new GeneticAlgorithmFreePlaneCalculation(stabilityModel);
                        calculation.CalculationSequence.Clear();
                        calculation.CalculationSequence.Add(SearchAlgorithm.GeneticAlgorithm);
                        calculation.CalculationSequence.Add(SearchAlgorithm.LevenbergMarquardt);
                        calculation.IsLmCalculation = false;
                        return calculation;
                    default:
                        throw new NotImplementedException("SlidingCurvesCalculator " + stabilityModel.ModelOption);
                }
            }

            // Reached only for a search algorithm none of the four branches handles; the exception
            // names that algorithm.
            throw new NotImplementedException("SlidingCurvesCalculator " + stabilityModel.SearchAlgorithm);
        }
    }
}
