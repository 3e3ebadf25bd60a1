using System;
using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// A part of an interpolation column between two levels, with the stresses at its four corners.
    /// </summary>
    public class InterpolationArea
    {
        /// <summary>
        /// Results of DetermineParameters; they stay 0 until it is called and go stale when corners
        /// or factors change afterwards.
        /// </summary>
        private double totalStress;
        private double soilStress;
        private double pnLinePore;
        private double aanpasPore;
        private double porePressureDueToDegreeofConsolidationLoad;
        private double effectiveStressDaily;
        private double suMeasured;
        /// <summary>
        /// Each corner starts as its own new point, so a new area has no null corner.
        /// </summary>
        private InterpolationPoint topLeftPoint = new InterpolationPoint();
        private InterpolationPoint topRightPoint = new InterpolationPoint();
        private InterpolationPoint bottomLeftPoint = new InterpolationPoint();
        private InterpolationPoint bottomRightPoint = new InterpolationPoint();
        private double helpZTopLeft;
        private double helpZTopRight;
        private double helpZBottomLeft;
        private double helpZBottomRight;
        private Soil soil;
        private SoilLayer2D soilLayer;
        private double pop;
        private double ocr;
        private double phi;
        private double cohesion;
        private ShearStrengthModel shearStrenghModel;
        private DilatancyType dilatancyType;
        private double dilatancy;
        private double degreeOfConsolidationDueToLoad;
        /// <summary>
        /// Both default to 1, the neutral factor, and a copy takes them over.
        /// </summary>
        private double multiplicationFactorCPhiLeft = 1.0;
        private double multiplicationFactorCPhiRight = 1.0;
        private InterpolationArea topLayerArea;
        private InterpolationArea bottomLayerArea;
        private double horizontalInterpolationFactor;
        private double verticalInterpolationFactor;
        private double zCoordinate;
        private double effectiveStress;

        /// <summary>
        /// Creates an empty area.
        /// </summary>
        public InterpolationArea()
        {
        }

        /// <summary>
        /// Creates a copy of an area with copies of its corners.
        /// </summary>
        /// <param name="area">The area to copy.</param>
        public InterpolationArea(InterpolationArea area)
        {
            // Corners are copied, so changing the copy's stresses leaves the original alone, while
            // soil, layer and the top and bottom layer areas stay shared. The interpolation
            // factors, ZCoordinate, EffectiveStress and the results of DetermineParameters are not
            // copied and start at 0, so the copy needs its factors set and DetermineParameters
            // called again.
            topLeftPoint = new InterpolationPoint(area.topLeftPoint);
            topRightPoint = new InterpolationPoint(area.topRightPoint);
            bottomLeftPoint = new InterpolationPoint(area.bottomLeftPoint);
            bottomRightPoint = new InterpolationPoint(area.bottomRightPoint);
            helpZTopLeft = area.helpZTopLeft;
            helpZTopRight = area.helpZTopRight;
            helpZBottomLeft = area.helpZBottomLeft;
            helpZBottomRight = area.helpZBottomRight;
            soil = area.soil;
            soilLayer = area.soilLayer;
            pop = area.pop;
            ocr = area.ocr;
            phi = area.phi;
            cohesion = area.cohesion;
            shearStrenghModel = area.shearStrenghModel;
            dilatancyType = area.dilatancyType;
            dilatancy = area.dilatancy;
            degreeOfConsolidationDueToLoad = area.degreeOfConsolidationDueToLoad;
            multiplicationFactorCPhiLeft = area.multiplicationFactorCPhiLeft;
            multiplicationFactorCPhiRight = area.multiplicationFactorCPhiRight;
            topLayerArea = area.topLayerArea;
            bottomLayerArea = area.bottomLayerArea;
        }

        /// <summary>
        /// Gets or sets the top left corner.
        /// </summary>
        public InterpolationPoint TopLeftPoint
        {
            get { return topLeftPoint; }
            set { topLeftPoint = value; }
        }

        /// <summary>
        /// Gets or sets the top right corner.
        /// </summary>
        public InterpolationPoint TopRightPoint
        {
            get { return topRightPoint; }
            set { topRightPoint = value; }
        }

        /// <summary>
        /// Gets or sets the bottom left corner.
        /// </summary>
        public InterpolationPoint BottomLeftPoint
        {
            get { return bottomLeftPoint; }
            set { bottomLeftPoint = value; }
        }

        /// <summary>
        /// Gets or sets the bottom right corner.
        /// </summary>
        public InterpolationPoint BottomRightPoint
        {
            get { return bottomRightPoint; }
            set { bottomRightPoint = value; }
        }

        /// <summary>
        /// Gets or sets the z of the top on the left help vertical.
        /// </summary>
        public double HelpZTopLeft
        {
            get { return helpZTopLeft; }
            set { helpZTopLeft = value; }
        }

        /// <summary>
        /// Gets or sets the z of the top on the right help vertical.
        /// </summary>
        public double HelpZTopRight
        {
            get { return helpZTopRight; }
            set { helpZTopRight = value; }
        }

        /// <summary>
        /// Gets or sets the z of the bottom on the left help vertical.
        /// </summary>
        public double HelpZBottomLeft
        {
            get { return helpZBottomLeft; }
            set { helpZBottomLeft = value; }
        }

        /// <summary>
        /// Gets or sets the z of the bottom on the right help vertical.
        /// </summary>
        public double HelpZBottomRight
        {
            get { return helpZBottomRight; }
            set { helpZBottomRight = value; }
        }

        /// <summary>
        /// Gets or sets the soil.
        /// </summary>
        public Soil Soil
        {
            get { return soil; }
            set { soil = value; }
        }

        /// <summary>
        /// Gets or sets the soil layer, or null.
        /// </summary>
        public SoilLayer2D SoilLayer
        {
            get { return soilLayer; }
            set { soilLayer = value; }
        }

        /// <summary>
        /// Gets or sets the pre-overburden pressure (kPa).
        /// </summary>
        public double POP
        {
            get { return pop; }
            set { pop = value; }
        }

        /// <summary>
        /// Gets or sets the overconsolidation ratio.
        /// </summary>
        public double OCR
        {
            get { return ocr; }
            set { ocr = value; }
        }

        /// <summary>
        /// Gets or sets the friction angle (degrees).
        /// </summary>
        public double Phi
        {
            get { return phi; }
            set { phi = value; }
        }

        /// <summary>
        /// Gets or sets the cohesion (kPa).
        /// </summary>
        public double Cohesion
        {
            get { return cohesion; }
            set { cohesion = value; }
        }

        /// <summary>
        /// Gets or sets the shear strength model.
        /// </summary>
        public ShearStrengthModel ShearStrenghModel
        {
            get { return shearStrenghModel; }
            set { shearStrenghModel = value; }
        }

        /// <summary>
        /// Gets or sets the dilatancy type.
        /// </summary>
        public DilatancyType DilatancyType
        {
            get { return dilatancyType; }
            set { dilatancyType = value; }
        }

        /// <summary>
        /// Gets or sets the dilatancy angle (degrees).
        /// </summary>
        public double Dilatancy
        {
            get { return dilatancy; }
            set { dilatancy = value; }
        }

        /// <summary>
        /// Gets or sets the degree of consolidation under the temporary load (%).
        /// </summary>
        public double DegreeOfConsolidationDueToLoad
        {
            get { return degreeOfConsolidationDueToLoad; }
            set { degreeOfConsolidationDueToLoad = value; }
        }

        /// <summary>
        /// Gets or sets the factor on cohesion and tan(phi) at the left side.
        /// </summary>
        public double MultiplicationFactorCPhiLeft
        {
            get { return multiplicationFactorCPhiLeft; }
            set { multiplicationFactorCPhiLeft = value; }
        }

        /// <summary>
        /// Gets or sets the factor on cohesion and tan(phi) at the right side.
        /// </summary>
        public double MultiplicationFactorCPhiRight
        {
            get { return multiplicationFactorCPhiRight; }
            set { multiplicationFactorCPhiRight = value; }
        }

        /// <summary>
        /// Gets or sets the top area of the layer with a measured shear strength.
        /// </summary>
        public InterpolationArea TopLayerArea
        {
            get { return topLayerArea; }
            set { topLayerArea = value; }
        }

        /// <summary>
        /// Gets or sets the bottom area of the layer with a measured shear strength.
        /// </summary>
        public InterpolationArea BottomLayerArea
        {
            get { return bottomLayerArea; }
            set { bottomLayerArea = value; }
        }

        /// <summary>
        /// Gets or sets the relative x in the area: 0 at the left, 1 at the right.
        /// </summary>
        public double HorizontalInterpolationFactor
        {
            get { return horizontalInterpolationFactor; }
            set { horizontalInterpolationFactor = value; }
        }

        /// <summary>
        /// Gets or sets the relative z in the area: 0 at the top, 1 at the bottom.
        /// </summary>
        public double VerticalInterpolationFactor
        {
            get { return verticalInterpolationFactor; }
            set { verticalInterpolationFactor = value; }
        }

        /// <summary>
        /// Gets or sets the z of the point asked for.
        /// </summary>
        public double ZCoordinate
        {
            get { return zCoordinate; }
            set { zCoordinate = value; }
        }

        /// <summary>
        /// Gets or sets the vertical effective stress at the point (kPa).
        /// </summary>
        public double EffectiveStress
        {
            get { return effectiveStress; }
            set { effectiveStress = value; }
        }

        /// <summary>
        /// Gets the total vertical stress (kPa) at the point, set by DetermineParameters.
        /// </summary>
        public double TotalStress
        {
            get { return totalStress; }
        }

        /// <summary>
        /// Gets the vertical stress of the soil weight only (kPa) at the point, set by DetermineParameters.
        /// </summary>
        public double SoilStress
        {
            get { return soilStress; }
        }

        /// <summary>
        /// Gets the pore pressure of the waternet (kPa) at the point, set by DetermineParameters.
        /// </summary>
        public double PnLinePore
        {
            get { return pnLinePore; }
        }

        /// <summary>
        /// Gets the adjusted pore pressure (kPa) at the point, set by DetermineParameters.
        /// </summary>
        public double AanpasPore
        {
            get { return aanpasPore; }
        }

        /// <summary>
        /// Gets the pore pressure of the unconsolidated temporary load (kPa) at the point, set by DetermineParameters.
        /// </summary>
        public double PorePressureDueToDegreeofConsolidationLoad
        {
            get { return porePressureDueToDegreeofConsolidationLoad; }
        }

        /// <summary>
        /// Gets the vertical effective stress of daily conditions (kPa) at the point, set by DetermineParameters.
        /// </summary>
        public double EffectiveStressDaily
        {
            get { return effectiveStressDaily; }
        }

        /// <summary>
        /// Gets the measured undrained shear strength (kPa) at the point, set by DetermineParameters.
        /// </summary>
        public double SuMeasured
        {
            get { return suMeasured; }
        }

        /// <summary>
        /// Gets whether the corners were filled from a daily waternet.
        /// </summary>
        public bool UseDaily
        {
            // Only the top-left corner is read, so all four corners are expected to be filled the
            // same way.
            get { return topLeftPoint.StressesDaily.UseDaily; }
        }

        /// <summary>
        /// Interpolates the corner values bilinearly at the horizontal and vertical interpolation factors.
        /// </summary>
        public void DetermineParameters()
        {
            // Both interpolation factors must be set before this call. Example: values 10, 20, 30
            // and 40 at top left, top right, bottom left and bottom right, with a horizontal
            // factor of 0.5 and a vertical factor of 0.25, give top 15, bottom 35 and a result of
            // 20. The daily effective stress comes from the daily stresses, the other stresses
            // from the normal ones.
            totalStress = Interpolate(p => p.StressesNormal.TotalStress);
            soilStress = Interpolate(p => p.StressesNormal.SoilStress);
            pnLinePore = Interpolate(p => p.StressesNormal.PnLinePore);
            aanpasPore = Interpolate(p => p.AanpasPore);
            porePressureDueToDegreeofConsolidationLoad = Interpolate(p => p.PorePressureDueToDegreeofConsolidationLoad);
            effectiveStressDaily = Interpolate(p => p.StressesDaily.EffectiveStress);
            suMeasured = Interpolate(p => p.SuMeasured);
        }

        /// <summary>
        /// Gets the POP that a preconsolidation stress gives at the point.
        /// </summary>
        /// <param name="stress">The preconsolidation stress (kPa).</param>
        /// <returns>The preconsolidation stress less the effective stress.</returns>
        public double DeterminePopFromPreconsolidationStress(double stress)
        {
            // EffectiveStress is set by the caller, not by DetermineParameters. Example: a stress
            // of 50 with an effective stress of 30 gives a POP of 20; a stress below the effective
            // stress gives a negative POP.
            return stress - effectiveStress;
        }

        /// <summary>
        /// Gets the z of the middle of the area.
        /// </summary>
        public double DetermineZCoorMid()
        {
            // A plain mean of the four corners, independent of both interpolation factors.
            return 0.25 * (topLeftPoint.ZCoordinate + topRightPoint.ZCoordinate + bottomLeftPoint.ZCoordinate + bottomRightPoint.ZCoordinate);
        }

        /// <summary>
        /// Gets the z of the top at the horizontal interpolation factor.
        /// </summary>
        public double ZCoordinateTop()
        {
            // Depends only on the horizontal factor, so it does not need DetermineParameters to
            // have run.
            return Between(topLeftPoint.ZCoordinate, topRightPoint.ZCoordinate);
        }

        /// <summary>
        /// Gets the z of the bottom at the horizontal interpolation factor.
        /// </summary>
        public double ZCoordinateBottom()
        {
            return Between(bottomLeftPoint.ZCoordinate, bottomRightPoint.ZCoordinate);
        }

        /// <summary>
        /// Gets the total pore pressure at the top at the horizontal interpolation factor.
        /// </summary>
        public double PorePressureTop()
        {
            return Between(topLeftPoint.StressesNormal.TotalPore, topRightPoint.StressesNormal.TotalPore);
        }

        /// <summary>
        /// Gets the total pore pressure at the bottom at the horizontal interpolation factor.
        /// </summary>
        public double PorePressureBottom()
        {
            return Between(bottomLeftPoint.StressesNormal.TotalPore, bottomRightPoint.StressesNormal.TotalPore);
        }

        /// <summary>
        /// Gets the total pore pressure at z, at the horizontal interpolation factor.
        /// </summary>
        /// <param name="z">The vertical coordinate.</param>
        public double PorePressureAtZ(double z)
        {
            // Linear in z between top and bottom at the horizontal factor only; the vertical
            // factor is not used, and z outside the area extrapolates. Example: top at z 0 with 0
            // kPa and bottom at z -10 with 100 kPa give 40 kPa at z -4. When top and bottom have
            // the same z, their mean pore pressure is returned.
            return HelpFunctions.LinInpolY(ZCoordinateTop(), PorePressureTop(), ZCoordinateBottom(), PorePressureBottom(), z);
        }

        /// <summary>
        /// A factor of 0 gives left and 1 gives right; factors outside 0 to 1 extrapolate.
        /// </summary>
        private double Between(double left, double right)
        {
            return left + horizontalInterpolationFactor * (right - left);
        }

        /// <summary>
        /// Interpolates along top and bottom at the horizontal factor first, then between them at
        /// the vertical factor.
        /// </summary>
        private double Interpolate(Func<InterpolationPoint, double> value)
        {
            double top = Between(value(topLeftPoint), value(topRightPoint));
            double bottom = Between(value(bottomLeftPoint), value(bottomRightPoint));
            return top + verticalInterpolationFactor * (bottom - top);
        }
    }
}
