using System;
using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// Fills slices with weight, stresses, free water forces and strength, interpolated from the pre-processed columns.
    /// </summary>
    public class SlicesFiller
    {
        private PreProcesStabilityCalculation preProces;

        /// <summary>
        /// Gets or sets the pre-processing that holds the interpolation columns.
        /// </summary>
        public PreProcesStabilityCalculation PreProces
        {
            get { return preProces; }
            set { preProces = value; }
        }

        /// <summary>
        /// Fills a slice from the column and area at the middle of its bottom.
        /// </summary>
        /// <param name="slice">The slice to fill.</param>
        public void FillSlicesByInterpolation(Slice slice)
        {
            double width = slice.TopRightX - slice.TopLeftX;
            // The column is taken at the middle x of the slice bottom. Its data must be retrieved
            // before any of its values are read.
            InterpolationColumn column = preProces.GetColumnAtX(0.5 * (slice.BottomLeftX + slice.BottomRightX));
            column.RetrieveColumnData();
            // The vertical surface water force is negated. The horizontal one scales with the
            // height difference of the top, so a flat top gets none.
            slice.VPoreOnSurface = -column.PoreOnSurface * width;
            slice.HPoreOnSurface = column.PoreOnSurface * (slice.TopRightZ - slice.TopLeftZ);

            InterpolationArea area = column.GetArea(0.5 * (slice.BottomLeftZ + slice.BottomRightZ), 0.0);
            // With no area at the bottom middle, only the surface water forces are set. Stress,
            // weight and strength keep their earlier values.
            if (area == null)
            {
                return;
            }
            area.DetermineParameters();
            slice.EffectiveStress = area.TotalStress - (area.PnLinePore + area.AanpasPore + area.PorePressureDueToDegreeofConsolidationLoad);
            slice.Weight = area.SoilStress * width;

            switch (area.ShearStrenghModel)
            {
                case ShearStrengthModel.SuCalculated:
                    slice.Phi = 0.0;
                    slice.Cohesion = CalculateSu(area, area.UseDaily ? area.EffectiveStressDaily : slice.EffectiveStress);
                    break;
                case ShearStrengthModel.Cpot:
                    slice.Phi = 0.0;
                    slice.Cohesion = area.SuMeasured;
                    break;
                default:
                    // The factor is interpolated linearly between the left and right factors. For
                    // example, left 1.0, right 0.8 and fraction 0.5 give 0.9.
                    double factor = area.MultiplicationFactorCPhiLeft +
                                    area.HorizontalInterpolationFactor * (area.MultiplicationFactorCPhiRight - area.MultiplicationFactorCPhiLeft);
                    slice.Cohesion = factor * area.Cohesion;
                    // The factor scales tan(phi), not phi itself. For example, phi 30 with factor
                    // 0.5 gives atan(0.289), about 16.1 degrees.
                    slice.Phi = Math.Atan(factor * Math.Tan(area.Phi * Math.PI / 180.0)) * 180.0 / Math.PI;
                    break;
            }
        }

        /// <summary>
        /// Su = S x s' x OCR^m, with OCR from the POP where the soil uses POP or the profile has
        /// preconsolidation stresses, else the OCR of the area.
        /// </summary>
        private double CalculateSu(InterpolationArea area, double effectiveStress)
        {
            // Zero or negative stress gives no strength. This also keeps the OCR division below
            // from dividing by zero.
            if (effectiveStress <= 0.0)
            {
                return 0.0;
            }
            double ocr = area.OCR;
            if (area.Soil.UsePop || preProces.Profile2D.PreconsolidationStresses.Count > 0)
            {
                // For example, stress 50 and POP 25 give an OCR of 1.5.
                ocr = (effectiveStress + area.POP) / effectiveStress;
            }
            return area.Soil.RatioCuPc * effectiveStress * Math.Pow(ocr, area.Soil.StrengthIncreaseExponent);
        }
    }
}
