using System;
using System.Collections.Generic;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;
using Quarovan.WTIStability.Data;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// The base class for the calculation of stability of sliding curves.
    /// </summary>
    public class SlidingCurveCalculation
    {
        #region fields

        private double startValueSafetyFactor = 1.0;
        private readonly List<LogMessage> logMessages = new List<LogMessage>();

        private GeometryPointString phreaticLine;
        private double gammaWater;
        private PreProcesStabilityCalculation preProcessCalculation;
        private GeometryPointString surface;

        #endregion

        #region properties

        /// <summary>
        /// Gets the log messages.
        /// </summary>
        /// <value> 
        /// The log messages. 
        /// </value>
        public List<LogMessage> LogMessages
        {
            get { return logMessages; }
        }

        /// <summary>
        /// Gets or sets the start value of the safety factor.
        /// If this property is not set, then start value is set to 1.0.
        /// </summary>
        /// <value> 
        /// The start value safety factor. 
        /// </value>
        public double StartValueSafetyFactor
        {
            get
            {
                return startValueSafetyFactor;
            }
            set
            {
                startValueSafetyFactor = value;
            }
        }

        public PreProcesStabilityCalculation PreProcessCalculation
        {
            get { return preProcessCalculation; }
            set { preProcessCalculation = value; }
        }

        public GeometryPointString Surface
        {
            get { return surface; }
            set { surface = value; }
        }

        public GeometryPointString PhreaticLine
        {
            get { return phreaticLine; }
            set { phreaticLine = value; }
        }

        public double GammaWater
        {
            get { return gammaWater; }
            set { gammaWater = value; }
        }

        public double WaterMomentOnVerticals(Circle circle)
        {
            double ULeft, URight, ULeft2, pressureRight, pressureLeft, DeltaMoment, Moment;
            bool negativeMomentMeansRightTilting;
            double zPhreatic;
        
            double SoilMoment = 0;
            double xRight = 0;
            double zRight = 0;
            double zLeft = 0;
            Moment = 0;
            GeometryPointString verticalLine = HelpFunctions.FindVerticalLine(surface); 
           if (verticalLine.CalcPoints.Count > 0)
           {
               xRight = verticalLine.CalcPoints[0].X;
               zRight = verticalLine.CalcPoints[0].Z;
               zLeft  = verticalLine.CalcPoints[1].Z;
           }

            // Apply the following only if there is really a vertical line
            if (verticalLine.CalcPoints.Count > 0 && xRight >= circle.XleftSide - 0.001 && xRight <= circle.XrightSide + 0.001
                && Math.Abs(zRight - zLeft) > 0.001)
            {
                // Determine if there is an overburden to the left or to the right
                negativeMomentMeansRightTilting = (zRight > zLeft);
                if (negativeMomentMeansRightTilting)
                {
                   zPhreatic = preProcessCalculation.DetermineZFreaAtX(xRight + 0.001);
                }
                else
                {
                    zPhreatic = preProcessCalculation.DetermineZFreaAtX(xRight - 0.001);
                }

                // Determine the upper and lower point of the vertical forces
                URight = Math.Max(zRight, zLeft);
                ULeft = Math.Min(zRight, zLeft);

                SoilMoment = 0;
                if (HelpFunctions.Distance2D(xRight, ULeft, circle.Xcentre, circle.Zcentre) < circle.Radius
                    || HelpFunctions.Distance2D(xRight, URight, circle.Xcentre, circle.Zcentre) < circle.Radius)
                {


                    // Determine the intersection of the circle with the vertical
                    if (HelpFunctions.Distance2D(xRight, ULeft, circle.Xcentre, circle.Zcentre) > circle.Radius)
                    {
                        // Make vertical line
                        GeometryPointString verticalLine2 = new GeometryPointString();
                        verticalLine2.CalcPoints.Add(new Point2D(xRight, ULeft));
                        verticalLine2.CalcPoints.Add(new Point2D(xRight, URight));

                        GeometryPointString intersectPoints =
                            HelpFunctions.GetIntersectionPointsCircleAndline(circle, verticalLine2);

                        double pX = intersectPoints.CalcPoints[0].Z;
                        double pX2 = intersectPoints.CalcPoints[1].Z;
                        if (intersectPoints.CalcPoints.Count == 2)
                        {
                            if (pX >= ULeft && pX <= URight)
                            {
                                ULeft = pX;
                            }
                            else
                            {
                                ULeft = pX2;
                            }
                        }
                    } // Distance2d

                    ULeft2 = URight - ULeft;

                    if (zPhreatic > URight)
                    {
                        pressureRight = (zPhreatic - URight) * gammaWater;
                        pressureLeft = (zPhreatic - ULeft) * gammaWater;

                        DeltaMoment = pressureRight * (URight - ULeft);
                        SoilMoment = DeltaMoment * (circle.Zcentre - (ULeft + ULeft2 / 2));

                        DeltaMoment = 0.5 * ULeft2 * (pressureLeft - pressureRight);
                        SoilMoment = SoilMoment + DeltaMoment * (circle.Zcentre - (ULeft + ULeft2 / 3));

                    } //	 if (zPhreatic > URight)
                    else
                    {
                        if (zPhreatic > ULeft)
                        {
                            pressureLeft = (zPhreatic - ULeft) * GammaWater;

                            DeltaMoment = 0.5 * (zPhreatic - ULeft) * pressureLeft;
                            SoilMoment = DeltaMoment * (circle.Zcentre - (ULeft + (zPhreatic - ULeft) / 3));
                        }
                        else
                        {
                            SoilMoment = 0;
                        }
                    }
                    if (negativeMomentMeansRightTilting)
                    {
                        SoilMoment = -SoilMoment;
                    }

                } //	 if (Distance2d(xRight, URight, circle.XCentre, circle.ZCentre) < circle.Radius)
                Moment = Moment + SoilMoment;

            }

            return Moment;
        }

        /// <summary>
        /// Creates the slices for the calculation.
        /// </summary>
        /// <param name="slidingCurve">
        /// The sliding curve.
        /// </param>
        public virtual void CreateSlices(SlidingCurve slidingCurve)
        {
        }
        /// <summary>
        /// Fills the slices with the geometry and stresses and weight.
        /// </summary>
        /// <param name="slidingCurve">
        /// The sliding curve.
        /// </param>
        public virtual void FillSlices(SlidingCurve slidingCurve)
        {
        }

        /// <summary>
        /// Calculate the stability factor
        /// </summary>
        /// <param name="slidingCurve"> </param>
        /// <returns> The stability factor </returns>
        public virtual double GetSafetyFactor(SlidingCurve slidingCurve)
        {
            return 0.0;
        }
    }
        #endregion //class
}
