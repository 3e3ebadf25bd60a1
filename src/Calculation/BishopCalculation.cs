using System;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;
using Quarovan.WTIStability.Data;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// Calculate necessary sliding forces and resisting forces with the method of Bishop for a sliding circle.
    /// </summary>        
    public class BishopCalculation : SlidingCurveCalculation
    {
        /// <summary>
        /// Creates Bishop slices for the given sliding curve. The given method preprocess must contains the geometry of the sliding curve, phreatic line, material dates.
        /// </summary>
        /// <param name="slidingCurve">The sliding curve for which the slices must be created.</param>
        public override void CreateSlices(SlidingCurve slidingCurve)
        {
            // PreProcessCalculation must already hold changing points, profile, waternet and
            // surface line, because the slicer copies them from there.
            SlicesCreator slicesCreator = new SlicesCreator
                                              {ChangingPoints = PreProcessCalculation.ChangingPoints};
            slicesCreator.SetSoilProfile2D(PreProcessCalculation.Profile2D);
            slicesCreator.SetWaternet(PreProcessCalculation.Waternet);
            slicesCreator.SetSurfaceLine(PreProcessCalculation.SurfaceLine);
            slicesCreator.StriveWidth = slidingCurve.MaximumSliceWidth;
            // The cast throws InvalidCastException for any curve that is not a SlidingCircle.
            slicesCreator.CreateBishopSlices((SlidingCircle) slidingCurve);
        }

        /// <summary>
        /// Fill the Bishop slices with the external stability at the sides derived from the slices and the effective stresses.
        /// </summary>
        /// <param name="slidingCurve">The Bishop slices belonging to this slidingCurve will be filled.</param>
        public override void FillSlices(SlidingCurve slidingCurve)
        {
            SlicesFiller slicesFiller = new SlicesFiller {PreProces = PreProcessCalculation};
            // Slices must already exist, so CreateSlices has to run first. Each slice is filled on
            // its own.
            for (int i = 0; i < slidingCurve.Slices.Count; i++)
            {
                slicesFiller.FillSlicesByInterpolation(slidingCurve.Slices[i]);//Horizontal & Vertical forces per slice.
            }    
        }

        /// <summary>
        /// Calculates the safety factor for the method of Bishop.
        /// </summary>
        /// <param name="slidingCurve">The sliding circle</param>
        /// <returns> Safety factor</returns>
        /// <exception cref="ArgumentException">If the given SlidingCurve is not a SlidingCircle</exception>
        public override double GetSafetyFactor(SlidingCurve slidingCurve)
        {
            // The as-cast yields null for other curve types, which leads to the ArgumentException
            // below.
            SlidingCircle slidingCircle = slidingCurve as SlidingCircle;
            if (slidingCircle != null)
            {    
                return CalculateStabilityFactor(slidingCircle);
            }
            string message = TranslateHelper.Translate(this, "SlidingCurveShouldBeCircle");
            throw new ArgumentException(message);
        }

        #region Bishop functions per circle
        /// <summary>
        /// Determines the driving moment; positive is turning sliding circle counter clockwise.
        /// This maybe the driving moment due to a uniform load of the soil, surcharge loads and / or water loading.
        /// </summary>
        /// <param name="slidingCircle">The Bishop circle</param>
        /// <returns> Driving moment (in kNm)</returns>
        private double DetermineDrivingSoilMoment(SlidingCircle slidingCircle)
        {
            double soilMoment = 0;
            for (int i = 0; i < slidingCircle.Slices.Count; i++)
            {
                // The arm is positive right of the centre. The subtraction makes weight right of
                // the centre drive clockwise (negative). For example, XCenter 12, centre X 10 and
                // weight 50 add -100.
                double arm = slidingCircle.Slices[i].XCenter - slidingCircle.Center.X;
                soilMoment -= arm*slidingCircle.Slices[i].Weight;
            }
            return soilMoment;
        }

        /// <summary>
        /// This method makes the momentum to circle point that is caused by deviation from hydrostatic pressure and the changes in the waterlevel
        /// </summary>
        /// <param name="slidingCircle"> The sliding circle </param>
        /// <returns> The determined waterMoment </returns>
        private double DetermineWaterMoment(SlidingCircle slidingCircle)
        {
            double waterMoment = 0;
            // Calculate moment of horizontal and vertical pore pressures on slices
            for (int i = 0; i < slidingCircle.Slices.Count; i++)
            {
                // Slices whose vertical and horizontal surface pore pressures are both within
                // 0.001 of zero add nothing.
                if (Math.Abs(slidingCircle.Slices[i].VPoreOnSurface - 0.0) > 0.001 || Math.Abs(slidingCircle.Slices[i].HPoreOnSurface - 0.0) > 0.001)
                {
                    double arm = slidingCircle.Slices[i].XCenter - slidingCircle.Center.X; // Horizontale arm [m]
                    // The vertical arm is measured from the top of the slice up to the circle
                    // centre.
                    double arm2 = slidingCircle.Center.Z - slidingCircle.Slices[i].ZCenterTop; // Verticale arm [m]
                    waterMoment = waterMoment + arm * slidingCircle.Slices[i].VPoreOnSurface + arm2 * slidingCircle.Slices[i].HPoreOnSurface;
                }               
            }

            // Only the end x-values, centre and radius of the slip circle are passed on in this
            // circle.
            Circle circle = new Circle();
            circle.XleftSide = slidingCircle.LeftPoint.X;
            circle.XrightSide = slidingCircle.RightPoint.X;
            circle.Xcentre = slidingCircle.Center.X;
            circle.Zcentre = slidingCircle.Center.Z;
            circle.Radius = slidingCircle.Radius;


            waterMoment = waterMoment + WaterMomentOnVerticals(circle);
            return waterMoment;
        }




        #endregion //Bishop functions per circle

        /// <summary>
        /// Method Bishop
        /// </summary>
        /// <param name="slidingCircle">The sliding circle.</param>
        /// <returns> Safety factor</returns>
        private double BishopMethode(SlidingCircle slidingCircle)
        {
            // Declaration of local variables
            bool readyCalculation;
            double trialSafetyFactor;
            int countNumberOfIterations = 0;
            // The loop stops once the count exceeds this value, so at most 16 passes run.
            const int maxNumberOfIterations = 15;
            double inputFactor;
            slidingCircle.ResistingMoment = 0;
            inputFactor = StartValueSafetyFactor;
            readyCalculation = false;
            // SlidingCurve only has a Soil Moment on slip surfaces in directions other than the direction of current
            // and only has an external stability moment at the side when there is no arch present.
            slidingCircle.DrivingMoment = slidingCircle.WaterMoment + slidingCircle.SoilMoment + slidingCircle.LoadMoment;

            // A near-zero driving moment skips the iteration entirely. The result is then replaced
            // by 9999.999 below.
            if (Math.Abs(slidingCircle.DrivingMoment) < 0.001)
            {
                readyCalculation = true;
            }
            if (!readyCalculation)
            {
                do
                {
                    countNumberOfIterations += 1;
                    // start value
                    trialSafetyFactor = inputFactor;
                    // Calculate for each slice the normal stress and shear stress
                    //-----------------------------------------------------------------------
                    slidingCircle.ResistingMoment = 0;
                    for (int i = 0; i < slidingCircle.Slices.Count; i++)
                    {
                        Slice slice = slidingCircle.Slices[i];
                        double cohesion = slice.Cohesion;
                        double tanPhi = Math.Tan(slice.Phi * Math.PI / 180);
                        double localTheta = slice.BottomAngle;
                        // Mirroring the base angle makes its sign follow the sliding direction
                        // given by the sign of the driving moment.
                        if (slidingCircle.DrivingMoment > 0) 
                        {
                            localTheta = -localTheta;
                        }
                        // This is the lower limit for the base angle, and steeper angles are
                        // clamped to it. For phi 30° and F 1: 0.5·30° − 45° = −30°.
                        double theta0 = 0.5 * Math.Atan(tanPhi / trialSafetyFactor) - (System.Math.PI / 4);
                        if (localTheta <= theta0)
                        {
                            localTheta = theta0;
                        }
                        double tanTheta = System.Math.Tan(localTheta);
                        // For a flat base (theta 0), sigma equals the effective stress and tau is
                        // c + σ'·tanφ. For example, c 5, σ' 20 and phi 30° give tau ≈ 16.5.
                        double sigma = (trialSafetyFactor * slice.EffectiveStress - cohesion * tanTheta) / (trialSafetyFactor + tanPhi * tanTheta);
                        double tau = (cohesion + slice.EffectiveStress * tanPhi) / (1.0 + tanTheta * tanPhi / trialSafetyFactor);
                        // The sum of arc length × tau is turned into a moment by multiplying it by
                        // the radius after the loop.
                        slidingCircle.ResistingMoment = slidingCircle.ResistingMoment + slice.ArcLength * tau;
                        slice.NormalStress = sigma;
                        slice.ShearStress = tau;
                    }
                    //-----------------------------------------------------------------------
                    // Calculate safety factor according to Bishops method
                    // Effective moment is multiplied with the radius
                    slidingCircle.ResistingMoment = slidingCircle.ResistingMoment*slidingCircle.Radius;
                    // The absolute value makes the factor independent of the sliding direction.
                    // For example, resisting 1200 and driving −1000 give 1.2.
                    inputFactor = slidingCircle.ResistingMoment/Math.Abs(slidingCircle.DrivingMoment);
                    if (countNumberOfIterations == 1)
                    {
                        // This keeps the resisting moment of the first pass, which was computed
                        // with the start value.
                        slidingCircle.ResistingMomentUniterated = slidingCircle.ResistingMoment;
                    }
                    // Converged when the new factor differs from the trial by less than 0.001.
                    if (Math.Abs(inputFactor - trialSafetyFactor) < 0.001)
                    {
                        readyCalculation = true;
                    }
                    if (countNumberOfIterations > maxNumberOfIterations)
                    {
                        readyCalculation = true;
                    }
                    // Stopping here avoids dividing by a near-zero trial factor in tanPhi /
                    // trialSafetyFactor on the next pass.
                    if (Math.Abs(slidingCircle.ResistingMoment) < 0.001 || inputFactor < 0.001)
                    {
                        readyCalculation = true;
                    }
                } while (!readyCalculation);
            } 
            // The checks run in this order. A run that reaches pass 16 is reported as hitting the
            // maximum even if that pass converged.
            double safetyFactor = inputFactor;
            if (Math.Abs(slidingCircle.DrivingMoment) < 0.001)
            {
                // 9999.999 marks a failed circle; the free plane search excludes exactly this
                // value as a minimum.
                safetyFactor = 9999.999;
                string message = LocalizationManager.GetTranslatedText(typeof(BishopCalculation), "DrivingMomentTooSmall");
                string messageComplete = string.Format(message, maxNumberOfIterations, slidingCircle);
                LogMessages.Add(new LogMessage(LogMessageType.Error, this, messageComplete));
            } 
            else if (countNumberOfIterations > maxNumberOfIterations)
            {
                safetyFactor = 9999.999;
                string message = LocalizationManager.GetTranslatedText(typeof(UpliftVanCalculation),
                                                                       "MaximumNumberOfIterationsIsReached");
                string messageComplete = string.Format(message, maxNumberOfIterations, slidingCircle);
                LogMessages.Add(new LogMessage(LogMessageType.Error, this, messageComplete));
            }
            else if (Math.Abs(slidingCircle.ResistingMoment) < 0.001 || inputFactor < 0.001)
            {
                safetyFactor = 9999.999;
                string message = LocalizationManager.GetTranslatedText(typeof(UpliftVanCalculation),
                                                                       "ResistingMomentTooSmall");
                string messageComplete = string.Format(message, slidingCircle);
                LogMessages.Add(new LogMessage(LogMessageType.Error, this, messageComplete));
            }
            return safetyFactor;
        }


        private double CalculateStabilityFactor(SlidingCircle slidingCircle)
        {
            // Soil, water and load moments must all be set before BishopMethode, which sums them
            // into the driving moment.
            slidingCircle.SoilMoment = DetermineDrivingSoilMoment(slidingCircle);
            if (PreProcessCalculation.Waternet.PhreaticLine != null)
            {
                slidingCircle.WaterMoment = DetermineWaterMoment(slidingCircle);
            } //if PreProcessCalculation.waternet.phreatic_line != null

            // Determine the driving moment due to surcharge loads
            // SlidingCurve moment due to surcharge loads
            slidingCircle.LoadMoment = 0;
            foreach (UniformLoad uniformLoad in PreProcessCalculation.UniformLoads)
            {
                // Surcharge load in KN/m, so multiply the angle in radials with the radius to obtain the horizontal distance
                slidingCircle.LoadMoment += uniformLoad.GetMomentRoundX(slidingCircle.Center.X, slidingCircle.LeftPoint.X, slidingCircle.RightPoint.X);
            } // foreach (UniformLoad uniformLoad in PreProcessCalculation.UniformLoads)

            // Calculate safety factor according to Bishops method
            slidingCircle.SafetyFactor = BishopMethode(slidingCircle);
            return slidingCircle.SafetyFactor;
        }

  }
}
