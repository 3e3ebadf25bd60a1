/*
 * Models one vertical strip between XLeft and XRight as a top-down stack of InterpolationArea
 * quadrilaterals whose corner points carry strength values, pore pressures and stresses. Soil,
 * phreatic and waterline data are sampled on two help verticals at one and two thirds of the width
 * and extrapolated linearly to the edges. Set-up runs in order: edges first, then
 * CreateHelpVerticals, then AddColumnData, then CreateAreas, which reads the phreatic levels that
 * AddColumnData stored. XIsInColumn then fixes the horizontal factor used by RetrieveColumnData,
 * GetArea and DetermineAreaNumber. FillPointsWithData fills the corners for one waternet at a
 * time.
 */
namespace Quarovan.WTIStability.Calculation
{
    using System;
    using System.Collections.Generic;
    using Quarovan.WTIStability.Data.Geo;
    using Quarovan.WTIStability.Data.Standard;

    /// <summary>
    /// InterpolationColumn class.
    /// </summary>
    public class InterpolationColumn
    {
        /// <summary>
        /// Vertical tolerance used by GetArea when it tests whether a z lies between an area's top
        /// and bottom, so points on a boundary are not lost to rounding.
        /// </summary>
        private const double delta = 0.00001;
        /// <summary>
        /// The stacked areas, in the order CreateAreas appends them: from the highest boundary
        /// down. Areas exposes this same list object.
        /// </summary>
        private List<InterpolationArea> areas = new List<InterpolationArea>();
        /// <summary>
        /// Starts as NaN. GetZCoordinates adds this level as an extra area boundary on the left
        /// help vertical only when it is not NaN.
        /// </summary>
        private double helpZPreconBounLeft = double.NaN;
        /// <summary>
        /// Right-side counterpart of helpZPreconBounLeft. GetZCoordinates uses it only when it is
        /// not NaN.
        /// </summary>
        private double helpZPreconBounRight = double.NaN;
        /// <summary>
        /// x of the left help vertical, one third across the column and rounded to three decimals
        /// by CreateHelpVerticals. All left-side sampling of soil, water and stresses happens at
        /// this x.
        /// </summary>
        private double helpLeftX;
        /// <summary>
        /// Descending z boundaries found on the left help vertical by CreateAreas. Entries i and i
        /// + 1 bound area i, paired with the same entries of helpRightpoints.
        /// </summary>
        private List<double> helpLeftpoints;

        /// <summary>
        /// Water pressure on the ground surface at the left help vertical. AddColumnData sets it
        /// only when the phreatic level lies above the top of the profile's first layer.
        /// </summary>
        private double helpPoreLeft;
        /// <summary>
        /// Right-side counterpart of helpPoreLeft, set under the same condition at helpRightX.
        /// </summary>
        private double helpPoreRight;
        /// <summary>
        /// Daily-waternet counterpart of helpPoreLeft, set only when the daily phreatic level lies
        /// above the left profile's surface.
        /// </summary>
        private double helpPoreLeftDaily;
        /// <summary>
        /// Daily-waternet counterpart of helpPoreRight.
        /// </summary>
        private double helpPoreRightDaily;
        /// <summary>
        /// 1D soil profile taken from the 2D profile at helpLeftX. The top level of its first layer
        /// is treated as the ground surface throughout this class.
        /// </summary>
        private SoilProfile1D helpProfileLeft;
        /// <summary>
        /// 1D soil profile at helpRightX, with its first layer's top taken as the surface on that
        /// side.
        /// </summary>
        private SoilProfile1D helpProfileRight;
        /// <summary>
        /// x of the right help vertical, two thirds across the column and rounded to three
        /// decimals.
        /// </summary>
        private double helpRightX;
        /// <summary>
        /// Descending z boundaries on the right help vertical. They must end up with the same count
        /// as helpLeftpoints, or CreateAreas throws.
        /// </summary>
        private List<double> helpRightpoints;
        /// <summary>
        /// Phreatic level at helpLeftX, stored by AddColumnData. CreateAreas uses it as a boundary,
        /// and the stress methods use it to choose wet or dry unit weights.
        /// </summary>
        private double helpZFreaLeft;
        /// <summary>
        /// Phreatic level at helpRightX, stored by AddColumnData.
        /// </summary>
        private double helpZFreaRight;
        /// <summary>
        /// Daily phreatic level at helpLeftX. CreateAreas sets it to NaN when there is no daily
        /// waternet with a phreatic line, which makes every comparison with it false.
        /// </summary>
        private double helpZFreaLeftDaily;
        /// <summary>
        /// Daily phreatic level at helpRightX, with the same NaN handling as the left one.
        /// </summary>
        private double helpZFreaRightDaily;

        /// <summary>
        /// Last x accepted by XIsInColumn. HorInpolFactor is derived from it.
        /// </summary>
        private double xCoordinate;

        /// <summary>
        /// The z coordinate.
        /// </summary>
        private double zCoordinate;

        /// <summary>
        /// Initializes a new instance of the <see cref="InterpolationColumn"/> class.
        /// </summary>
        public InterpolationColumn()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InterpolationColumn"/> class.
        /// </summary>
        /// <param name="aColumn">
        /// An interpolation column.
        /// </param>
        public InterpolationColumn(InterpolationColumn aColumn)
        {
            // Only the areas are copied, each through InterpolationArea's copy constructor, so the
            // new column holds new area objects. Edges, help verticals, phreatic levels and loads
            // keep their defaults.
            for (int j = 0; j < aColumn.areas.Count; j++)
            {
                InterpolationArea newArea = new InterpolationArea(aColumn.areas[j]);
                this.areas.Add(newArea);
            }
        }

        /// <summary>
        /// Gets or sets the top load perm left.
        /// </summary>
        private double TopLoadPermLeft { get; set; }

        /// <summary>
        /// Gets or sets the top load perm right.
        /// </summary>
        private double TopLoadPermRight { get; set; }

        /// <summary>
        /// Gets or sets the top load temp left.
        /// </summary>
        private double TopLoadTempLeft { get; set; }

        /// <summary>
        /// Gets or sets the top load temp right.
        /// </summary>
        private double TopLoadTempRight { get; set; }

        /// <summary>
        /// Gets or sets the pore on surface left.
        /// </summary>
        private double PoreOnSurfaceLeft { get; set; }

        /// <summary>
        /// Gets or sets the pore on surface right.
        /// </summary>
        private double PoreOnSurfaceRight { get; set; }

        /// <summary>
        /// Gets or sets the z frea left.
        /// </summary>
        private double ZFreaLeft { get; set; }

        /// <summary>
        /// Gets or sets the z frea right.
        /// </summary>
        private double ZFreaRight { get; set; }

        /// <summary>
        /// Gets or sets the pore on surface left daily.
        /// </summary>
        private double PoreOnSurfaceLeftDaily { get; set; }

        /// <summary>
        /// Gets or sets the pore on surface right daily.
        /// </summary>
        private double PoreOnSurfaceRightDaily { get; set; }

        /// <summary>
        /// Gets or sets the z frea left daily.
        /// </summary>
        private double ZFreaLeftDaily { get; set; }

        /// <summary>
        /// Gets or sets the z frea right daily.
        /// </summary>
        private double ZFreaRightDaily { get; set; }

        /// <summary>
        /// Gets or sets the x left.
        /// </summary>
        public double XLeft { get; set; }

        /// <summary>
        /// Gets or sets the x right.
        /// </summary>
        public double XRight { get; set; }

        /// <summary>
        /// Gets or sets the gamma water.
        /// </summary>
        private double GammaWater { get; set; }

        /// <summary>
        /// Gets or sets the gamma water daily.
        /// </summary>
        private double GammaWaterDaily { get; set; }

        /// <summary>
        /// Gets or sets the hor inpol factor.
        /// </summary>
        private double HorInpolFactor { get; set; }

        /// <summary>
        /// Gets or sets the uniform load perm magnitude.
        /// </summary>
        public double UniformLoadPermMagnitude { get; set; }

        /// <summary>
        /// Gets or sets the uniform load temp magnitude.
        /// </summary>
        public double UniformLoadTempMagnitude { get; set; }

        /// <summary>
        /// Gets or sets the z frea.
        /// </summary>
        public double ZFrea { get; set; }

        /// <summary>
        /// Gets or sets the top angle.
        /// </summary>
        public double TopAngle { get; set; }

        /// <summary>
        /// Gets or sets the pore on surface.
        /// </summary>
        public double PoreOnSurface { get; set; }

        /// <summary>
        /// Gets or sets the areas.
        /// </summary>
        public List<InterpolationArea> Areas
        {
            get { return this.areas; }
            // Assigning replaces the field itself. Later CreateAreas calls append to the list
            // given here, and the fill methods write into its areas.
            set { this.areas = value; }
        }

        #region PublicFunctions

        /// <summary>
        /// The x is in column.
        /// </summary>
        /// <param name="xCoor">
        /// The x coor.
        /// </param>
        /// <returns>
        /// A boolean.
        /// </returns>
        public bool XIsInColumn(double xCoor)
        {
            // Both edges are inclusive, with a 1e-9 tolerance. On a hit the factor is the relative
            // position across the width: x = 1.5 with XLeft = 1 and XRight = 3 gives (1.5 − 1) / 2
            // = 0.25. It is 0 at the left edge and 1 at the right edge.
            if (xCoor + 0.000000001 >= this.XLeft && xCoor - 0.000000001 <= this.XRight)
            {
                // The factor is stored rather than returned. RetrieveColumnData, GetArea and
                // DetermineAreaNumber all interpolate at this last accepted x until the next hit.
                this.xCoordinate = xCoor;
                this.HorInpolFactor = (this.xCoordinate - this.XLeft) / (this.XRight - this.XLeft);
                return true;
            }

            // A miss leaves xCoordinate and HorInpolFactor at their previous values.
            return false;
        }

        /// <summary>
        /// The DetermineColumnData method.
        /// </summary>
        public void DetermineColumnData()
        {
            // With no areas, TopAngle keeps its previous value.
            if (this.Areas.Count > 0)
            {
                // The top edge of the first area is the column's surface, since the areas are
                // stored from the top down.
                double zTopLeft = this.Areas[0].TopLeftPoint.ZCoordinate;
                double zTopRight = this.Areas[0].TopRightPoint.ZCoordinate;

                // Slope of that top edge in radians. Atan2 keeps the sign, so a surface rising to
                // the right gives a positive angle: a rise of 1 over a width of 1 gives π/4.
                this.TopAngle = Math.Atan2(zTopRight - zTopLeft, this.XRight - this.XLeft);
            }
        }

        /// <summary>
        /// The RetrieveColumnData method.
        /// </summary>
        public void RetrieveColumnData()
        {
            // Each value is a linear blend of its edge values by HorInpolFactor. Left 10, right 20
            // and factor 0.25 give 10 + 0.25 × 10 = 12.5. XIsInColumn must have run for the
            // intended x, and AddColumnData must have set the edge values.
            this.PoreOnSurface = this.PoreOnSurfaceLeft + this.HorInpolFactor * (this.PoreOnSurfaceRight - this.PoreOnSurfaceLeft);
            this.ZFrea = this.ZFreaLeft + this.HorInpolFactor * (this.ZFreaRight - this.ZFreaLeft);
            // AddColumnData gives both edges the same load magnitude, so for loads this blend
            // returns that magnitude unchanged.
            this.UniformLoadPermMagnitude = this.TopLoadPermLeft + this.HorInpolFactor * (this.TopLoadPermRight - this.TopLoadPermLeft);
            this.UniformLoadTempMagnitude = this.TopLoadTempLeft + this.HorInpolFactor * (this.TopLoadTempRight - this.TopLoadTempLeft);
        }

        /// <summary>
        /// The get area.
        /// </summary>
        /// <param name="zCoord">
        /// The z coordinate.
        /// </param>
        /// <param name="accuracy">
        /// A calculation accuracy.
        /// </param>
        /// <returns>
        /// An InterpolationArea.
        /// </returns>
        public InterpolationArea GetArea(double zCoord, double accuracy)
        {
            // The z is kept so the returned area can carry it in its ZCoordinate.
            this.zCoordinate = zCoord;
            // Areas are scanned from the top, so at a boundary shared by two areas the upper one
            // is returned.
            foreach (InterpolationArea area in this.Areas)
            {
                // Top and bottom of the area at the current x, interpolated between the corner
                // points on the two edges by HorInpolFactor.
                double zTop = area.TopLeftPoint.ZCoordinate + (this.HorInpolFactor * (area.TopRightPoint.ZCoordinate - area.TopLeftPoint.ZCoordinate));
                double zBottom = area.BottomLeftPoint.ZCoordinate + (this.HorInpolFactor * (area.BottomRightPoint.ZCoordinate - area.BottomLeftPoint.ZCoordinate));
                // accuracy shifts only the tested z, and delta widens both ends of the range. The
                // vertical factor below still uses the unshifted z.
                if (this.zCoordinate + accuracy <= zTop + InterpolationColumn.delta && this.zCoordinate + accuracy >= zBottom - InterpolationColumn.delta)
                {
                    // The factors are written into the area object itself. A later call for
                    // another x or z overwrites them for everything that holds this area.
                    area.HorizontalInterpolationFactor = this.HorInpolFactor;
                    // The factor is 0 at the top and 1 at the bottom. zTop = 0, zBottom = −2 and z
                    // = −0.5 give (−0.5 − 0) / (−2 − 0) = 0.25.
                    area.VerticalInterpolationFactor = (this.zCoordinate - zTop) / (zBottom - zTop);
                    area.ZCoordinate = this.zCoordinate;
                    return area;    
                }
            }

            // null is returned when the z lies above the top or below the bottom of the whole
            // stack at this x.
            return null;
        }

        /// <summary>
        /// The determine area number.
        /// </summary>
        /// <param name="aZCoordinate">A z coordinate.</param>
        /// <returns>The area number.</returns>
        public int DetermineAreaNumber(double aZCoordinate)
        {
            // Uses the same interpolated bounds as GetArea, but without the accuracy shift or
            // delta and without writing anything into the areas.
            for (int i = 0; i < this.Areas.Count; i++)
            {
                double zTop = this.Areas[i].TopLeftPoint.ZCoordinate + (this.HorInpolFactor * (this.Areas[i].TopRightPoint.ZCoordinate - this.Areas[i].TopLeftPoint.ZCoordinate));
                double zBottom = this.Areas[i].BottomLeftPoint.ZCoordinate + (this.HorInpolFactor * (this.Areas[i].BottomRightPoint.ZCoordinate - this.Areas[i].BottomLeftPoint.ZCoordinate));
                if (aZCoordinate <= zTop && aZCoordinate >= zBottom)
                {
                    return i;
                }
            }

            // A z outside every area also yields 0, the same result as a hit on the top area.
            return 0;
        }

        /// <summary>
        /// The create help verticals method.
        /// </summary>
        /// <param name="profile2D">A soil profile 2D.</param>
        public void CreateHelpVerticals(SoilProfile2D profile2D)
        {
            // Sampling at one and two thirds keeps both help verticals strictly inside the column.
            // Rounding to three decimals turns a column from 0 to 10 into help verticals at 3.333
            // and 6.667.
            this.helpLeftX = InterpolationColumn.RoundThreeDigits(this.GetXAtOneThird());
            this.helpRightX = InterpolationColumn.RoundThreeDigits(this.GetXAtTwoThird());

            // These profiles supply the layer levels and surface levels used by AddColumnData,
            // CreateAreas and the stress methods, so this method must run before them.
            this.helpProfileLeft = profile2D.GetSoilProfile1D(this.helpLeftX);
            this.helpProfileRight = profile2D.GetSoilProfile1D(this.helpRightX);
        }

        /// <summary>
        /// The fill points with data.
        /// </summary>
        /// <param name="waternet">A waternet.</param>
        public void FillPointsWithData(Waternet waternet)
        {
            // Refreshes the interpolated surface values and load magnitudes first, because the
            // consolidation pore pressures computed next read UniformLoadTempMagnitude.
            this.RetrieveColumnData();
            // Runs on every call, even without a usable waternet. It depends only on the temporary
            // load, the edge phreatic levels and each area's degree of consolidation.
            this.FillPointsWithPorePressuresDueToDegreeOfConsolidationLoad();

            //// Performance improvement: Only if waternet <> null and waternet.PhreaticLine <> null
            if (waternet != null && waternet.PhreaticLine != null)
            {
                // The order matters. Waterline pressures come first; total pore pressure then adds
                // the consolidation part; total stress follows; effective stress last subtracts
                // total pore pressure from total stress.
                this.FillPointsWithWaternetPressures(waternet);
                this.FillPointsWithTotalPorePressures(waternet.Name);
                // The name selects which stress set on each point is filled. "WaternetDaily"
                // writes StressesDaily, and any other name writes StressesNormal.
                if (waternet.Name == "WaternetDaily")
                {
                    this.FillPointsWithTotalStressDataDaily();
                }
                else
                {
                    this.FillPointsWithTotalStressData();
                }

                this.FillPointsWithEffectiveStresses(waternet.Name);
            }
        }

        /// <summary>
        /// The add column data.
        /// </summary>
        /// <param name="waternet">
        /// A waternet.
        /// </param>
        /// <param name="waternetDaily">
        /// A waternet daily.
        /// </param>
        /// <param name="uniformLoads">
        /// A list of uniform loads.
        /// </param>
        public void AddColumnData(Waternet waternet, Waternet waternetDaily, List<UniformLoad> uniformLoads)
        {
            // calculate pore stress on surface caused by phreaticlevel

            //// Performance improvement: Only if waternet <> null and waternet.PhreaticLine <> null
            if (waternet != null && waternet.PhreaticLine != null)
            {
                // Unit weight of water for this waternet. The surface pressures below and
                // FillPointsWithTotalStressData both use it.
                this.GammaWater = waternet.UnitWeight;

                // calculate pore on surface for the left profile at helpLeftX
                this.helpZFreaLeft = waternet.PhreaticLine.GetZatX(this.helpLeftX);

                // calculate pore on surface for the right profile at helpRightX
                this.helpZFreaRight = waternet.PhreaticLine.GetZatX(this.helpRightX);

                // The phreatic levels sampled on the help verticals are extrapolated to the column
                // edges. Levels 1.0 and 1.2 at x = 1 and 2, in a column from 0 to 3, give 0.8 at
                // the left edge and 1.4 at the right.
                AreaBoundary areaBoundaryValues = this.GetAreaBoundaryValuesByExtrapolation(this.helpZFreaLeft, this.helpZFreaRight);
                this.ZFreaLeft = areaBoundaryValues.LeftValue;
                this.ZFreaRight = areaBoundaryValues.RightValue;

                // calculate pore on surface for the left profile at helpLeftX
                if (this.helpZFreaLeft > this.helpProfileLeft.Layers[0].TopLevel)
                {
                    // Pressure of free water standing above the surface: a phreatic level of 1.5
                    // over a top level of 1.0, with unit weight 10, gives 0.5 × 10 = 5.
                    this.helpPoreLeft = (this.helpZFreaLeft - this.helpProfileLeft.Layers[0].TopLevel) * this.GammaWater;
                }

                // calculate pore on surface for the right profile at helpRightX
                if (this.helpZFreaRight > this.helpProfileRight.Layers[0].TopLevel)
                {
                    this.helpPoreRight = (this.helpZFreaRight - this.helpProfileRight.Layers[0].TopLevel) * this.GammaWater;
                }

                // The surface pressures are extrapolated to the edges in the same way as the
                // levels.
                AreaBoundary areaBoundaryValuesPore = this.GetAreaBoundaryValuesByExtrapolation(this.helpPoreLeft, this.helpPoreRight);
                this.PoreOnSurfaceLeft = areaBoundaryValuesPore.LeftValue;
                this.PoreOnSurfaceRight = areaBoundaryValuesPore.RightValue;
            }
            else
            {
                // Without a phreatic line there is no water pressure on the surface.
                this.PoreOnSurfaceLeft = 0.0;
                this.PoreOnSurfaceRight = 0.0;
            }

            //// Performance improvement: Only if waternetDaily <> null and waternetDaily.PhreaticLine <> null
            if (waternetDaily != null && waternetDaily.PhreaticLine != null)
            {
                // Repeats the steps above for the daily waternet, with its own unit weight,
                // writing only the Daily fields.
                this.GammaWaterDaily = waternetDaily.UnitWeight;

                // calculate pore on surface for the left profile at helpLeftX
                this.helpZFreaLeftDaily = waternetDaily.PhreaticLine.GetZatX(this.helpLeftX);

                // calculate pore on surface for the right profile at helpRightX
                this.helpZFreaRightDaily = waternetDaily.PhreaticLine.GetZatX(this.helpRightX);

                AreaBoundary areaBoundaryValuesDaily = this.GetAreaBoundaryValuesByExtrapolation(this.helpZFreaLeftDaily, this.helpZFreaRightDaily);
                this.ZFreaLeftDaily = areaBoundaryValuesDaily.LeftValue;
                this.ZFreaRightDaily = areaBoundaryValuesDaily.RightValue;

                // calculate pore on surface for the left profile at helpLeftX
                if (this.helpZFreaLeftDaily > this.helpProfileLeft.Layers[0].TopLevel)
                {
                    this.helpPoreLeftDaily = (this.helpZFreaLeftDaily - this.helpProfileLeft.Layers[0].TopLevel) * this.GammaWaterDaily;
                }

                // calculate pore on surface for the right profile at helpRightX
                if (this.helpZFreaRightDaily > this.helpProfileRight.Layers[0].TopLevel)
                {
                    this.helpPoreRightDaily = (this.helpZFreaRightDaily - this.helpProfileRight.Layers[0].TopLevel) * this.GammaWaterDaily;
                }

                AreaBoundary areaBoundaryValuesPoreDaily = this.GetAreaBoundaryValuesByExtrapolation(this.helpPoreLeftDaily, this.helpPoreRightDaily);
                this.PoreOnSurfaceLeftDaily = areaBoundaryValuesPoreDaily.LeftValue;
                this.PoreOnSurfaceRightDaily = areaBoundaryValuesPoreDaily.RightValue;
            }
            else
            {
                // Without a daily phreatic line there is no daily surface water pressure.
                this.PoreOnSurfaceLeftDaily = 0.0;
                this.PoreOnSurfaceRightDaily = 0.0;
            }

            // Loads are summed afresh on every call, so repeated calls do not accumulate.
            this.TopLoadPermLeft = 0.0;
            this.TopLoadPermRight = 0.0;
            this.TopLoadTempLeft = 0.0;
            this.TopLoadTempRight = 0.0;

            if (uniformLoads != null && uniformLoads.Count > 0)
            {
                // A load counts for the whole column when it spans the column's midpoint. It then
                // adds the same magnitude at both edges.
                double meanX = 0.5 * (this.XLeft + this.XRight);

                foreach (UniformLoad load in uniformLoads)
                {
                    // Every load type other than Permanent is summed as temporary.
                    if (load.LoadType == UniformLoad.LoadTypeEnum.Permanent)
                    {
                        // The comparisons are strict. For a column from 2 to 4, with its midpoint
                        // at 3, a load from 1 to 5 counts, but one starting exactly at 3 does not.
                        if (load.XStart < meanX && load.XEnd > meanX)
                        {
                            this.TopLoadPermLeft += load.Magnitude;
                            this.TopLoadPermRight += load.Magnitude;
                        }
                    }
                    else
                    {
                        if (load.XStart < meanX && load.XEnd > meanX)
                        {
                            this.TopLoadTempLeft += load.Magnitude;
                            this.TopLoadTempRight += load.Magnitude;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The create areas.
        /// </summary>
        /// <param name="profile2D">
        /// A soil profile 2D.
        /// </param>
        /// <param name="waternet">
        /// A waternet.
        /// </param>
        /// <param name="waternetDaily">
        /// Another waternet.
        /// </param>
        /// <param name="consolidationMatrix">A consolidation degree matrix.</param>
        public void CreateAreas(SoilProfile2D profile2D, Waternet waternet, Waternet waternetDaily, DegreeofConsolidationMatrix consolidationMatrix)
        {
            // Waterline crossings on the help verticals, or null when there is no waternet with a
            // phreatic line.
            List<Waternet.IntersectWaterLine> waternetPoresLeft;
            List<Waternet.IntersectWaterLine> waternetPoresRight;

            //// Performance improvement: Only if waternet <> null and waternet.PhreaticLine <> null
            if (waternet != null && waternet.PhreaticLine != null)
            {
                waternetPoresLeft = waternet.IntersectListOnlyWaterlines(this.helpLeftX);
                waternetPoresRight = waternet.IntersectListOnlyWaterlines(this.helpRightX);
            }
            else
            {
                waternetPoresLeft = null;
                waternetPoresRight = null;
            }

            List<Waternet.IntersectWaterLine> waternetDailyLeftList;
            List<Waternet.IntersectWaterLine> waternetDailyRightList;

            //// Performance improvement: Only if waternetDaily <> null and waternetDaily.PhreaticLine <> null
            if (waternetDaily != null && waternetDaily.PhreaticLine != null)
            {
                waternetDailyLeftList = waternetDaily.IntersectListOnlyWaterlines(this.helpLeftX);
                waternetDailyRightList = waternetDaily.IntersectListOnlyWaterlines(this.helpRightX);
            }
            else
            {
                waternetDailyLeftList = null;
                waternetDailyRightList = null;
                // NaN daily levels add no boundaries in GetZCoordinates and make the daily stress
                // comparisons false.
                this.helpZFreaLeftDaily = double.NaN;
                this.helpZFreaRightDaily = double.NaN;
            }

            // Each side gets a descending list of z values at which an area must start or end.
            this.helpLeftpoints = this.GetZCoordinates(
                this.helpProfileLeft,
                this.helpZFreaLeft,
                this.helpZFreaLeftDaily,
                waternetPoresLeft,
                waternetDailyLeftList,
                this.helpZPreconBounLeft);

            this.helpRightpoints = this.GetZCoordinates(
                this.helpProfileRight,
                this.helpZFreaRight,
                this.helpZFreaRightDaily,
                waternetPoresRight,
                waternetDailyRightList,
                this.helpZPreconBounRight);

            // The two sides must pair up one to one. If their counts differ, points are removed
            // from the longer list for as long as two of its neighbours lie less than 0.003 apart.
            if (this.helpLeftpoints.Count != this.helpRightpoints.Count)
            {
                List<double> largerPointList = this.helpLeftpoints.Count > this.helpRightpoints.Count ? this.helpLeftpoints : this.helpRightpoints;
                List<double> smallerPointList = this.helpLeftpoints.Count < this.helpRightpoints.Count ? this.helpLeftpoints : this.helpRightpoints;

                while (largerPointList.Count > smallerPointList.Count)
                {
                    double nearestDistance = double.MaxValue;
                    int indexToCheck = -1;
                    // Finds the closest neighbouring pair in the longer list. Because the
                    // comparison is strict, the first of several equally close pairs is kept.
                    for (int j = 0; j < largerPointList.Count - 1; j++)
                    {
                        if (Math.Abs(largerPointList[j + 1] - largerPointList[j]) < nearestDistance)
                        {
                            // The lower point of the closest pair is the one that gets removed.
                            indexToCheck = j + 1;
                            nearestDistance = Math.Abs(largerPointList[j + 1] - largerPointList[j]);
                        }
                    }

                    // Stops once the closest pair is 0.003 or more apart. The counts then stay
                    // unequal, and the check below throws.
                    if (!(nearestDistance < 0.003))
                    {
                        break;
                    }

                    largerPointList.RemoveAt(indexToCheck);
                }
            }

            // Boundaries that cannot be paired leave the column geometry undefined, so an
            // exception naming both edge x values is raised.
            if (this.helpLeftpoints.Count != this.helpRightpoints.Count)
            {
                string message = TranslateHelper.Translate(
                    this,
                    "NumberOfAreasAtLeftAndRightSidesOfColumnIsDifferent{0}{1}");
                string excText = string.Format(message, this.XLeft, this.XRight);

                throw new Exception(excText);
            }

            // Consecutive boundaries i and i + 1 on both sides bound area i, so n boundaries give
            // at most n − 1 areas.
            for (int i = 0; i < this.helpLeftpoints.Count - 1; i++)
            {
                // Segments that start above the left profile's surface create no area. This covers
                // water levels or waterline crossings above the ground.
                if (this.helpLeftpoints[i] <= this.helpProfileLeft.Layers[0].TopLevel)
                {
                    InterpolationArea area = new InterpolationArea();

                    area.HelpZTopLeft = this.helpLeftpoints[i];
                    area.HelpZTopRight = this.helpRightpoints[i];

                    area.HelpZBottomLeft = this.helpLeftpoints[i + 1];
                    area.HelpZBottomRight = this.helpRightpoints[i + 1];

                    // The last segment reaches down to the extra point that GetZCoordinates places
                    // 1000 below the profile bottom.
                    if (i == this.helpLeftpoints.Count - 2)
                    {
                        // Bug 4629
                        // Het laagste punt (i+1) valt niet meer binnen een grondsoortlaag.
                        // De materiaalparameters worden dan genomen van de vorige laag.
                        area.Soil = this.areas[this.areas.Count - 1].Soil;
                        // No soil layer is set here, so this area gets a degree of consolidation
                        // of 0 below.
                        area.SoilLayer = null;
                    }
                    else
                    {
                        // Soil and 2D layer are looked up at the left help vertical at the middle
                        // of the segment, away from the layer boundaries where the lookup could
                        // fall into a neighbouring layer.
                        area.Soil = this.getSoilAtZ(this.helpProfileLeft, 0.5 * (area.HelpZTopLeft + area.HelpZBottomLeft));
                        var helpPoint = new Point2D(this.helpLeftX, 0.5 * (area.HelpZTopLeft + area.HelpZBottomLeft));
                        area.SoilLayer = profile2D.GetSoilLayer(helpPoint);
                    }

                    object uniformLoad = null;
                    // Only the first UniformLoad among the consolidators is used, and it applies
                    // to every area.
                    foreach (object consolidator in consolidationMatrix.Consolidators)
                    {
                        if (consolidator is UniformLoad)
                        {
                            uniformLoad = consolidator;
                            break;
                        }
                    }

                    // Areas without a soil layer, and columns without such a load, keep a degree
                    // of 0.
                    area.DegreeOfConsolidationDueToLoad = 0.0;
                    if (uniformLoad != null && area.SoilLayer != null)
                    {
                        area.DegreeOfConsolidationDueToLoad = consolidationMatrix.GetConsolidationValue(uniformLoad, area.SoilLayer).Value;
                    }

                    // POP is set here only when the soil's UsePop is set.
                    // FillPointsWithTotalStressData later sets POP from the soil regardless.
                    if (area.Soil.UsePop)
                    {
                        area.POP = area.Soil.PoP;
                    }

                    area.Phi = area.Soil.FrictionAngle;
                    area.Cohesion = area.Soil.Cohesion;
                    area.ShearStrenghModel = area.Soil.ShearStrengthModel;

                    // Corner heights are extrapolated from the help verticals to the edges, so
                    // each area's top and bottom are straight lines across the column.
                    AreaBoundary tops = this.GetAreaBoundaryValuesByExtrapolation(area.HelpZTopLeft, area.HelpZTopRight);
                    AreaBoundary bottoms = this.GetAreaBoundaryValuesByExtrapolation(area.HelpZBottomLeft, area.HelpZBottomRight);

                    // FixedPhreaticLine is resolved per area. If the phreatic level at either edge
                    // lies more than 1e-9 above the area's bottom, the area uses SuCalculated;
                    // otherwise it uses PhiC.
                    if (area.ShearStrenghModel == ShearStrengthModel.FixedPhreaticLine)
                    {
                        if ((this.ZFreaLeft - 0.000000001 > bottoms.LeftValue) || (this.ZFreaRight - 0.000000001 > bottoms.RightValue))
                        {
                            area.ShearStrenghModel = ShearStrengthModel.SuCalculated;
                        }
                        else
                        {
                            area.ShearStrenghModel = ShearStrengthModel.PhiC;
                        }
                    }

                    // Corner points lie on the column edges XLeft and XRight, at the extrapolated
                    // heights.
                    area.TopLeftPoint = new InterpolationPoint();
                    area.TopLeftPoint.XCoordinate = this.XLeft;
                    area.TopLeftPoint.ZCoordinate = tops.LeftValue;

                    area.TopRightPoint = new InterpolationPoint();
                    area.TopRightPoint.XCoordinate = this.XRight;
                    area.TopRightPoint.ZCoordinate = tops.RightValue;

                    area.BottomLeftPoint = new InterpolationPoint();
                    area.BottomLeftPoint.XCoordinate = this.XLeft;
                    area.BottomLeftPoint.ZCoordinate = bottoms.LeftValue;

                    area.BottomRightPoint = new InterpolationPoint();
                    area.BottomRightPoint.XCoordinate = this.XRight;
                    area.BottomRightPoint.ZCoordinate = bottoms.RightValue;

                    this.areas.Add(area);
                }
            }
        }

        /// <summary>
        /// The GetAreaBoundaryValuesByExtrapolation method.
        /// </summary>
        /// <param name="valueOneThird">
        /// The value one third.
        /// </param>
        /// <param name="valueTwoThird">
        /// The value two third.
        /// </param>
        /// <returns>
        /// The values extrapolated to the left and right boundaries of the column.
        /// </returns>
        public AreaBoundary GetAreaBoundaryValuesByExtrapolation(double valueOneThird, double valueTwoThird)
        {
            double valueLeft, valueRight;

            // Values within 1e-6 of each other are returned unchanged, giving a constant across
            // the column and skipping the angle computation.
            if (Math.Abs(valueOneThird - valueTwoThird) < 0.000001)
            {
                valueLeft = valueOneThird;
                valueRight = valueTwoThird;
                return new AreaBoundary { LeftValue = valueLeft, RightValue = valueRight };
            }

            // The slope is the change in value per unit x between the help verticals, taken as the
            // tangent of the Atan2 angle.
            double alpha = Math.Atan2(valueTwoThird - valueOneThird, this.helpRightX - this.helpLeftX);
            // Extrapolates linearly outward from each help vertical. Values 10 and 12 at x = 1 and
            // 2, in a column from 0 to 3, give slope 2, so 8 at the left edge and 14 at the right.
            valueLeft = valueOneThird - (Math.Tan(alpha) * (this.helpLeftX - this.XLeft));
            valueRight = valueTwoThird + (Math.Tan(alpha) * (this.XRight - this.helpRightX));
            return new AreaBoundary { LeftValue = valueLeft, RightValue = valueRight };
        }

        /// <summary>
        /// The SetHelpLeftX method.
        /// </summary>
        /// <param name="leftX">The X coordinate.</param>
        public void SetHelpLeftX(int leftX)
        {
            // Only the x is replaced, and it can only be a whole number. The help profile loaded
            // by CreateHelpVerticals is not reloaded.
            this.helpLeftX = leftX;
        }

        /// <summary>
        /// The SetHelpRightX method.
        /// </summary>
        /// <param name="rightX">The X coordinate.</param>
        public void SetHelpRightX(int rightX)
        {
            // Only the x is replaced. The right help profile stays as loaded by
            // CreateHelpVerticals.
            this.helpRightX = rightX;
        }

        #endregion

        #region PrivateFunctions

        /// <summary>
        /// Checks if the z coordinate is present in the collection. If present the z coordinate is not valid and false is returned.
        /// If the z coordinate is not present in the collection it returns true.
        /// </summary>
        /// <param name="result">Collection of z coordinates.</param>
        /// <param name="aZCoor">Z coordinate that needs to be checked.</param>
        /// <returns>Returns a boolean which indicates if the z coordinate is present in the collection or not.</returns>
        private bool IsNotPresent(List<double> result, double aZCoor)
        {
            // Uses a tolerance of 0.001. With 1.0 in the list, 1.0008 counts as present and 1.002
            // does not. NaN is never found, since every comparison with NaN is false.
            bool isNotPresent = true;

            foreach (double resultPoint in result)
            {
                if (Math.Abs(aZCoor - resultPoint) <= 0.001)
                {
                    isNotPresent = false;
                    break;
                }
            }

            return isNotPresent;
        }

        /// <summary>
        /// The get z coordinates method.
        /// </summary>
        /// <param name="profile1D">
        /// A soil profile 1D.
        /// </param>
        /// <param name="zPhreatic">
        /// A z coordinate phreatic.
        /// </param>
        /// <param name="zPhreaticDaily">
        /// A z coordinate phreatic daily.
        /// </param>
        /// <param name="waterLineList">
        /// A water headline.
        /// </param>
        /// <param name="waterLineListDaily">
        /// A water headline daily.
        /// </param>
        /// <param name="helpZPreconBoun">
        /// A z coordinate.
        /// </param>
        /// <returns>
        /// Een lijst met z coordinaten.
        /// </returns>
        private List<double> GetZCoordinates(
            SoilProfile1D profile1D,
            double zPhreatic,
            double zPhreaticDaily,
            List<Waternet.IntersectWaterLine> waterLineList,
            List<Waternet.IntersectWaterLine> waterLineListDaily,
            double helpZPreconBoun)
        {
            // The profile must have at least one layer, because its first and last layers are read
            // directly.
            List<double> result = new List<double>();

            // Layer tops come first, then the bottom of the deepest layer. Each is skipped when it
            // lies within 0.001 of a value already collected.
            for (int i = 0; i < profile1D.LayerCount; i++)
            {
                if (this.IsNotPresent(result, profile1D.Layers[i].TopLevel))
                {
                    result.Add(profile1D.Layers[i].TopLevel);
                }
            }

            if (this.IsNotPresent(result, profile1D.Layers[profile1D.LayerCount - 1].BottomLevel))
            {
                result.Add(profile1D.Layers[profile1D.LayerCount - 1].BottomLevel);
            }

            // NaN means there is no such boundary.
            if (!double.IsNaN(helpZPreconBoun) && this.IsNotPresent(result, helpZPreconBoun))
            {
                result.Add(helpZPreconBoun);
            }

            // Phreatic levels count only below the surface, the top of the first layer. A NaN
            // daily level fails this comparison and is skipped.
            if (this.IsNotPresent(result, zPhreatic) && zPhreatic < profile1D.Layers[0].TopLevel)
            {
                result.Add(zPhreatic);
            }

            if (this.IsNotPresent(result, zPhreaticDaily) && zPhreaticDaily < profile1D.Layers[0].TopLevel)
            {
                result.Add(zPhreaticDaily);
            }

            // Waterline crossings are added without a surface check. CreateAreas later skips any
            // segment that starts above the surface.
            if (waterLineList != null && waterLineList.Count > 0)
            {
                for (int i = 0; i < waterLineList.Count; i++)
                {
                    if (this.IsNotPresent(result, waterLineList[i].Z))
                    {
                        result.Add(waterLineList[i].Z);
                    }
                }
            }

            if (waterLineListDaily != null && waterLineListDaily.Count > 0)
            {
                for (int i = 0; i < waterLineListDaily.Count; i++)
                {
                    if (this.IsNotPresent(result, waterLineListDaily[i].Z))
                    {
                        result.Add(waterLineListDaily[i].Z);
                    }
                }
            }

            // A point 1000 below the profile bottom closes the lowest segment. It is added without
            // the duplicate check.
            result.Add(profile1D.Layers[profile1D.LayerCount - 1].BottomLevel - 1000);
            // Sorting and then reversing gives descending order, top first. Tops 0 and −2, bottom
            // −5 and phreatic −1 give 0, −1, −2, −5, −1005.
            result.Sort();
            result.Reverse();

            return result;
        }

        /// <summary>
        /// Get soil at z.
        /// </summary>
        /// <param name="aSoilProfile">The soil profile.</param>
        /// <param name="aZCoor">The z coordinate.</param>
        /// <returns>The soil.</returns>
        private Soil getSoilAtZ(SoilProfile1D aSoilProfile, double aZCoor)
        {
            // Returns the first layer whose range holds z, ends included, so at a shared boundary
            // the upper layer wins.
            for (int i = 0; i < aSoilProfile.LayerCount; i++)
            {
                if (aZCoor <= aSoilProfile.Layers[i].TopLevel && aZCoor >= aSoilProfile.Layers[i].BottomLevel)
                {
                    return aSoilProfile.Layers[i].Soil;
                }
            }

            // A z outside every layer falls back to the deepest layer's soil.
            return aSoilProfile.Layers[aSoilProfile.LayerCount - 1].Soil;
        }

        /// <summary>
        /// The FillPointsWithTotalStressData method.
        /// </summary>
        private void FillPointsWithTotalStressData()
        {
            double horTotalStressLeft, horTotalStressRight;
            double horTotalStressOutsideColumnLeft = 0.0;
            double horTotalStressOutsideColumnRight = 0.0;
            double totalStressLeft;
            double totalStressRight;
            // These stay at the surface water pressures on the help verticals for the whole method
            // and are added into every total stress below.
            double porePressureLeft = 0.0;
            double porePressureRight = 0.0;
            if (this.Areas.Count > 0)
            {
                // Water standing above the top of the first area adds pressure at the surface. A
                // phreatic level 0.5 above it, with unit weight 10, gives 5.
                if (this.helpZFreaLeft > this.areas[0].HelpZTopLeft)
                {
                    porePressureLeft = (this.helpZFreaLeft - this.areas[0].HelpZTopLeft) * this.GammaWater;
                }

                if (this.helpZFreaRight > this.areas[0].HelpZTopRight)
                {
                    porePressureRight = (this.helpZFreaRight - this.areas[0].HelpZTopRight) * this.GammaWater;
                }

                AreaBoundary porepressureBoundery = this.GetAreaBoundaryValuesByExtrapolation(porePressureLeft, porePressureRight);

                // No soil lies above the top, so soil stress starts at 0 and total stress is only
                // water plus the column's loads.
                this.areas[0].TopLeftPoint.StressesNormal.SoilStress = 0.0;
                this.areas[0].TopRightPoint.StressesNormal.SoilStress = 0.0;

                this.areas[0].TopLeftPoint.StressesNormal.TotalStress = porepressureBoundery.LeftValue + this.UniformLoadPermMagnitude + this.UniformLoadTempMagnitude;
                this.areas[0].TopRightPoint.StressesNormal.TotalStress = porepressureBoundery.RightValue + this.UniformLoadPermMagnitude + this.UniformLoadTempMagnitude;
            }

            for (int i = 0; i < this.Areas.Count; i++)
            {
                // Strength values are reloaded from the soil before the conversion below, so
                // calling this method again does not compound the conversion.
                this.areas[i].Phi = this.areas[i].Soil.FrictionAngle;
                this.areas[i].Cohesion = this.areas[i].Soil.Cohesion;
                this.areas[i].DilatancyType = this.areas[i].Soil.DilatancyType;
                this.areas[i].POP = this.areas[i].Soil.PoP;
                this.areas[i].OCR = this.areas[i].Soil.Ocr;

                switch (this.areas[i].DilatancyType)
                {
                    case DilatancyType.Phi:
                        this.areas[i].Dilatancy = this.areas[i].Soil.FrictionAngle;
                        break;
                    case DilatancyType.Zero:
                        this.areas[i].Dilatancy = 0.0;
                        break;
                    case DilatancyType.MinusPhi:
                        this.areas[i].Dilatancy = -this.areas[i].Soil.FrictionAngle;
                        break;
                }

                double sPhi = Math.Sin(this.areas[i].Phi * (Math.PI / 180.0));
                double cPhi = Math.Cos(this.areas[i].Phi * (Math.PI / 180.0));

                double cDil = Math.Cos(this.areas[i].Dilatancy * (Math.PI / 180.0));
                double sDil = Math.Sin(this.areas[i].Dilatancy * (Math.PI / 180.0));

                // With friction angle φ and dilatancy ψ, tan φ* = cos ψ sin φ / (1 − sin ψ sin φ)
                // and c* = c cos ψ cos φ / (1 − sin ψ sin φ). With ψ = φ both stay unchanged. With
                // ψ = 0 and φ = 30°, φ* = atan(0.5) ≈ 26.57° and c* ≈ 0.866 c.
                double tana = (cDil * sPhi) / (1.0 - (sDil * sPhi));
                double b = (cDil * cPhi) / (1.0 - (sDil * sPhi));

                // Plaxis Setting kopieren
                this.areas[i].Phi = Math.Atan(tana) * (180 / Math.PI);

                // Plaxis Setting kopieren
                this.areas[i].Cohesion = this.areas[i].Cohesion * b;

                // verticaal effective stress
                if (i > 0)
                {
                    // Stresses continue across area boundaries: each area's top takes the values
                    // at the bottom of the area above.
                    this.areas[i].TopLeftPoint.StressesNormal.SoilStress = this.areas[i - 1].BottomLeftPoint.StressesNormal.SoilStress;
                    this.areas[i].TopRightPoint.StressesNormal.SoilStress = this.areas[i - 1].BottomRightPoint.StressesNormal.SoilStress;
                    this.areas[i].TopLeftPoint.StressesNormal.TotalStress = this.areas[i - 1].BottomLeftPoint.StressesNormal.TotalStress;
                    this.areas[i].TopRightPoint.StressesNormal.TotalStress = this.areas[i - 1].BottomRightPoint.StressesNormal.TotalStress;
                }

                // Whether an area is wet is decided once, from its left mid-height against the
                // left phreatic level. The chosen unit weight is then applied on both sides.
                if (0.5 * (this.areas[i].HelpZTopLeft + this.areas[i].HelpZBottomLeft) < this.helpZFreaLeft)
                {
                    // Weight of the slice is thickness times unit weight: 2 m at 20 gives 40.
                    horTotalStressLeft = (this.areas[i].HelpZTopLeft - this.areas[i].HelpZBottomLeft) * this.areas[i].Soil.BelowPhreaticLevel;
                    horTotalStressRight = (this.areas[i].HelpZTopRight - this.areas[i].HelpZBottomRight) * this.areas[i].Soil.BelowPhreaticLevel;
                }
                else
                {
                    horTotalStressLeft = (this.areas[i].HelpZTopLeft - this.areas[i].HelpZBottomLeft) * this.areas[i].Soil.AbovePhreaticLevel;
                    horTotalStressRight = (this.areas[i].HelpZTopRight - this.areas[i].HelpZBottomRight) * this.areas[i].Soil.AbovePhreaticLevel;
                }

                // Running sums of slice weights on each help vertical. Slices of 17 and 40 give 17
                // at the bottom of the first area and 57 at the bottom of the second.
                horTotalStressOutsideColumnLeft += horTotalStressLeft;
                horTotalStressOutsideColumnRight += horTotalStressRight;

                //// soil stress inside column.
                AreaBoundary soilstressBoundery = this.GetAreaBoundaryValuesByExtrapolation(
                    horTotalStressOutsideColumnLeft,
                    horTotalStressOutsideColumnRight);
                this.areas[i].BottomLeftPoint.StressesNormal.SoilStress = soilstressBoundery.LeftValue;
                this.areas[i].BottomRightPoint.StressesNormal.SoilStress = soilstressBoundery.RightValue;

                // Total stress adds the surface water pressure and both loads to the accumulated
                // soil weight, and is then extrapolated to the edges like the soil stress.
                totalStressLeft = horTotalStressOutsideColumnLeft + porePressureLeft + this.UniformLoadTempMagnitude + this.UniformLoadPermMagnitude;
                totalStressRight = horTotalStressOutsideColumnRight + porePressureRight + this.UniformLoadTempMagnitude + this.UniformLoadPermMagnitude;

                //// total stress inside column
                AreaBoundary totalstressBoundery = this.GetAreaBoundaryValuesByExtrapolation(totalStressLeft, totalStressRight);
                this.areas[i].BottomLeftPoint.StressesNormal.TotalStress = totalstressBoundery.LeftValue;
                this.areas[i].BottomRightPoint.StressesNormal.TotalStress = totalstressBoundery.RightValue;
            }

            // Consecutive Cpot areas that share one Soil object, compared by reference, form a
            // group. Su runs from CuTop at the group's top to CuBottom at its bottom. The last
            // area never joins a group.
            for (int i = 0; i < this.Areas.Count - 1; ++i)
            {
                if (this.areas[i].Soil.ShearStrengthModel == ShearStrengthModel.Cpot)
                {
                    int topLayerNumber = i;
                    int bottomLayerNumber = i;

                    // Extends the group downward while the next area has the same Soil, stopping
                    // before the last area.
                    while (bottomLayerNumber < this.Areas.Count - 2 && ReferenceEquals(this.areas[bottomLayerNumber + 1].Soil, this.areas[topLayerNumber].Soil))
                    {
                        ++bottomLayerNumber;
                    }

                    double topZLeft = this.areas[topLayerNumber].TopLeftPoint.ZCoordinate;
                    double bottomZLeft = this.areas[bottomLayerNumber].BottomLeftPoint.ZCoordinate;
                    double topSuLeft = this.areas[topLayerNumber].Soil.CuTop;
                    double bottomSuLeft = this.areas[topLayerNumber].Soil.CuBottom;

                    double topZRight = this.areas[topLayerNumber].TopRightPoint.ZCoordinate;
                    double bottomZRight = this.areas[bottomLayerNumber].BottomRightPoint.ZCoordinate;
                    double topSuRight = this.areas[topLayerNumber].Soil.CuTop;
                    double bottomSuRight = this.areas[topLayerNumber].Soil.CuBottom;

                    for (int j = topLayerNumber; j < bottomLayerNumber + 1; j++)
                    {
                        // Each corner's Su comes from LinInpolY at the corner's own z, using the
                        // group's top and bottom z on that edge with the soil's CuTop and
                        // CuBottom.
                        this.areas[j].TopLeftPoint.SuMeasured = HelpFunctions.LinInpolY(topZLeft, topSuLeft, bottomZLeft, bottomSuLeft, this.areas[j].TopLeftPoint.ZCoordinate);
                        this.areas[j].BottomLeftPoint.SuMeasured = HelpFunctions.LinInpolY(topZLeft, topSuLeft, bottomZLeft, bottomSuLeft, this.areas[j].BottomLeftPoint.ZCoordinate);
                        this.areas[j].TopRightPoint.SuMeasured = HelpFunctions.LinInpolY(topZRight, topSuRight, bottomZRight, bottomSuRight, this.areas[j].TopRightPoint.ZCoordinate);
                        this.areas[j].BottomRightPoint.SuMeasured = HelpFunctions.LinInpolY(topZRight, topSuRight, bottomZRight, bottomSuRight, this.areas[j].BottomRightPoint.ZCoordinate);

                        // Every area in the group keeps references to the group's first and last
                        // areas.
                        this.areas[j].TopLayerArea = this.areas[topLayerNumber];
                        this.areas[j].BottomLayerArea = this.areas[bottomLayerNumber];
                    }

                    // Continues after the group. The loop's increment then moves on to the area
                    // below it.
                    i = bottomLayerNumber;
                }
            }

            // The step below reads the second-last area, so an empty column stops here.
            if (this.Areas.Count == 0)
            {
                return;
            }

            // A Cpot last area, which reaches far below the profile, continues the Su gradient of
            // the area above it rather than using CuTop and CuBottom.
            if (this.areas[this.Areas.Count - 1].Soil.ShearStrengthModel == ShearStrengthModel.Cpot)
            {
                double topZ = this.areas[this.Areas.Count - 2].TopLeftPoint.ZCoordinate;
                double bottomZ = this.areas[this.Areas.Count - 2].BottomLeftPoint.ZCoordinate;
                double gradSu = 0.0;
                if ((topZ - bottomZ) > 0.0)
                {
                    // The gradient is the Su increase per metre of depth: Su 10 at z = −2 and 14
                    // at z = −4 give 2 per metre. A zero-thickness area above gives a gradient of
                    // 0.
                    gradSu = (this.areas[this.Areas.Count - 2].BottomLeftPoint.SuMeasured - this.areas[this.Areas.Count - 2].TopLeftPoint.SuMeasured) / (topZ - bottomZ);
                }

                this.areas[this.Areas.Count - 1].TopLeftPoint.SuMeasured = this.areas[this.Areas.Count - 2].BottomLeftPoint.SuMeasured;
                // Su at the bottom grows from the top value by gradient times thickness. Gradient
                // 2 and Su 14 at the top give 20 three metres down.
                this.areas[this.Areas.Count - 1].BottomLeftPoint.SuMeasured = this.areas[this.Areas.Count - 1].TopLeftPoint.SuMeasured +
                    (gradSu * (this.areas[this.Areas.Count - 1].TopLeftPoint.ZCoordinate - this.areas[this.Areas.Count - 1].BottomLeftPoint.ZCoordinate));

                topZ = this.areas[this.Areas.Count - 2].TopRightPoint.ZCoordinate;
                bottomZ = this.areas[this.Areas.Count - 2].BottomRightPoint.ZCoordinate;
                gradSu = 0.0;
                if ((topZ - bottomZ) > 0.0)
                {
                    gradSu = (this.areas[this.Areas.Count - 2].BottomRightPoint.SuMeasured - this.areas[this.Areas.Count - 2].TopRightPoint.SuMeasured) / (topZ - bottomZ);
                }

                this.areas[this.Areas.Count - 1].TopRightPoint.SuMeasured = this.areas[this.Areas.Count - 2].BottomRightPoint.SuMeasured;
                this.areas[this.Areas.Count - 1].BottomRightPoint.SuMeasured = this.areas[this.Areas.Count - 1].TopRightPoint.SuMeasured +
                    (gradSu * (this.areas[this.Areas.Count - 1].TopRightPoint.ZCoordinate - this.areas[this.Areas.Count - 1].BottomRightPoint.ZCoordinate));
            }
        }

        /// <summary>
        /// The FillPointsWithTotalStressDataDaily method.
        /// </summary>
        private void FillPointsWithTotalStressDataDaily()
        {
            // Follows the same scheme as FillPointsWithTotalStressData, but uses the daily
            // phreatic levels and unit weight and fills StressesDaily. It does no strength
            // conversion or Su handling.
            double horTotalStressLeftDaily = 0.0;
            double horTotalStressRightDaily = 0.0;
            double horTotalStressOutsideColumnLeftDaily = 0.0;
            double horTotalStressOutsideColumnRightDaily = 0.0;
            double porePressureLeftDaily = 0.0;
            double porePressureRightDaily = 0.0;
            if (this.Areas.Count > 0)
            {
                // With a NaN daily level this comparison and the mid-height one below are false.
                // There is then no surface water, and every slice uses the unit weight above the
                // phreatic level.
                if (this.helpZFreaLeftDaily > this.areas[0].HelpZTopLeft)
                {
                    porePressureLeftDaily = (this.helpZFreaLeftDaily - this.areas[0].HelpZTopLeft) * this.GammaWaterDaily;
                }

                if (this.helpZFreaRightDaily > this.areas[0].HelpZTopRight)
                {
                    porePressureRightDaily = (this.helpZFreaRightDaily - this.areas[0].HelpZTopRight) * this.GammaWaterDaily;
                }

                AreaBoundary porepressureBoundery = this.GetAreaBoundaryValuesByExtrapolation(porePressureLeftDaily, porePressureRightDaily);

                this.areas[0].TopLeftPoint.StressesDaily.SoilStress = 0.0;
                this.areas[0].TopRightPoint.StressesDaily.SoilStress = 0.0;

                this.areas[0].TopLeftPoint.StressesDaily.TotalStress = porepressureBoundery.LeftValue + this.UniformLoadPermMagnitude + this.UniformLoadTempMagnitude;
                this.areas[0].TopRightPoint.StressesDaily.TotalStress = porepressureBoundery.RightValue + this.UniformLoadPermMagnitude + this.UniformLoadTempMagnitude;
            }

            for (int i = 0; i < this.Areas.Count; i++)
            {
                // verticaal effective stress
                if (i > 0)
                {
                    this.areas[i].TopLeftPoint.StressesDaily.SoilStress = this.areas[i - 1].BottomLeftPoint.StressesDaily.SoilStress;
                    this.areas[i].TopRightPoint.StressesDaily.SoilStress = this.areas[i - 1].BottomRightPoint.StressesDaily.SoilStress;
                    this.areas[i].TopLeftPoint.StressesDaily.TotalStress = this.areas[i - 1].BottomLeftPoint.StressesDaily.TotalStress;
                    this.areas[i].TopRightPoint.StressesDaily.TotalStress = this.areas[i - 1].BottomRightPoint.StressesDaily.TotalStress;
                }

                if (0.5 * (this.areas[i].HelpZTopLeft + this.areas[i].HelpZBottomLeft) < this.helpZFreaLeftDaily)
                {
                    horTotalStressLeftDaily = (this.areas[i].HelpZTopLeft - this.areas[i].HelpZBottomLeft) * this.areas[i].Soil.BelowPhreaticLevel;
                    horTotalStressRightDaily = (this.areas[i].HelpZTopRight - this.areas[i].HelpZBottomRight) * this.areas[i].Soil.BelowPhreaticLevel;
                }
                else
                {
                    horTotalStressLeftDaily = (this.areas[i].HelpZTopLeft - this.areas[i].HelpZBottomLeft) * this.areas[i].Soil.AbovePhreaticLevel;
                    horTotalStressRightDaily = (this.areas[i].HelpZTopRight - this.areas[i].HelpZBottomRight) * this.areas[i].Soil.AbovePhreaticLevel;
                }

                horTotalStressOutsideColumnLeftDaily += horTotalStressLeftDaily;
                horTotalStressOutsideColumnRightDaily += horTotalStressRightDaily;

                //// soil stress inside column.
                AreaBoundary soilstressBoundery = this.GetAreaBoundaryValuesByExtrapolation(
                    horTotalStressOutsideColumnLeftDaily,
                    horTotalStressOutsideColumnRightDaily);
                this.areas[i].BottomLeftPoint.StressesDaily.SoilStress = soilstressBoundery.LeftValue;
                this.areas[i].BottomRightPoint.StressesDaily.SoilStress = soilstressBoundery.RightValue;

                double totalStressLeftDaily = horTotalStressOutsideColumnLeftDaily + porePressureLeftDaily + this.UniformLoadTempMagnitude + this.UniformLoadPermMagnitude;
                double totalStressRightDaily = horTotalStressOutsideColumnRightDaily + porePressureRightDaily + this.UniformLoadTempMagnitude + this.UniformLoadPermMagnitude;

                //// total stress inside column
                AreaBoundary totalstressBoundery = this.GetAreaBoundaryValuesByExtrapolation(totalStressLeftDaily, totalStressRightDaily);
                this.areas[i].BottomLeftPoint.StressesDaily.TotalStress = totalstressBoundery.LeftValue;
                this.areas[i].BottomRightPoint.StressesDaily.TotalStress = totalstressBoundery.RightValue;
            }
        }

        /// <summary>
        /// The FillPointsWithWaternetPressures method.
        /// </summary>
        /// <param name="waternet">A waternet.</param>
        private void FillPointsWithWaternetPressures(Waternet waternet)
        {
            for (int i = 0; i < this.Areas.Count; i++)
            {
                // Pressures are evaluated on the help verticals and extrapolated to the edges.
                // Tops use down = true and bottoms down = false, so where two waterlines meet at a
                // boundary each area takes the head on its own side. double.MaxValue as surface
                // level disables the above-surface branch.
                double porePressureLeft = this.GetPorePressure(waternet, this.helpLeftX, this.areas[i].HelpZTopLeft, double.MaxValue, true);
                double porePressureRight = this.GetPorePressure(waternet, this.helpRightX, this.areas[i].HelpZTopRight, double.MaxValue, true);
                AreaBoundary porepressureBoundery = this.GetAreaBoundaryValuesByExtrapolation(porePressureLeft, porePressureRight);

                double porePressureBelowLeft = this.GetPorePressure(waternet, this.helpLeftX, this.areas[i].HelpZBottomLeft, double.MaxValue, false);
                double porePressureBelowRight = this.GetPorePressure(waternet, this.helpRightX, this.areas[i].HelpZBottomRight, double.MaxValue, false);
                AreaBoundary porepressureBelowBoundery = this.GetAreaBoundaryValuesByExtrapolation(porePressureBelowLeft, porePressureBelowRight);

                // Besides receiving the pressures, the daily set is flagged with UseDaily.
                if (waternet.Name == "WaternetDaily")
                {
                    this.areas[i].TopLeftPoint.StressesDaily.UseDaily = true;
                    this.areas[i].TopRightPoint.StressesDaily.UseDaily = true;
                    this.areas[i].BottomLeftPoint.StressesDaily.UseDaily = true;
                    this.areas[i].BottomRightPoint.StressesDaily.UseDaily = true;

                    this.areas[i].TopLeftPoint.StressesDaily.PnLinePore = porepressureBoundery.LeftValue;
                    this.areas[i].TopRightPoint.StressesDaily.PnLinePore = porepressureBoundery.RightValue;

                    this.areas[i].BottomLeftPoint.StressesDaily.PnLinePore = porepressureBelowBoundery.LeftValue;
                    this.areas[i].BottomRightPoint.StressesDaily.PnLinePore = porepressureBelowBoundery.RightValue;
                }
                else
                {
                    this.areas[i].TopLeftPoint.StressesNormal.PnLinePore = porepressureBoundery.LeftValue;
                    this.areas[i].TopRightPoint.StressesNormal.PnLinePore = porepressureBoundery.RightValue;

                    this.areas[i].BottomLeftPoint.StressesNormal.PnLinePore = porepressureBelowBoundery.LeftValue;
                    this.areas[i].BottomRightPoint.StressesNormal.PnLinePore = porepressureBelowBoundery.RightValue;
                }
            }
        }

        /// <summary>
        /// The FillPointsWithPorePressuresDueToDegreeOfConsolidationLoad method.
        /// </summary>
        private void FillPointsWithPorePressuresDueToDegreeOfConsolidationLoad()
        {
            for (int i = 0; i < this.Areas.Count; i++)
            {
                // The pressure that consolidation adds is zero for an area whose mid-height lies
                // above the phreatic level at both edges; otherwise it is the temporary load.
                double pGreek;
                double centralZ = 0.5 * (this.areas[i].TopLeftPoint.ZCoordinate + this.areas[i].BottomLeftPoint.ZCoordinate);
                double centralZRight = 0.5 * (this.areas[i].TopRightPoint.ZCoordinate + this.areas[i].BottomRightPoint.ZCoordinate);
                // Uses the edge phreatic levels of the normal waternet, even when a daily waternet
                // is being processed.
                if ((centralZ > this.ZFreaLeft) && (centralZRight > this.ZFreaRight))
                {
                    pGreek = 0.0;
                }
                else
                {
                    pGreek = this.UniformLoadTempMagnitude;
                }

                // Only the unconsolidated part of the load remains as excess pore pressure. A
                // degree of 40 percent and a load of 10 give (1 − 0.4) × 10 = 6, set on all four
                // corners.
                double porePressureGreek = (1.0 - (this.areas[i].DegreeOfConsolidationDueToLoad / 100.0)) * pGreek;

                //// Pore stress due to "degree of consolidation load"
                this.areas[i].TopLeftPoint.PorePressureDueToDegreeofConsolidationLoad = porePressureGreek;
                this.areas[i].TopRightPoint.PorePressureDueToDegreeofConsolidationLoad = porePressureGreek;
                this.areas[i].BottomLeftPoint.PorePressureDueToDegreeofConsolidationLoad = porePressureGreek;
                this.areas[i].BottomRightPoint.PorePressureDueToDegreeofConsolidationLoad = porePressureGreek;
            }
        }

        /// <summary>
        /// The FillPointsWithTotalPorePressures method.
        /// </summary>
        /// <param name="waternetName">A waternet name.</param>
        private void FillPointsWithTotalPorePressures(string waternetName)
        {
            // Total pore pressure is the waterline pressure plus the consolidation excess, so both
            // must be filled before this runs.
            for (int i = 0; i < this.Areas.Count; i++)
            {
                if (waternetName == "WaternetDaily")
                {
                    this.areas[i].TopLeftPoint.StressesDaily.TotalPore = this.areas[i].TopLeftPoint.StressesDaily.PnLinePore + this.areas[i].TopLeftPoint.PorePressureDueToDegreeofConsolidationLoad;
                    this.areas[i].TopRightPoint.StressesDaily.TotalPore = this.areas[i].TopRightPoint.StressesDaily.PnLinePore + this.areas[i].TopRightPoint.PorePressureDueToDegreeofConsolidationLoad;
                    this.areas[i].BottomLeftPoint.StressesDaily.TotalPore = this.areas[i].BottomLeftPoint.StressesDaily.PnLinePore + this.areas[i].BottomLeftPoint.PorePressureDueToDegreeofConsolidationLoad;
                    this.areas[i].BottomRightPoint.StressesDaily.TotalPore = this.areas[i].BottomRightPoint.StressesDaily.PnLinePore + this.areas[i].BottomRightPoint.PorePressureDueToDegreeofConsolidationLoad;
                }
                else
                {
                    this.areas[i].TopLeftPoint.StressesNormal.TotalPore = this.areas[i].TopLeftPoint.StressesNormal.PnLinePore + this.areas[i].TopLeftPoint.PorePressureDueToDegreeofConsolidationLoad;
                    this.areas[i].TopRightPoint.StressesNormal.TotalPore = this.areas[i].TopRightPoint.StressesNormal.PnLinePore + this.areas[i].TopRightPoint.PorePressureDueToDegreeofConsolidationLoad;
                    this.areas[i].BottomLeftPoint.StressesNormal.TotalPore = this.areas[i].BottomLeftPoint.StressesNormal.PnLinePore + this.areas[i].BottomLeftPoint.PorePressureDueToDegreeofConsolidationLoad;
                    this.areas[i].BottomRightPoint.StressesNormal.TotalPore = this.areas[i].BottomRightPoint.StressesNormal.PnLinePore + this.areas[i].BottomRightPoint.PorePressureDueToDegreeofConsolidationLoad;
                }
            }
        }

        /// <summary>
        /// The FillPointsWithEffectiveStresses method.
        /// </summary>
        /// <param name="waternetName">
        /// A waternet name.
        /// </param>
        private void FillPointsWithEffectiveStresses(string waternetName)
        {
            // Effective stress is total stress minus total pore pressure within the same stress
            // set: 100 and 30 give 70. There is no clamp, so the result can be negative.
            for (int i = 0; i < this.Areas.Count; i++)
            {
                if (waternetName == "WaternetDaily")
                {
                    this.areas[i].TopLeftPoint.StressesDaily.EffectiveStress = this.areas[i].TopLeftPoint.StressesDaily.TotalStress - this.areas[i].TopLeftPoint.StressesDaily.TotalPore;
                    this.areas[i].TopRightPoint.StressesDaily.EffectiveStress = this.areas[i].TopRightPoint.StressesDaily.TotalStress - this.areas[i].TopRightPoint.StressesDaily.TotalPore;
                    this.areas[i].BottomLeftPoint.StressesDaily.EffectiveStress = this.areas[i].BottomLeftPoint.StressesDaily.TotalStress - this.areas[i].BottomLeftPoint.StressesDaily.TotalPore;
                    this.areas[i].BottomRightPoint.StressesDaily.EffectiveStress = this.areas[i].BottomRightPoint.StressesDaily.TotalStress - this.areas[i].BottomRightPoint.StressesDaily.TotalPore;
                }
                else
                {
                    this.areas[i].TopLeftPoint.StressesNormal.EffectiveStress = this.areas[i].TopLeftPoint.StressesNormal.TotalStress - this.areas[i].TopLeftPoint.StressesNormal.TotalPore;
                    this.areas[i].TopRightPoint.StressesNormal.EffectiveStress = this.areas[i].TopRightPoint.StressesNormal.TotalStress - this.areas[i].TopRightPoint.StressesNormal.TotalPore;
                    this.areas[i].BottomLeftPoint.StressesNormal.EffectiveStress = this.areas[i].BottomLeftPoint.StressesNormal.TotalStress - this.areas[i].BottomLeftPoint.StressesNormal.TotalPore;
                    this.areas[i].BottomRightPoint.StressesNormal.EffectiveStress = this.areas[i].BottomRightPoint.StressesNormal.TotalStress - this.areas[i].BottomRightPoint.StressesNormal.TotalPore;
                }
            }
        }

        /// <summary>
        /// Rounds a value to three digits after the decimal point, midpoints away from zero.
        /// </summary>
        /// <param name="value"> One value.</param>
        /// <returns>
        /// returns rounded value three digits after comma.
        /// </returns>
        private static double RoundThreeDigits(double value)
        {
            // A column from 0 to 10 gives 10 / 3, which rounds to 3.333.
            return Math.Round(value, 3, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The get x at two third.
        /// </summary>
        /// <returns>
        /// A distance.
        /// </returns>
        private double GetXAtTwoThird()
        {
            // For a column from 0 to 10 this gives 6.666…, which CreateHelpVerticals rounds to
            // 6.667.
            return this.XLeft + (2.0 * (this.XRight - this.XLeft) / 3.0);
        }

        /// <summary>
        /// The get x at one third.
        /// </summary>
        /// <returns>
        /// A distance.
        /// </returns>
        private double GetXAtOneThird()
        {
            // For a column from 0 to 10 this gives 3.333… before rounding.
            return this.XLeft + ((this.XRight - this.XLeft) / 3.0);
        }

        /// <summary>
        /// The to string method.
        /// </summary>
        /// <returns>
        /// A string.
        /// </returns>
        public override string ToString()
        {
            // Shows both edges with two decimals, such as "1.00 - 3.00". The decimal separator
            // follows the current culture.
            return string.Format("{0:F2} - {1:F2}", this.XLeft, this.XRight);
        }

        /// <summary>
        /// Gets the porepressure for the given x and z coordinates.
        /// </summary>
        /// <param name="waternet">Waternet that is used to determine the porepressure.</param>
        /// <param name="x">X coordinate.</param>
        /// <param name="z">Z coordinate.</param>
        /// <param name="surfaceLevel">Surfacelevel.</param>
        /// <param name="down">If true the porepressure is calculated below the waterline. Otherwise the porepressure is calculated above the waterline.</param>
        /// <returns>Returns the porepressure.</returns>
        private double GetPorePressure(Waternet waternet, double x, double z, double surfaceLevel, bool down)
        {
            // Pressure at (x, z) from the waternet's phreatic line and waterlines. The final
            // result is never negative.
            double pPressure = 0.0;
            PhreaticLine phreaticHeadLine = waternet.PhreaticLine;
            double gammaWater = waternet.UnitWeight;

            // Without a phreatic line there is no pressure.
            if (phreaticHeadLine == null)
            {
                return pPressure;
            }

            double zhPhreatic = phreaticHeadLine.GetZatX(x);

            // At or above the phreatic level the pressure is 0.
            if (zhPhreatic <= z)
            {
                return pPressure; ////no porepressures
            }

            // Above the given surface level, only the phreatic level counts. The calls in this
            // class pass double.MaxValue, which no area z exceeds.
            if (z > surfaceLevel)
            {
                return Math.Max(0.0, ((zhPhreatic - z) * gammaWater));
            }
            
            // Waterline crossings on the vertical at x. Each crossing is classed as lying above z
            // or at or below it.
            List<Waternet.IntersectWaterLine> waternetList = this.GetWaterlineListAtX(x, waternet);
            bool isUpWaterlineFound = false;
            bool isDownWaterlineFound = false;
            double waternetUpDistance = 999;
            double waternetDownDistance = 999;
            double zht;
            int upWaterlineIndex = 0;
            int downWaterlineIndex = 0;

            List<double> distances = new List<double>();

            if (waternetList.Count > 0)
            {
                for (int i = 0; i < waternetList.Count; i++)
                {
                    // A positive distance means the crossing lies above z. A crossing exactly at z
                    // counts as below.
                    distances.Add(waternetList[i].Z - z);
                }
            }

            // Finds the nearest crossing above z and the nearest at or below it. On equal
            // distances the first one found is kept.
            for (int i = 0; i < waternetList.Count; i++)
            {
                if (distances[i] > 0.0)
                {
                    if (!isUpWaterlineFound)
                    {
                        waternetUpDistance = Math.Abs(distances[i]);
                        upWaterlineIndex = i;
                        isUpWaterlineFound = true;
                    }
                    else
                    {
                        if (Math.Abs(distances[i]) < waternetUpDistance)
                        {
                            waternetUpDistance = Math.Abs(distances[i]);
                            upWaterlineIndex = i;
                        }
                    }
                }
                else
                {
                    if (!isDownWaterlineFound)
                    {
                        waternetDownDistance = Math.Abs(distances[i]);
                        downWaterlineIndex = i;
                        isDownWaterlineFound = true;
                    }
                    else
                    {
                        if (Math.Abs(distances[i]) < waternetDownDistance)
                        {
                            waternetDownDistance = Math.Abs(distances[i]);
                            downWaterlineIndex = i;
                        }
                    }
                }
            }

            // The head above comes from the phreatic line when no waterline lies above, or when
            // the phreatic line is at least as close. Otherwise it comes from the nearest
            // waterline's head line, falling back to the phreatic level when that line has none.
            if (!isUpWaterlineFound || Math.Abs(zhPhreatic - z) <= waternetUpDistance)
            {
                waternetUpDistance = Math.Abs(zhPhreatic - z);
                zht = zhPhreatic;
            }
            else
            {
                GeometryPointString headLine = waternetList[upWaterlineIndex].HeadLine;
                if (headLine != null)
                {
                    zht = headLine.GetZatX(x);
                }
                else
                {
                    zht = zhPhreatic;
                }
            }

            // With no waterline below, the upper head applies directly.
            if (!isDownWaterlineFound)
            {
                pPressure = (zht - z) * gammaWater;
            }
            else
            {
                GeometryPointString headLine = waternetList[downWaterlineIndex].HeadLine;
                if (headLine != null)
                {
                    double zhb = waternetList[downWaterlineIndex].HeadLine.GetZatX(x);
                    // When both lines lie within 0.01 in total, for instance two lines meeting at
                    // z, down selects the lower line's head and otherwise the upper line's head.
                    if (Math.Abs(waternetUpDistance + waternetDownDistance) <= 0.01)
                    {
                        if (down)
                        {
                            pPressure = (zhb - z) * gammaWater;
                        }
                        else
                        {
                            pPressure = (zht - z) * gammaWater;
                        }
                    }
                    else
                    {
                        double zhx = zhb + (waternetDownDistance * ((zht - zhb) / (waternetUpDistance + waternetDownDistance)));
                        pPressure = (zhx - z) * gammaWater;
                    }
                }
                else
                {
                    pPressure = (zht - z) * gammaWater;
                }
            }

            // Negative values are clamped to 0.
            return Math.Max(0.0, pPressure);
        }

        /// <summary>
        /// Gets the waterline list for the given x-coordinate.
        /// </summary>
        /// <param name="aXCoor">X coordinate.</param>
        /// <param name="waternet">The waternet.</param>
        /// <returns>Returns list with waterlines that intersect the vertical at the given x coordinate.</returns>
        private List<Waternet.IntersectWaterLine> GetWaterlineListAtX(double aXCoor, Waternet waternet)
        {
            List<Waternet.IntersectWaterLine> returnList = new List<Waternet.IntersectWaterLine>();
            List<WaternetLine> waterLineList = waternet.WaternetLineList;
            for (int i = 0; i < waterLineList.Count; i++)
            {
                // Only lines whose x range covers x are intersected.
                if (waterLineList[i].GetMinX() <= aXCoor && waterLineList[i].GetMaxX() >= aXCoor)
                {
                    // A line can cross the vertical more than once. Each crossing becomes its own
                    // entry, carrying the line and its head line.
                    List<double> zcoordinates = waterLineList[i].GetAllZatXForLine(aXCoor);
                    for (int j = 0; j < zcoordinates.Count; j++)
                    {
                        Waternet.IntersectWaterLine aWaterLine = new Waternet.IntersectWaterLine();
                        aWaterLine.Z = zcoordinates[j];
                        aWaterLine.WaterLine = waterLineList[i];
                        aWaterLine.HeadLine = waterLineList[i].HeadLine;
                        returnList.Add(aWaterLine);
                    }
                }
            }

            return returnList;
        }

        #endregion
    }
}
