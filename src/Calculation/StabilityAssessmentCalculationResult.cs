using System.Collections.Generic;
using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// The result of an assessment with its input.
    /// </summary>
    public class StabilityAssessmentCalculationResult : AssessmentCalculationResult
    {
        /// <summary>
        /// This is null when the calculation found no critical plane. FactorOfSafety and ZValue are
        /// then NaN and Calculated is false.
        /// </summary>
        private SlidingCurve curve;
        private Waternet waternet;
        private Waternet waternetDaily;
        private WaternetCreator.Location location;
        private WaternetCreator.Location locationDaily;
        private ModelOptions modelOption;
        private bool isGridAuto;
        /// <summary>
        /// This is true only when the constraints both create zones and make them automatic. Either
        /// flag alone gives false.
        /// </summary>
        private bool areForbiddenZonesAuto;
        private SlipPlaneUpliftVan slipPlaneUpliftVan;
        /// <summary>
        /// This is taken from the constraints as they stand after the run, whether or not forbidden
        /// zones are automatic.
        /// </summary>
        private double xMinEntry;
        private double xMaxEntry;
        /// <summary>
        /// StabilityInwardsCalculation fills this only for an outward grid with exactly one uniform
        /// load and both traffic load points on the surface line; otherwise it is null. It holds
        /// the model's own list, not a copy.
        /// </summary>
        private List<UniformLoad> trafficLoad;
        /// <summary>
        /// This is set under the same condition as the traffic load and is null otherwise, so the
        /// two are always present together.
        /// </summary>
        private DegreeofConsolidationMatrix degreeOfConsolidationMatrix;

        /// <summary>
        /// Gets or sets the critical slip plane.
        /// </summary>
        public SlidingCurve Curve
        {
            get { return curve; }
            set { curve = value; }
        }

        /// <summary>
        /// Gets or sets the waternet.
        /// </summary>
        public Waternet Waternet
        {
            get { return waternet; }
            set { waternet = value; }
        }

        /// <summary>
        /// Gets or sets the waternet of daily conditions.
        /// </summary>
        public Waternet WaternetDaily
        {
            get { return waternetDaily; }
            set { waternetDaily = value; }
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
        /// Gets or sets the location of daily conditions.
        /// </summary>
        public WaternetCreator.Location LocationDaily
        {
            get { return locationDaily; }
            set { locationDaily = value; }
        }

        /// <summary>
        /// Gets or sets the model option.
        /// </summary>
        public ModelOptions ModelOption
        {
            get { return modelOption; }
            set { modelOption = value; }
        }

        /// <summary>
        /// Gets or sets whether the tangent lines were automatic.
        /// </summary>
        public bool IsGridAuto
        {
            get { return isGridAuto; }
            set { isGridAuto = value; }
        }

        /// <summary>
        /// Gets or sets whether the entry limit was automatic.
        /// </summary>
        public bool AreForbiddenZonesAuto
        {
            get { return areForbiddenZonesAuto; }
            set { areForbiddenZonesAuto = value; }
        }

        /// <summary>
        /// Gets or sets the Uplift-Van search area.
        /// </summary>
        public SlipPlaneUpliftVan SlipPlaneUpliftVan
        {
            get { return slipPlaneUpliftVan; }
            set { slipPlaneUpliftVan = value; }
        }

        /// <summary>
        /// Gets or sets the smallest x of entry.
        /// </summary>
        public double XMinEntry
        {
            get { return xMinEntry; }
            set { xMinEntry = value; }
        }

        /// <summary>
        /// Gets or sets the largest x of entry.
        /// </summary>
        public double XMaxEntry
        {
            get { return xMaxEntry; }
            set { xMaxEntry = value; }
        }

        /// <summary>
        /// Gets or sets the traffic load.
        /// </summary>
        public List<UniformLoad> TrafficLoad
        {
            get { return trafficLoad; }
            set { trafficLoad = value; }
        }

        /// <summary>
        /// Gets or sets the degrees of consolidation under the traffic load.
        /// </summary>
        public DegreeofConsolidationMatrix DegreeOfConsolidationMatrix
        {
            get { return degreeOfConsolidationMatrix; }
            set { degreeOfConsolidationMatrix = value; }
        }
    }
}
