using System.Collections.Generic;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;
using Quarovan.WTIStability.Levenberg;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// The input of a stability calculation.
    /// </summary>
    public class StabilityModel
    {
        /// <summary>
        /// StabilityInwardsCalculation.Execute rejects this default of Bishop, so callers must set
        /// LiftvanAlgemeen, Spencer or Liftvan first.
        /// </summary>
        private ModelOptions modelOption = ModelOptions.Bishop;
        private SearchAlgorithm searchAlgorithm = SearchAlgorithm.Grid;
        /// <summary>
        /// The Run methods of StabilityInwardsCalculation reset this to Inwards. A caller's
        /// Outwards is therefore seen only before the run, where it decides whether traffic load is
        /// reported.
        /// </summary>
        private GridOrientation gridOrientation = GridOrientation.Inwards;
        /// <summary>
        /// This stays at the enum default until RunSpencerHigh or RunSpencerLow sets it.
        /// </summary>
        private SlipPlanePosition slipPlanePosition;
        private SurfaceLine2 surfaceLine2 = new SurfaceLine2();
        private SoilProfile2D soilProfile = new SoilProfile2D();
        private GeotechnicsData geotechnicsData = new GeotechnicsData();
        /// <summary>
        /// Both locations start null, unlike the other reference members, which each get a new
        /// instance.
        /// </summary>
        private WaternetCreator.Location location;
        private WaternetCreator.Location locationDaily;
        /// <summary>
        /// Execute in StabilityInwardsCalculation reads Count without a null check, so a null list
        /// there throws NullReferenceException.
        /// </summary>
        private List<UniformLoad> uniformLoads = new List<UniformLoad>();
        private DegreeofConsolidationMatrix consolidationMatrix = new DegreeofConsolidationMatrix();
        private List<MultiplicationFactorOnCPhiForUplift> multiplicationFactorsCPhiForUpliftList = new List<MultiplicationFactorOnCPhiForUplift>();
        private SlipCircle slipCircle = new SlipCircle();
        private SlipPlaneUpliftVan slipPlaneUpliftVan = new SlipPlaneUpliftVan();
        private SlipPlaneConstraints slipPlaneConstraints = new SlipPlaneConstraints();
        /// <summary>
        /// SetSpencerSettings calls Any() on this list, so it must not be null. When the list is
        /// empty, that method adds one default plane.
        /// </summary>
        private List<SlipPlane> slipPlanes = new List<SlipPlane>();
        /// <summary>
        /// This is null until set. StabilityInwardsCalculation returns this value after each run as
        /// the critical curve, so the value must be current after a calculation.
        /// </summary>
        private SlidingCurve minimumSafetyCurve;
        private bool onlyMinimumSafetyCurve;
        private double maximumSliceWidth = 1.0;
        private bool moveGrid = true;
        private int numberOfGridMoves = 50;
        private double maxAllowedAngleBetweenSlices = 15.0;
        /// <summary>
        /// This is a fraction of the slices. For example, with 20 slices, 0.8 asks that at least 16
        /// have their interslice force acting within the slice.
        /// </summary>
        private double requiredForcePointsInSlices = 0.8;
        private LevenbergMarquardtOptions levenbergMarquardtOptions = new LevenbergMarquardtOptions();
        private GeneticAlgorithmOptions geneticAlgorithmOptions = new GeneticAlgorithmOptions();

        /// <summary>
        /// Gets or sets the stability method.
        /// </summary>
        public ModelOptions ModelOption
        {
            get { return modelOption; }
            set { modelOption = value; }
        }

        /// <summary>
        /// Gets or sets the search algorithm.
        /// </summary>
        public SearchAlgorithm SearchAlgorithm
        {
            get { return searchAlgorithm; }
            set { searchAlgorithm = value; }
        }

        /// <summary>
        /// Gets or sets the direction of sliding.
        /// </summary>
        public GridOrientation GridOrientation
        {
            get { return gridOrientation; }
            set { gridOrientation = value; }
        }

        /// <summary>
        /// Gets or sets the position of the Spencer slip planes.
        /// </summary>
        public SlipPlanePosition SlipPlanePosition
        {
            get { return slipPlanePosition; }
            set { slipPlanePosition = value; }
        }

        /// <summary>
        /// Gets or sets the surface line.
        /// </summary>
        public SurfaceLine2 SurfaceLine2
        {
            get { return surfaceLine2; }
            set { surfaceLine2 = value; }
        }

        /// <summary>
        /// Gets or sets the 2D soil profile.
        /// </summary>
        public SoilProfile2D SoilProfile
        {
            get { return soilProfile; }
            set { soilProfile = value; }
        }

        /// <summary>
        /// Gets or sets the waternets.
        /// </summary>
        public GeotechnicsData GeotechnicsData
        {
            get { return geotechnicsData; }
            set { geotechnicsData = value; }
        }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        public WaternetCreator.Location Location
        {
            get { return location; }
            set { location = value; }
        }

        /// <summary>
        /// Gets or sets the location of daily conditions; when set, the daily waternet is used.
        /// </summary>
        public WaternetCreator.Location LocationDaily
        {
            get { return locationDaily; }
            set { locationDaily = value; }
        }

        /// <summary>
        /// Gets or sets the uniform loads.
        /// </summary>
        public List<UniformLoad> UniformLoads
        {
            get { return uniformLoads; }
            set { uniformLoads = value; }
        }

        /// <summary>
        /// Gets or sets the degrees of consolidation.
        /// </summary>
        public DegreeofConsolidationMatrix ConsolidationMatrix
        {
            get { return consolidationMatrix; }
            set { consolidationMatrix = value; }
        }

        /// <summary>
        /// Gets or sets the factors on cohesion and tan(phi) by uplift factor.
        /// </summary>
        public List<MultiplicationFactorOnCPhiForUplift> MultiplicationFactorsCPhiForUpliftList
        {
            get { return multiplicationFactorsCPhiForUpliftList; }
            set { multiplicationFactorsCPhiForUpliftList = value; }
        }

        /// <summary>
        /// Gets or sets the search area of Bishop circles.
        /// </summary>
        public SlipCircle SlipCircle
        {
            get { return slipCircle; }
            set { slipCircle = value; }
        }

        /// <summary>
        /// Gets or sets the search area of Uplift-Van planes.
        /// </summary>
        public SlipPlaneUpliftVan SlipPlaneUpliftVan
        {
            get { return slipPlaneUpliftVan; }
            set { slipPlaneUpliftVan = value; }
        }

        /// <summary>
        /// Gets or sets the limits of entry.
        /// </summary>
        public SlipPlaneConstraints SlipPlaneConstraints
        {
            get { return slipPlaneConstraints; }
            set { slipPlaneConstraints = value; }
        }

        /// <summary>
        /// Gets or sets the boundary planes of the Spencer search: the upper, then the lower.
        /// </summary>
        public List<SlipPlane> SlipPlanes
        {
            get { return slipPlanes; }
            set { slipPlanes = value; }
        }

        /// <summary>
        /// Gets or sets the critical slip plane, or the one to calculate.
        /// </summary>
        public SlidingCurve MinimumSafetyCurve
        {
            get { return minimumSafetyCurve; }
            set { minimumSafetyCurve = value; }
        }

        /// <summary>
        /// Gets or sets whether only MinimumSafetyCurve is calculated.
        /// </summary>
        public bool OnlyMinimumSafetyCurve
        {
            get { return onlyMinimumSafetyCurve; }
            set { onlyMinimumSafetyCurve = value; }
        }

        /// <summary>
        /// Gets or sets the largest width of a slice.
        /// </summary>
        public double MaximumSliceWidth
        {
            get { return maximumSliceWidth; }
            set { maximumSliceWidth = value; }
        }

        /// <summary>
        /// Gets or sets whether the grid moves while the minimum lies on its edge.
        /// </summary>
        public bool MoveGrid
        {
            get { return moveGrid; }
            set { moveGrid = value; }
        }

        /// <summary>
        /// Gets or sets the largest number of grid moves.
        /// </summary>
        public int NumberOfGridMoves
        {
            get { return numberOfGridMoves; }
            set { numberOfGridMoves = value; }
        }

        /// <summary>
        /// Gets or sets the largest angle between the bottoms of two slices of a Spencer plane (degrees).
        /// </summary>
        public double MaxAllowedAngleBetweenSlices
        {
            get { return maxAllowedAngleBetweenSlices; }
            set { maxAllowedAngleBetweenSlices = value; }
        }

        /// <summary>
        /// Gets or sets the smallest fraction of Spencer slices whose interslice force acts within the slice.
        /// </summary>
        public double RequiredForcePointsInSlices
        {
            get { return requiredForcePointsInSlices; }
            set { requiredForcePointsInSlices = value; }
        }

        /// <summary>
        /// Gets or sets the options of Levenberg-Marquardt.
        /// </summary>
        public LevenbergMarquardtOptions LevenbergMarquardtOptions
        {
            get { return levenbergMarquardtOptions; }
            set { levenbergMarquardtOptions = value; }
        }

        /// <summary>
        /// Gets or sets the options of the genetic algorithm.
        /// </summary>
        public GeneticAlgorithmOptions GeneticAlgorithmOptions
        {
            get { return geneticAlgorithmOptions; }
            set { geneticAlgorithmOptions = value; }
        }

        /// <summary>
        /// Gets whether the model uses Spencer's method.
        /// </summary>
        public bool IsSpencer
        {
            // This is true only for ModelOptions.Spencer. SetSpencerSettings makes it true, and
            // the Bishop and Uplift-Van settings make it false.
            get { return modelOption == ModelOptions.Spencer; }
        }

        /// <summary>
        /// Updates the settings that follow from the geometry: with automatic forbidden zones,
        /// the smallest x of entry becomes the x of EntryPointL.
        /// </summary>
        /// <param name="logMessages">The list that gets a warning when the surface line lacks EntryPointL.</param>
        public void UpdateAutomaticDefinitions(List<LogMessage> logMessages)
        {
            // Both flags must be set. With either one off, XEntryMin stays as given and
            // logMessages is not touched.
            if (slipPlaneConstraints.CreateZones && slipPlaneConstraints.AutomaticForbiddenZones)
            {
                GeometryPoint entryPoint = surfaceLine2.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.EntryPointL);
                if (entryPoint != null)
                {
                    // Only XEntryMin changes; XEntryMax keeps its value, so it may now lie below
                    // the new minimum.
                    slipPlaneConstraints.XEntryMin = entryPoint.X;
                }
                else
                {
                    // The old XEntryMin is kept. logMessages is used only here, so a null list
                    // throws only when this warning is due.
                    logMessages.Add(new LogMessage(LogMessageType.Warning, this, LocalizationManager.GetTranslatedText(this, "NoEntryPointL")));
                }
            }
        }
    }
}
