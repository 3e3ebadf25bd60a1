/*
 * Searches a rectangular grid of slip-circle centres, paired with a series of tangent heights, for
 * the circle with the lowest safety factor, which the base class computes. Calculate copies the
 * grid corners and tangent range into fields, derives the spacing and scores every centre and
 * tangent pair. When grid moving is on and the best circle lies on a grid edge or an outer tangent
 * line, the grid or tangent range is shifted outwards and scored again, up to the configured
 * number of moves.
 */
using System;
using Quarovan.WTIStability.Data.Geo;

namespace Quarovan.WTIStability.Calculation
{
    public class ControlBishopCalculation : SlidingCurvesProcessor
    {
        private double bottomTangent;
        private GeometryPoint bottomGridLeft = new GeometryPoint();
        private GeometryPoint bottomGridRight = new GeometryPoint();
        /// <summary>
        /// Where the minimum lies: 0 interior, 1 left, 2 right, 3 bottom, 4 top, 6 left-bottom, 7
        /// right-bottom, 8 left-top, 9 right-top, 12 top tangent, 13 bottom tangent; written by
        /// MinimumOnBoundary and read by ShiftBoundaries.
        /// </summary>
        private int boundaryIndicator;
        private readonly SlipCircleGrid calculationGrid;
        private double deltaTangent;
        private double deltaX;
        private double deltaZ;
        private bool gridMove;
        private double gridHeight;
        private double gridWidth;
        /// <summary>
        /// Initialize replaces this default with the model's value.
        /// </summary>
        private int maxGridMoves = 50;
        /// <summary>
        /// Cleared only in Calculate, so the best circle carries over through every shifted pass.
        /// </summary>
        private SlidingCircle minimumSlidingCurve;
        private readonly SlipCircleTangentLine slipCircleTangentLine;
        private GeometryPoint topGridLeft = new GeometryPoint();
        private GeometryPoint topGridRight = new GeometryPoint();
        private double topTangent;

        public ControlBishopCalculation(SlipCircle slipCircle)
        {
            calculationGrid = slipCircle.SlipCircleGrid;
            slipCircleTangentLine = slipCircle.SlipCircleTangentLine;
        }

        /// <summary>
        /// Scores each centre of the (XIntervalNumber+1) by (ZIntervalNumber+1) grid against each
        /// tangent level, replacing the best only on a strictly lower factor, so ties keep the
        /// earlier circle.
        /// </summary>
        private void DoGridCalCalculation()
        {
            for (int i = 0; i < calculationGrid.XIntervalNumber + 1; i++)
            {
                for (int j = 0; j < calculationGrid.ZIntervalNumber + 1; j++)
                {
                    // create circle
                    for (int k = 0; k < slipCircleTangentLine.BoundaryHeights.Count; k++)
                    {
                        SlidingCircle circle = new SlidingCircle();
                        circle.Center = new GeometryPoint(bottomGridLeft.X + (i * deltaX), bottomGridRight.Z + (j * deltaZ));
                        // The radius reaches from the centre down to the tangent height. In
                        // automatic mode that height is the boundary height; otherwise it is
                        // topTangent minus k steps. With centre Z 10, topTangent 4, deltaTangent 1
                        // and k 2, the radius is 8. In both modes the number of levels is
                        // BoundaryHeights.Count.
                        circle.Radius = circle.Center.Z - (slipCircleTangentLine.IsAutomaticAtBoundaries() ? slipCircleTangentLine.BoundaryHeights[k].Height : topTangent - k * deltaTangent);
                        double factorOfSafety = GetSafetyFactor(circle);
                        if (minimumSlidingCurve == null || (factorOfSafety < minimumSlidingCurve.SafetyFactor))
                        {
                            minimumSlidingCurve = circle;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Grid-moving settings are read here; base.Initialize then stores the slice width.
        /// </summary>
        public override void Initialize(StabilityModel stabilityModel)
        {
            gridMove = stabilityModel.MoveGrid;
            maxGridMoves = stabilityModel.NumberOfGridMoves;
            base.Initialize(stabilityModel);
        }

        public override SlidingCurve Calculate()
        {
            // Returns null when no circle was scored, for example with no boundary heights.
            minimumSlidingCurve = null;
            GridCalculation();
            return minimumSlidingCurve;
        }

        /// <summary>
        /// Compares the best circle with the current grid corners and tangent range within 0.001,
        /// sets boundaryIndicator and returns true only for a nonzero code.
        /// </summary>
        private bool MinimumOnBoundary()
        {
            bool onBoundary = true;
            if (minimumSlidingCurve == null)
            {
                return false;
            }

            double minimumXcentre = minimumSlidingCurve.Center.X;
            double minimumZcentre = minimumSlidingCurve.Center.Z;
            double minimumTangent = minimumSlidingCurve.Center.Z - minimumSlidingCurve.Radius;
            boundaryIndicator = 0;

            // check whether minimumSlidingCurve lies on the boundary of the grid
            if (calculationGrid.XIntervalNumber < 2 && calculationGrid.ZIntervalNumber < 2 &&
                slipCircleTangentLine.TangentLineNumber < 2)
            {
                // A grid with fewer than two intervals in each direction and fewer than two
                // tangent lines is never moved.
                onBoundary = false;
            }

            if (onBoundary && minimumSlidingCurve == null)
            {
                onBoundary = false;
            }

            if (onBoundary)
            {
                boundaryIndicator = 0;
                // An edge counts only with at least two X intervals. Right is tested after left,
                // so right wins if both match.
                if (Math.Abs(minimumXcentre - bottomGridLeft.X) < .001 && calculationGrid.XIntervalNumber > 1)
                {
                    boundaryIndicator = 1;
                }

                if (Math.Abs(minimumXcentre - bottomGridRight.X) < .001 && calculationGrid.XIntervalNumber > 1)
                {
                    boundaryIndicator = 2;
                }

                if (Math.Abs(minimumZcentre - bottomGridRight.Z) < .001 && calculationGrid.ZIntervalNumber > 1)
                {
                    if (boundaryIndicator == 0)
                    {
                        boundaryIndicator = 3;
                    }
                    else
                    {
                        // Combines with the left/right code, so 1 with bottom gives 6 and 2 with
                        // bottom gives 7.
                        boundaryIndicator = boundaryIndicator == 1 ? 6 : 7;
                    }
                }

                if (Math.Abs(minimumZcentre - topGridRight.Z) < .001 && calculationGrid.ZIntervalNumber > 1)
                {
                    if (boundaryIndicator == 0)
                    {
                        boundaryIndicator = 4;
                    }
                    else
                    {
                        boundaryIndicator = boundaryIndicator == 1 ? 8 : 9;
                    }
                }

                // Tangent edges are tested only when no grid edge matched and fixed tangent lines
                // are used; if both tangents match, 13 wins.
                if (boundaryIndicator == 0 && slipCircleTangentLine.TangentLineNumber > 1 && !slipCircleTangentLine.IsAutomaticAtBoundaries())
                {
                    if (Math.Abs(minimumTangent - topTangent) < .001)
                    {
                        boundaryIndicator = 12;
                    }

                    if (Math.Abs(minimumTangent - bottomTangent) < .001)
                    {
                        boundaryIndicator = 13;
                    }
                }
                if (boundaryIndicator == 0)
                {
                    onBoundary = false;
                }
            }

            return onBoundary;
        }

        /// <summary>
        /// Moves the grid left so the old left column sits one interval inside the new right edge,
        /// keeping the width. The right edge must be set from the old left before the left is
        /// overwritten. With left 10, right 20 and deltaX 2.5, right becomes 12.5 and left 2.5.
        /// </summary>
        private void ShiftGridLeft()
        {
            topGridRight.X = topGridLeft.X + deltaX;
            bottomGridRight.X = bottomGridLeft.X + deltaX;
            topGridLeft.X = topGridRight.X - gridWidth;
            bottomGridLeft.X = bottomGridRight.X - gridWidth;
        }

        private void ShiftGridRight()
        {
            topGridLeft.X = topGridRight.X - deltaX;
            bottomGridLeft.X = bottomGridRight.X - deltaX;
            topGridRight.X = topGridLeft.X + gridWidth;
            bottomGridRight.X = bottomGridLeft.X + gridWidth;
        }

        /// <summary>
        /// Moves the grid up in the same way: the old top row ends one interval above the new
        /// bottom.
        /// </summary>
        private void ShiftGridTop()
        {
            bottomGridLeft.Z = topGridLeft.Z - deltaZ;
            bottomGridRight.Z = topGridRight.Z - deltaZ;
            topGridLeft.Z = bottomGridLeft.Z + gridHeight;
            topGridRight.Z = bottomGridRight.Z + gridHeight;
        }

        private void ShiftGridBottom()
        {
            topGridLeft.Z = bottomGridLeft.Z + deltaZ;
            topGridRight.Z = bottomGridRight.Z + deltaZ;
            bottomGridLeft.Z = topGridLeft.Z - gridHeight;
            bottomGridRight.Z = topGridRight.Z - gridHeight;
        }

        /// <summary>
        /// Moves the whole tangent range by one step, keeping its span.
        /// </summary>
        private void ShiftTangentTop()
        {
            topTangent += deltaTangent;
            bottomTangent += deltaTangent;
        }

        private void ShiftTangentBottom()
        {
            topTangent -= deltaTangent;
            bottomTangent -= deltaTangent;
        }

        /// <summary>
        /// Corner codes shift in both directions, and code 0 changes nothing.
        /// </summary>
        private void ShiftBoundaries()
        {
            if (boundaryIndicator == 1)
            { ShiftGridLeft(); }
            if (boundaryIndicator == 2)
            { ShiftGridRight(); }
            if (boundaryIndicator == 3)
            { ShiftGridBottom(); }
            if (boundaryIndicator == 4)
            { ShiftGridTop(); }
            if (boundaryIndicator == 6)
            {
                ShiftGridLeft();
                ShiftGridBottom();
            }
            if (boundaryIndicator == 7)
            {
                ShiftGridRight();
                ShiftGridBottom();
            }
            if (boundaryIndicator == 8)
            {
                ShiftGridLeft();
                ShiftGridTop();
            }
            if (boundaryIndicator == 9)
            {
                ShiftGridRight();
                ShiftGridTop();
            }
            if (boundaryIndicator == 12)
            { ShiftTangentTop(); }
            if (boundaryIndicator == 13)
            { ShiftTangentBottom(); }
        }

        /// <summary>
        /// Corners must be reset before the spacing is derived, and both before the first pass.
        /// Each move rescans the whole shifted grid. A move that finds nothing strictly lower
        /// leaves the kept circle one step inside the moved edge.
        /// </summary>
        private void GridCalculation()
        {
            PutGridparametersIntoLocal();
            DetermineLoopParameters();
            DoGridCalCalculation();

            int counter = 0;
            if (gridMove)
            {
                while (counter < maxGridMoves && MinimumOnBoundary())
                {
                    counter++;
                    ShiftBoundaries();
                    DoGridCalCalculation();
                }
            }
        }


        /// <summary>
        /// Rebuilds the working corners and tangents from the settings on each call, so shifts from
        /// an earlier call do not carry over. The width and height stay fixed while the grid moves.
        /// </summary>
        private void PutGridparametersIntoLocal()
        {
            bottomGridRight = new GeometryPoint(calculationGrid.GridXRight, calculationGrid.GridZBottom);
            bottomGridLeft = new GeometryPoint(calculationGrid.GridXLeft, calculationGrid.GridZBottom);
            topGridRight = new GeometryPoint(calculationGrid.GridXRight, calculationGrid.GridZTop);
            topGridLeft = new GeometryPoint(calculationGrid.GridXLeft, calculationGrid.GridZTop);

            topTangent = slipCircleTangentLine.TangentLineZTop;
            bottomTangent = slipCircleTangentLine.TangentLineZBottom;

            gridWidth = calculationGrid.GridXRight - calculationGrid.GridXLeft;
            gridHeight = topGridLeft.Z - bottomGridLeft.Z;
        }

        /// <summary>
        /// Each span is divided by its interval count, and the tangent lines include both ends: top
        /// 4, bottom 0 and five lines give a step of 1. A zero count leaves the earlier value in
        /// place.
        /// </summary>
        private void DetermineLoopParameters()
        {
            if (calculationGrid.XIntervalNumber > 0)
            {
                deltaX = (calculationGrid.GridXRight - calculationGrid.GridXLeft) / calculationGrid.XIntervalNumber;
            }

            if (calculationGrid.ZIntervalNumber > 0)
            {
                deltaZ = (calculationGrid.GridZTop - calculationGrid.GridZBottom) / calculationGrid.ZIntervalNumber;
            }

            if (slipCircleTangentLine.TangentLineNumber > 1)
            {
                deltaTangent = (slipCircleTangentLine.TangentLineZTop - slipCircleTangentLine.TangentLineZBottom) /
                     (slipCircleTangentLine.TangentLineNumber - 1);
            }
        }
    }
}
