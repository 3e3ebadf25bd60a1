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

        /// <summary>
        /// This value of 1.0 is used until StartValueSafetyFactor is set.
        /// </summary>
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

        /// <summary>
        /// This must be set before WaterMomentOnVerticals reaches a step in the surface, and before
        /// any of SpencerCalculation's slice or factor methods run.
        /// </summary>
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

        /// <summary>
        /// The unit weight of water, which turns a depth below the phreatic level into a pressure.
        /// </summary>
        public double GammaWater
        {
            get { return gammaWater; }
            set { gammaWater = value; }
        }

        /// <summary>
        /// Returns the moment about the circle centre of the water pressure on a vertical step in
        /// the surface. It is 0 when there is no step, when the step lies outside the circle's x
        /// range (with 0.001 slack), or when the step is no higher than 0.001.
        /// </summary>
        public double WaterMomentOnVerticals(Circle circle)
        {
            double zBottom, zTop, verticalHeight, pressureTop, pressureBottom, force, Moment;
            bool negativeMomentMeansRightTilting;
            double zPhreatic;
        
            double waterMoment = 0;
            double xRight = 0;
            double zRight = 0;
            double zLeft = 0;
            Moment = 0;
            GeometryPointString verticalLine = HelpFunctions.FindVerticalLine(surface); 
           // Only the first two points of the vertical line are read: one x and the two levels of
           // the step at that x.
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
                // The phreatic level is sampled 0.001 to one side of the step, not at the step
                // itself. The same test that picks the side also sets the sign of the result.
                if (negativeMomentMeansRightTilting)
                {
                   zPhreatic = preProcessCalculation.DetermineZFreaAtX(xRight + 0.001);
                }
                else
                {
                    zPhreatic = preProcessCalculation.DetermineZFreaAtX(xRight - 0.001);
                }

                // Determine the upper and lower point of the vertical forces
                zTop = Math.Max(zRight, zLeft);
                zBottom = Math.Min(zRight, zLeft);

                waterMoment = 0;
                // Nothing is added unless at least one end of the step lies strictly inside the
                // circle.
                if (HelpFunctions.Distance2D(xRight, zBottom, circle.Xcentre, circle.Zcentre) < circle.Radius
                    || HelpFunctions.Distance2D(xRight, zTop, circle.Xcentre, circle.Zcentre) < circle.Radius)
                {


                    // Determine the intersection of the circle with the vertical
                    if (HelpFunctions.Distance2D(xRight, zBottom, circle.Xcentre, circle.Zcentre) > circle.Radius)
                    {
                        // Make vertical line
                        GeometryPointString verticalSegment = new GeometryPointString();
                        verticalSegment.CalcPoints.Add(new Point2D(xRight, zBottom));
                        verticalSegment.CalcPoints.Add(new Point2D(xRight, zTop));

                        // Of the crossing points, the one within [zBottom, zTop] becomes the new
                        // bottom, so only the part of the step inside the circle carries pressure.
                        GeometryPointString intersectPoints =
                            HelpFunctions.GetIntersectionPointsCircleAndline(circle, verticalSegment);

                        double firstIntersectionZ = intersectPoints.CalcPoints[0].Z;
                        double secondIntersectionZ = intersectPoints.CalcPoints[1].Z;
                        if (intersectPoints.CalcPoints.Count == 2)
                        {
                            if (firstIntersectionZ >= zBottom && firstIntersectionZ <= zTop)
                            {
                                zBottom = firstIntersectionZ;
                            }
                            else
                            {
                                zBottom = secondIntersectionZ;
                            }
                        }
                    } // Distance2d

                    verticalHeight = zTop - zBottom;

                    // With the water above the step, the pressure is split into a rectangle (arm
                    // to mid-height) and a triangle (arm at one third up). For example, gammaWater
                    // 10, zPhreatic 4, zTop 2, zBottom 0 and Zcentre 5 give 40 x 4 + 20 x 4.333 =
                    // 246.7.
                    if (zPhreatic > zTop)
                    {
                        pressureTop = (zPhreatic - zTop) * gammaWater;
                        pressureBottom = (zPhreatic - zBottom) * gammaWater;

                        force = pressureTop * (zTop - zBottom);
                        waterMoment = force * (circle.Zcentre - (zBottom + verticalHeight / 2));

                        force = 0.5 * verticalHeight * (pressureBottom - pressureTop);
                        waterMoment = waterMoment + force * (circle.Zcentre - (zBottom + verticalHeight / 3));

                    } //	 if (zPhreatic > zTop)
                    else
                    {
                        // With the water level inside the step, only the triangle from the bottom
                        // up to that level counts, acting at one third of its height.
                        if (zPhreatic > zBottom)
                        {
                            pressureBottom = (zPhreatic - zBottom) * GammaWater;

                            force = 0.5 * (zPhreatic - zBottom) * pressureBottom;
                            waterMoment = force * (circle.Zcentre - (zBottom + (zPhreatic - zBottom) / 3));
                        }
                        else
                        {
                            waterMoment = 0;
                        }
                    }
                    // The sign follows which side of the step is higher, so the moment turns
                    // towards the lower side.
                    if (negativeMomentMeansRightTilting)
                    {
                        waterMoment = -waterMoment;
                    }

                } //	 if (Distance2d(xRight, zTop, circle.XCentre, circle.ZCentre) < circle.Radius)
                // Moment starts at 0, so every case that is skipped returns 0.
                Moment = Moment + waterMoment;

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
            // This base returns 0.0; the calculations override it.
            return 0.0;
        }
    }
        #endregion //class
}
