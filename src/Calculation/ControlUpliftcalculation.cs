/*
 * Finds the two-circle sliding curve with the lowest safety factor by exhaustive search, pairing
 * every active-grid centre with every passive-grid centre and every tangent level and rating each
 * with the inherited GetSafetyFactor. Initialize builds the tangent level list, and Calculate
 * clears the minimum and runs GridCalculation. GridCalculation copies the grid corners into
 * fields, derives spacings and does one full pass. With grid moving on, it then shifts a grid and
 * searches the newly exposed edge band for as long as the minimum lies on an edge. In automatic
 * mode it finally refines around the critical centres and tangent level, and all passes share the
 * corner points, loop bounds, spacings and running minimum held in fields.
 */
using System;
using System.Collections.Generic;
using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability.Calculation
{
    public class ControlUpliftcalculation : SlidingCurvesProcessor
    {
        /// <summary>
        /// Corner points of the active grid's search area, overwritten in place by the grid-move
        /// and refinement steps; DoGridCalculation places centres from bottomGridLeft.X and
        /// bottomGridRight.Z.
        /// </summary>
        private readonly GeometryPoint bottomGridLeft = new GeometryPoint();
        /// <summary>
        /// Corner points of the passive grid, used the same way as the active corners.
        /// </summary>
        private readonly GeometryPoint bottomGridLeftPassive = new GeometryPoint();
        private readonly GeometryPoint bottomGridRight = new GeometryPoint();
        private readonly GeometryPoint bottomGridRightPassive = new GeometryPoint();
        private double bottomTangent;
        /// <summary>
        /// Code for where the current minimum lies, written by MinimumOnBoundary and
        /// MinimumOnTangent and read by ShiftBoundaries: 1 left, 2 right, 3 bottom, 4 top, 6
        /// left-bottom, 7 right-bottom, 8 left-top, 9 right-top, 12 top tangent, 13 bottom tangent,
        /// 0 none.
        /// </summary>
        private int boundaryIndicator;
        private double deltaTangent;
        /// <summary>
        /// Spacing between neighbouring centres in each grid, recomputed from the grids by
        /// DetermineLoopParameters on each Calculate and halved by the nine-point refinement.
        /// </summary>
        private double deltaXActive;
        private double deltaXPassive;
        private double deltaZActive;
        private double deltaZPassive;
        private bool gridMove;
        /// <summary>
        /// Loop bounds for the grid indices, start inclusive and end exclusive; they persist
        /// between passes, so a DoGridCalculation(false) searches whatever ranges the last shift or
        /// reduction left.
        /// </summary>
        private int gridXLoopActiveEnd;
        private int gridXLoopActiveStart;
        private int gridXLoopPassiveEnd;
        private int gridXLoopPassiveStart;
        private int gridZLoopActiveEnd;
        private int gridZLoopActiveStart;
        private int gridZLoopPassiveEnd;
        private int gridZLoopPassiveStart;
        private bool isAutomatic = true;
        private SlipCircleGrid leftGridActive;
        /// <summary>
        /// Aliases that MinimumOnBoundary points at the corners, interval counts and spacings of
        /// whichever grid it last checked; the ShiftGrid methods move that grid through them, so a
        /// MinimumOnBoundary call for the same grid must come just before ShiftBoundaries.
        /// </summary>
        private GeometryPoint localBottomGridLeft;
        private GeometryPoint localBottomGridRight;
        private double localDeltaX;
        private double localDeltaZ;
        private double localNumberOfGridIntervalsX;
        private double localNumberOfGridIntervalsZ;
        private GeometryPoint localTopGridLeft;
        private GeometryPoint localTopGridRight;
        /// <summary>
        /// Lowest-factor curve found so far, reset only in Calculate, so every later pass can
        /// replace it only with a strictly better candidate.
        /// </summary>
        private SlidingDualCircle minimumSlidingCurve;
        private SlipCircleGrid rightGridPassive;
        private SlipCircleTangentLine slipCircleTangentLine;

        private SlipPlaneUpliftVan slipPlaneUpliftVan;

        /// <summary>
        /// Tangent levels searched from index tangentLoopZTop (inclusive) to tangentLoopZBottom
        /// (exclusive); filled by Initialize and replaced by the sixteen-level refinement.
        /// </summary>
        private readonly List<double> tangentLevels = new List<double>();
        private int tangentLoopZBottom;
        private int tangentLoopZTop;

        /// <summary>
        /// Tangent range copied from the tangent line, which MinimumOnTangent compares with the
        /// critical level and which only ShiftTangentTop and ShiftTangentBottom move.
        /// </summary>
        private double topTangent;
        private readonly GeometryPoint topGridLeft = new GeometryPoint();
        private readonly GeometryPoint topGridLeftPassive = new GeometryPoint();
        private readonly GeometryPoint topGridRight = new GeometryPoint();
        private readonly GeometryPoint topGridRightPassive = new GeometryPoint();

        /// <summary>
        /// Evaluates every combination inside the current loop bounds and keeps the lowest. With
        /// isOriginalGrid true it first opens all bounds to the full grids, so a grid with 4
        /// intervals gets indices 0 to 4, five columns; otherwise it keeps the bounds left by the
        /// shift or reduction steps.
        /// </summary>
        private void DoGridCalculation(bool isOriginalGrid)
        {
            if (isOriginalGrid)
            {
                gridXLoopActiveStart = 0;
                gridXLoopActiveEnd = leftGridActive.XIntervalNumber + 1;
                gridZLoopActiveStart = 0;
                gridZLoopActiveEnd = leftGridActive.ZIntervalNumber + 1;
                gridXLoopPassiveStart = 0;
                gridXLoopPassiveEnd = rightGridPassive.XIntervalNumber + 1;
                gridZLoopPassiveStart = 0;
                gridZLoopPassiveEnd = rightGridPassive.ZIntervalNumber + 1;
                tangentLoopZTop = 0;
                tangentLoopZBottom = tangentLevels.Count;
            }

            for (int indexActiveGridX = gridXLoopActiveStart; indexActiveGridX < gridXLoopActiveEnd; indexActiveGridX++)
            {
                for (int indexActiveGridZ = gridZLoopActiveStart;
                     indexActiveGridZ < gridZLoopActiveEnd;
                     indexActiveGridZ++)
                {
                    for (int indexPassiveGridX = gridXLoopPassiveStart;
                         indexPassiveGridX < gridXLoopPassiveEnd;
                         indexPassiveGridX++)
                    {
                        for (int indexPassiveGridZ = gridZLoopPassiveStart;
                             indexPassiveGridZ < gridZLoopPassiveEnd;
                             indexPassiveGridZ++)
                        {
                            for (int indexTangentLine = tangentLoopZTop;
                                 indexTangentLine < tangentLoopZBottom;
                                 indexTangentLine++)
                            {
                                // A centre X is the left corner plus index times spacing, e.g.
                                // left 10, spacing 2, index 3 gives 16; Z is built the same way
                                // from the bottom corner.
                                double activeCircleCenterX = bottomGridLeft.X + indexActiveGridX*deltaXActive;
                                double passiveCircleCenterX = bottomGridLeftPassive.X + indexPassiveGridX*deltaXPassive;
                                // Pairs whose active centre lies right of the passive centre by
                                // 1e-3 or more are skipped; equal X within that tolerance passes,
                                // e.g. active 10.0 with passive 9.9995.
                                if (!(activeCircleCenterX - 1.0e-3 < passiveCircleCenterX))
                                {
                                    continue;
                                }
                                var slidingDualCircle = new SlidingDualCircle
                                {
                                    ActiveCircle =
                                        new GeometryPoint(activeCircleCenterX,
                                                          bottomGridRight.Z +
                                                          indexActiveGridZ*deltaZActive),
                                    PassiveCircle =
                                        new GeometryPoint(passiveCircleCenterX,
                                                          bottomGridRightPassive.Z +
                                                          indexPassiveGridZ*deltaZPassive),
                                    TangentLine = tangentLevels[indexTangentLine]
                                };
                                // Both circles touch the same tangent level, so each radius is its
                                // centre height minus that level: centre Z 12 with tangent 5 gives
                                // radius 7.
                                slidingDualCircle.PassiveRadius = slidingDualCircle.PassiveCircle.Z -
                                                                  slidingDualCircle.TangentLine;
                                slidingDualCircle.ActiveRadius = slidingDualCircle.ActiveCircle.Z -
                                                                 slidingDualCircle.TangentLine;
                                // Which circle is on the left comes from the model's active side
                                // setting.
                                slidingDualCircle.LeftCircleIsActive = slipPlaneUpliftVan.ActiveSide ==
                                                                       ActiveSideType.Left;

                                double safetyFactor = GetSafetyFactor(slidingDualCircle);

                                // The first candidate counts only when its factor is below
                                // 9999.999; after that a candidate must be strictly lower, so
                                // among equal factors the earliest one found stays.
                                if ((minimumSlidingCurve == null && safetyFactor < 9999.999) ||
                                    (minimumSlidingCurve != null &&
                                     safetyFactor < minimumSlidingCurve.SafetyFactor))
                                {
                                    minimumSlidingCurve = slidingDualCircle;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the search settings from the model and appends tangent levels to the list before
        /// the base initialisation runs. In automatic-at-boundaries mode the levels are the
        /// boundary heights; otherwise they are spaced evenly from bottom to top.
        /// </summary>
        public override void Initialize(StabilityModel stabilityModel)
        {
            gridMove = stabilityModel.MoveGrid;
            isAutomatic = stabilityModel.SlipCircle.Auto;
            slipPlaneUpliftVan = stabilityModel.SlipPlaneUpliftVan;
            leftGridActive = slipPlaneUpliftVan.SlipPlaneLeftGrid;
            rightGridPassive = slipPlaneUpliftVan.SlipPlaneRightGrid;
            // The automatic flag is written into SlipCircleTangentLine before
            // IsAutomaticAtBoundaries is asked of that same object.
            slipPlaneUpliftVan.SlipCircleTangentLine.IsAutomaticGrid = isAutomatic;
            if (stabilityModel.SlipPlaneUpliftVan.SlipCircleTangentLine.IsAutomaticAtBoundaries())
            {
                for (int boundaryIndex = 0;
                     boundaryIndex < slipPlaneUpliftVan.SlipCircleTangentLine.BoundaryHeights.Count;
                     boundaryIndex++)
                {
                    tangentLevels.Add(
                        slipPlaneUpliftVan.SlipCircleTangentLine.BoundaryHeights[boundaryIndex].Height);
                }
            }
            else
            {
                double DZ;
                // With one line the spacing is zero and only the bottom level is added; otherwise
                // levels run from bottom to top inclusive, e.g. bottom 2, top 6, five lines give
                // DZ 1 and levels 2, 3, 4, 5, 6.
                if (slipPlaneUpliftVan.SlipPlaneTangentLine.TangentLineNumber == 1)
                {
                    DZ = 0.0;
                }
                else
                {
                    DZ = (slipPlaneUpliftVan.SlipPlaneTangentLine.TangentLineZTop -
                          slipPlaneUpliftVan.SlipPlaneTangentLine.TangentLineZBottom)/
                         (slipPlaneUpliftVan.SlipPlaneTangentLine.TangentLineNumber - 1);
                }
                for (int lineIndex = 0;
                     lineIndex < slipPlaneUpliftVan.SlipPlaneTangentLine.TangentLineNumber;
                     lineIndex++)
                {
                    tangentLevels.Add(slipPlaneUpliftVan.SlipPlaneTangentLine.TangentLineZBottom +
                                      lineIndex*DZ);
                }
            }
            // Later tangent range and spacing are read from the SlipPlaneTangentLine held here.
            slipCircleTangentLine = slipPlaneUpliftVan.SlipPlaneTangentLine;
            base.Initialize(stabilityModel);
        }

        /// <summary>
        /// Returns null when no combination scored below 9999.999.
        /// </summary>
        public override SlidingCurve Calculate()
        {
            minimumSlidingCurve = null;
            GridCalculation();

            return minimumSlidingCurve;
        }

        /// <summary>
        /// Copies the grid extents and tangent range into this object's own points and fields, so
        /// the later shift and refinement steps move these copies rather than the grid settings.
        /// </summary>
        private void PutGridParametersIntoLocal()
        {
            bottomGridLeft.X = leftGridActive.GridXLeft;
            bottomGridLeft.Z = leftGridActive.GridZBottom;
            bottomGridRight.X = leftGridActive.GridXRight;
            bottomGridRight.Z = leftGridActive.GridZBottom;
            topGridLeft.X = leftGridActive.GridXLeft;
            topGridLeft.Z = leftGridActive.GridZTop;
            topGridRight.X = leftGridActive.GridXRight;
            topGridRight.Z = leftGridActive.GridZTop;
            bottomGridLeftPassive.X = rightGridPassive.GridXLeft;
            bottomGridLeftPassive.Z = rightGridPassive.GridZBottom;
            bottomGridRightPassive.X = rightGridPassive.GridXRight;
            bottomGridRightPassive.Z = rightGridPassive.GridZBottom;
            topGridLeftPassive.X = rightGridPassive.GridXLeft;
            topGridLeftPassive.Z = rightGridPassive.GridZTop;
            topGridRightPassive.X = rightGridPassive.GridXRight;
            topGridRightPassive.Z = rightGridPassive.GridZTop;
            topTangent = slipCircleTangentLine.TangentLineZTop;
            bottomTangent = slipCircleTangentLine.TangentLineZBottom;
        }

        /// <summary>
        /// Spacing is a grid's extent divided by its interval count, e.g. X from 0 to 10 with 5
        /// intervals gives 2 and centres at 0, 2, ..., 10. A count of zero leaves the old spacing,
        /// but such a grid is looped only at index 0, where spacing has no effect.
        /// </summary>
        private void DetermineLoopParameters()
        {
            if (leftGridActive.XIntervalNumber > 0)
            {
                deltaXActive = (leftGridActive.GridXRight - leftGridActive.GridXLeft)/
                               leftGridActive.XIntervalNumber;
            }
            if (leftGridActive.ZIntervalNumber > 0)
            {
                deltaZActive = (leftGridActive.GridZTop - leftGridActive.GridZBottom)/
                               leftGridActive.ZIntervalNumber;
            }
            if (rightGridPassive.XIntervalNumber > 0)
            {
                deltaXPassive = (rightGridPassive.GridXRight - rightGridPassive.GridXLeft)/
                                rightGridPassive.XIntervalNumber;
            }
            if (rightGridPassive.ZIntervalNumber > 0)
            {
                deltaZPassive = (rightGridPassive.GridZTop - rightGridPassive.GridZBottom)/
                                rightGridPassive.ZIntervalNumber;
            }
            // The tangent spacing divides the range by the line count, e.g. 2 to 6 with 5 lines
            // gives 0.8; it is used only to shift the tangent range.
            if (slipCircleTangentLine.TangentLineNumber > 1)
            {
                deltaTangent = (slipCircleTangentLine.TangentLineZTop - slipCircleTangentLine.TangentLineZBottom)/
                               slipCircleTangentLine.TangentLineNumber;
            }
        }

        /// <summary>
        /// Checks the active grid, then the passive grid, then in manual mode the tangent range,
        /// and shifts each one whose edge holds the minimum; returning true keeps the grid-move
        /// loop running. Each MinimumOnBoundary call sets boundaryIndicator and the aliases as a
        /// side effect, which is why each check is repeated right before its ShiftBoundaries.
        /// </summary>
        private bool IsMinimumOnBoundary()
        {
            bool result = false;
            // Decided before any shift: when both grids have the minimum on an edge, the reduced
            // search takes only each grid's new outer row or column, otherwise it also keeps the
            // old edge row or column.
            bool bothGridsMove = MinimumOnBoundary(true) && MinimumOnBoundary(false);
            if (MinimumOnBoundary(true))
            {
                ShiftBoundaries(true, bothGridsMove);
                boundaryIndicator = 0;
                result = true;
            }
            if (MinimumOnBoundary(false))
            {
                ShiftBoundaries(false, bothGridsMove);
                boundaryIndicator = 0;
                result = true;
            }
            // MinimumOnTangent tests the tangent range only while boundaryIndicator is 0, and the
            // passive check above leaves it 0 whenever a minimum exists; the grid flag passed to
            // ShiftBoundaries has no effect for codes 12 and 13.
            if ((isAutomatic == false) && MinimumOnTangent())
            {
                ShiftBoundaries(false, bothGridsMove);
                boundaryIndicator = 0;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Sets 12 when the critical level is within 1e-3 of the top of the range and 13 when it is
        /// within 1e-3 of the bottom, the bottom test winning if both hold; it needs more than one
        /// tangent line.
        /// </summary>
        private bool MinimumOnTangent()
        {
            double tolerance = 1.0e-3;

            if (minimumSlidingCurve == null)
            {
                return false;
            }
            double localTangentLine = minimumSlidingCurve.TangentLine;
            if ((boundaryIndicator == 0) && (slipCircleTangentLine.TangentLineNumber > 1))
            {
                if (Math.Abs(localTangentLine - topTangent) < tolerance)
                {
                    boundaryIndicator = 12;
                }
                if (Math.Abs(localTangentLine - bottomTangent) < tolerance)
                {
                    boundaryIndicator = 13;
                }
            }
            if (boundaryIndicator == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Points the aliases at the chosen grid, then codes which edge or corner of that grid
        /// holds the critical centre, within 1e-3. A grid with fewer than two intervals in either
        /// direction never counts as on an edge. Example: X 0 to 10, centre X 10.0005 gives 2, and
        /// a centre Z at the bottom as well makes it 7.
        /// </summary>
        private bool MinimumOnBoundary(bool isLeftGrid)
        {
            bool result = true;
            const double tolerance = 1.0e-3;

            if (minimumSlidingCurve == null)
            {
                return false;
            }

            double centreX;
            double centreZ;
            if (isLeftGrid)
            {
                centreX = minimumSlidingCurve.ActiveCircle.X;
                centreZ = minimumSlidingCurve.ActiveCircle.Z;
                localNumberOfGridIntervalsX = leftGridActive.XIntervalNumber;
                localNumberOfGridIntervalsZ = leftGridActive.ZIntervalNumber;
                // The aliases refer to the same corner objects, so shifting through them moves the
                // very points DoGridCalculation reads.
                localBottomGridLeft = bottomGridLeft;
                localBottomGridRight = bottomGridRight;
                localTopGridLeft = topGridLeft;
                localTopGridRight = topGridRight;
                localDeltaX = deltaXActive;
                localDeltaZ = deltaZActive;
            }
            else
            {
                centreX = minimumSlidingCurve.PassiveCircle.X;
                centreZ = minimumSlidingCurve.PassiveCircle.Z;
                localNumberOfGridIntervalsX = rightGridPassive.XIntervalNumber;
                localNumberOfGridIntervalsZ = rightGridPassive.ZIntervalNumber;
                localBottomGridLeft = bottomGridLeftPassive;
                localBottomGridRight = bottomGridRightPassive;
                localTopGridLeft = topGridLeftPassive;
                localTopGridRight = topGridRightPassive;
                localDeltaX = deltaXPassive;
                localDeltaZ = deltaZPassive;
            }

            boundaryIndicator = 0;
            if ((localNumberOfGridIntervalsX < 2.0) || (localNumberOfGridIntervalsZ < 2.0))
            {
                result = false;
            }

            if (result)
            {
                boundaryIndicator = 0;
                // X is tested left then right, so a right match overrides a left one; the Z tests
                // then merge the X code into a corner code.
                if (Math.Abs(centreX - localBottomGridLeft.X) < tolerance)
                {
                    boundaryIndicator = 1;
                }
                if (Math.Abs(centreX - localBottomGridRight.X) < tolerance)
                {
                    boundaryIndicator = 2;
                }
                if (Math.Abs(centreZ - localBottomGridRight.Z) < tolerance)
                {
                    if (boundaryIndicator == 0)
                    {
                        boundaryIndicator = 3;
                    }
                    else if (boundaryIndicator == 1)
                    {
                        boundaryIndicator = 6;
                    }
                    else
                    {
                        boundaryIndicator = 7;
                    }
                }
                if (Math.Abs(centreZ - localTopGridRight.Z) < tolerance)
                {
                    if (boundaryIndicator == 0)
                    {
                        boundaryIndicator = 4;
                    }
                    else if (boundaryIndicator == 1)
                    {
                        boundaryIndicator = 8;
                    }
                    else
                    {
                        boundaryIndicator = 9;
                    }
                }
                if (boundaryIndicator == 0)
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Moves all four corners of the aliased grid one spacing in X and keeps its size: left
        /// edge 0 with spacing 2 becomes -2, so the new index 0 lies outside the old grid and index
        /// 1 is the old edge.
        /// </summary>
        private void ShiftGridLeft()
        {
            localTopGridRight.X = localTopGridRight.X - localDeltaX;
            localBottomGridRight.X = localBottomGridRight.X - localDeltaX;
            localTopGridLeft.X = localTopGridLeft.X - localDeltaX;
            localBottomGridLeft.X = localBottomGridLeft.X - localDeltaX;
        }

        private void ShiftGridRight()
        {
            localTopGridLeft.X = localTopGridLeft.X + localDeltaX;
            localBottomGridLeft.X = localBottomGridLeft.X + localDeltaX;
            localTopGridRight.X = localTopGridRight.X + localDeltaX;
            localBottomGridRight.X = localBottomGridRight.X + localDeltaX;
        }

        /// <summary>
        /// Raises the aliased grid one spacing in Z, while ShiftGridBottom lowers it the same way.
        /// </summary>
        private void ShiftGridTop()
        {
            localBottomGridLeft.Z = localBottomGridLeft.Z + localDeltaZ;
            localBottomGridRight.Z = localBottomGridRight.Z + localDeltaZ;
            localTopGridLeft.Z = localTopGridLeft.Z + localDeltaZ;
            localTopGridRight.Z = localTopGridRight.Z + localDeltaZ;
        }

        private void ShiftGridBottom()
        {
            localTopGridLeft.Z = localTopGridLeft.Z - localDeltaZ;
            localTopGridRight.Z = localTopGridRight.Z - localDeltaZ;
            localBottomGridLeft.Z = localBottomGridLeft.Z - localDeltaZ;
            localBottomGridRight.Z = localBottomGridRight.Z - localDeltaZ;
        }

        /// <summary>
        /// Moves the tangent range by one tangent spacing only in manual mode; in automatic mode it
        /// stays as it is.
        /// </summary>
        private void ShiftTangentTop()
        {
            if (isAutomatic == false)
            {
                bottomTangent = bottomTangent + deltaTangent;
                topTangent = topTangent + deltaTangent;
            }
        }

        private void ShiftTangentBottom()
        {
            if (isAutomatic == false)
            {
                topTangent = topTangent - deltaTangent;
                bottomTangent = bottomTangent - deltaTangent;
            }
        }

        /// <summary>
        /// Acts on boundaryIndicator: it moves the aliased grid one spacing outward across each
        /// touched edge, then narrows that grid's loop bounds to the new edge band. Corner codes do
        /// both directions, codes 12 and 13 move only the tangent range, and any other code does
        /// nothing.
        /// </summary>
        private void ShiftBoundaries(bool isLeftGrid, bool bothGridsMove)
        {
            switch (boundaryIndicator)
            {
                case 1:
                    ShiftGridLeft();
                    ReduceSearchGridToOnlyLeftBoundary(isLeftGrid, bothGridsMove);
                    break;
                case 2:
                    ShiftGridRight();
                    ReduceSearchGridToOnlyRightBoundary(isLeftGrid, bothGridsMove);
                    break;
                case 3:
                    ShiftGridBottom();
                    ReduceSearchGridToOnlyBottomBoundary(isLeftGrid, bothGridsMove);
                    break;
                case 4:
                    ShiftGridTop();
                    ReduceSearchGridToOnlyTopBoundary(isLeftGrid, bothGridsMove);
                    break;
                case 6:
                    ShiftGridLeft();
                    ShiftGridBottom();
                    ReduceSearchGridToOnlyLeftBoundary(isLeftGrid, bothGridsMove);
                    ReduceSearchGridToOnlyBottomBoundary(isLeftGrid, bothGridsMove);
                    break;
                case 7:
                    ShiftGridRight();
                    ShiftGridBottom();
                    ReduceSearchGridToOnlyRightBoundary(isLeftGrid, bothGridsMove);
                    ReduceSearchGridToOnlyBottomBoundary(isLeftGrid, bothGridsMove);
                    break;
                case 8:
                    ShiftGridLeft();
                    ShiftGridTop();
                    ReduceSearchGridToOnlyLeftBoundary(isLeftGrid, bothGridsMove);
                    ReduceSearchGridToOnlyTopBoundary(isLeftGrid, bothGridsMove);
                    break;
                case 9:
                    ShiftGridRight();
                    ShiftGridTop();
                    ReduceSearchGridToOnlyRightBoundary(isLeftGrid, bothGridsMove);
                    ReduceSearchGridToOnlyTopBoundary(isLeftGrid, bothGridsMove);
                    break;
                case 12:
                    ShiftTangentTop();
                    break;
                case 13:
                    ShiftTangentBottom();
                    break;
            }
        }

        /// <summary>
        /// Limits the chosen grid's X indices to the new left column 0 or, when only one grid
        /// moves, to that column and the old left edge at index 1.
        /// </summary>
        private void ReduceSearchGridToOnlyLeftBoundary(bool isLeftGrid, bool bothGridsMove)
        {
            if (isLeftGrid)
            {
                gridXLoopActiveStart = 0;
                gridXLoopActiveEnd = bothGridsMove ? 1 : 2;
            }
            else
            {
                gridXLoopPassiveStart = 0;
                gridXLoopPassiveEnd = bothGridsMove ? 1 : 2;
            }
        }

        /// <summary>
        /// With 4 intervals, after a shift right the new edge is index 4 and the old edge index 3:
        /// when both grids move the range is 4 to 5 exclusive, otherwise 3 to 5.
        /// </summary>
        private void ReduceSearchGridToOnlyRightBoundary(bool isLeftGrid, bool bothGridsMove)
        {
            if (isLeftGrid)
            {
                gridXLoopActiveStart = bothGridsMove
                                           ? leftGridActive.XIntervalNumber
                                           : leftGridActive.XIntervalNumber - 1;
                gridXLoopActiveEnd = leftGridActive.XIntervalNumber + 1;
            }
            else
            {
                gridXLoopPassiveStart = bothGridsMove
                                            ? rightGridPassive.XIntervalNumber
                                            : rightGridPassive.XIntervalNumber - 1;
                gridXLoopPassiveEnd = rightGridPassive.XIntervalNumber + 1;
            }
        }

        /// <summary>
        /// Same rule as the left boundary, applied to the Z indices.
        /// </summary>
        private void ReduceSearchGridToOnlyBottomBoundary(bool isLeftGrid, bool bothGridsMove)
        {
            if (isLeftGrid)
            {
                gridZLoopActiveStart = 0;
                gridZLoopActiveEnd = bothGridsMove ? 1 : 2;
            }
            else
            {
                gridZLoopPassiveStart = 0;
                gridZLoopPassiveEnd = bothGridsMove ? 1 : 2;
            }
        }

        /// <summary>
        /// Same rule as the right boundary, applied to the Z indices, with the top edge at
        /// ZIntervalNumber.
        /// </summary>
        private void ReduceSearchGridToOnlyTopBoundary(bool isLeftGrid, bool bothGridsMove)
        {
            if (isLeftGrid)
            {
                gridZLoopActiveStart = bothGridsMove
                                           ? leftGridActive.ZIntervalNumber
                                           : leftGridActive.ZIntervalNumber - 1;
                gridZLoopActiveEnd = leftGridActive.ZIntervalNumber + 1;
            }
            else
            {
                gridZLoopPassiveStart = bothGridsMove
                                            ? rightGridPassive.ZIntervalNumber
                                            : rightGridPassive.ZIntervalNumber - 1;
                gridZLoopPassiveEnd = rightGridPassive.ZIntervalNumber + 1;
            }
        }

        /// <summary>
        /// Centres each grid on its critical centre at half the spacing with 3 by 3 indices, so
        /// spacing 2 and centre X 20 give centres 19, 20, 21, and pins the tangent search to the
        /// critical level alone. It needs a minimum from an earlier pass.
        /// </summary>
        private void ReduceGridToNinePointsSurroundingTheCriticalCentre()
        {
            double activeCircleCenterX = minimumSlidingCurve.ActiveCircleCenterX;
            double activeCircleCenterY = minimumSlidingCurve.ActiveCircleCenterY;
            double passiveCircleCenterX = minimumSlidingCurve.PassiveCircleCenterX;
            double passiveCircleCenterY = minimumSlidingCurve.PassiveCircleCenterY;
            double criticalTangentLevel = minimumSlidingCurve.TangentLine;

            deltaXActive = deltaXActive/2.0;
            deltaZActive = deltaZActive/2.0;
            bottomGridLeft.X = activeCircleCenterX - deltaXActive;
            bottomGridLeft.Z = activeCircleCenterY - deltaZActive;
            bottomGridRight.X = activeCircleCenterX + deltaXActive;
            bottomGridRight.Z = activeCircleCenterY - deltaZActive;
            topGridLeft.X = activeCircleCenterX - deltaXActive;
            topGridLeft.Z = activeCircleCenterY + deltaZActive;
            topGridRight.X = activeCircleCenterX + deltaXActive;
            topGridRight.Z = activeCircleCenterY + deltaZActive;
            gridXLoopActiveStart = 0;
            gridXLoopActiveEnd = 3;
            gridZLoopActiveStart = 0;
            gridZLoopActiveEnd = 3;

            deltaXPassive = deltaXPassive/2.0;
            deltaZPassive = deltaZPassive/2.0;
            bottomGridLeftPassive.X = passiveCircleCenterX - deltaXPassive;
            bottomGridLeftPassive.Z = passiveCircleCenterY - deltaZPassive;
            bottomGridRightPassive.X = passiveCircleCenterX + deltaXPassive;
            bottomGridRightPassive.Z = passiveCircleCenterY - deltaZPassive;
            topGridLeftPassive.X = passiveCircleCenterX - deltaXPassive;
            topGridLeftPassive.Z = passiveCircleCenterY + deltaZPassive;
            topGridRightPassive.X = passiveCircleCenterX + deltaXPassive;
            topGridRightPassive.Z = passiveCircleCenterY + deltaZPassive;
            gridXLoopPassiveStart = 0;
            gridXLoopPassiveEnd = 3;
            gridZLoopPassiveStart = 0;
            gridZLoopPassiveEnd = 3;

            // Exact equality finds the level because DoGridCalculation copied the critical curve's
            // tangent value from this same list.
            int tangentLineIndex = tangentLevels.FindIndex(0, tangentLevels.Count, d => d.Equals(criticalTangentLevel));
            tangentLoopZTop = tangentLineIndex;
            tangentLoopZBottom = tangentLineIndex + 1;
        }

        /// <summary>
        /// Collapses both grids to a single point at the critical centres and replaces the tangent
        /// levels with sixteen offsets in steps of 0.05, up to 0.4 above and below the critical
        /// level, leaving out the level itself. For example, 3.0 gives 3.4 down to 3.05 and then
        /// 2.95 down to 2.6, and the loop end of 16 must match the number of levels added.
        /// </summary>
        private void ReduceTheTangentLinesTo16SurroundingTheCriticalTangentLine()
        {
            double activeCircleCenterX = minimumSlidingCurve.ActiveCircleCenterX;
            double activeCircleCenterY = minimumSlidingCurve.ActiveCircleCenterY;
            double passiveCircleCenterX = minimumSlidingCurve.PassiveCircleCenterX;
            double passiveCircleCenterY = minimumSlidingCurve.PassiveCircleCenterY;
            double criticalTangentLevel = minimumSlidingCurve.TangentLine;

            bottomGridLeft.X = activeCircleCenterX;
            bottomGridLeft.Z = activeCircleCenterY;
            bottomGridRight.X = activeCircleCenterX;
            bottomGridRight.Z = activeCircleCenterY;
            topGridLeft.X = activeCircleCenterX;
            topGridLeft.Z = activeCircleCenterY;
            topGridRight.X = activeCircleCenterX;
            topGridRight.Z = activeCircleCenterY;
            gridXLoopActiveStart = 0;
            gridXLoopActiveEnd = 1;
            gridZLoopActiveStart = 0;
            gridZLoopActiveEnd = 1;

            bottomGridLeftPassive.X = passiveCircleCenterX;
            bottomGridLeftPassive.Z = passiveCircleCenterY;
            bottomGridRightPassive.X = passiveCircleCenterX;
            bottomGridRightPassive.Z = passiveCircleCenterY;
            topGridLeftPassive.X = passiveCircleCenterX;
            topGridLeftPassive.Z = passiveCircleCenterY;
            topGridRightPassive.X = passiveCircleCenterX;
            topGridRightPassive.Z = passiveCircleCenterY;
            gridXLoopPassiveStart = 0;
            gridXLoopPassiveEnd = 1;
            gridZLoopPassiveStart = 0;
            gridZLoopPassiveEnd = 1;

            tangentLoopZTop = 0;
            tangentLoopZBottom = 16;
            tangentLevels.Clear();
            tangentLevels.Add(criticalTangentLevel + 0.4);
            tangentLevels.Add(criticalTangentLevel + 0.35);
            tangentLevels.Add(criticalTangentLevel + 0.3);
            tangentLevels.Add(criticalTangentLevel + 0.25);
            tangentLevels.Add(criticalTangentLevel + 0.2);
            tangentLevels.Add(criticalTangentLevel + 0.15);
            tangentLevels.Add(criticalTangentLevel + 0.1);
            tangentLevels.Add(criticalTangentLevel + 0.05);
            tangentLevels.Add(criticalTangentLevel - 0.05);
            tangentLevels.Add(criticalTangentLevel - 0.1);
            tangentLevels.Add(criticalTangentLevel - 0.15);
            tangentLevels.Add(criticalTangentLevel - 0.2);
            tangentLevels.Add(criticalTangentLevel - 0.25);
            tangentLevels.Add(criticalTangentLevel - 0.3);
            tangentLevels.Add(criticalTangentLevel - 0.35);
            tangentLevels.Add(criticalTangentLevel - 0.40);
        }

        /// <summary>
        /// Order matters: corners must be copied before spacings are derived, and the full pass
        /// must set a minimum before edge tests. The refinements then use the spacings and minimum
        /// left by the grid-move loop.
        /// </summary>
        private void GridCalculation()
        {
            PutGridParametersIntoLocal();
            DetermineLoopParameters();
            DoGridCalculation(true);
            // Each iteration searches only the band exposed by the last shift, and the loop ends
            // once no grid edge or tangent end holds the minimum.
            if (gridMove)
            {
                while (IsMinimumOnBoundary())
                {
                    DoGridCalculation(false);
                }
            }
            // First the nine-point search at half spacing, then the sixteen tangent levels around
            // the critical level found by it.
            if (isAutomatic)
            {
                ReduceGridToNinePointsSurroundingTheCriticalCentre();
                DoGridCalculation(false);
                ReduceTheTangentLinesTo16SurroundingTheCriticalTangentLine();
                DoGridCalculation(false);
            }
        }
    }
}
