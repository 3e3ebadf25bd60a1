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
        /// <summary>
        /// This caps each bisection of the inclination and is also the number given in the message
        /// when no equilibrium is found.
        /// </summary>
        private const int maximumIterations = 50;
        private const double tolerance = 0.0001;
        /// <summary>
        /// Inclinations are in radians; 14 steps of 0.1 on each side search from -1.4 to 1.4.
        /// </summary>
        private const double inclinationStep = 0.1;
        private const int inclinationSteps = 14;
        /// <summary>
        /// The trial factors rise from the lowest bound by 0.01, 0.02, 0.04 and so on. Starting
        /// from a bound of 0.5, they are 0.51, 0.52, 0.54, 0.58, and about 17 trials reach 1000.
        /// </summary>
        private const double firstFactorStep = 0.01;
        private const double factorRatio = 2.0;
        private const double maximumFactor = 1000.0;

        /// <summary>
        /// These are sized per slice in DetermineForces and reused by every later step; index i
        /// matches Slices[i].
        /// </summary>
        private double[] normalForces;
        private double[] resistingForces;
        private double[] drivingForces;
        private double[] horizontalForces;
        private double[] angles;
        private double[] tanPhis;
        private double[] cosines;
        private double[] sines;
        private double[] arms;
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
            // Only a SlidingPlane is accepted; any other curve fails this cast.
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
            // This must follow CreateSlices; with no slices, nothing is filled.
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
            // This must run first: direction, the arrays, the water moment and the origin that
            // Difference reads all come from here.
            DetermineForces(slidingCurve);
            // This value stays unless some inclination makes the two factors agree, because only
            // Difference overwrites it.
            slidingCurve.SafetyFactor = 9999.999;
            // A direction of 0 means the summed driving force is below 0.001, so there is no side
            // to slide to and no factor is sought.
            if (direction == 0)
            {
                LogMessages.Add(new LogMessage(LogMessageType.Error, this, LocalizationManager.GetTranslatedText(this, "DrivingMomentTooSmall")));
                return slidingCurve.SafetyFactor;
            }

            // Search outwards from inclination 0, on both sides, for neighbouring inclinations between which the
            // difference of the force and the moment factor changes sign, and bisect between them; an inclination
            // without either factor ends no bracket.
            double difference0 = Difference(slidingCurve, 0.0);
            // If the factors already agree at inclination 0, Difference has set the result.
            if (Math.Abs(difference0) < tolerance)
            {
                return slidingCurve.SafetyFactor;
            }
            // Index 0 tracks positive inclinations and index 1 negative ones; both start from the
            // value at 0.
            double[] previousDifferences = { difference0, difference0 };
            for (int step = 1; step <= inclinationSteps; step++)
            {
                for (int side = 0; side < 2; side++)
                {
                    double sideStep = side == 0 ? inclinationStep : -inclinationStep;
                    // The order is +0.1, -0.1, +0.2, -0.2, and so on, so the bracket nearest 0 is
                    // tried first, and the positive side first at equal distance.
                    double theta = step * sideStep;
                    double difference = Difference(slidingCurve, theta);
                    // A failed bisection does not stop the scan. A NaN stored as the previous
                    // value also blocks a bracket at the next step, since NaN times anything is
                    // not below 0.
                    if (Math.Abs(difference) < tolerance ||
                        difference * previousDifferences[side] < 0 && Bisect(slidingCurve, theta - sideStep, previousDifferences[side], theta))
                    {
                        return slidingCurve.SafetyFactor;
                    }
                    previousDifferences[side] = difference;
                }
            }

            string message = LocalizationManager.GetTranslatedText(this, "MaximumNumberOfIterationsIsReached");
            // This is reached after all 29 inclinations fail; the result keeps 9999.999.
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
            cosines = new double[count];
            sines = new double[count];
            arms = new double[count];
            waterMoment = 0.0;
            double sumDriving = 0.0;
            for (int i = 0; i < count; i++)
            {
                Slice slice = slidingCurve.Slices[i];
                double width = slice.TopRightX - slice.TopLeftX;
                double load = slice.Weight - slice.VPoreOnSurface;
                foreach (UniformLoad uniformLoad in PreProcessCalculation.UniformLoads)
                {
                    // A uniform load adds its magnitude times its overlap with the slice top, and
                    // Max(0) drops loads that do not overlap. A load of 10 over [3,8] on a slice
                    // [6,10] adds 20.
                    load += uniformLoad.Magnitude * Math.Max(0.0, Math.Min(uniformLoad.XEnd, slice.TopRightX) - Math.Max(uniformLoad.XStart, slice.TopLeftX));
                }
                double alpha = slice.BottomAngle;
                // The pore force is the part of the vertical load not carried as effective stress
                // over the width, taken along the base. A load of 100 with effective stress 30
                // over a width of 2 at alpha 0 gives 40. alpha must not be ±90°.
                double poreForce = (load - slice.EffectiveStress * width) / Math.Cos(alpha);
                angles[i] = alpha;
                // Phi is stored in degrees.
                tanPhis[i] = Math.Tan(slice.Phi * Math.PI / 180.0);
                horizontalForces[i] = slice.HPoreOnSurface;
                normalForces[i] = load * Math.Cos(alpha) + horizontalForces[i] * Math.Sin(alpha) - poreForce;
                resistingForces[i] = slice.Cohesion * slice.ArcLength + normalForces[i] * tanPhis[i];
                drivingForces[i] = horizontalForces[i] * Math.Cos(alpha) - load * Math.Sin(alpha);
                sumDriving += drivingForces[i];
                // Each horizontal water force acts at the top centre, and its arm is measured from
                // the middle of the base.
                waterMoment += (slice.ZCenterTop - 0.5 * (slice.BottomLeftZ + slice.BottomRightZ)) * horizontalForces[i];
            }
            // A summed driving force smaller than 0.001 counts as no direction.
            direction = Math.Abs(sumDriving) < 0.001 ? 0 : Math.Sign(sumDriving);
            // The point of rotation is midway between the ends in x and lies above the higher end
            // by half the plane's width. Ends at (0,2) and (20,5) give (10,15).
            xOrigin = 0.5 * (slidingCurve.LeftPoint.X + slidingCurve.RightPoint.X);
            zOrigin = Math.Max(slidingCurve.LeftPoint.Z, slidingCurve.RightPoint.Z) + 0.5 * (slidingCurve.RightPoint.X - slidingCurve.LeftPoint.X);
        }

        /// <summary>
        /// Finds the force and the moment factor at inclination theta; when they agree within the tolerance, sets the
        /// safety factor and the slice results.
        /// </summary>
        /// <returns>The force factor less the moment factor; NaN when either has none.</returns>
        private double Difference(SlidingCurve slidingCurve, double theta)
        {
            SetInclination(slidingCurve, theta);
            // The moment factor, not the force factor, becomes the result on agreement.
            double momentFactor = Factor(true);
            double difference = Factor(false) - momentFactor;
            // Only on agreement is the curve changed; a NaN difference never meets this test.
            if (Math.Abs(difference) < tolerance)
            {
                slidingCurve.SafetyFactor = momentFactor;
                SetSliceResults(slidingCurve, momentFactor, theta);
            }
            return difference;
        }

        /// <summary>
        /// Bisects the inclination between theta0, where the difference of the factors is difference0, and theta1 until
        /// the factors agree.
        /// </summary>
        /// <returns>Whether the factors agree within the tolerance.</returns>
        private bool Bisect(SlidingCurve slidingCurve, double theta0, double difference0, double theta1)
        {
            for (int iteration = 0; iteration < maximumIterations; iteration++)
            {
                // Halving a 0.1 bracket 50 times narrows it to about 9e-17, unless agreement or a
                // NaN ends the loop sooner.
                double theta = 0.5 * (theta0 + theta1);
                double difference = Difference(slidingCurve, theta);
                if (double.IsNaN(difference))
                {
                    return false;
                }
                if (Math.Abs(difference) < tolerance)
                {
                    return true;
                }
                // The end whose difference has theta0's sign is replaced, which keeps the sign
                // change inside the bracket.
                if (difference * difference0 > 0)
                {
                    theta0 = theta;
                    difference0 = difference;
                }
                else
                {
                    theta1 = theta;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets, for inclination theta, the cosine and sine of theta less each base angle and each slice's arm about
        /// the point of rotation.
        /// </summary>
        private void SetInclination(SlidingCurve slidingCurve, double theta)
        {
            for (int i = 0; i < angles.Length; i++)
            {
                Slice slice = slidingCurve.Slices[i];
                cosines[i] = Math.Cos(theta - angles[i]);
                sines[i] = Math.Sin(theta - angles[i]);
                // This is the signed distance from the point of rotation to a line at inclination
                // theta through the middle of the slice base.
                arms[i] = (slice.XCenter - xOrigin) * Math.Sin(theta) - (0.5 * (slice.BottomLeftZ + slice.BottomRightZ) - zOrigin) * Math.Cos(theta);
            }
        }

        /// <summary>
        /// Finds the factor of force equilibrium (the net interslice forces add up to zero) or of moment equilibrium
        /// (their moments about the point of rotation and those of the free water balance) at the inclination set:
        /// the lowest root above the factors at which an MAlpha changes sign, bracketed on a rising sequence of
        /// factors and bisected.
        /// </summary>
        /// <returns>The factor, or NaN when there is none.</returns>
        private double Factor(bool isMoment)
        {
            double lowest = 0.0;
            for (int i = 0; i < angles.Length; i++)
            {
                // MAlpha is zero at F = -tanPhi sin / (direction cos). Every factor is sought
                // above the largest of these and above 0, so that no MAlpha changes sign within
                // the search.
                lowest = Math.Max(lowest, -tanPhis[i] * sines[i] / (direction * cosines[i]));
            }

            // Starting 0.01 above the bound keeps the first MAlpha away from zero.
            double low = lowest + firstFactorStep;
            double lowResidual = Residual(isMoment, low);
            for (double high = lowest + firstFactorStep * factorRatio; high < maximumFactor; high = lowest + (high - lowest) * factorRatio)
            {
                double highResidual = Residual(isMoment, high);
                // Using <= also catches a residual of exactly zero at either end.
                if (lowResidual * highResidual <= 0)
                {
                    // The bracket is bisected to a width of 0.0001 and its middle is returned.
                    while (high - low > tolerance)
                    {
                        double middle = 0.5 * (low + high);
                        if (Residual(isMoment, middle) * lowResidual > 0)
                        {
                            low = middle;
                        }
                        else
                        {
                            high = middle;
                        }
                    }
                    return 0.5 * (low + high);
                }
                low = high;
                lowResidual = highResidual;
            }
            // Without a sign change below 1000 there is no factor, which makes Difference NaN.
            return double.NaN;
        }

        /// <summary>
        /// The sum of the net interslice forces, or of their moments and those of the free water, at factor F.
        /// </summary>
        private double Residual(bool isMoment, double factor)
        {
            // Only the moment sum includes the free water moment.
            double residual = isMoment ? waterMoment : 0.0;
            for (int i = 0; i < angles.Length; i++)
            {
                residual += (resistingForces[i] / factor - direction * drivingForces[i]) * (isMoment ? arms[i] : 1.0) / MAlpha(i, factor);
            }
            return residual;
        }

        /// <summary>
        /// The net interslice force on slice i, at the inclination set, is (resisting / F - direction x driving) / MAlpha.
        /// </summary>
        private double MAlpha(int i, double factor)
        {
            return direction * cosines[i] + tanPhis[i] * sines[i] / factor;
        }

        /// <summary>
        /// Sets the effective normal stress, the shear strength and, from the moment equilibrium of each slice about the
        /// middle of its base, the level of the interslice force on its right side.
        /// </summary>
        private void SetSliceResults(SlidingCurve slidingCurve, double factor, double theta)
        {
            double force = 0.0;
            // The left side of the first slice carries no interslice force; its level starts at
            // the first base's left z.
            double level = slidingCurve.Slices[0].BottomLeftZ;
            for (int i = 0; i < angles.Length; i++)
            {
                Slice slice = slidingCurve.Slices[i];
                double net = (resistingForces[i] / factor - direction * drivingForces[i]) / MAlpha(i, factor);
                // ArcLength must not be zero.
                slice.NormalStress = (normalForces[i] - net * sines[i]) / slice.ArcLength;
                slice.ShearStress = slice.Cohesion + slice.NormalStress * tanPhis[i];

                // The force on the right side is the force on the left less this slice's net
                // force.
                double rightForce = force - net;
                double xBottom = slice.XCenter;
                double zBottom = 0.5 * (slice.BottomLeftZ + slice.BottomRightZ);
                // The right base corner is the level for the last slice, and for any slice whose
                // right force has a horizontal part within 1e-6 of zero, since that part is the
                // divisor below.
                slice.RightForceY = slice.BottomRightZ;
                if (i < angles.Length - 1 && Math.Abs(rightForce * Math.Cos(theta)) > 1e-6)
                {
                    // This is the moment balance about the middle of the base (water force, left
                    // force, right force), solved for the level of the right force.
                    slice.RightForceY = zBottom + ((slice.ZCenterTop - zBottom) * horizontalForces[i] -
                                                   (slice.TopLeftX - xBottom) * force * Math.Sin(theta) +
                                                   (level - zBottom) * force * Math.Cos(theta) +
                                                   (slice.TopRightX - xBottom) * rightForce * Math.Sin(theta)) /
                                                  (rightForce * Math.Cos(theta));
                }
                force = rightForce;
                // These become the left force and level of the next slice.
                level = slice.RightForceY;
            }
        }
    }
}
