using System;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// Calculates the safety factor of a free sliding plane with Spencer's method: force and moment equilibrium with
    /// interslice forces of one inclination, on the forces Bishop uses.
    /// </summary>
    public class SpencerCalculation : SlidingCurveCalculation
    {
        private const int maximumIterations = 50;
        private const double tolerance = 0.0001;

        private double[] normalForces;
        private double[] resistingForces;
        private double[] drivingForces;
        private double[] horizontalForces;
        private double[] angles;
        private double[] tanPhis;
        private double direction;
        private double waterMoment;
        private double xOrigin;
        private double zOrigin;

        /// <summary>
        /// Creates the slices between the plane and the surface line.
        /// </summary>
        /// <param name="slidingCurve">The sliding plane.</param>
        public override void CreateSlices(SlidingCurve slidingCurve)
        {
            var plane = new GeometryPointString();
            plane.CalcPoints.AddRange(((SlidingPlane) slidingCurve).SpencerSlipPlane);
            var slicesCreator = new SlicesCreator { ChangingPoints = PreProcessCalculation.ChangingPoints, SpencerPlane = plane };
            slicesCreator.SetSoilProfile2D(PreProcessCalculation.Profile2D);
            slicesCreator.SetWaternet(PreProcessCalculation.Waternet);
            slicesCreator.SetSurfaceLine(PreProcessCalculation.SurfaceLine);
            slicesCreator.StriveWidth = slidingCurve.MaximumSliceWidth;
            slicesCreator.CreateSpencerSlices(slidingCurve);
        }

        /// <summary>
        /// Fills the slices with weight, stresses and strength.
        /// </summary>
        /// <param name="slidingCurve">The sliding plane.</param>
        public override void FillSlices(SlidingCurve slidingCurve)
        {
            var slicesFiller = new SlicesFiller { PreProces = PreProcessCalculation };
            foreach (Slice slice in slidingCurve.Slices)
            {
                slicesFiller.FillSlicesByInterpolation(slice);
            }
        }

        /// <summary>
        /// Calculates the safety factor with Spencer's method and sets each slice's stresses and the level of its
        /// interslice force on the right side.
        /// </summary>
        /// <param name="slidingCurve">The sliding plane.</param>
        /// <returns>The safety factor; 9999.999 when no equilibrium is found.</returns>
        /// <exception cref="ArgumentException">When the curve is not a sliding plane.</exception>
        public override double GetSafetyFactor(SlidingCurve slidingCurve)
        {
            if (!(slidingCurve is SlidingPlane))
            {
                throw new ArgumentException(TranslateHelper.Translate(this, "SlidingCurveShouldBePlane"));
            }
            DetermineForces(slidingCurve);
            slidingCurve.SafetyFactor = 9999.999;
            if (direction == 0)
            {
                LogMessages.Add(new LogMessage(LogMessageType.Error, this, LocalizationManager.GetTranslatedText(this, "DrivingMomentTooSmall")));
                return slidingCurve.SafetyFactor;
            }

            // Secant search of the inclination at which force and moment equilibrium give the same factor.
            double theta0 = 0.0;
            double theta1 = 0.1;
            double difference0 = Factor(slidingCurve, theta0, false) - Factor(slidingCurve, theta0, true);
            for (int iteration = 0; iteration < maximumIterations && !double.IsNaN(difference0); iteration++)
            {
                double momentFactor = Factor(slidingCurve, theta1, true);
                double difference1 = Factor(slidingCurve, theta1, false) - momentFactor;
                if (Math.Abs(difference1) < tolerance)
                {
                    slidingCurve.SafetyFactor = momentFactor;
                    SetSliceResults(slidingCurve, momentFactor, theta1);
                    return momentFactor;
                }
                double theta = theta1 - difference1 * (theta1 - theta0) / (difference1 - difference0);
                theta0 = theta1;
                difference0 = difference1;
                theta1 = Math.Max(-1.4, Math.Min(1.4, theta));
            }

            string message = LocalizationManager.GetTranslatedText(this, "MaximumNumberOfIterationsIsReached");
            LogMessages.Add(new LogMessage(LogMessageType.Error, this, string.Format(message, maximumIterations, slidingCurve)));
            return slidingCurve.SafetyFactor;
        }

        /// <summary>
        /// Sets for each slice the effective normal force on the base without interslice forces, the resisting force
        /// c l + that force x tan(phi), the force along the base and the horizontal force; the vertical load holds the
        /// soil weight, the uniform loads and the free water on the top, and the pore pressure force on the base follows
        /// from the vertical effective stress. Also the direction of sliding, the moment of the horizontal free water
        /// forces about the bases and the point of rotation.
        /// </summary>
        private void DetermineForces(SlidingCurve slidingCurve)
        {
            int count = slidingCurve.Slices.Count;
            normalForces = new double[count];
            resistingForces = new double[count];
            drivingForces = new double[count];
            horizontalForces = new double[count];
            angles = new double[count];
            tanPhis = new double[count];
            waterMoment = 0.0;
            double sumDriving = 0.0;
            for (int i = 0; i < count; i++)
            {
                Slice slice = slidingCurve.Slices[i];
                double width = slice.TopRightX - slice.TopLeftX;
                double load = slice.Weight - slice.VPoreOnSurface;
                foreach (UniformLoad uniformLoad in PreProcessCalculation.UniformLoads)
                {
                    load += uniformLoad.Magnitude * Math.Max(0.0, Math.Min(uniformLoad.XEnd, slice.TopRightX) - Math.Max(uniformLoad.XStart, slice.TopLeftX));
                }
                double alpha = slice.BottomAngle;
                double poreForce = (load - slice.EffectiveStress * width) / Math.Cos(alpha);
                angles[i] = alpha;
                tanPhis[i] = Math.Tan(slice.Phi * Math.PI / 180.0);
                horizontalForces[i] = slice.HPoreOnSurface;
                normalForces[i] = load * Math.Cos(alpha) + horizontalForces[i] * Math.Sin(alpha) - poreForce;
                resistingForces[i] = slice.Cohesion * slice.ArcLength + normalForces[i] * tanPhis[i];
                drivingForces[i] = horizontalForces[i] * Math.Cos(alpha) - load * Math.Sin(alpha);
                sumDriving += drivingForces[i];
                waterMoment += (slice.ZCenterTop - 0.5 * (slice.BottomLeftZ + slice.BottomRightZ)) * horizontalForces[i];
            }
            direction = Math.Abs(sumDriving) < 0.001 ? 0 : Math.Sign(sumDriving);
            xOrigin = 0.5 * (slidingCurve.LeftPoint.X + slidingCurve.RightPoint.X);
            zOrigin = Math.Max(slidingCurve.LeftPoint.Z, slidingCurve.RightPoint.Z) + 0.5 * (slidingCurve.RightPoint.X - slidingCurve.LeftPoint.X);
        }

        /// <summary>
        /// Iterates the factor of force equilibrium (the net interslice forces add up to zero) or of moment equilibrium
        /// (their moments about the point of rotation and those of the free water balance) at inclination theta.
        /// </summary>
        /// <returns>The factor, or NaN when the iteration fails.</returns>
        private double Factor(SlidingCurve slidingCurve, double theta, bool isMoment)
        {
            double factor = StartValueSafetyFactor;
            for (int iteration = 0; iteration < maximumIterations; iteration++)
            {
                double resisting = 0.0;
                double driving = isMoment ? -waterMoment : 0.0;
                for (int i = 0; i < angles.Length; i++)
                {
                    Slice slice = slidingCurve.Slices[i];
                    double arm = 1.0;
                    if (isMoment)
                    {
                        arm = (slice.XCenter - xOrigin) * Math.Sin(theta) - (0.5 * (slice.BottomLeftZ + slice.BottomRightZ) - zOrigin) * Math.Cos(theta);
                    }
                    double m = MAlpha(i, theta, factor);
                    resisting += resistingForces[i] * arm / m;
                    driving += direction * drivingForces[i] * arm / m;
                }
                double newFactor = resisting / driving;
                if (double.IsNaN(newFactor) || double.IsInfinity(newFactor) || newFactor <= 0)
                {
                    return double.NaN;
                }
                if (Math.Abs(newFactor - factor) < tolerance)
                {
                    return newFactor;
                }
                factor = newFactor;
            }
            return double.NaN;
        }

        /// <summary>
        /// The net interslice force on slice i, at inclination theta, is (resisting / F - direction x driving) / MAlpha.
        /// </summary>
        private double MAlpha(int i, double theta, double factor)
        {
            return direction * Math.Cos(theta - angles[i]) + tanPhis[i] * Math.Sin(theta - angles[i]) / factor;
        }

        /// <summary>
        /// Sets the effective normal stress, the shear strength and, from the moment equilibrium of each slice about the
        /// middle of its base, the level of the interslice force on its right side.
        /// </summary>
        private void SetSliceResults(SlidingCurve slidingCurve, double factor, double theta)
        {
            double force = 0.0;
            double level = slidingCurve.Slices[0].BottomLeftZ;
            for (int i = 0; i < angles.Length; i++)
            {
                Slice slice = slidingCurve.Slices[i];
                double net = (resistingForces[i] / factor - direction * drivingForces[i]) / MAlpha(i, theta, factor);
                slice.NormalStress = (normalForces[i] - net * Math.Sin(theta - angles[i])) / slice.ArcLength;
                slice.ShearStress = slice.Cohesion + slice.NormalStress * tanPhis[i];

                double rightForce = force - net;
                double xBottom = slice.XCenter;
                double zBottom = 0.5 * (slice.BottomLeftZ + slice.BottomRightZ);
                slice.RightForceY = slice.BottomRightZ;
                if (i < angles.Length - 1 && Math.Abs(rightForce * Math.Cos(theta)) > 1e-6)
                {
                    slice.RightForceY = zBottom + ((slice.ZCenterTop - zBottom) * horizontalForces[i] -
                                                   (slice.TopLeftX - xBottom) * force * Math.Sin(theta) +
                                                   (level - zBottom) * force * Math.Cos(theta) +
                                                   (slice.TopRightX - xBottom) * rightForce * Math.Sin(theta)) /
                                                  (rightForce * Math.Cos(theta));
                }
                force = rightForce;
                level = slice.RightForceY;
            }
        }
    }
}
