namespace Quarovan.WTIStability.Calculation
{
    #region Using

    using System;
    using Data;
    using Data.Geo;
    using Data.Standard;

    #endregion

    /// <summary>
    /// Description of UpliftVanCalculation.
    /// </summary>
    public class UpliftVanCalculation : SlidingCurveCalculation
    {
        #region Private attributes

        /// <summary>
        /// These fields carry state from FillSlices through DetermineDrivingMoments into
        /// LiftMethode. Interleaving two curves on one instance mixes their values.
        /// </summary>
        private double drivingMoment;
        private double activeDrivingMoment;
        private double passiveDrivingMoment;

        private double resistingMoment;
        private double activeResistingMoment;
        private double passiveResistingMoment;
        private double resistingMoment0;

        private double horForce;
        private double horForce0;

        private bool reverseGeom;

        private double xMidLeft;
        private double xMidRight;

        private double zMidLeft;
        private double zMidRight;

        private double totDrivingLeft;
        private double totDrivingRight;

        private double soilMomentLeft;
        private double soilMomentRight;

        private double waterMomentLeft;
        private double waterMomentRight;

        private double loadMomentLeft;
        private double loadMomentRight;

        private double xActiveCentre;
        private double zActiveCentre;
        private double xPassiveCentre;
        private double zPassiveCentre;

        private double activeForce;
        private double passiveForce;
        private double activeForce0;
        private double passiveForce0;

        private double radLeft;
        private double radRight;

        private double zTangent;

        #endregion

        #region Public properties

        /// <summary>
        /// Horizontal coordinate of the center of the active circle.
        /// </summary>
        public double XActiveCentre
        {
            get { return xActiveCentre; }
            set { xActiveCentre = value; }
        }

        /// <summary>
        /// Vertical coordinate of the center of the active circle.
        /// </summary>
        public double ZActiveCentre
        {
            get { return zActiveCentre; }
            set { zActiveCentre = value; }
        }

        /// <summary>
        /// Horizontal coordinate of the center of the passive circle.
        /// </summary>
        public double XPassiveCentre
        {
            get { return xPassiveCentre; }
            set { xPassiveCentre = value; }
        }

        /// <summary>
        /// Vertical coordinate of the center of the passive circle.
        /// </summary>
        public double ZPassiveCentre
        {
            get { return zPassiveCentre; }
            set { zPassiveCentre = value; }
        }

        /// <summary>
        /// Returns radius of active circle.
        /// </summary>
        public double ActiveRadius
        {
            get { return GetActiveRadius(); }
        }

        /// <summary>
        /// Returns radius of passive circle.
        /// </summary>
        public double PassiveRadius
        {
            get { return GetPassiveRadius(); }
        }

        /// <summary>
        /// Overwritten by PrepareCalculation each time FillSlices runs.
        /// </summary>
        public double ZTangent
        {
            get { return zTangent; }
            set { zTangent = value; }
        }

        public double ActiveDrivingMoment
        {
            get { return activeDrivingMoment; }
            set { activeDrivingMoment = value; }
        }
        
        public double PassiveDrivingMoment
        {
            get { return passiveDrivingMoment; }
            set { passiveDrivingMoment = value; }
        }

        public double ActiveResistingMoment
        {
            get { return activeResistingMoment; }
            set { activeResistingMoment = value; }
        }

        public double PassiveResistingMoment
        {
            get { return passiveResistingMoment; }
            set { passiveResistingMoment = value; }
        }

        /// <summary>
        /// Resisting value from the first outer pass of LiftMethode only.
        /// </summary>
        public double ResistingMoment0
        {
            get { return resistingMoment0; }
            set { resistingMoment0 = value; }
        }

        public double ResistingMoment
        {
            get { return resistingMoment; }
            set { resistingMoment = value; }
        }

        /// <summary>
        /// After LiftMethode this holds the driving moments divided by their arms plus the net
        /// water force. Its sign decides whether GetResistingMoment flips the slice bottom angles.
        /// </summary>
        public double DrivingMoment
        {
            get { return drivingMoment; }
            set { drivingMoment = value; }
        }

        /// <summary>
        /// Recomputed on every outer pass of LiftMethode, so it holds the value of the last pass.
        /// </summary>
        public double ActiveForce
        {
            get { return activeForce; }
        }

        public double PassiveForce
        {
            get { return passiveForce; }
        }

        public double HorForce
        {
            get { return horForce; }
        }

        public double ActiveForce0
        {
            get { return activeForce0; }
        }

        public double PassiveForce0
        {
            get { return passiveForce0; }
        }

        public double HorForce0
        {
            get { return horForce0; }
        }

        public double WaterMomentLeft
        {
            get { return waterMomentLeft; }
            set { waterMomentLeft = value; }
        }

        public double WaterMomentRight
        {
            get { return waterMomentRight; }
            set { waterMomentRight = value; }
        }

        public double LoadMomentRight
        {
            get { return loadMomentRight; }
            set { loadMomentRight = value; }
        }

        public double LoadMomentLeft
        {
            get { return loadMomentLeft; }
            set { loadMomentLeft = value; }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Determines the moment of a vertical segment along the intersection column due an internal pore pressure distribution.
        /// </summary>
        /// <param name="poreTop">Pore pressure on top of vertical segment.</param>
        /// <param name="poreBottom">Pore pressure on bottom of segment.</param>
        /// <param name="zTop">Vertical coordinate of top.</param>
        /// <param name="zBottom">Vertical coordinate of bottom.</param>
        /// <param name="zRotPoint">Vertical coordinate of rotational point.</param>
        /// <returns>Moment of the column due to the internal pore pressure distribution.</returns>
        private double DetermineWaterMomentOnVerticalSegmentDueToInternPorePressures(double poreTop, double poreBottom,
                                                                                     double zTop, double zBottom,
                                                                                     double zRotPoint)
        {
            // Splits the trapezoidal pressure into two parts. The first is a rectangle at the
            // smaller pressure, acting at mid-height. The second is a triangle whose centroid lies
            // a third of the height from the higher-pressure end. Example: top pressure 10, bottom
            // 30, zTop 5, zBottom 2, zRotPoint 0. The rectangle gives 30 × 3.5 = 105 and the
            // triangle 30 × 3 = 75, for a moment of 180.
            double d = Math.Abs(zTop - zBottom);
            double p = Math.Min(poreTop, poreBottom);
            double force = p * d;

            // Arms use Math.Abs, so this returns a magnitude whatever the side of zRotPoint;
            // callers apply the sign.
            double a = Math.Abs(zRotPoint - 0.5 * (zTop + zBottom));
            double moment = force * a;
            force = 0.5 * d * Math.Abs(poreTop - poreBottom);

            double a2;
            if (poreTop < poreBottom)
            {
                a2 = Math.Abs(zRotPoint - (zBottom + d / 3));
            }
            else
            {
                a2 = Math.Abs(zRotPoint - (zTop - d / 3));
            }

            moment += force * a2;
            return moment;
        }

        #endregion

        #region Public methods

        /// Fills the slices created at the pre-process calculation
        /// with the detailed data.
        public override void FillSlices(SlidingCurve slidingCurve)
        {
            // The cast throws for any curve that is not a SlidingDualCircle. PrepareCalculation
            // sets the centres, radii and tangent that GetSafetyFactor reads later, so slices must
            // be filled before the safety factor is requested.
            var dual = (SlidingDualCircle) slidingCurve;

            // Prepare calculation of slices
            PrepareCalculation(dual);

            // Determine properties
            for (int i = 0; i < slidingCurve.Slices.Count; i++)
            {
                var slicesFiller = new SlicesFiller {PreProces = PreProcessCalculation};

                // Determine slice properties per slice i.e. MohrColumb
                slicesFiller.FillSlicesByInterpolation(slidingCurve.Slices[i]);
            }
        }

        public override double GetSafetyFactor(SlidingCurve slidingCurve)
        {
            // Only dual circles are accepted; any other curve raises ArgumentException with a
            // translated message.
            if (slidingCurve is SlidingDualCircle)
            {
                var dual = (SlidingDualCircle) slidingCurve;
                return GetStabilityFactor(dual);
            }
            string error = TranslateHelper.Translate(this, "SlidingCurveShouldBeDualCircle");
            throw new ArgumentException(error);
        }

        /// <summary>
        /// Creates slices from the surface line, soil profile
        /// and phreatic line.
        /// </summary>
        public override void CreateSlices(SlidingCurve slidingCurve)
        {
            var creator = new SlicesCreator
                              {
                                  ChangingPoints = PreProcessCalculation.ChangingPoints
                              };
            creator.SetSoilProfile2D(PreProcessCalculation.Profile2D);
            creator.SetWaternet(PreProcessCalculation.Waternet);
            creator.SetSurfaceLine(PreProcessCalculation.SurfaceLine);
            creator.StriveWidth = slidingCurve.MaximumSliceWidth;
            // The cast throws for curves that are not SlidingDualCircle.
            creator.CreateUpliftVanSlices((SlidingDualCircle) slidingCurve);
        }

        /// <summary>
        /// Prepare middle bar.
        /// </summary>
        private void PrepareCalculation(SlidingDualCircle slidingCurve)
        {
            xPassiveCentre = slidingCurve.PassiveCircle.X;
            zPassiveCentre = slidingCurve.PassiveCircle.Z;

            xActiveCentre = slidingCurve.ActiveCircle.X;
            zActiveCentre = slidingCurve.ActiveCircle.Z;

            zTangent = slidingCurve.TangentLine;

            // Left and right follow x position, not active or passive role. The 1e-9 tolerance
            // makes equal x count as normal geometry. Each radius runs down to the shared tangent
            // line; for example zActiveCentre 10 with zTangent 4 gives radLeft 6. The radius is
            // negative if the centre lies below the tangent.
            if (xActiveCentre < xPassiveCentre + 1e-9) // normal geometry
            {
                xMidLeft = xActiveCentre;
                zMidLeft = zActiveCentre;
                radLeft = zActiveCentre - zTangent;

                xMidRight = xPassiveCentre;
                zMidRight = zPassiveCentre;
                radRight = zPassiveCentre - zTangent;
            }
            else // reversed geometry
            {
                xMidLeft = xPassiveCentre;
                zMidLeft = zPassiveCentre;
                radLeft = zPassiveCentre - zTangent;

                xMidRight = xActiveCentre;
                zMidRight = zActiveCentre;
                radRight = zActiveCentre - zTangent;
            }
        }

        /// <summary>
        /// Returns sum of the driving soil moments at the left hand side.
        /// </summary>
        /// <returns></returns>
        private double DrivingSoilMomentLeft(SlidingDualCircle slidingCurve)
        {
            double drivingMomentLeftSide = 0.0;
            // LeftNumber is inclusive: slices 0 to LeftNumber belong to the left circle. A slice
            // left of the centre adds a positive moment.
            for (int i = 0; i <= slidingCurve.LeftNumber; i++)
            {
                double arm = xMidLeft - slidingCurve.Slices[i].XCenter;
                drivingMomentLeftSide += arm * slidingCurve.Slices[i].Weight;
            }
            return drivingMomentLeftSide;
        }

        /// <summary>
        /// Returns sum of the driving soil moments at the right hand side.
        /// </summary>
        /// <returns></returns>
        private double DrivingSoilMomentRight(SlidingDualCircle slidingCurve)
        {
            double drivingMomentRightSide = 0.0;
            // Slices from RightNumber to the last belong to the right circle. Slices strictly
            // between LeftNumber and RightNumber form the horizontal part.
            for (int i = slidingCurve.RightNumber; i < slidingCurve.Slices.Count; i++)
            {
                double arm = xMidRight - slidingCurve.Slices[i].XCenter;
                drivingMomentRightSide += arm * slidingCurve.Slices[i].Weight;
            }
            return drivingMomentRightSide;
        }

        /// <summary>
        /// Determines the moment of internal and external water moment of blocks at the circle end.
        /// </summary>
        /// <param name="circle">Supporting bar to be considered.</param>
        /// <param name="isLeft">True if considering the vertical segment on the left of the bar.</param>
        /// <returns>Moment of internal and external waterpressure on vertical boundary of block of water.</returns>
        private double DetermineWaterMomentOnCircleEnd(Circle circle, bool isLeft)
        {
            InterpolationColumn col;
            if (isLeft)
            {
                // The 0.001 offset takes the column just inside the circle end: to the right for
                // the left end, to the left for the right end.
                col = PreProcessCalculation.GetColumnAtX(circle.Xcentre + 0.001);
            }
            else
            {
                col = PreProcessCalculation.GetColumnAtX(circle.Xcentre - 0.001);
            }
            // Negative means no area contains the tangent height, and the moment is taken as zero.
            int j = col.DetermineAreaNumber(zTangent);

            if (j < 0)
            {
                return 0.0;
            }

            double mom = 0.0;
            // Fraction of the column width at the centre. Example: XLeft 10, XRight 14, Xcentre 11
            // gives 0.25.
            double x = (circle.Xcentre - col.XLeft) / (col.XRight - col.XLeft);

            if (j == 0)
            {
                col.Areas[0].HorizontalInterpolationFactor = x;
                double zT = col.Areas[0].ZCoordinateTop();
                double zB = zTangent;
                double pT = col.Areas[0].PorePressureTop();
                double pB = col.Areas[0].PorePressureBottom();
                mom += DetermineWaterMomentOnVerticalSegmentDueToInternPorePressures(pT, pB, zT, zB, circle.Zcentre);
            }
            else
            {
                double zT, zB, pT, pB;
                // Areas before j are taken over their full height. Area j is cut off at zTangent,
                // with its bottom pressure interpolated there.
                for (int i = 0; i < j; i++)
                {
                    col.Areas[i].HorizontalInterpolationFactor = x;
                    zT = col.Areas[i].ZCoordinateTop();
                    zB = col.Areas[i].ZCoordinateBottom();
                    pT = col.Areas[i].PorePressureTop();
                    pB = col.Areas[i].PorePressureBottom();
                    mom += DetermineWaterMomentOnVerticalSegmentDueToInternPorePressures(pT, pB, zT, zB, circle.Zcentre);
                }
                col.Areas[j].HorizontalInterpolationFactor = x;
                zT = col.Areas[j].ZCoordinateTop();
                zB = zTangent;
                pT = col.Areas[j].PorePressureTop();
                pB = col.Areas[j].PorePressureAtZ(zB);
                mom += DetermineWaterMomentOnVerticalSegmentDueToInternPorePressures(pT, pB, zT, zB, circle.Zcentre);
            }

            // The left end is negated so both ends share one rotation sign.
            if (isLeft)
            {
                return -mom;
            }
            else
            {
                return mom;
            }
        }

        /// <summary>
        /// Determines internal horizontal waterforce on a bar with a bar end on a segment of a column
        /// using interpolated pore pressures.
        /// </summary>
        /// <param name="circle">The supporting bar.</param>
        /// <param name="isLeft">True if bar end is left one.</param>
        /// <returns>Internal horizontla water force at bar end.</returns>
        private double WaterForceOnBarEnd(Circle circle, bool isLeft)
        {
            InterpolationColumn col;
            // With radius = Zcentre - zTangent, as set by the callers, this is the tangent height.
            double zCoordinate = circle.Zcentre - circle.Radius;
            if (isLeft) //normal geometry
            {
                col = PreProcessCalculation.GetColumnAtX(circle.Xcentre + 0.001); // 0.001 to default right
            }
            else //reversed geometry
            {
                col = PreProcessCalculation.GetColumnAtX(circle.Xcentre - 0.001); // 0.001 to default left
            }
            // The point is raised by 0.001 so a point exactly on an area boundary resolves to the
            // area above it.
            int j = col.DetermineAreaNumber(zCoordinate + 0.001);
            if (j < 0)
            {
                return 0.0;
            }

            double waterForce = 0.0;
            double x = (circle.Xcentre - col.XLeft) / (col.XRight - col.XLeft);

            if (j == 0)
            {
                col.Areas[0].HorizontalInterpolationFactor = x;
                double curvedTopZ = col.Areas[0].ZCoordinateTop();
                double curvedBottomZ = zCoordinate;
                double poreTop = col.Areas[0].PorePressureTop();
                double poreBottom = col.Areas[0].PorePressureBottom();
                // Trapezoid resultant: the mean pressure times the height. Example: top pressure
                // 0, bottom pressure 20, height 2 gives 20.
                waterForce += 0.5 * (poreTop + poreBottom) * (curvedTopZ - curvedBottomZ);
            }
            else
            {
                double poreTop, poreBottom, zTop, zBottom;
                for (int i = 0; i < j; i++)
                {
                    col.Areas[i].HorizontalInterpolationFactor = x;
                    poreTop = col.Areas[i].PorePressureTop();
                    poreBottom = col.Areas[i].PorePressureBottom();
                    zTop = col.Areas[i].ZCoordinateTop();
                    zBottom = col.Areas[i].ZCoordinateBottom();
                    waterForce += 0.5 * (poreTop + poreBottom) * (zTop - zBottom);
                }
                col.Areas[j].HorizontalInterpolationFactor = x;
                zTop = col.Areas[j].ZCoordinateTop();
                zBottom = zCoordinate;
                poreTop = col.Areas[j].PorePressureTop();
                poreBottom = col.Areas[j].PorePressureAtZ(zBottom);
                waterForce += 0.5 * (poreTop + poreBottom) * (zTop - zBottom);
            }

            return waterForce;
        }

        /// <summary>
        /// Determines sum of the water pressures on a horizontal block
        /// on top of the surface line at a given horizontal coordinate.
        /// </summary>
        /// <param name="xCoordinate">Horizontal coordinate </param>
        /// <returns>Sum of pore pressures on a horizontal block on top of the surface line at a given x.</returns>
        private double DeterminePoreOnSurface(double xCoordinate)
        {
            double wCol = 0.0;
            double surfLine = PreProcessCalculation.SurfaceLine.Geometry.GetZatX(xCoordinate);
            double phreAtX = PreProcessCalculation.Waternet.PhreaticLine.GetZatX(xCoordinate);
            // Zero when the phreatic line is at or below the surface. Otherwise this is the
            // hydrostatic triangle 0.5 × unit weight × depth². Example: depth 2 with unit weight
            // 10 gives 20.
            if (phreAtX > surfLine)
            {
                wCol = (phreAtX - surfLine) * PreProcessCalculation.Waternet.UnitWeight;
                wCol = wCol * 0.5 * (phreAtX - surfLine);
            }

            return wCol;
        }

        /// <summary>
        /// Determine horizontal water force along bar due to free water.
        /// </summary>
        /// <param name="isLeft">True for force on bar in left zone.</param>
        /// <returns>Horizontal water force on left/right bar.</returns>
        private double DetermineHorizontalWaterForceAtBarDueToFreeWater(bool isLeft)
        {
            double retVal;
            // Both sides are evaluated on every call; only the requested one is returned.
            double wColLeft = DeterminePoreOnSurface(xMidLeft);
            double wColRight = DeterminePoreOnSurface(xMidRight);

            if (isLeft)
            {
                retVal = wColLeft;
            }
            else
            {
                retVal = wColRight;
            }

            return retVal;
        }

        /// <summary>
        /// Determine horizontal water force on bar at left/right side
        /// reckoning pore pressures of the surface line.
        /// </summary>
        /// <param name="isLeft">True if determining horizontal water forces in the left zone.</param>
        /// <returns>Horizontal water force due to internal pore pressure distribution.</returns>
        private double DetermineHorizontalWaterForceOnBarDueToInternPorePressures(bool isLeft)
        {
            var loRechts = new Circle {Xcentre = xMidLeft, Zcentre = zMidLeft, Radius = radLeft};
            // The left result must be taken before the circle object is reused for the right end.
            double resLo = WaterForceOnBarEnd(loRechts, true);
            loRechts.Xcentre = xMidRight;
            loRechts.Zcentre = zMidRight;
            loRechts.Radius = radRight;
            double resRe = WaterForceOnBarEnd(loRechts, false);

            double retVal;
            if (isLeft)
            {
                retVal = resLo;
            }
            else
            {
                retVal = resRe;
            }
            return retVal;
        }

        /// <summary>
        /// Determine resulting horizontal water force totals.
        /// </summary>
        /// <returns>Resulting horizontal water force.</returns>
        private double DetermineResultingHorizontalWaterForce()
        {
            // Free water forces left and right (in all cases excluding internal pore pressure distributions)
            double forceFreeWaterLeft = DetermineHorizontalWaterForceAtBarDueToFreeWater(true);
            double forceFreeWaterRight = DetermineHorizontalWaterForceAtBarDueToFreeWater(false);

            //Forces due to internal water pressure distribution.
            double forceInternalPoreLeft = DetermineHorizontalWaterForceOnBarDueToInternPorePressures(true);
            double forceInternalPoreRight = DetermineHorizontalWaterForceOnBarDueToInternPorePressures(false);

            // Net force, positive when the left side pushes harder than the right.
            return forceFreeWaterLeft + forceInternalPoreLeft - (forceFreeWaterRight + forceInternalPoreRight);
        }

        /// <summary>
        /// Determine water moment on bar due to free water.
        /// </summary>
        /// <param name="isLeft">True for active bar.</param>
        /// <returns>Moment of free water on bar.</returns>
        private double DetermineWaterMomentOnBarDueToFreeWater(bool isLeft)
        {
            double mom;
            double x;
            if (isLeft)
            {
                x = xMidLeft;
            }
            else
            {
                x = xMidRight;
            }
            double pre = DeterminePoreOnSurface(x);
            double surf = PreProcessCalculation.SurfaceLine.Geometry.GetZatX(x);
            double phre = PreProcessCalculation.Waternet.PhreaticLine.GetZatX(x);

            if (phre > surf)
            {
                // The free-water resultant acts one third of the water depth above the surface,
                // measured from zTangent. Example: surface 2, phreatic 5, zTangent -3 gives an arm
                // of 6. With unit weight 10 the force is 45 and the moment 270.
                mom = pre * ((phre - surf) / 3 + surf - zTangent);
            }
            else
            {
                mom = 0.0;
            }

            return mom;
        }

        /// <summary>
        /// Determine water moment on bar due to internal pore pressure distribution.
        /// </summary>
        /// <param name="isLeft">True for active bar.</param>
        /// <param name="zRotationalPoint">Vertical coordinate of rotational point.</param>
        /// <returns>Moment of internal pore pressures on bar.</returns>
        private double DetermineWaterMomentOnBarDueToInternPorePressures(bool isLeft, double zRotationalPoint)
        {
            // Middle x of either left or right bar.
            double x;
            if (isLeft)
            {
                x = xMidLeft;
            }
            else
            {
                x = xMidRight;
            }

            InterpolationColumn col;
            if (isLeft)
            {
                col = PreProcessCalculation.GetColumnAtX(x + 0.001);
            }
            else
            {
                col = PreProcessCalculation.GetColumnAtX(x - 0.001);
            }
            // Same stepping through areas as DetermineWaterMomentOnCircleEnd, but about the given
            // rotational point; the left result is negated.
            int j = col.DetermineAreaNumber(zTangent);

            // In case of null coordinate
            if (j < 0)
            {
                return 0.0;
            }

            // Get momentum due to waterpressures on column at middle of left or right bar.
            double mom = 0.0;
            double h = (x - col.XLeft) / (col.XRight - col.XLeft);

            if (j == 0)
            {
                col.Areas[0].HorizontalInterpolationFactor = h;
                double zT = col.Areas[0].ZCoordinateTop();
                double zB = zTangent;
                double pT = col.Areas[0].PorePressureTop();
                double pB = col.Areas[0].PorePressureBottom();
                mom += DetermineWaterMomentOnVerticalSegmentDueToInternPorePressures(pT, pB, zT, zB, zRotationalPoint);
            }
            else
            {
                double zT, zB, pT, pB;
                for (int i = 0; i < j; i++)
                {
                    col.Areas[i].HorizontalInterpolationFactor = h;
                    zT = col.Areas[i].ZCoordinateTop();
                    zB = col.Areas[i].ZCoordinateBottom();
                    pT = col.Areas[i].PorePressureTop();
                    pB = col.Areas[i].PorePressureBottom();
                    mom += DetermineWaterMomentOnVerticalSegmentDueToInternPorePressures(pT, pB, zT, zB,
                                                                                         zRotationalPoint);
                }
                col.Areas[j].HorizontalInterpolationFactor = h;
                zT = col.Areas[j].ZCoordinateTop();
                zB = zTangent;
                pT = col.Areas[j].PorePressureTop();
                pB = col.Areas[j].PorePressureAtZ(zB);
                mom += DetermineWaterMomentOnVerticalSegmentDueToInternPorePressures(pT, pB, zT, zB, zRotationalPoint);
            }

            if (isLeft)
            {
                return -mom;
            }
            return mom;
        }

        /* Determine total water moments on active and passive bar for either reversed and normal geometry. */

        /// <summary>
        /// Determines water moment on bar of the active system around
        /// the given rotational point.
        /// </summary>
        /// <param name="zRotationalPoint">Vertical coordinate of the rotational point.</param>
        /// <returns>Moment of free and internal water pressures on active system around rotational point.</returns>
        private double DetermineWaterMomentOnActiveBarAroundGivenRotationalPoint(double zRotationalPoint)
        {
            // The active bar is the left one in normal geometry and the right one when reversed.
            // reverseGeom comes from DetermineDrivingMoments, which must run first.
            if (!reverseGeom)
            {
                // free water + internal pore pressure distribution
                return DetermineWaterMomentOnBarDueToFreeWater(true) +
                       DetermineWaterMomentOnBarDueToInternPorePressures(true, zRotationalPoint);
            }
            return DetermineWaterMomentOnBarDueToFreeWater(false) +
                   DetermineWaterMomentOnBarDueToInternPorePressures(false, zRotationalPoint);
        }

        /// <summary>
        /// Determines water moment on bar of the passive system around
        /// the given rotational point.
        /// </summary>
        /// <param name="zRotationalPoint">Vertical coordinate of the rotational point.</param>
        /// <returns>Moment of free and internal water pressures on passive system around rotational point.</returns>
        private double DetermineWaterMomentOnPassiveBarAroundGivenRotationalPoint(double zRotationalPoint)
        {
            if (!reverseGeom)
            {
                // free water + internal pore pressure distribution
                return DetermineWaterMomentOnBarDueToFreeWater(false) +
                       DetermineWaterMomentOnBarDueToInternPorePressures(false, zRotationalPoint);
            }
            return DetermineWaterMomentOnBarDueToFreeWater(true) +
                   DetermineWaterMomentOnBarDueToInternPorePressures(true, zRotationalPoint);
        }

        /// <summary>
        /// Returns sum of the driving water moments at the left hand side.
        /// </summary>
        /// <returns></returns>
        private double DrivingWaterMomentLeft(SlidingDualCircle slidingCurve)
        {
            double drivingMomentLeftSide = 0.0;
            for (int i = 0; i <= slidingCurve.LeftNumber; i++)
            {
                // The vertical surface water force uses a horizontal arm; the horizontal force
                // uses the vertical arm from the centre to the slice top.
                double arm1 = slidingCurve.Slices[i].XCenter - xMidLeft;
                double arm2 = zMidLeft - slidingCurve.Slices[i].ZCenterTop;
                drivingMomentLeftSide += arm1*slidingCurve.Slices[i].VPoreOnSurface;
                drivingMomentLeftSide += arm2*slidingCurve.Slices[i].HPoreOnSurface;
            }

            // Line with 0 kN/m2
            var kolom = new Circle {Xcentre = slidingCurve.ActiveCircle.X, Zcentre = slidingCurve.ActiveCircle.Z};
            // The column runs from the circle centre down to the tangent line.
            kolom.Radius = kolom.Zcentre - zTangent;

            // Reckon water moment on vertical sides of blocks
            drivingMomentLeftSide += WaterMomentOnVerticals(kolom);

            // Reckon intern pore pressure above circle
            drivingMomentLeftSide += DetermineWaterMomentOnCircleEnd(kolom, true);

            return drivingMomentLeftSide;
        }

        /// <summary>
        /// Returns sum of the driving water moments at the right hand side.
        /// </summary>
        /// <returns></returns>
        private double DrivingWaterMomentRight(SlidingDualCircle slidingCurve)
        {
            double drivingMomentRightSide = 0.0;
            for (int i = slidingCurve.RightNumber; i < slidingCurve.Slices.Count; i++)
            {
                double arm1 = slidingCurve.Slices[i].XCenter - xMidRight;
                double arm2 = zMidRight - slidingCurve.Slices[i].ZCenterTop;
                drivingMomentRightSide += arm1*slidingCurve.Slices[i].VPoreOnSurface;
                drivingMomentRightSide += arm2*slidingCurve.Slices[i].HPoreOnSurface;
            }

            // Line with 0 kN/m2
            var column = new Circle {Xcentre = slidingCurve.PassiveCircle.X, Zcentre = slidingCurve.PassiveCircle.Z};
            column.Radius = column.Zcentre - zTangent;

            // Reckon water moment on vertical sides of blocks.
            drivingMomentRightSide += WaterMomentOnVerticals(column);

            // Reckon intern pore pressure above circle
            drivingMomentRightSide += DetermineWaterMomentOnCircleEnd(column, false);

            return drivingMomentRightSide;
        }

        /// <summary>
        /// Returns moments caused by the imposed uniform forces left of a point
        /// </summary>
        /// <param name="xcentre">Horizontal coordinate of rotational point.</param>
        /// <param name="xstart">First horizontal coordinate of portion of the surface line input points.</param>
        /// <param name="xend">Second horizontal coordinate of portion of the surface line input points.</param>
        private double UniformLoadMoment(double xcentre, double xstart, double xend)
        {
            double res = 0.0;
            // Empty load collection gives zero.
            foreach (var u in PreProcessCalculation.UniformLoads)
            {
                res += u.GetMomentRoundX(xcentre, xstart, xend);
            }
            return res;
        }

        /// <summary>
        /// Determines total driving moment on the intersection columns if a dual circle is given.
        /// </summary>
        /// <param name="slidingCurve">Intersection column.</param>
        public void DetermineDrivingMoments(SlidingDualCircle slidingCurve)
        {
            // Must run before LiftMethode, because it sets the side totals and reverseGeom that
            // method reads. Geometry counts as reversed when the right total is larger in absolute
            // value; a tie keeps it normal.
            totDrivingLeft = 0.0;
            totDrivingRight = 0.0;

            // Soil weights on the segments intersected by the left and right bar.
            soilMomentLeft = DrivingSoilMomentLeft(slidingCurve);
            soilMomentRight = DrivingSoilMomentRight(slidingCurve);

            // Driving water moments on left and right segments.
            waterMomentLeft = DrivingWaterMomentLeft(slidingCurve);
            waterMomentRight = DrivingWaterMomentRight(slidingCurve);

            // Determine loads
            loadMomentLeft = UniformLoadMoment(xMidLeft, slidingCurve.LeftPoint.X, xMidLeft);
            loadMomentRight = UniformLoadMoment(xMidRight, xMidRight, slidingCurve.RightPoint.X);

            // Determine total driving moments
            totDrivingLeft = soilMomentLeft + waterMomentLeft + loadMomentLeft;
            totDrivingRight = soilMomentRight + waterMomentRight + loadMomentRight;

            // Determine geometry
            reverseGeom = Math.Abs(totDrivingRight) > Math.Abs(totDrivingLeft);
        }

        /// <summary>
        /// Returns resisting force of a portion of the sliding curve between given slice numbers.
        /// </summary>
        /// <param name="slidingCurve">Intersection column slices.</param>
        /// <param name="startSlice">First slice number.</param>
        /// <param name="endSlice">Second slice number.</param>
        /// <param name="factorFo">Safety factor indicating ratio driving/resisting moment.</param>
        /// <returns></returns>
        private double GetHorResistingForce(SlidingDualCircle slidingCurve,
                                            int startSlice, int endSlice, double factorFo)
        {
            double summation = 0.0;

            // An empty range, with startSlice above endSlice, yields zero. Each slice's stored
            // stresses are overwritten.
            for (int i = startSlice; i <= endSlice; i++)
            {
                Slice slice = slidingCurve.Slices[i];
                double cohesion = slice.Cohesion;
                // Mohr-Coulomb strength with phi in degrees. Example: cohesion 5, effective stress
                // 20, phi 30 gives about 16.55.
                double tauMax = cohesion + (slice.EffectiveStress*Math.Tan(slice.Phi*(Math.PI/180)));
                summation += slice.ArcLength*tauMax;

                // Store stresses for debugging
                slice.NormalStress = slice.EffectiveStress;
                slice.ShearStress = tauMax;
            }

            // Capacity is divided by the trial factor; a factor of zero gives infinity.
            return summation/factorFo;
        }

        /// <summary>
        /// The method DetermineResingMoment determines the resisting moment.
        /// Total resisting moment = ResistingMomentLeft + ResistingMomentRight + RestistingMomentFlank.
        /// </summary>
        /// <param name="slidingCurve">Intersection column slices.</param>
        /// <param name="startSlice">First slice of sliding curve on which to consider.</param>
        /// <param name="endSlice">Second slice number of sliding curve.</param>
        /// <param name="radius">Radius of supporting bar.</param>
        /// <param name="factorFo">Safety factor.</param>
        /// <returns>Resisting moment due to resisting bolt capacity at bolts between given slice numbers.</returns>
        private double GetResistingMoment(SlidingDualCircle slidingCurve,
                                          int startSlice, int endSlice, double radius, double factorFo)
        {
            double sum = 0.0;
            for (int i = startSlice; i <= endSlice; i++)
            {
                double cohesion = slidingCurve.Slices[i].Cohesion;
                double tanPhi = Math.Tan(slidingCurve.Slices[i].Phi*(Math.PI/180));
                double alpha = slidingCurve.Slices[i].BottomAngle;
                // Reads the drivingMoment field set earlier in LiftMethode, so the sign of the net
                // driving value decides the flip.
                if (DrivingMoment > 0)
                {
                    alpha = -alpha;
                }

                double normalStress;
                // Lower bound on the bottom angle. It keeps 1 + tanPhi·tanAlpha/Fo above zero for
                // non-negative tanPhi and positive Fo. Example: tanPhi/Fo = 1 gives −22.5°, a
                // tangent of about −0.414 and a denominator of about 0.586.
                double alphaMin = 0.5*Math.Atan(tanPhi/factorFo) - Math.PI/4;
                if (alpha <= alphaMin)
                {
                    alpha = alphaMin;
                }

                double tanAlpha = Math.Tan(alpha);
                normalStress = ((factorFo*slidingCurve.Slices[i].EffectiveStress) - (cohesion*tanAlpha))
                         /(factorFo + (tanPhi*tanAlpha));

                double tauMax = (cohesion + (slidingCurve.Slices[i].EffectiveStress * tanPhi)) /
                                 (1 + (tanPhi*tanAlpha/factorFo));

                sum = sum
                      /* Resisting capacity (Effective) times the length of bar. */
                      /* Segment width is sliding curve length. Stress does not have to account for water stress. */
                      + (slidingCurve.Slices[i].ArcLength*tauMax);

                // Store for debugging
                slidingCurve.Slices[i].NormalStress = normalStress;
                slidingCurve.Slices[i].ShearStress = tauMax;
            }

            // Arc length times shear strength, times the radius, gives the moment about the circle
            // centre. Unlike GetHorResistingForce, no division by the factor happens here.
            return sum*radius;
        }

        /// <summary>
        /// Method to determine safety factor Fo by calculating normal forces to arcs.
        /// </summary>
        public double LiftMethode(SlidingDualCircle slidingCurve, double relaxationFactor)
        {
            resistingMoment = 0;
            double fo = StartValueSafetyFactor;
            bool eq = false;
            int iterationCount = 0, momentIterationCount = 0;

            int lArc, rArc;
            // In normal geometry lArc takes RightNumber and rArc takes LeftNumber; reversed
            // geometry swaps them back.
            if (!reverseGeom)
            {
                // Lift arm for horizontal forces.
                lArc = slidingCurve.RightNumber;
                rArc = slidingCurve.LeftNumber;
            }
            else
            {
                lArc = slidingCurve.LeftNumber;
                rArc = slidingCurve.RightNumber;
            }

            // Height of left/right bar of intersection column (given circle).
            double hbovenLinks, hbovenRechts;
            if (!reverseGeom)
            {
                hbovenRechts = slidingCurve.Slices[rArc].TopRightZ - slidingCurve.Slices[rArc].BottomRightZ;
                hbovenLinks = slidingCurve.Slices[lArc].TopLeftZ - slidingCurve.Slices[lArc].BottomLeftZ;
            }
            else
            {
                hbovenLinks = slidingCurve.Slices[lArc].TopRightZ - slidingCurve.Slices[lArc].BottomRightZ;
                hbovenRechts = slidingCurve.Slices[rArc].TopLeftZ - slidingCurve.Slices[rArc].BottomLeftZ;
            }
            // The resultant of a triangular distribution sits a third of the bar height from its
            // base. Example: height 6 gives 2.
            double deltaZLinks = (1.0/3)*hbovenLinks;
            double deltaZRechts = (1.0/3)*hbovenRechts;

            double armLinks, armRechts;
            if (!reverseGeom)
            {
                // Lift arm(!) for horizontal forces.
                armLinks = radLeft - deltaZRechts;
                armRechts = radRight - deltaZLinks;
            }
            else
            {
                armLinks = radLeft - deltaZLinks;
                armRechts = radRight - deltaZRechts;
            }

            // Horizontal forces.
            drivingMoment = (totDrivingLeft/armLinks) + (totDrivingRight/armRechts);

            // Lift.
            double waterForce = DetermineResultingHorizontalWaterForce();
            // Must be set before the loop, because GetResistingMoment reads its sign on the first
            // pass.
            drivingMoment += waterForce;

            // A net driving value near zero skips iteration, and the result is reported as
            // 9999.999 below.
            if (Math.Abs(drivingMoment) < 0.001)
            {
                eq = true;
            }

            // Taken about zTangent and as magnitudes, fixed for all passes.
            double waterMomentOnActiveBar = Math.Abs(DetermineWaterMomentOnActiveBarAroundGivenRotationalPoint(zTangent));
            double waterMomentOnPassiveBar = Math.Abs(DetermineWaterMomentOnPassiveBarAroundGivenRotationalPoint(zTangent));

            double delta;

            if (!eq)
            {
                do
                {
                    iterationCount++;
                    // The factor from the previous pass is used as the trial value throughout this
                    // pass.
                    double faInit = fo;
                    resistingMoment = 0;

                    // resMomentLeft = Resisting moment driving bar (sum of blocks).
                    double resMomentLeft = GetResistingMoment(slidingCurve, 0, slidingCurve.LeftNumber, radLeft, faInit);                    
                    // resMomentRight = Resisting moment driving bar (sum of blocks).
                    double resMomentRight = GetResistingMoment(slidingCurve, slidingCurve.RightNumber,
                                                               slidingCurve.Slices.Count - 1, radRight, faInit);
                    // Sum of horizontal resistance between both supporting bars.
                    horForce = GetHorResistingForce(slidingCurve, slidingCurve.LeftNumber + 1,
                                                       slidingCurve.RightNumber - 1, faInit);

                    momentIterationCount = 0;
                    double fL1, fR1;
                    if (!reverseGeom)
                    {
                        fL1 = (Math.Abs(totDrivingLeft) - Math.Abs(resMomentLeft/faInit))/armLinks;
                        fR1 = (Math.Abs(totDrivingRight) - Math.Abs(resMomentRight/faInit))/armRechts;
                    }
                    else
                    {
                        fL1 = (Math.Abs(totDrivingRight) - Math.Abs(resMomentRight/faInit))/armRechts;
                        fR1 = (Math.Abs(totDrivingLeft) - Math.Abs(resMomentLeft/faInit))/armLinks;
                    }

                    // The offset is refined only when both net bar forces are positive. Otherwise
                    // deltaZRechts stays unchanged and momentIterationCount stays zero.
                    if (fL1 > 0 && fR1 > 0)
                    {
                        do
                        {
                            if (!reverseGeom)
                            {
                                // Lift arm(!) for horizontal forces.
                                armLinks = radLeft - deltaZRechts;
                                armRechts = radRight - deltaZLinks;

                                fL1 = (Math.Abs(totDrivingLeft) - Math.Abs(resMomentLeft/faInit))/armLinks;
                                fR1 = (Math.Abs(totDrivingRight) - Math.Abs(resMomentRight/faInit))/armRechts;

                                // Store for debugging
                                activeDrivingMoment = totDrivingLeft;
                                activeResistingMoment = resMomentLeft;
                                passiveDrivingMoment = totDrivingRight;
                                passiveResistingMoment = resMomentRight;
                            }
                            else
                            {
                                // Lift arm(!) for horizontal forces.
                                armLinks = radLeft - deltaZLinks;
                                armRechts = radRight - deltaZRechts;

                                fL1 = (Math.Abs(totDrivingRight) - Math.Abs(resMomentRight/faInit))/armRechts;
                                fR1 = (Math.Abs(totDrivingLeft) - Math.Abs(resMomentLeft/faInit))/armLinks;

                                // Store for debugging
                                activeDrivingMoment = totDrivingRight;
                                activeResistingMoment = resMomentRight;
                                passiveDrivingMoment = totDrivingLeft;
                                passiveResistingMoment = resMomentLeft;
                            }

                            double deltaZRechtsOld = deltaZRechts;
                            // New offset from moment balance over the active bar force. A zero fL1
                            // cannot reach here, because of the positive check above.
                            deltaZRechts = ((1.0/3)*fR1*hbovenLinks + waterMomentOnPassiveBar - waterMomentOnActiveBar)/fL1;

                            // Relax in case of non-convergence.
                            deltaZRechts = deltaZRechtsOld + relaxationFactor*(deltaZRechts - deltaZRechtsOld);
                            // Check bounds for result.
                            deltaZRechts = Math.Max(0.0, deltaZRechts);
                            // After relaxation the offset is clamped to the range 0 to
                            // hbovenRechts. Example: old 2, computed 3, relaxation 0.7 gives 2.7.
                            deltaZRechts = Math.Min(hbovenRechts, deltaZRechts);
                            // Determine new convergence.
                            delta = Math.Abs(deltaZRechts - deltaZRechtsOld);

                            // The inner loop stops once the offset changes by less than 0.001, or
                            // after 20 passes.
                            momentIterationCount++;
                        } while (! (delta < 0.001) && momentIterationCount < 20);
                    }

                    // Compute mechanism/overturning
                    // Driving momentum is without multipliers.
                    drivingMoment = (totDrivingLeft/armLinks) + (totDrivingRight/armRechts);
                    // And then incorporate horizontal water pressures at bars.
                    drivingMoment += waterForce;

                    // resisting moment = Sum of moments Active left and right zone (bars).
                    resistingMoment = Math.Abs(resMomentLeft)/armLinks 
                                        + Math.Abs(resMomentRight)/armRechts
                                        + (Math.Abs(horForce)*faInit);

                    if (!reverseGeom)
                    {
                        // Active force along active bar: force corresponding to resisting moment:
                        activeForce = (Math.Abs(totDrivingLeft) - (Math.Abs(resMomentLeft)/faInit))/armLinks;

                        passiveForce = (Math.Abs(totDrivingRight) - (Math.Abs(resMomentRight/faInit)))/armRechts;

                        // store variables:
                        activeDrivingMoment = totDrivingLeft;
                        activeResistingMoment = resMomentLeft;

                        passiveDrivingMoment = totDrivingRight;
                        passiveResistingMoment = resMomentRight;
                    }
                    else
                    {
                        passiveForce = (Math.Abs(totDrivingLeft) - (Math.Abs(resMomentLeft/faInit)))/armLinks;

                        activeForce = (Math.Abs(totDrivingRight) - (Math.Abs(resMomentRight/faInit)))/armRechts;

                        activeDrivingMoment = totDrivingRight;
                        activeResistingMoment = resMomentRight;

                        passiveDrivingMoment = totDrivingLeft;
                        passiveResistingMoment = resMomentLeft;
                    }

                    // The first pass fills the curve's "0" values. Later passes fill the final
                    // values, so a single-pass run leaves those unset by this method.
                    if (iterationCount == 1) // first iteration
                    {
                        slidingCurve.ActiveForce0 = activeForce;
                        slidingCurve.PassiveForce0 = passiveForce;
                        slidingCurve.HorizontalForce0 = horForce;
                        resistingMoment0 = resistingMoment;
                    }
                    else
                    {
                        slidingCurve.ActiveForce = activeForce;
                        slidingCurve.PassiveForce = passiveForce;
                        slidingCurve.HorizontalForce = horForce;

                        slidingCurve.DrivingMomentActive = activeDrivingMoment;
                        slidingCurve.DrivingMomentPassive = passiveDrivingMoment;

                        slidingCurve.ResistingMomentActive = activeResistingMoment;
                        slidingCurve.ResistingMomentPassive = passiveResistingMoment;
                    }

                    // Example: resisting 1200 against driving 1000 gives 1.2.
                    double newSf = (resistingMoment/Math.Abs(drivingMoment));
                    if (Math.Abs(newSf - fo) < 0.001)
                    {
                        eq = true;
                    }
                    // Caps the loop at 16 outer passes.
                    if (iterationCount > 15)
                    {
                        eq = true;
                    }
                    // A vanishing resistance or factor also ends the loop; it is reported below.
                    if (Math.Abs(resistingMoment) < 0.001 || (newSf < 0.001))
                    {
                        eq = true;
                    }
                    fo = newSf;
                } while (!eq);
            }

            // 9999.999 marks a failed result, and each failure adds an error to LogMessages.
            double fOneIteration = fo;

            if (Math.Abs(drivingMoment) < 0.001)
            {
                fOneIteration = 9999.999;

                string drivingMomentTooSmall = LocalizationManager.GetTranslatedText(typeof(UpliftVanCalculation), "DrivingMomentTooSmall");
                string errorMessage = string.Format(drivingMomentTooSmall, slidingCurve);
                LogMessages.Add(new LogMessage(LogMessageType.Error, this, errorMessage));
            }
            else
            {
                // Reflects only the inner loop of the last outer pass. This check and the ones
                // below can each log, so one run may add several errors.
                if (momentIterationCount >= 20)
                {
                    fOneIteration = 9999.999;

                    string maximumNumberOfIterationsMomentEquilibrium = LocalizationManager.GetTranslatedText(typeof(UpliftVanCalculation), "MaximumNumberOfIterationsIsReachedForMomentEquilibrium");
                    string errorMessage = string.Format(maximumNumberOfIterationsMomentEquilibrium, 15, slidingCurve);
                    LogMessages.Add(new LogMessage(LogMessageType.Error, this, errorMessage));
                }
                if (iterationCount > 15)
                {
                    fOneIteration = 9999.999;

                    string maximumNumberOfIterationsReached = LocalizationManager.GetTranslatedText(typeof(UpliftVanCalculation), "MaximumNumberOfIterationsIsReached");
                    string errorMessage = string.Format(maximumNumberOfIterationsReached, 15, slidingCurve);
                    LogMessages.Add(new LogMessage(LogMessageType.Error, this, errorMessage));
                }
                else if ((Math.Abs(resistingMoment) < 0.001) || (fo < 0.001))
                {
                    fOneIteration = 9999.999;

                    string resistingMomentTooSmall = LocalizationManager.GetTranslatedText(typeof(UpliftVanCalculation), "ResistingMomentTooSmall");
                    string errorMessage = string.Format(resistingMomentTooSmall, slidingCurve);
                    LogMessages.Add(new LogMessage(LogMessageType.Error, this, errorMessage));
                }
            }

            return fOneIteration;
        }

        /// <summary>
        /// Return the stability factor for uplift for a sliding curve.
        /// </summary>
        /// <returns></returns>
        private double GetStabilityFactor(SlidingDualCircle slidingCurve)
        {
            // Driving moments first, because they set the totals and reverseGeom. The lift method
            // then runs with relaxation 0.7, and its result is also stored on the curve.
            DetermineDrivingMoments(slidingCurve);
            slidingCurve.SafetyFactor = LiftMethode(slidingCurve, 0.7);
            return slidingCurve.SafetyFactor;
        }

        private double GetActiveRadius()
        {
            // Taken as an absolute value, so the radius stays positive even when the centre lies
            // below the tangent. It uses the current property values, which callers may have set.
            return Math.Abs(ZActiveCentre - ZTangent);
        }

        private double GetPassiveRadius()
        {
            return Math.Abs(ZPassiveCentre - ZTangent);
        }
        #endregion
    }
}
