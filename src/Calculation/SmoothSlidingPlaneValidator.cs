/*
 * Judges whether a Spencer sliding plane is smooth enough and has enough interslice force points
 * inside its slices. It also records the best values seen over all planes it evaluates. IsValid
 * measures each plane through EvaluateSpencerResults and compares the numbers with the two limits
 * given to the constructor; curves that are not sliding planes pass. Because the best values build
 * up in fields across calls, LogEvaluations, when called after the planes are checked, reports a
 * limit only when even the best plane missed it.
 */
using System;
using System.Collections.Generic;
using Quarovan.WTIStability.Data.Standard;

namespace Quarovan.WTIStability.Calculation
{
    public class SmoothSlidingPlaneValidator : ISlidingCurveValidator
    {
        private double allowedMaxAngleBetweenSlices;
        /// <summary>
        /// Smallest maximum angle seen so far; it starts at Double.MaxValue so the first evaluated
        /// plane replaces it, while maxPercentageForcePointsInSlices starts at 0.
        /// </summary>
        private double minMaxDifferenceAngleInDegreesBetweenSlices = Double.MaxValue;
        private double maxPercentageForcePointsInSlices;
        private double requiredMinPercForcePointsInSlices;

        public SmoothSlidingPlaneValidator(double allowedMaxAngleBetweenSlices, double requiredMinPercForcePointsInSlices)
        {
            this.allowedMaxAngleBetweenSlices = allowedMaxAngleBetweenSlices;
            this.requiredMinPercForcePointsInSlices = requiredMinPercForcePointsInSlices;
        }

        public List<LogMessage> LogEvaluations()
        {
            var resultMessages = new List<LogMessage>();
            // If no plane has been evaluated yet, the angle is still Double.MaxValue and is
            // reported, and a zero percentage is reported whenever the required value is above
            // zero.
            if (minMaxDifferenceAngleInDegreesBetweenSlices > allowedMaxAngleBetweenSlices)
            {
                string message = TranslateHelper.Translate(this, "MaxAngleSlidingCurve");
                resultMessages.Add(new LogMessage(LogMessageType.Info, this, string.Format(message, minMaxDifferenceAngleInDegreesBetweenSlices)));
            }
            if (maxPercentageForcePointsInSlices < requiredMinPercForcePointsInSlices)
            {
                string message = TranslateHelper.Translate(this, "PressureLinePercentage");
                resultMessages.Add(new LogMessage(LogMessageType.Info, this, string.Format(message, maxPercentageForcePointsInSlices)));
            }
            return resultMessages;
        }

        #region ISlidingCurveValidator members

        public bool IsValid(SlidingCurve slidingCurve)
        {
            if (slidingCurve is SlidingPlane)
            {
                SpencerEvaluationValues spencerEvaluationValues = EvaluateSpencerResults((SlidingPlane) slidingCurve);
                return AreSpencerEvaluationResultsAcceptable(spencerEvaluationValues);
            }
            return true;
        }

        /// <summary>
        /// Returns true, so slices are expected to be filled before this validator runs; the force
        /// point check reads each slice's right force height.
        /// </summary>
        public bool SlicesMustBeFilled()
        {
            return true;
        }

        #endregion

        #region internal methods

        public SpencerEvaluationValues EvaluateSpencerResults(SlidingPlane slidingPlane)
        {
            var spencerEvaluationValues = new SpencerEvaluationValues
                                              {
                                                  PercentageForcePointsInSlices = GetPercentageForcePointsInSlices(slidingPlane),
                                                  MaxDifferenceAngleInDegreesBetweenSlices = GetMaxDifferenceAngleInDegreesBetweenSlices(slidingPlane)
                                              };
            // Updates the running best values over all evaluated planes: the highest percentage
            // and the lowest maximum angle.
            maxPercentageForcePointsInSlices = Math.Max(maxPercentageForcePointsInSlices, spencerEvaluationValues.PercentageForcePointsInSlices);
            minMaxDifferenceAngleInDegreesBetweenSlices = Math.Min(minMaxDifferenceAngleInDegreesBetweenSlices, spencerEvaluationValues.MaxDifferenceAngleInDegreesBetweenSlices);

            return spencerEvaluationValues;
        }
        #endregion

        #region private methods

        private bool AreSpencerEvaluationResultsAcceptable(SpencerEvaluationValues spencerEvaluationValues)
        {
            // The percentage is divided by 100 before the comparison, so the required value is
            // taken as a fraction; for example, 80 percent becomes 0.8, which passes a required
            // 0.75. The angle limit is inclusive.
            return spencerEvaluationValues.MaxDifferenceAngleInDegreesBetweenSlices <= allowedMaxAngleBetweenSlices &&
                   spencerEvaluationValues.PercentageForcePointsInSlices/100 >= requiredMinPercForcePointsInSlices;
        }

        private double GetMaxDifferenceAngleInDegreesBetweenSlices(SlidingPlane slidingPlane)
        {
            double result = 0.0;
            // Compares each pair of neighbouring slices; with fewer than two slices the loop does
            // not run and 0 is returned.
            for (int i = 1; i < slidingPlane.Slices.Count; i++)
            {
                Slice sliceLeft = slidingPlane.Slices[i - 1];
                Slice sliceRight = slidingPlane.Slices[i];
                double angleBetweenSlices = GetDifferenceInAnglesInDegrees(sliceLeft.BottomAngle, sliceRight.BottomAngle);
                result = Math.Max(result, angleBetweenSlices);
            }
            return result;
        }

        private double GetDifferenceInAnglesInDegrees(double bottomAngleRadiansLeft, double bottomAngleRadiansRight)
        {
            double bottomAngleDegreesLeft = ToDegrees(bottomAngleRadiansLeft);
            double bottomAngleDegreesRight = ToDegrees(bottomAngleRadiansRight);
            // The absolute difference makes the slice order irrelevant; for example, 0.1 and 0.3
            // radians give about 5.73 and 17.19 degrees, a difference of about 11.46.
            return Math.Abs(bottomAngleDegreesLeft - bottomAngleDegreesRight);
        }

        private double GetPercentageForcePointsInSlices(SlidingPlane slidingPlane)
        {
            // Held as a double so the later division is not integer division.
            double totalSlices = slidingPlane.Slices.Count;
            double percentage = 100;
            // A plane without slices counts as 100 percent.
            if(totalSlices > 0)
            {
                int countFilled = 0;
                foreach(var slice in slidingPlane.Slices )
                {
                    // A slice counts when its right force height lies between the bottom and top
                    // of its right side, with both ends included; for example, 8 of 10 such slices
                    // give 80.
                    if (slice.RightForceY >= slice.BottomRightZ && slice.RightForceY <= slice.TopRightZ)
                    {
                        countFilled++;
                    }
                }
                percentage = (countFilled / totalSlices) * 100.0;
            }
            return percentage;
        }

        private static double ToDegrees(double radians)
        {
            return (radians * 180) / Math.PI;
        }
        #endregion
    }

    public class SpencerEvaluationValues
    {
        /// <summary>
        /// Both values are NaN until set, and any comparison with NaN is false, so unset values
        /// fail the acceptance check.
        /// </summary>
        public double MaxDifferenceAngleInDegreesBetweenSlices = Double.NaN;
        public double PercentageForcePointsInSlices = Double.NaN;
    }
}
