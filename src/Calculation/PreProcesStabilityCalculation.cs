/*
 * Prepares a 2D soil profile for a stability calculation by cutting it into vertical interpolation
 * columns and filling each column's areas with stresses, POP values and multiplication factors on
 * C-phi. InitializePreProcessStabilityCalculation first stores the model's profile,
 * pre-consolidation stresses, factor table, waternets, surface line and uniform loads. When the
 * model has no uniform loads and uses the CountryPath orientation, it also adds a traffic load
 * with its own consolidation matrix. StartPreProcessing then collects every x where geometry,
 * water lines or loads change, turns neighbouring x values into columns, and runs the column steps
 * in a fixed order, because each step reads what the earlier ones wrote. GetColumnAtX shares a
 * cached column index across lookups, and the two extra 1000-wide edge columns added last shift
 * every column index by one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;
using GeometryPointString = Quarovan.WTIStability.Data.Geo.GeometryPointString;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// This class contains the pre-processing steps for the calculation.
    /// </summary>
    public class PreProcesStabilityCalculation
    {
        /// <summary>
        /// One entry per pre-consolidation stress point that fell inside an area: that area's soil,
        /// the point's coordinates and the POP derived there. It is filled by
        /// DeterminePopFromPreconsolidationStressInSoil and read to spread POP over the columns.
        /// </summary>
        public List<CalculatePopSoil> PopsInSoilArray = new List<CalculatePopSoil>();
        /// <summary>
        /// X coordinates where something in the geometry changes. AddXcoordinate drops values
        /// within 0.01 of one already present. The list must be sorted by SortPoints before
        /// CreateInterpolationColumns pairs neighbours into columns.
        /// </summary>
        public List<double> XCoordList = new List<double>();
        /// <summary>
        /// Every point that contributed an x coordinate, exposed through ChangingPoints. Unlike
        /// XCoordList it is not deduplicated, so a point dropped by the 0.01 tolerance is still
        /// listed here.
        /// </summary>
        private readonly List<Point2D> changingPoints = new List<Point2D>();
        /// <summary>
        /// Consolidation matrix handed to every column's CreateAreas. It is either the model's own
        /// matrix or this default instance extended with the generated traffic load.
        /// </summary>
        private DegreeofConsolidationMatrix degreeOfConsolidationLoads = new DegreeofConsolidationMatrix();
        private readonly List<InterpolationColumn> interpolationColumns = new List<InterpolationColumn>();
        /// <summary>
        /// Index of the column GetColumnAtX last returned. Searches start here, so lookups with
        /// increasing x skip the columns already passed; it starts at 0.
        /// </summary>
        private int lastUsedColumn;
        /// <summary>
        /// Table that maps an uplift factor to a multiplication factor, read by
        /// GetMultiplicationFactorOnCohAndPhiFromUpliftFactor.
        /// </summary>
        private List<MultiplicationFactorOnCPhiForUplift> multiplicationFactorsArray = new List<MultiplicationFactorOnCPhiForUplift>();
        private List<PreConsolidationStress> preconStressArray = new List<PreConsolidationStress>();
        private SoilProfile2D profile2D;
        private SurfaceLine2 surfaceLine;
        private Waternet waternet;
        private Waternet waternetDaily;
        private List<UniformLoad> uniformLoads = new List<UniformLoad>();
        /// <summary>
        /// Grid orientation copied from the model. CountryPath enables the automatic traffic load,
        /// both during initialization and when collecting x coordinates.
        /// </summary>
        private GridOrientation orientation;
        /// <summary>
        /// Warnings gathered during preprocessing. The same list is passed to the model's
        /// UpdateAutomaticDefinitions, so its messages land here as well.
        /// </summary>
        private readonly List<LogMessage> logMessages = new List<LogMessage>();

        /// <summary>
        /// Gets the LogMessages, containing all warnings and errors of the calculation.
        /// </summary>
        public List<LogMessage> LogMessages
        {
            get { return logMessages; }
        }

        /// <summary>
        /// Gets the profile2D.
        /// </summary>
        public SoilProfile2D Profile2D
        {
            get { return profile2D; }
        }

        /// <summary>
        /// Gets the waternet.
        /// </summary>
        public Waternet Waternet
        {
            get { return waternet; }
        }

        /// <summary>
        /// Gets the waternetDaily.
        /// </summary>
        public Waternet WaternetDaily
        {
            get { return waternetDaily; }
        }


        /// <summary>
        /// Gets the surface line.
        /// </summary>
        public SurfaceLine2 SurfaceLine
        {
            get { return surfaceLine; }
        }

        /// <summary>
        /// Gets the uniform loads of this instance.
        /// </summary>
        public List<UniformLoad> UniformLoads
        {
            get { return uniformLoads; }
        }

        /// <summary>
        /// Gets the interpolationColumns.
        /// </summary>
        public List<InterpolationColumn> InterpolationColumns
        {
            get { return interpolationColumns; }
        }

        /// <summary>
        /// Gets the changingPoints.
        /// </summary>
        public List<Point2D> ChangingPoints
        {
            get { return changingPoints; }
        }

        /// <summary>
        /// Stores references to the model's data, not copies. UpdateAutomaticDefinitions runs after
        /// the profile, stresses and factor table are set, and the waternets are read from
        /// GeotechnicsData only after it has run.
        /// </summary>
        public void InitializePreProcessStabilityCalculation(StabilityModel stabilityModel)
        {
            SetSoilProfile2D(stabilityModel.SoilProfile);

            // Set preconsolidation stresses
            SetPreConsolidationStress(stabilityModel.SoilProfile.PreconsolidationStresses);

            // set MultiplicationFactorOnCPhi from UpliftFactor
            SetMultiplicationFactorOnCPhi(stabilityModel.MultiplicationFactorsCPhiForUpliftList);

            stabilityModel.UpdateAutomaticDefinitions(LogMessages);

            // set waternet(s)
            SetWaternet(stabilityModel.GeotechnicsData.CurrentWaternet);
            // The daily waternet is read only when a daily location exists. Otherwise
            // waternetDaily stays null, and every later step that checks it skips the daily pass.
            if (stabilityModel.LocationDaily != null)
            {
                SetWaternetDaily(stabilityModel.GeotechnicsData.CurrentWaternetDaily);
            }

            // Set surfaceline
            SetSurfaceLine(stabilityModel.SurfaceLine2);

            // Set uniform loads
            SetUniformLoads(stabilityModel.UniformLoads);

            // The flag and the placeholder load go to SetDegreeOfConsolidationLoads. While the
            // flag stays false the placeholder is ignored, and the model's own matrix is used.
            var temporaryCreatedLoadForTraffic = false;
            UniformLoad trafficLoad = new UniformLoad();

            // Add traffic load if not available and orientation country
            orientation = stabilityModel.GridOrientation;

            // A traffic load is generated only when the model defines no uniform loads and the
            // orientation is CountryPath. UniformLoads returns the very list object taken from the
            // model, so the added load also appears in the model's own list.
            if(UniformLoads.Count == 0 && orientation == GridOrientation.CountryPath)
            {
                // CreateTrafficLoad returns null when either traffic characteristic point is
                // missing. Nothing is then added, and the flag stays false.
                trafficLoad = CreateTrafficLoad(stabilityModel.SurfaceLine2);
                if (trafficLoad != null)
                {
                    UniformLoads.Add(trafficLoad);
                    temporaryCreatedLoadForTraffic = true;
                }
            }


            // set degree of consolidation
            SetDegreeOfConsolidationLoads(stabilityModel.ConsolidationMatrix, temporaryCreatedLoadForTraffic, trafficLoad);
        }

        /// <summary>
        /// Sets the 2D soil profile.
        /// </summary>
        /// <param name="profile">The 2D soil profile.</param>
        public void SetSoilProfile2D(SoilProfile2D profile)
        {
            profile2D = profile;
        }

        /// <summary>
        /// Sets the pre-consolidation stress list
        /// </summary>
        /// <param name="preConsolidationStressList">The list of pre-consolidation stresses.</param>
        public void SetPreConsolidationStress(List<PreConsolidationStress> preConsolidationStressList)
        {
            // Only the reference is stored. StartPreProcessing reads Count on this list, so a null
            // list there raises a NullReferenceException.
            preconStressArray = preConsolidationStressList;
        }

        /// <summary>
        /// Sets the multiplication factor on C-phi list.
        /// </summary>
        /// <param name="multiplicationFactorOnCPhiList">The MultiplicationFactorOnCPhi list.</param>
        public void SetMultiplicationFactorOnCPhi(List<MultiplicationFactorOnCPhiForUplift> multiplicationFactorOnCPhiList)
        {
            // The list is stored as given. The lookup sorts a separate copy with OrderBy on every
            // call, so the stored order does not matter and is never changed.
            multiplicationFactorsArray = multiplicationFactorOnCPhiList;
        }

        /// <summary>
        /// Sets the Waternet.
        /// </summary>
        /// <param name="waternetExt">The waternet.</param>
        public void SetWaternet(Waternet waternetExt)
        {
            waternet = waternetExt;
        }

        /// <summary>
        /// Sets the WaternetDaily.
        /// </summary>
        /// <param name="waternetDailyExt">The waternetDaily.</param>
        public void SetWaternetDaily(Waternet waternetDailyExt)
        {
            waternetDaily = waternetDailyExt;
        }

        /// <summary>
        /// Sets the SurfaceLine (2).
        /// </summary>
        /// <param name="aSurfaceLine">The surfaceline.</param>
        public void SetSurfaceLine(SurfaceLine2 aSurfaceLine)
        {
            surfaceLine = aSurfaceLine;
        }

        /// <summary>
        /// Sets the uniform loads.
        /// </summary>
        /// <param name="aUniformLoads">The uniform loads.</param>
        public void SetUniformLoads(List<UniformLoad> aUniformLoads)
        {
            // The reference is kept, so a traffic load added through UniformLoads goes into the
            // caller's list.
            uniformLoads = aUniformLoads;
        }

        /// <summary>
        /// Sets the DOC loads
        /// </summary>
        /// <param name="consolidationMatrix"></param>
        /// <param name="isTrafficLoadPresent"></param>
        /// <param name="trafficLoad"></param>
        public void SetDegreeOfConsolidationLoads(DegreeofConsolidationMatrix consolidationMatrix, bool isTrafficLoadPresent, UniformLoad trafficLoad)
        {
            // Without a generated traffic load the model's matrix replaces the default one
            // unchanged.
            if (! isTrafficLoadPresent)
            {
                degreeOfConsolidationLoads = consolidationMatrix;
            }
            else
            {
                degreeOfConsolidationLoads = CreateDegreeOfConsolidationMatrixForTrafficLoad(trafficLoad);
            }
        }

        /// <summary>
        /// Extends the current matrix field rather than a new one: it adds the traffic load as
        /// consolidator, adds the profile's surfaces as consolidated, and sets one value per
        /// surface index. Aquifer surfaces get 100 and all others 0, so three surfaces with only
        /// the middle one an aquifer give 0, 100, 0. ConsolidationValues must already hold at least
        /// as many entries as the profile has surfaces.
        /// </summary>
        public DegreeofConsolidationMatrix CreateDegreeOfConsolidationMatrixForTrafficLoad(UniformLoad trafficLoad)
        {
            degreeOfConsolidationLoads.Consolidators.Add(trafficLoad);
            degreeOfConsolidationLoads.Consolidated.Add(profile2D.Surfaces);
            for (var i = 0; i < profile2D.Surfaces.Count; i++)
            {
                degreeOfConsolidationLoads.ConsolidationValues[i].Consolidator = trafficLoad;
                degreeOfConsolidationLoads.ConsolidationValues[i].Consolidated = profile2D.Surfaces[i];
                if (profile2D.Surfaces[i].IsAquifer)
                {
                    degreeOfConsolidationLoads.ConsolidationValues[i].Value = 100;
                }
                else
                {
                    degreeOfConsolidationLoads.ConsolidationValues[i].Value = 0;
                }
            }
            return degreeOfConsolidationLoads;
        }

        /// <summary>
        /// Creates traffic load: sign/country - orientatio
        /// </summary>
        /// <param name="aSurfaceLine">The surfaceline.</param>
        /// <returns></returns>
        private UniformLoad CreateTrafficLoad(SurfaceLine2 aSurfaceLine)
        {
            // Both traffic characteristic points must be defined on the surface line, otherwise no
            // load is made.
            if (aSurfaceLine.IsDefined(CharacteristicPointType.DikeTrafficLoadOutside) &&
                 aSurfaceLine.IsDefined(CharacteristicPointType.DikeTrafficLoadInside))
            {
                var point1 = aSurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeTrafficLoadOutside);
                var point2 = aSurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeTrafficLoadInside);

                var trafficLoad = new UniformLoad();
                // Min and max make the load span the same range whichever of the two points lies
                // further left.
                trafficLoad.XStart = Math.Min(point1.X, point2.X);
                trafficLoad.XEnd = Math.Max(point1.X, point2.X);
                // The generated load always has magnitude 13.3 and the Uniform load type.
                trafficLoad.Magnitude = 13.3;
                trafficLoad.LoadType = UniformLoad.LoadTypeEnum.Uniform;

                return trafficLoad;
            }
            return null;
        }

        /// <summary>
        /// Sorts the points.
        /// </summary>
        public void SortPoints()
        {
            // Sorts in place in ascending order; column creation pairs neighbouring entries and
            // relies on this order.
            XCoordList.Sort();
        }

        /// <summary>
        /// Creates the interpolation columns.
        /// </summary>
        /// <param name="xCoordinate">The x coordinate.</param>
        public void CreateInterpolationColumns(double? xCoordinate)
        {
            // With n sorted coordinates this makes up to n-1 columns, one per neighbouring pair;
            // with fewer than two coordinates no column is made. Given xCoordinate, only the first
            // column containing it (within 1e-9) is kept and the loop stops. For example, with {0,
            // 5, 10} and xCoordinate 5, the column [0, 5] already passes both tests, so only that
            // column remains.
            interpolationColumns.Clear();
            for (var i = 0; i < (XCoordList.Count - 1); i++)
            {
                var newCol = new InterpolationColumn() {
                                                           XLeft = XCoordList[i],
                                                           XRight = XCoordList[i + 1]
                                                       };
                if (xCoordinate != null)
                {
                    // The 1e-9 margin on both tests lets a coordinate lying on a column edge count
                    // as inside that column.
                    var xCoord = xCoordinate + 0.000000001;
                    if (xCoord >= newCol.XLeft)
                    {
                        xCoord = xCoordinate - 0.000000001;
                        if (xCoord <= newCol.XRight)
                        {
                            interpolationColumns.Add(newCol);
                            break;
                        }
                    }
                }
                else
                {
                    interpolationColumns.Add(newCol);
                }
            }
        }

        /// <summary>
        /// Pads the row of columns with one 1000-wide column before the first and one after the
        /// last. Each is copied from its neighbouring column and keeps that column's POP and OCR
        /// per area. Stress data is then copied between the left and right points of each area, so
        /// both edges carry the same values. With no columns nothing happens.
        /// </summary>
        public void AddExtendedInterpolationColumns()
        {
            if (interpolationColumns.Count > 0)
            {
                var insertCol = new InterpolationColumn(interpolationColumns[0]) {
                                                                                     XRight = interpolationColumns[0].XLeft
                                                                                 };
                // The left pad spans from 1000 left of the first column's left edge up to that
                // edge.
                insertCol.XLeft = insertCol.XRight - 1000.0;
                for (var i = 0; i < insertCol.Areas.Count; i++)
                {
                    insertCol.Areas[i].POP = interpolationColumns[0].Areas[i].POP;
                    insertCol.Areas[i].OCR = interpolationColumns[0].Areas[i].OCR;
                    insertCol.Areas[i].TopRightPoint.CopyStressdata(insertCol.Areas[i].TopLeftPoint);
                    insertCol.Areas[i].BottomRightPoint.CopyStressdata(insertCol.Areas[i].BottomLeftPoint);
                }
                interpolationColumns.Insert(0, insertCol);

                var insertCol2 = new InterpolationColumn(interpolationColumns[interpolationColumns.Count - 1]) {
                                                                                                                   XRight = interpolationColumns[interpolationColumns.Count - 1].XRight + 1000.0
                                                                                                               };
                // The right pad spans from the last column's right edge to 1000 beyond it.
                insertCol2.XLeft = insertCol2.XRight - 1000.0;
                for (var i = 0; i < insertCol2.Areas.Count; i++)
                {
                    insertCol2.Areas[i].POP = interpolationColumns[interpolationColumns.Count - 1].Areas[i].POP;
                    insertCol2.Areas[i].OCR = interpolationColumns[interpolationColumns.Count - 1].Areas[i].OCR;
                    insertCol2.Areas[i].TopLeftPoint.CopyStressdata(insertCol2.Areas[i].TopRightPoint);
                    insertCol2.Areas[i].BottomLeftPoint.CopyStressdata(insertCol2.Areas[i].BottomRightPoint);
                }
                interpolationColumns.Add(insertCol2);
            }
        }

        /// <summary>
        /// Reverses AddExtendedInterpolationColumns by dropping the last and then the first column.
        /// Removing the last one first keeps index 0 valid. Calling it without the padding added
        /// removes two real columns.
        /// </summary>
        public void RemoveExtendedInterpolationColumns()
        {
            if (interpolationColumns.Count > 0)
            {
                interpolationColumns.Remove(interpolationColumns[interpolationColumns.Count - 1]);
                interpolationColumns.Remove(interpolationColumns[0]);
            }
        }

        /// <summary>
        /// Adds the help verticals.
        /// </summary>
        public void CreateHelpVerticals()
        {
            // Each column builds its help verticals from the stored 2D profile.
            for (var i = 0; i < interpolationColumns.Count; i++)
            {
                interpolationColumns[i].CreateHelpVerticals(profile2D);
            }
        }

        /// <summary>
        /// Adds the column data.
        /// </summary>
        public void AddColumnData()
        {
            for (var i = 0; i < interpolationColumns.Count; i++)
            {
                // Every column receives both waternets, the daily one possibly null, together with
                // the uniform loads, including any generated traffic load.
                interpolationColumns[i].AddColumnData(waternet, waternetDaily, uniformLoads);
            }
        }

        /// <summary>
        /// Creates the areas.
        /// </summary>
        public void CreateAreas()
        {
            for (var i = 0; i < interpolationColumns.Count; i++)
            {
                // Areas are built from the profile, both waternets and the consolidation matrix
                // chosen during initialization.
                interpolationColumns[i].CreateAreas(profile2D, waternet, waternetDaily, degreeOfConsolidationLoads);
            }
        }

        /// <summary>
        /// Determines the column data.
        /// </summary>
        public void DetermineColumnData()
        {
            for (var i = 0; i < interpolationColumns.Count; i++)
            {
                interpolationColumns[i].DetermineColumnData();
            }
        }

        /// <summary>
        /// Fills the points with data.
        /// </summary>
        public void FillPointsWithData()
        {
            for (var i = 0; i < interpolationColumns.Count; i++)
            {
                // Points are filled from the main waternet first, then again from the daily
                // waternet when one exists.
                interpolationColumns[i].FillPointsWithData(waternet);
                if (waternetDaily != null)
                {
                    interpolationColumns[i].FillPointsWithData(waternetDaily);
                }
            }
        }

        /// <summary>
        /// Gets the column at a certain x-coordinate
        /// </summary>
        /// <param name="aXCoor">x-coordinate</param>
        /// <returns></returns>
        public InterpolationColumn GetColumnAtX(double aXCoor)
        {
            // A lookup left of the cached column restarts the scan at 0; otherwise the scan
            // continues forward from the cache. For columns [0,5], [5,10] and [10,20], a lookup at
            // 12 caches index 2, and a next lookup at 7 is below 10, so it restarts and returns
            // column 1. At least one column must exist, or the indexing throws.
            if (aXCoor < interpolationColumns[lastUsedColumn].XLeft)
            {
                lastUsedColumn = 0;
            }

            for (var i = lastUsedColumn; i < interpolationColumns.Count; i++)
            {
                if (interpolationColumns[i].XIsInColumn(aXCoor))
                {
                    lastUsedColumn = i;
                    return interpolationColumns[i];
                }
            }
            // Null when no column from the scan start onward contains the coordinate.
            return null;
        }

        public double DetermineZFreaAtX(double x)
        {
            var column = GetColumnAtX(x);
            // GetColumnAtX returns null for an x outside every column, and reading ZFrea on it
            // then throws, so callers must pass an x inside the columns.
            return column.ZFrea;
        }

        /// <summary>
        /// A single sample is returned wherever it lies. Otherwise samples strictly inside (xleft,
        /// xright) are averaged. If there are none, the samples tied for nearest to xmid (within
        /// 0.001) are averaged. For column [0,10] with samples at 2 (POP 10) and 8 (POP 20) the
        /// result is 15. With samples at -3 (POP 10) and 13 (POP 30) none lies inside, both are 8
        /// from the middle at 5, and the result is 20. An empty list gives 0.
        /// </summary>
        private double DeterminePop(double xmid, double xleft, double xright, List<CalculatePopSoil> popSoils)
        {
            if (popSoils.Count == 1)
            {
                return popSoils[0].Pop;
            }
            var minPop = 0.0;
            var aveage = 0.0;
            var counter = 0.0;
            var minDeltax = 100000.0;
            var found = false;

            for (var i = 0; i < popSoils.Count; i++)
            {
                if (popSoils[i].XCoor > xleft && popSoils[i].XCoor < xright)
                {
                    aveage = aveage + popSoils[i].Pop;
                    found = true;
                    counter++;
                }
                else
                {
                    var deltax = Math.Abs(xmid - popSoils[i].XCoor);
                    if (deltax < minDeltax)
                    {
                        minPop = popSoils[i].Pop;
                        minDeltax = deltax;
                    }
                }
            }
            // When any sample lies inside the column, the nearest-sample values gathered in the
            // same loop are not used.
            if (found)
            {
                return aveage / counter;
            }

            // Only reached when nothing was inside, so the running sum and counter are still zero
            // here. Every sample at the minimal distance is averaged, which splits ties evenly.
            for (var i = 0; i < popSoils.Count; i++)
            {
                var deltax = Math.Abs(xmid - popSoils[i].XCoor);
                if (Math.Abs(deltax - minDeltax) < 0.001)
                {
                    aveage = aveage + popSoils[i].Pop;
                    counter++;
                }
            }
            if (counter > 0)
            {
                minPop = aveage / counter;
            }
            return minPop;
        }

        /// <summary>
        /// Every area of this soil in the column gets the same POP, computed once per area from the
        /// column's middle x and its edges. Areas of other soils keep their current value.
        /// </summary>
        private void FillAreasInColumnsWithPop(InterpolationColumn interpolationCol, Soil soil, List<CalculatePopSoil> popSoils)
        {
            var left = interpolationCol.XLeft;
            var right = interpolationCol.XRight;
            var mid = (left + right) * 0.5;
            foreach (var area in interpolationCol.Areas)
            {
                if (area.Soil == soil)
                {
                    area.POP = DeterminePop(mid, left, right, popSoils);
                }
            }
        }

        /// <summary>
        /// Collects the samples of one soil from PopsInSoilArray, compared with ==, and applies
        /// them to that soil's areas in every column.
        /// </summary>
        private void DeterminePopForNewSoilName(Soil soil)
        {
            var popsInSoil = new List<CalculatePopSoil>();
            for (var i = 0; i < PopsInSoilArray.Count; i++)
            {
                if (soil == PopsInSoilArray[i].Soil)
                {
                    popsInSoil.Add(PopsInSoilArray[i]);
                }
            }
            for (var i = 0; i < interpolationColumns.Count; i++)
            {
                FillAreasInColumnsWithPop(interpolationColumns[i], soil, popsInSoil);
            }
        }

        /// <summary>
        /// Looks up the mid z and POP of the two bracketing areas and the mid z of the target area,
        /// and passes them to HelpFunctions.LinInpolY.
        /// </summary>
        private double InterpolatePop(InterpolationColumn col, int startIndex, int endIndex, int searchindex)
        {
            var firstZmid = col.Areas[startIndex].DetermineZCoorMid();
            var firstPop = col.Areas[startIndex].POP;
            var secondZmid = col.Areas[endIndex].DetermineZCoorMid();
            var secondPop = col.Areas[endIndex].POP;
            var zsearch = col.Areas[searchindex].DetermineZCoorMid();
            return HelpFunctions.LinInpolY(firstZmid, firstPop, secondZmid, secondPop, zsearch);
        }

        /// <summary>
        /// Fills areas still holding the -1 marker, using the areas that got a POP as anchors.
        /// Areas before the first anchor index copy the first anchor, areas after the last copy the
        /// last, and areas between two anchors are interpolated on mid z. With anchors at indexes 1
        /// and 4, area 0 copies area 1, areas 2 and 3 are interpolated, and area 5 copies area 4.
        /// </summary>
        private void FillNotUsedAreasInColumnsWithPopByInterpolation(InterpolationColumn interpolationCol)
        {
            var usedIndexes = new List<int>();
            for (var i = 0; i < interpolationCol.Areas.Count; i++)
            {
                if (interpolationCol.Areas[i].POP > -0.001)
                {
                    usedIndexes.Add(i);
                }
            }

            // A column without any anchor is left unchanged here; FillNotUsedColumnsWithPop fills
            // it afterwards.
            if (usedIndexes.Count > 0)
            {
                for (var i = 0; i < interpolationCol.Areas.Count; i++)
                {
                    if (interpolationCol.Areas[i].POP < -0.001)
                    {
                        if (i > usedIndexes[usedIndexes.Count - 1])
                        {
                            interpolationCol.Areas[i].POP = interpolationCol.Areas[usedIndexes[usedIndexes.Count - 1]].POP;
                        }
                        else if (i < usedIndexes[0])
                        {
                            interpolationCol.Areas[i].POP = interpolationCol.Areas[usedIndexes[0]].POP;
                        }
                        else
                        {
                            for (var j = 0; j < usedIndexes.Count; j++)
                            {
                                if (i > usedIndexes[j] && i < usedIndexes[j + 1])
                                {
                                    interpolationCol.Areas[i].POP = InterpolatePop(interpolationCol, usedIndexes[j], usedIndexes[j + 1], i);
                                }
                            }
                        }
                    }
                }
            }
        }

        //This method does pre-processing for a stability calculation in several steps. 
        public void StartPreProcessing(double? xCoordinate)
        {
            //Determines a list of points X coordinates (XCoordList), The xcoordinates there the soil layers, waternetlines, phreatic level, headlines ect. change.
            DeterminePointsAtXFromAllGeometryItems();
            //SortPoints sorts the points in the list (XCoordList);
            SortPoints();
            // CreateInterpolationColumns: The characteristic points in the soil profile are the edges of the columns
            CreateInterpolationColumns(xCoordinate);
            //Helpverticals consist of points within a soil layer part, the column can be divided in.
            CreateHelpVerticals();
            //Adds data concerning stresses to the columndata
            AddColumnData();
            //A column consists of several areas in vertical direction
            CreateAreas();
            // The data is distributed between the areas within a column
            DetermineColumnData();
            //The points get data.
            FillPointsWithData();
            //Load the user defined pre-consolidation Stresses into the model
            if (preconStressArray.Count > 0)
            {
                // POP derived from the stress points is filled first. Soils with UsePop then
                // overwrite it, so a user-defined POP always wins over a derived one.
                FillAreasWithPreconsolidationStressData();
                //Determination of pop (over consolidation)
                FillAreasInColumnsWithUserDefinedPop();
            }

            // Runs on every preprocessing pass, whether or not stress points exist. The stored
            // surface line must provide an EntryPointL point.
            FillAreasInColumnsWithMultiplicationFactor();

            //Generate extra columns at start and end of calculation
            AddExtendedInterpolationColumns();
        }

        /// <summary>
        /// Every area starts with factor 1 on both sides. A side gets a factor from the uplift
        /// table only when all of these hold: an aquifer is found at the column's left or right x,
        /// the column's right edge lies beyond EntryPointL, the depth from surface to the top of
        /// the highest aquifer at that side is at most 4, and the area's bottom on that side is at
        /// or above that aquifer top.
        /// </summary>
        public void FillAreasInColumnsWithMultiplicationFactor()
        {
            // The tolerance lets an area whose bottom lies exactly on the aquifer top pass the
            // level test.
            var delta = 0.0000001;
            var entryPoint = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.EntryPointL);
            for (var i = 0; i < interpolationColumns.Count; i++)
            {
                var left = interpolationColumns[i].XLeft;
                var right = interpolationColumns[i].XRight;
                // Initial value for the areas
                for (var j = 0; j < interpolationColumns[i].Areas.Count; j++)
                {
                    interpolationColumns[i].Areas[j].MultiplicationFactorCPhiLeft = 1;
                    interpolationColumns[i].Areas[j].MultiplicationFactorCPhiRight = 1;

                    // Only if there are aquifers in the profile!
                    if(profile2D.GetSoilProfile1D(left).GetAquiferLayers().Count> 0 ||
                       profile2D.GetSoilProfile1D(right).GetAquiferLayers().Count > 0)
                    {
                        // Depth from the profile's top level down to the top of its highest
                        // aquifer, taken separately at each column edge. For example, top level 2
                        // and aquifer top -1 give 3, which passes the limit of 4.
                        var d0Left = profile2D.GetSoilProfile1D(left).TopLevel - profile2D.GetSoilProfile1D(left).GetTopLevelOfHighestAquifer();
                        var d0Right = profile2D.GetSoilProfile1D(right).TopLevel - profile2D.GetSoilProfile1D(right).GetTopLevelOfHighestAquifer();
                        //Calculate the uplift only if we are outside the dike
                        if (interpolationColumns[i].XRight > entryPoint.X)
                        {
                            // The uplift potential is evaluated at the edge x itself at the top of
                            // the highest aquifer, using the main waternet only and never the
                            // daily one.
                            var upliftCalculator = new UpliftCalculator() { SoilProfile2D = profile2D, Waternet = waternet };
                            // Left column
                            double udeterminationleft;

                            // Within 4m of Ref. level and above the highest aquifer
                            if(d0Left <= 4 && interpolationColumns[i].Areas[j].BottomLeftPoint.ZCoordinate + delta >= profile2D.GetSoilProfile1D(left).GetTopLevelOfHighestAquifer())
                            { 

                                udeterminationleft = upliftCalculator.DetermineUpliftPotentialAtXAtTopOfHighestAquiferFromA2DProfile(left);
                                interpolationColumns[i].Areas[j].MultiplicationFactorCPhiLeft = GetMultiplicationFactorOnCohAndPhiFromUpliftFactor(udeterminationleft);
                            }

                            double udeterminationright;
                            // The right edge is tested independently of the left, so an area can
                            // get a factor on one side and keep 1 on the other.
                            if (d0Right <= 4 && interpolationColumns[i].Areas[j].BottomRightPoint.ZCoordinate + delta >= profile2D.GetSoilProfile1D(right).GetTopLevelOfHighestAquifer() )
                            {
                                udeterminationright = upliftCalculator.DetermineUpliftPotentialAtXAtTopOfHighestAquiferFromA2DProfile(right);
                                interpolationColumns[i].Areas[j].MultiplicationFactorCPhiRight = GetMultiplicationFactorOnCohAndPhiFromUpliftFactor(udeterminationright);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// An empty table gives 1. Otherwise the table is sorted by uplift factor on each call.
        /// Inputs at or beyond either end are clamped to that end's factor, and inputs in between
        /// are interpolated linearly. For entries (0.8, 0.5) and (1.2, 1.0), an uplift of 1.0 gives
        /// 0.5 + (0.5/0.4)*0.2 = 0.75.
        /// </summary>
        private double GetMultiplicationFactorOnCohAndPhiFromUpliftFactor(double upliftFactor)
        {
            var multiplicationFactor = 1.0; // so no change
            var n = multiplicationFactorsArray.Count;
            if (multiplicationFactorsArray.Count == 0)
            {
                return 1.0;
            }
            // sort multiplicationFactorsArray
            var sortedMultiplicationFactorArray = multiplicationFactorsArray.OrderBy(m => m.UpliftFactor).ToList();

            if (upliftFactor >= sortedMultiplicationFactorArray[n - 1].UpliftFactor)
            {
                return sortedMultiplicationFactorArray[n-1].MultiplicationFactor;
            }

            if (upliftFactor <= sortedMultiplicationFactorArray[0].UpliftFactor)
            {
                return sortedMultiplicationFactorArray[0].MultiplicationFactor;
            }

            //When within range, linear interpolation has to be performed to find the corresponding multiplication factor
            for (var i = 1; i < n; i++)
            {
                // The bracket is half-open, (x1, x2], so exactly one pair matches. Two entries
                // with the same uplift factor can never form a bracket.
                if (upliftFactor <= sortedMultiplicationFactorArray[i].UpliftFactor && upliftFactor >sortedMultiplicationFactorArray[i - 1].UpliftFactor)
                {
                    //Linear interpolation
                    var x1 = sortedMultiplicationFactorArray[i - 1].UpliftFactor;
                    var x2 = sortedMultiplicationFactorArray[i].UpliftFactor;
                    var y1 = sortedMultiplicationFactorArray[i - 1].MultiplicationFactor;
                    var y2 = sortedMultiplicationFactorArray[i].MultiplicationFactor;
                    multiplicationFactor = (((y1 - y2) / (x1 - x2)) * (upliftFactor - x1)) + y1;
                }
            }
            return multiplicationFactor;
        }

        /// <summary>
        /// Adds the x-coordinate if the coordinate not already exists in the x-coordinate list.
        /// </summary>
        /// <param name="xCoord">Value of the x coordinate.</param>
        public void AddXcoordinate(double xCoord)
        {
            var existing = false;
            foreach (double existingXCoordinate in XCoordList)
            {
                // The 0.01 tolerance is inclusive and tested against every stored value. With
                // 3.000 stored, 3.008 is dropped and 3.02 is added. Which of two close values
                // survives depends on which was added first.
                if (Math.Abs(existingXCoordinate - xCoord) <= 0.01)
                {
                    existing = true;
                    break;
                }
            }
            if (!existing)
            {
                XCoordList.Add(xCoord);
            }
        }

        /// <summary>
        /// Determines the points at x from all geometry items.
        /// </summary>
        public void DeterminePointsAtXFromAllGeometryItems()
        {
            // Gathers change points in this order: soil surface boundaries, the lines of each
            // waternet, the ends of the uniform loads, the traffic-load points when no load
            // exists, then the crossings of the phreatic lines and of the other waternet lines
            // with the layer boundaries. A stored profile is required.
            foreach (var soilLayer in Profile2D.Surfaces)
            {
                foreach (var point in soilLayer.GeometrySurface.OuterLoop.CalcPoints)
                {
                    AddXcoordinate(point.X);
                    changingPoints.Add(point);
                }
            }
            if (Waternet != null)
            {
                DeterminePointsAtXFromWaternet(Waternet);
            }
            if (waternetDaily != null)
            {
                DeterminePointsAtXFromWaternet(waternetDaily);
            }
            if (uniformLoads != null)
            {
                foreach (var uniformLoad in uniformLoads)
                {
                    // Load ends take their z from the surface line at the load's x, so a surface
                    // line must be stored whenever loads exist.
                    var newPoint0 = new Point2D(uniformLoad.XStart, surfaceLine.Geometry.GetZatX(uniformLoad.XStart));
                    var newPoint1 = new Point2D(uniformLoad.XEnd, surfaceLine.Geometry.GetZatX(uniformLoad.XEnd));
                    AddXcoordinate(newPoint0.X);
                    AddXcoordinate(newPoint1.X);
                    // Each load also gets a link to the stored surface line as a side effect of
                    // this collection.
                    uniformLoad.SurfaceLine2 = SurfaceLine;
                    changingPoints.Add(newPoint0);
                    changingPoints.Add(newPoint1);
                }
            }

            // Covers the traffic-load span when no uniform load exists. After initialization has
            // added a generated traffic load the list is no longer empty, so this branch is
            // skipped and the load's ends come from the loop above.
            if(uniformLoads != null && uniformLoads.Count == 0 &&
                orientation == GridOrientation.CountryPath &&
                SurfaceLine != null && SurfaceLine.IsDefined(CharacteristicPointType.DikeTrafficLoadOutside) &&
                SurfaceLine.IsDefined(CharacteristicPointType.DikeTrafficLoadInside))
            {
                var point1 = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeTrafficLoadOutside);
                var point2 = SurfaceLine.CharacteristicPoints.GetGeometryPoint(CharacteristicPointType.DikeTrafficLoadInside);

                AddXcoordinate(point1.X);
                AddXcoordinate(point2.X);

                changingPoints.Add(new Point2D(point1.X, point1.Z));
                changingPoints.Add(new Point2D(point2.X, point2.Z));                
            }

            // Phreatic crossings with the layers are added only when the waternet has a phreatic
            // line; the daily waternet is handled the same way.
            if (Waternet != null && Waternet.PhreaticLine != null)
            {
                DeterminePointsAtXFromIntersectionPointsBetweenPhreaticLineAndLayers(Waternet);
            }
            if (waternetDaily != null && waternetDaily.PhreaticLine != null)
            {
                DeterminePointsAtXFromIntersectionPointsBetweenPhreaticLineAndLayers(waternetDaily);
            }

            // Crossings of the other waternet lines with the layers are added for each waternet
            // present.
            if (Waternet != null)
            {
                DeterminePointsAtXFromIntersectionPointsBetweenWaterLinesAndLayers(Waternet);
            }
            if (waternetDaily != null)
            {
                DeterminePointsAtXFromIntersectionPointsBetweenWaterLinesAndLayers(waternetDaily);
            }          
        }

        private void DeterminePointsAtXFromWaternet(Waternet waternetInput)
        {
            // Adds the calculation points of every waternet line, of the phreatic line when
            // present, and of every head line.
            foreach (var lijn in waternetInput.WaternetLineList)
            {
                foreach (var point in lijn.CalcPoints)
                {
                    AddXcoordinate(point.X);
                    changingPoints.Add(point);
                }
            }
            if (waternetInput.PhreaticLine != null)
            {
                foreach (var fpoint in waternetInput.PhreaticLine.CalcPoints)
                {
                    AddXcoordinate(fpoint.X);
                    changingPoints.Add(fpoint);
                }
            }
            foreach (var lnhoogte in waternetInput.HeadLineList)
            {
                foreach (var npoint in lnhoogte.CalcPoints)
                {
                    AddXcoordinate(npoint.X);
                    changingPoints.Add(npoint);
                }
            }

        }

        /// <summary>
        /// Determines the points at x from intersection points between phreatic line and layers.
        /// </summary>
        private void DeterminePointsAtXFromIntersectionPointsBetweenPhreaticLineAndLayers(Waternet waternetInput)
        {            
            // Each layer's outer loop is intersected with the phreatic line, so the columns split
            // where the phreatic line enters or leaves a layer.
            foreach (var laagpos in Profile2D.Surfaces)
            {
                var intersectionPoints =
                    laagpos.GeometrySurface.OuterLoop.ClosedGeometryIntersectionXzPointsWithGeometryPointList(
                        waternetInput.PhreaticLine.CalcPoints);
                for (var i = 0; i < intersectionPoints.Count; i++)
                {
                    AddXcoordinate(intersectionPoints[i].X);
                    changingPoints.Add(intersectionPoints[i]);
                }
            }
        }

        private void DeterminePointsAtXFromIntersectionPointsBetweenWaterLinesAndLayers(Waternet waternetInput)
        {
            foreach (var layer in Profile2D.Surfaces)
            {
                foreach (var waterline in waternetInput.WaternetLineList)
                {
                    // Lines named exactly "Surface line" (ordinal, case-sensitive) are skipped for
                    // crossings. Their own points were still added by
                    // DeterminePointsAtXFromWaternet.
                    if(waterline.Name != "Surface line")
                    {
                        var intersectionPoints =
                            layer.GeometrySurface.OuterLoop.ClosedGeometryIntersectionXzPointsWithGeometryPointList(
                                waterline.CalcPoints);
                        for (var i = 0; i < intersectionPoints.Count; i++)
                        {
                            AddXcoordinate(intersectionPoints[i].X);
                            changingPoints.Add(intersectionPoints[i]);
                        }
                    }
                }
            }
        }

        private void DeterminePopFromPreconsolidationStressInSoil(PreConsolidationStress preconStress)
        {            
            // A stress point outside every column is skipped without any warning.
            var column = GetColumnAtX(preconStress.X);
            if (column != null)
            {
                // The area at the point's z is looked up first. When none is found the lookup is
                // retried 0.0001 lower, and only if that also fails is a warning logged.
                var area = column.GetArea(preconStress.Z, 0.0);
                if (area != null)
                {
                    area.DetermineParameters();
                    // The area's parameters and its effective stress are set first: total stress
                    // minus the PnLine, Aanpas and degree-of-consolidation pore pressures. Only
                    // then is the area asked for a POP at the given stress value.
                    area.EffectiveStress = area.TotalStress - (area.PnLinePore + area.AanpasPore + area.PorePressureDueToDegreeofConsolidationLoad);
                    var soil = new CalculatePopSoil() {
                                                          Soil = area.Soil,
                                                          XCoor = preconStress.X,
                                                          ZCoor = preconStress.Z,
                                                          Pop = area.DeterminePopFromPreconsolidationStress(preconStress.StressValue)
                                                      };

                    PopsInSoilArray.Add(soil);
                }
                else
                {
                    area = column.GetArea(preconStress.Z - 0.0001, 0.0);
                    if (area != null)
                    {
                        area.DetermineParameters();
                        area.EffectiveStress = area.TotalStress - (area.PnLinePore + area.AanpasPore + area.PorePressureDueToDegreeofConsolidationLoad);
                        var pops = new CalculatePopSoil() {
                                                              Soil = area.Soil,
                                                              XCoor = preconStress.X,
                                                              ZCoor = preconStress.Z,
                                                              Pop = area.DeterminePopFromPreconsolidationStress(preconStress.StressValue)
                                                          };
                        PopsInSoilArray.Add(pops);
                    }
                    else
                    {
                        var logMessage = new LogMessage(LogMessageType.Warning, this,
                                                        string.Format(LocalizationManager.GetTranslatedText(typeof(PreProcesStabilityCalculation), "NotAbleToFindInWhichAreaTheFollowingPreconsolidationStressPointIsSituated")) + ": X = " +
                                                        preconStress.X + ", Z = " + preconStress.Z);
                        // The message text includes the coordinates, so the same unplaced point is
                        // logged once, while different points each get their own warning.
                        if (LogMessages.All(m => m.Message != logMessage.Message))
                        {
                            LogMessages.Add(logMessage);
                        }
                    }
                }
            }
        }

        private void FillNotUsedColumnsWithPop()
        {
            for (var i = 0; i < interpolationColumns.Count; i++)
            {
                // A column whose first area still holds the -1 marker got no POP in the earlier
                // steps. Every one of its areas gets the average POP of the samples nearest to the
                // column's middle x.
                if ((interpolationColumns[i].Areas.Count > 0) &&
                    (interpolationColumns[i].Areas[0].POP < -0.001))
                {
                    var xMid = 0.5 * (interpolationColumns[i].XLeft + interpolationColumns[i].XRight);
                    var deltaXmin = 1000000.0;
                    double deltax;
                    var aveagePop = 0.0;
                    var counter = 0.0;
                    for (var j = 0; j < PopsInSoilArray.Count; j++)
                    {
                        deltax = Math.Abs(xMid - PopsInSoilArray[j].XCoor);
                        // The tie check comes before the less-than check, so samples within 0.0001
                        // of the current minimum are summed and a strictly nearer sample restarts
                        // the sum. For xMid 5 with samples at 2 (POP 10), 8 (POP 20) and 0 (POP
                        // 40), the result is (10+20)/2 = 15.
                        if (Math.Abs(deltax - deltaXmin) < 0.0001)
                        {
                            aveagePop = aveagePop + PopsInSoilArray[j].Pop;
                            counter++;
                        }
                        else if (deltax < deltaXmin)
                        {
                            aveagePop = PopsInSoilArray[j].Pop;
                            deltaXmin = deltax;
                            counter = 1;
                        }
                    }
                    // When PopsInSoilArray is empty the counter stays 0, and 0.0/0.0 gives NaN for
                    // every area of the column.
                    aveagePop = aveagePop / counter;
                    foreach (var area in interpolationColumns[i].Areas)
                    {
                        area.POP = aveagePop;
                    }
                }
            }
        }

        private void DeterminePopForNotUsedSoilnames()
        {
            // Interpolation inside columns that have some POP runs first, so the whole-column fill
            // afterwards touches only columns with none.
            for (var i = 0; i < interpolationColumns.Count; i++)
            {
                FillNotUsedAreasInColumnsWithPopByInterpolation(interpolationColumns[i]);
            }
            FillNotUsedColumnsWithPop();
        }

        private void SetPopInAreasAtminusValue()
        {
            for (var i = 0; i < interpolationColumns.Count; i++)
            {
                foreach (var area in interpolationColumns[i].Areas)
                {
                    // Marks every area as unset. The later tests treat any POP below -0.001 as
                    // still unset.
                    area.POP = -1;
                }
            }
        }

        private void FillAreasWithPreconsolidationStressData()
        {
            // The order matters: mark every area, derive POP at each stress point, spread it per
            // soil, then fill the gaps. The columns and their areas must already hold stress data,
            // which is why this runs after FillPointsWithData.
            SetPopInAreasAtminusValue();
            for (var i = 0; i < preconStressArray.Count; i++)
            {
                DeterminePopFromPreconsolidationStressInSoil(preconStressArray[i]);
            }

            var soils = new List<Soil>();
            for (int i = 0; i < PopsInSoilArray.Count; i++)
            {
                var soil = PopsInSoilArray[i].Soil;

                // Each distinct soil is spread once, in order of first appearance; Contains uses
                // the soil's Equals.
                if (!soils.Contains(soil))
                {
                    DeterminePopForNewSoilName(soil);
                    soils.Add(soil);
                }
            }

            DeterminePopForNotUsedSoilnames();
        }

        private void FillAreasInColumnsWithUserDefinedPop()
        {
            for (var i = 0; i < interpolationColumns.Count; i++)
            {
                for (var j = 0; j < interpolationColumns[i].Areas.Count; j++)
                {
                    // Areas whose soil has UsePop take that soil's PoP value, replacing whatever
                    // the stress-point steps computed.
                    if (interpolationColumns[i].Areas[j].Soil.UsePop)
                    {
                        interpolationColumns[i].Areas[j].POP = interpolationColumns[i].Areas[j].Soil.PoP;
                    }
                }
            }
        }

        /// <summary>
        /// One POP sample: the soil of the area hit, the stress point's coordinates, and the POP
        /// derived there.
        /// </summary>
        public class CalculatePopSoil
        {
            public double Pop;
            public Soil Soil;
            public double XCoor;
            public double ZCoor;
        }
    }
}
