/*
 * Base for sliding-curve searches. It holds the slice calculation and a list of validators and
 * scores one curve at a time; Calculate returns null here for subclasses to override. Scoring
 * slices the curve and marks it with 9999.999 when it has no slices or a validator fails;
 * otherwise it returns the factor the calculation leaves on the curve. Calculation must be set
 * before scoring.
 */
using System;
using System.Collections.Generic;
using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability.Calculation
{
    public class SlidingCurvesProcessor
    {
        private readonly List<int> cohesionList = new List<int>();
        private readonly List<int> phiList = new List<int>();
        private readonly List<ISlidingCurveValidator> slidingCurveValidators = new List<ISlidingCurveValidator>();
        private double maximumSliceWidth;
        private SlidingCurveCalculation calculation;
        private double newCohesion;
        private double newPhi;

        public SlidingCurveCalculation Calculation
        {
            get
            {
                return calculation;
            }
            set
            {
                calculation = value;
            }
        }

        public List<ISlidingCurveValidator> SlidingCurveValidators
        {
            get
            {
                return slidingCurveValidators;
            }
        }

        public virtual void Initialize(StabilityModel stabilityModel)
        {
            maximumSliceWidth = stabilityModel.MaximumSliceWidth;
        }

        public virtual SlidingCurve Calculate()
        {
            return null;
        }

        /// <summary>
        /// Works without CreateSlices or validators. It overwrites cohesion with newCohesion and
        /// cohesionList and phi with newPhi and phiList, then returns the calculation's own result.
        /// </summary>
        public double GetUpdatedSafetyFactor(SlidingCurve slidingCurve)
        {
            calculation.FillSlices(slidingCurve);
            slidingCurve.UpdateCohesioniInSlices(newCohesion, cohesionList);
            slidingCurve.UpdatePhiInSlices(newPhi, phiList);
            return calculation.GetSafetyFactor(slidingCurve);
        }

        public double GetSafetyFactor(SlidingCurve slidingCurve)
        {
            // A width below 0.1 in magnitude, zero included, is raised to 0.1 and kept in the
            // field.
            if (Math.Abs(maximumSliceWidth) < 0.1)
            {
                maximumSliceWidth = 0.1;
            }

            slidingCurve.MaximumSliceWidth = maximumSliceWidth;
            calculation.CreateSlices(slidingCurve);
            if (slidingCurve.Slices.Count == 0)
            {
                // 9999.999 marks a rejected curve, so a minimum search passes over it.
                slidingCurve.SafetyFactor = 9999.999;
                return slidingCurve.SafetyFactor;
            }
            slidingCurve.SetSliceIndices();

            // These validators run before FillSlices, so a curve they reject is never filled.
            for (int i = 0; i < SlidingCurveValidators.Count; i++)
            {
                if (!slidingCurveValidators[i].SlicesMustBeFilled())
                {
                    if (!slidingCurveValidators[i].IsValid(slidingCurve))
                    {
                        slidingCurve.SafetyFactor = 9999.999;
                        return slidingCurve.SafetyFactor;
                    }
                }
            }

            calculation.FillSlices(slidingCurve);
            // The returned value is discarded; the result is read from the curve's SafetyFactor.
            calculation.GetSafetyFactor(slidingCurve);

            // Validators that need filled slices run after the factor is computed, and a failure
            // overwrites it with 9999.999.
            for (int i = 0; i < SlidingCurveValidators.Count; i++)
            {
                if (SlidingCurveValidators[i].SlicesMustBeFilled())
                {
                    if (!SlidingCurveValidators[i].IsValid(slidingCurve))
                    {
                        slidingCurve.SafetyFactor = 9999.999;
                        return slidingCurve.SafetyFactor;
                    }
                }
            }

            return slidingCurve.SafetyFactor;
        }
    }
}
