/*
 * Splits a sliding surface under a 2D soil profile into vertical slices. Slice edges are placed at
 * each X where something along the surface changes: the curve ends, the given changing points,
 * crossings with layer outlines, the phreatic line and waternet lines, and extra cuts where a
 * slice is wider than StriveWidth. The soil profile, waternet, surface line, changing points and,
 * for Spencer, the plane are read without checks, so all must be set before any Create method
 * runs. The circle and plane methods append Slice objects through NextSlice, sort and subdivide
 * them, copy each left edge onto the previous slice's right edge and drop the last slice. The
 * Uplift-Van method instead collects sorted X values and builds each slice from a consecutive
 * pair.
 */
using System;
using System.Collections.Generic;
using Quarovan.WTIStability.Data.Geo;
using Quarovan.WTIStability.Data.Standard;
using ListExtensions = Quarovan.WTIStability.Data.Standard.ListExtensions;

namespace Quarovan.WTIStability.Calculation
{
    /// <summary>
    /// Inputs are kept in fields and reused by every Create call until they are replaced.
    /// </summary>
    public class SlicesCreator
    {
        /// <summary>
        /// X positions of these points become slice edges when the point lies inside the sliding
        /// body; the list is read without a null check.
        /// </summary>
        private List<Point2D> changingPoints;
        private SoilProfile2D profile2D;
        private GeometryPointString spencerPlane;
        /// <summary>
        /// Maximum slice width; NaN or an absolute value of at most 0.01 turns subdivision of wide
        /// slices off.
        /// </summary>
        private double striveWidth;
        /// <summary>
        /// Supplies slice top Z values and the places where circles leave the ground.
        /// </summary>
        private GeometryPointString surfaceLine;
        private Waternet waternet;

        public GeometryPointString SpencerPlane
        {
            get { return spencerPlane; }
            set { spencerPlane = value; }
        }

        public double StriveWidth
        {
            get { return striveWidth; }
            set { striveWidth = value; }
        }

        public List<Point2D> ChangingPoints
        {
            get { return changingPoints; }
            set { changingPoints = value; }
        }

        /// <summary>
        /// Stores the profile and calls Freeze on the outer loop of each layer, the geometry that
        /// later gets intersected with slip surfaces.
        /// </summary>
        public void SetSoilProfile2D(SoilProfile2D profile)
        {
            profile2D = profile;
            foreach (var layer in profile2D.Surfaces)
            {
                layer.GeometrySurface.OuterLoop.Freeze();
            }
        }

        /// <summary>
        /// Stores the waternet and calls Freeze on every waternet line and on the phreatic line if
        /// there is one; a null phreatic line is allowed and every slicing method checks for it.
        /// </summary>
        public void SetWaternet(Waternet waternetExt)
        {
            waternet = waternetExt;
            foreach (var waternetLine in waternet.WaternetLineList)
            {
                waternetLine.Freeze();
            }
            // Freeze phreatic line
            if (null != waternet.PhreaticLine)
            {
                waternet.PhreaticLine.Freeze();
            }
        }

        /// <summary>
        /// Only the geometry of the surface line is kept, not the SurfaceLine2 object.
        /// </summary>
        public void SetSurfaceLine(SurfaceLine2 line)
        {
            surfaceLine = line.Geometry;
            surfaceLine.Freeze();
        }

        private static double Distance(double x1, double z1, double x2, double z2)
        {
            return Math.Sqrt((x1 - x2)*(x1 - x2) + (z1 - z2)*(z1 - z2));
        }
		
		/// <summary>
		/// Returns the Z of the Spencer plane at xCoor by linear interpolation on the first segment
		/// of CalcPoints whose X range contains xCoor, so the plane needs at least two points. When
		/// no segment contains xCoor, -999.99 comes back unchanged. Example: points (0,5) and
		/// (10,0) give Z 2.5 at X 5.
		/// </summary>
		private double DetermineSpencerBottomPoint(double xCoor)
        {
            Boolean trovato;
            int i = 0;
            var result = -999.99;
            do
            {
                i++;
                // Both ends of the range are inclusive, so an X that equals a shared vertex
                // matches the earlier segment.
                trovato = xCoor >= spencerPlane.CalcPoints[i-1].X && xCoor <= spencerPlane.CalcPoints[i].X;
                if (trovato)
                {
                    result = HelpFunctions.LinInpolY(spencerPlane.CalcPoints[i - 1].X, spencerPlane.CalcPoints[i-1].Z, spencerPlane.CalcPoints[i].X, spencerPlane.CalcPoints[i].Z, xCoor);
                }
            } while (!trovato && i != spencerPlane.CalcPoints.Count - 1);
            return result;
        }

        /// <summary>
        /// True when at least one Z of the plane at the point's X is at or below the point, that
        /// is, the point is on or above the plane; false when no Z is found.
        /// </summary>
        private static bool AboveLine(GeometryPointString plane, Point2D point)
        {
            
            var zs = plane.GetAllZatXForSurface(point.X);
            if (zs.Count > 0)
            {
                int zsCount = zs.Count;
                for (int i = 0; i < zsCount; i++)
                {
                    var z = zs[i];
                    if (z <= point.Z)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Adds an edge at the X of every crossing between the Spencer plane and each layer
        /// outline; NextSlice drops crossings outside the curve and near-duplicates.
        /// </summary>
        private void AddPlaneIntersectionPointsWithLayer(SlidingCurve slidingCurve)
        {
            int count = profile2D.Surfaces.Count;
            for (int i = 0; i < count; i++)
            {
                List<Point2D> pt = spencerPlane.IntersectionXzPointsWithGeometryString(
                    profile2D.Surfaces[i].GeometrySurface.OuterLoop);

                int ptCount = pt.Count;
                for (int j = 0; j < ptCount; j++)
                {
                    NextSlice(slidingCurve, pt[j].X);
                }
            }
        }

        /// <summary>
        /// Works like the layer version but for the phreatic line, and does nothing when there is
        /// none.
        /// </summary>
        private void AddPlaneIntersectionPointsWithFreaticLine(SlidingCurve slidingCurve)
        {
            if (null != waternet.PhreaticLine)
            {
                var pt = spencerPlane.IntersectionXzPointsWithGeometryString(waternet.PhreaticLine);
                for (int i = 0; i < pt.Count; i++)
                {
                    NextSlice(slidingCurve, pt[i].X);
                }
            }
        }

        /// <summary>
        /// Adds an edge at each crossing of the plane with any waternet line.
        /// </summary>
        private void AddPlaneIntersectionPointsWithWaternetLinesFreaticLine(SlidingCurve slidingCurve)
        {
            foreach (var waternetLine in waternet.WaternetLineList)
            {
                var pts = spencerPlane.IntersectionXzPointsWithGeometryString(waternetLine);

                int ptsCount = pts.Count;
                for (int j = 0; j < ptsCount; j++)
                {
                    NextSlice(slidingCurve, pts[j].X);
                }
            }
        }

        /// <summary>
        /// Sets the curve ends to the first and last plane points, then gathers edges from plane
        /// vertices, changing points, layer crossings and water lines before it sorts and
        /// subdivides. SpencerPlane must be set and must hold points.
        /// </summary>
        public void CreateSpencerSlices(SlidingCurve slidingCurve)
        {
            slidingCurve.LeftPoint = spencerPlane.CalcPoints[0];
            slidingCurve.RightPoint = spencerPlane.CalcPoints[spencerPlane.CalcPoints.Count - 1];


            // Every plane vertex starts a slice, so the slice bottoms follow the kinks in the
            // plane.
            int count = spencerPlane.CalcPoints.Count;
            for (int i = 0; i < count; i++)
            {
                NextSlice(slidingCurve, spencerPlane.CalcPoints[i].X);
            }

            count = changingPoints.Count;
            for (int i = 0; i < count; i++)
            {
                // A changing point counts only when it lies strictly between the ends and on or
                // above the plane.
                if ((changingPoints[i].X > slidingCurve.LeftPoint.X)
                    && (changingPoints[i].X < slidingCurve.RightPoint.X)
                    && (AboveLine(spencerPlane, changingPoints[i])))
                {
                    NextSlice(slidingCurve, changingPoints[i].X);
                }
            }

            AddPlaneIntersectionPointsWithLayer(slidingCurve);

            if (null != waternet.PhreaticLine)
            {
                AddPlaneIntersectionPointsWithFreaticLine(slidingCurve);
            }

            if (waternet.WaternetLineList.Count > 0)
            {
                AddPlaneIntersectionPointsWithWaternetLinesFreaticLine(slidingCurve);
            }

            // NextSlice appends in the order the edges are found. The list is sorted before
            // DivideLargeSlicesInSmaller because that method treats consecutive entries as
            // neighbours. It adds its new pieces at the end, so a second sort is needed.
            ListExtensions.Sort(slidingCurve.Slices);
            DivideLargeSlicesInSmaller(slidingCurve);
            ListExtensions.Sort(slidingCurve.Slices);

            // Each slice gets the next slice's left edge as its right edge. The last slice has no
            // successor and only marks the right end, so it is removed.
            FillRightSide(slidingCurve);

            slidingCurve.Slices.RemoveAt(slidingCurve.Slices.Count - 1);
        }

        /// <summary>
        /// Returns without building slices when the circle gives no usable left and right surface
        /// point. Otherwise edges are gathered as in the Spencer method, with the circle centre X
        /// as an extra edge and circle crossings in place of plane crossings.
        /// </summary>
        public void CreateBishopSlices(SlidingCircle slidingCircle)
        {
            if (DetermineSurfacePoints(slidingCircle))
            {
                NextSlice(slidingCircle, slidingCircle.LeftPoint.X);
                NextSlice(slidingCircle, slidingCircle.RightPoint.X);

                // The centre X is where the circle bottom is lowest; NextSlice ignores it when it
                // falls outside the two surface points.
                NextSlice(slidingCircle, slidingCircle.CircleCenterX);
                var radius = slidingCircle.Radius;
                int count = changingPoints.Count;
                for (int i = 0; i < count; i++)
                {
                    // A changing point counts when it lies strictly between the ends and inside
                    // the circle; a 0.001 tolerance on the radius keeps points that lie on the
                    // arc.
                    if ((changingPoints[i].X > slidingCircle.LeftPoint.X)
                        && (changingPoints[i].X < slidingCircle.RightPoint.X) && (Distance(changingPoints[i].X,
                                                                                           changingPoints[i].Z,
                                                                                           slidingCircle.Center.X,
                                                                                           slidingCircle.Center.Z) <=
                                                                               radius + 0.001))
                    {
                        NextSlice(slidingCircle, changingPoints[i].X);
                    }
                }


                DetermineCircleIntersectionPointsWithLayers(slidingCircle);

                if (null != waternet.PhreaticLine)
                {
                    DetermineCircleIntersectionPointsWithFreaticLine(slidingCircle);
                }

                if (waternet.WaternetLineList.Count > 0)
                {
                    DetermineCircleIntersectionPointsWithWaternetLines(slidingCircle);
                }

                ListExtensions.Sort(slidingCircle.Slices);
                DivideLargeSlicesInSmaller(slidingCircle);
                ListExtensions.Sort(slidingCircle.Slices);
                FillRightSide(slidingCircle);

                // Drops the last slice, which after FillRightSide only marks the right end.
                if (slidingCircle.Slices.Count > 0)
                {
                    slidingCircle.Slices.RemoveAt(slidingCircle.Slices.Count - 1);
                }
            }
        }

        /// <summary>
        /// Builds slices for a two-circle surface: a left arc, a flat stretch along TangentLine and
        /// a right arc, where each circle's radius runs from its centre down to TangentLine. Edges
        /// are collected as sorted X values in AdditionalPoints, and the slices are built from
        /// consecutive pairs at the end. No slices are built when DetermineSurfacePoints fails.
        /// </summary>
        public void CreateUpliftVanSlices(SlidingDualCircle slidingCircle)
        {
            if (DetermineSurfacePoints(slidingCircle))
            {
                var AdditionalPoints = new List<double>();
                // Slices from an earlier call are cleared, because the final loop appends without
                // a duplicate test.
                if (slidingCircle.Slices.Count != 0)
                {
                    slidingCircle.Slices.Clear();
                }

                NextSlice(slidingCircle, slidingCircle.LeftPoint.X, AdditionalPoints);
                NextSlice(slidingCircle, slidingCircle.RightPoint.X, AdditionalPoints);

                // Both centre X values are edges because at each one the bottom switches between
                // an arc and the tangent line.
                NextSlice(slidingCircle, slidingCircle.ActiveCircle.X, AdditionalPoints);
                NextSlice(slidingCircle, slidingCircle.PassiveCircle.X, AdditionalPoints);


                // The radius equals the height of the centre above TangentLine, so each circle
                // touches the tangent line at its lowest point.
                double radActive = (slidingCircle.ActiveCircle.Z - slidingCircle.TangentLine);
                double radPassive = (slidingCircle.PassiveCircle.Z - slidingCircle.TangentLine);
                int count = changingPoints.Count;
                for (int i = 1; i <= count; i++)
                {
                    // A changing point strictly between the ends is kept when it lies inside the
                    // active circle, or else inside the passive circle, or else above TangentLine
                    // and strictly between the two centre X values. A 0.001 tolerance keeps points
                    // that lie on an arc.
                    if ((changingPoints[i - 1].X > slidingCircle.LeftPoint.X)
                        && (changingPoints[i - 1].X < slidingCircle.RightPoint.X))
                    {
                        if (Distance(changingPoints[i - 1].X, changingPoints[i - 1].Z,
                                     slidingCircle.ActiveCircle.X, slidingCircle.ActiveCircle.Z) <= radActive + 0.001)
                        {
                            NextSlice(slidingCircle, changingPoints[i - 1].X, AdditionalPoints);
                        }
                        else if (Distance(changingPoints[i - 1].X, changingPoints[i - 1].Z,
                                          slidingCircle.PassiveCircle.X, slidingCircle.PassiveCircle.Z) <=
                                 radPassive + 0.001)
                        {
                            NextSlice(slidingCircle, changingPoints[i - 1].X, AdditionalPoints);
                        }
                        else if ((changingPoints[i - 1].Z > slidingCircle.TangentLine)
                                 && (changingPoints[i - 1].X >
                                     Math.Min(slidingCircle.PassiveCircle.X, slidingCircle.ActiveCircle.X))
                                 && (changingPoints[i - 1].X <
                                     Math.Max(slidingCircle.PassiveCircle.X, slidingCircle.ActiveCircle.X)))
                        {
                            NextSlice(slidingCircle, changingPoints[i - 1].X, AdditionalPoints);
                        }
                    }
                }

                double xmidLeft, zmidLeft, radLeft;
                // Here the left and right circles follow LeftCircleIsActive, not a comparison of
                // the centre X values.
                DetermineCircleData(slidingCircle, out xmidLeft, out zmidLeft, out radLeft, true);
                double xmidRight, zmidRight, radRight;
                DetermineCircleData(slidingCircle, out xmidRight, out zmidRight, out radRight, false);

                foreach (var soilLayer2D in profile2D.Surfaces)
                {
                    //check Geometry to see if all points are outside relevant range
                    var leftoutsiderange = soilLayer2D.GeometrySurface.OuterLoop.GetMinX() > (xmidRight + radRight);
                    // A layer is skipped when its outline lies wholly right of the right circle,
                    // wholly left of the left circle or wholly below TangentLine, since it cannot
                    // meet the slip surface.
                    if (!leftoutsiderange)
                    {
                        leftoutsiderange = soilLayer2D.GeometrySurface.OuterLoop.GetMaxX() < (xmidLeft - radLeft);
                    }
                    if (!leftoutsiderange)
                    {
                        leftoutsiderange = soilLayer2D.GeometrySurface.OuterLoop.GetMaxZ() < (slidingCircle.TangentLine);
                    }
                    if (!leftoutsiderange)
                    {
                        List<Point2D> points = soilLayer2D.GeometrySurface.OuterLoop.CalcPoints;
                        int loopcount = points.Count;
                        //loop over  all points of surface
                        for (int j = 0; j < loopcount; j++)
                        {
                            // The outer loop is closed: for j 0 the previous point is the last
                            // one, so the closing edge is tested too.
                            int ip0 = j == 0 ? (points.Count - 1) : (j - 1);
                            double x0 = points[ip0].X;
                            double z0 = points[ip0].Z;
                            double x1 = points[j].X;
                            double z1 = points[j].Z;

                            int isect;
                            double xs0, zs0, xs1, zs1;

                            HelpFunctions.Intersect_Circle_line(xmidLeft, zmidLeft, radLeft,
                                                                x0, x1, z0, z1, out isect, out xs0, out zs0, out xs1,
                                                                out zs1);
                            // Only crossings left of the left centre lie on the part of the left
                            // circle used as slip surface; between the centres the tangent line
                            // applies.
                            if (isect > 0 && xs0 < xmidLeft)
                            {
                                NextSlice(slidingCircle, xs0, AdditionalPoints);
                            }
                            if (isect > 1 && xs1 < xmidLeft)
                            {
                                NextSlice(slidingCircle, xs1, AdditionalPoints);
                            }

                            double xs, zs;
                            // Finds the crossing of the edge with the tangent line between the two
                            // circle centres, which forms the flat bottom.
                            if (HelpFunctions.IntersectLines(x0, z0, x1, z1, xmidLeft, slidingCircle.TangentLine, xmidRight,
                                                             slidingCircle.TangentLine,
                                                             out xs, out zs))
                            {
                                NextSlice(slidingCircle, xs, AdditionalPoints);
                            }

                            // On the right circle only crossings right of its centre belong to the
                            // slip surface.
                            HelpFunctions.Intersect_Circle_line(xmidRight, zmidRight, radRight,
                                                                x0, x1, z0, z1, out isect, out xs0, out zs0, out xs1,
                                                                out zs1);
                            if (isect > 0 && xs0 > xmidRight)
                            {
                                NextSlice(slidingCircle, xs0, AdditionalPoints);
                            }
                            if (isect > 1 && xs1 > xmidRight)
                            {
                                NextSlice(slidingCircle, xs1, AdditionalPoints);
                            }
                        }
                    }
                }

                //waternetLines
                foreach (var waternetLine in waternet.WaternetLineList)
                {
                    // Water lines are open polylines, and AddSliceAtIntersection applies the same
                    // three-part test to them.
                    AddSliceAtIntersection(slidingCircle, waternetLine, xmidRight, radRight, xmidLeft, radLeft, zmidLeft,
                                           zmidRight, AdditionalPoints);
                }

                //freatic
                if (waternet.PhreaticLine != null)
                {
                    AddSliceAtIntersection(slidingCircle, waternet.PhreaticLine, xmidRight, radRight, xmidLeft, radLeft,
                                           zmidLeft, zmidRight, AdditionalPoints);
                }

                //Striveplanes
                int cnt;
                // Splits each gap wider than striveWidth into n + 1 equal parts with n = floor(gap
                // / striveWidth). For a gap of 5 and a width of 2, n is 2 and the cuts fall 1.667
                // and 3.333 past the left value. New values are added at the end and cnt is fixed
                // first, so only the original neighbours are compared.
                if (!double.IsNaN(striveWidth) && Math.Abs(striveWidth) > 0.01)
                {
                    cnt = AdditionalPoints.Count;
                    for (int i = 0; i <= (cnt - 2); i++)
                    {
                        var x0 = AdditionalPoints[i];
                        var x1 = AdditionalPoints[i + 1];
                        var dif = x1 - x0;
                        if (dif > striveWidth)
                        {
                            var n = Convert.ToInt32(Math.Floor(dif/striveWidth));
                            double dx = dif/(n + 1);
                            for (int j = 1; j <= n; j++)
                            {
                                AdditionalPoints.Add(x0 + j*dx);
                            }
                        }
                    }
                }
                // This sort restores order after the subdivision values were added.
                AdditionalPoints.Sort();
                cnt = AdditionalPoints.Count;
                double zTop = 0, zBot = 0;
                int lstIdx = 0;
                // Each consecutive pair of X values becomes one slice, so n values give n - 1
                // slices and no trailing slice has to be removed.
                for (int i = 0; i < cnt - 1; i++)
                {
                    var x0 = AdditionalPoints[i];
                    var x1 = AdditionalPoints[i + 1];
                    var s = new Slice();
                    s.TopLeftX = x0;
                    // Only the first slice computes its left Z values. Later slices reuse the
                    // previous right values, so neighbouring edges match exactly.
                    s.TopLeftZ = i > 0 ? zTop : surfaceLine.GetZatX(x0, ref lstIdx);
                    s.BottomLeftX = x0;
                    s.BottomLeftZ = i > 0 ? zBot : DetermineUpliftBottomPoint(slidingCircle, x0);

                    s.TopRightX = x1;
                    // lstIdx is shared by reference across these calls, which run in increasing X
                    // after the sort.
                    s.TopRightZ = surfaceLine.GetZatX(x1, ref lstIdx);
                    s.BottomRightX = x1;
                    s.BottomRightZ = DetermineUpliftBottomPoint(slidingCircle, x1);

                    zTop = s.TopRightZ;
                    zBot = s.BottomRightZ;

                    slidingCircle.Slices.Add(s);
                }
            }
        }

        /// <summary>
        /// Bottom Z of the two-circle surface: on the left circle left of its centre, on the right
        /// circle right of its centre, and TangentLine in between. Example: a left centre at (10,
        /// 20) with TangentLine 5 gives radius 15, and any X between the two centres gives Z 5.
        /// </summary>
        private double DetermineUpliftBottomPoint(SlidingDualCircle slidingCurve, double x)
        {
            GeometryPoint leftCircle, rightCircle;
            // The left circle is picked by LeftCircleIsActive, the same rule DetermineCircleData
            // uses.
            if (slidingCurve.LeftCircleIsActive)
            {
                leftCircle = slidingCurve.ActiveCircle;
                rightCircle = slidingCurve.PassiveCircle;
            }
            else
            {
                leftCircle = slidingCurve.PassiveCircle;
                rightCircle = slidingCurve.ActiveCircle;
            }

            if (x < leftCircle.X)
            {
                return HelpFunctions.GetZatXOnCircle(x, leftCircle.X, leftCircle.Z,
                                                     leftCircle.Z - slidingCurve.TangentLine);
            }

            if (x > rightCircle.X)
            {
                return HelpFunctions.GetZatXOnCircle(x, rightCircle.X, rightCircle.Z,
                                                     rightCircle.Z - slidingCurve.TangentLine);
            }

            return slidingCurve.TangentLine;
        }

       

        /// <summary>
        /// Picks the bottom Z by curve type: the circle for SlidingCircle, the two-circle rule for
        /// SlidingDualCircle and plane interpolation for SlidingPlane. Any other type throws
        /// NotImplementedException.
        /// </summary>
        private double DetermineZBottom(SlidingCurve slidingCurve, double x)
        {
            if (slidingCurve is SlidingCircle)
            {
                var slidingCircle = (SlidingCircle) slidingCurve;
                return HelpFunctions.GetZatXOnCircle(x, slidingCircle.Center.X, slidingCircle.Center.Z,
                                                     slidingCircle.Radius);
            }
            if (slidingCurve is SlidingDualCircle)
            {
                var slidingCircle = (SlidingDualCircle) slidingCurve;
                return DetermineUpliftBottomPoint(slidingCircle, x);
            }
            if(slidingCurve is SlidingPlane)
            {
		return DetermineSpencerBottomPoint(x);
	    }
            throw new NotImplementedException("DetermineZBottom for " + slidingCurve.GetType());
        }

        /// <summary>
        /// Copies each slice's right side from the next slice's left side, so the list must be
        /// sorted first; the last slice's right side stays unset.
        /// </summary>
        private void FillRightSide(SlidingCurve slidingCurve)
        {
            for (int i = 0; i < slidingCurve.Slices.Count - 1; i++)
            {
                slidingCurve.Slices[i].TopRightX = slidingCurve.Slices[i + 1].TopLeftX;
                slidingCurve.Slices[i].TopRightZ = slidingCurve.Slices[i + 1].TopLeftZ;
                
		slidingCurve.Slices[i].BottomRightX = slidingCurve.Slices[i + 1].BottomLeftX;
                slidingCurve.Slices[i].BottomRightZ = slidingCurve.Slices[i + 1].BottomLeftZ;
            }
        }

        /// <summary>
        /// Adds a slice whose left edge is at x, with top Z from the surface line and bottom Z from
        /// the curve. It skips x when x lies more than 0.001 outside the curve ends or within 0.001
        /// of an existing left X. Slices are appended unsorted, and the duplicate test scans all of
        /// them.
        /// </summary>
        private void NextSlice(SlidingCurve slidingCurve, double x)
        {
            if ((x > slidingCurve.LeftPoint.X - 0.001) && (x < slidingCurve.RightPoint.X + 0.001))
            {
                var alreadyPresent = false;

                foreach (var s in slidingCurve.Slices)
                {
                    if (Math.Abs(x - s.TopLeftX) < 0.001)
                    {
                        alreadyPresent = true;
                        break;
                    }
                }

                if (!alreadyPresent)
                {
                    var slice = new Slice();
                    slice.TopLeftX = x;
                    slice.TopLeftZ = surfaceLine.GetZatX(x);
                    slice.BottomLeftX = x;
                    slice.BottomLeftZ = DetermineZBottom(slidingCurve, x);
                    slidingCurve.Slices.Add(slice);
                }
            }
        }

        /// <summary>
        /// List version for the Uplift-Van method: inserts x into xs in ascending order, or skips
        /// it when it is within 0.001 of a neighbour or outside the curve ends. Example: for xs [1,
        /// 3, 5] and x 4 the backward scan stops at index 2; neither 3 nor 5 is within 0.001, so xs
        /// becomes [1, 3, 4, 5].
        /// </summary>
        private void NextSlice(SlidingCurve slidingCurve, double x, IList<double> xs)
        {
            if ((x > slidingCurve.LeftPoint.X - 0.001) && (x < slidingCurve.RightPoint.X + 0.001))
            {
                int cnt = xs.Count;
                int idx = cnt;
                while (idx > 0 && xs[idx - 1] > x)
                {
                    idx--;
                }
                // Because xs is sorted, only the two neighbours at the insertion point need
                // checking.
                if (idx > 0 && Math.Abs(x - xs[idx - 1]) < 0.001)
                {
                    return;
                }
                if (idx < cnt && Math.Abs(x - xs[idx]) < 0.001)
                {
                    return;
                }

                xs.Insert(idx, x);
            }
        }

        /// <summary>
        /// Picks the widest part of a circle that cuts the surface line more than twice. Points
        /// above the centre are dropped. For each remaining consecutive pair, the surface at the
        /// midpoint X is tested; if it lies inside the circle, ground rises above the arc there.
        /// The widest such pair becomes LeftPoint and RightPoint, in the order given, and
        /// DetermineSurfacePoints sorts the list first.
        /// </summary>
        public bool HandleIntersectionsMoreThanTwo(SlidingCircle slidingCircle, IList<Point2D> intersectionPoints)
        {
            var dist = 0.0;
            var result = false;

            var points = new List<Point2D>();
            int cntp = intersectionPoints.Count;
            for (int j = 0; j < cntp; j++)
            {
                if (intersectionPoints[j].Z <= slidingCircle.Center.Z)
                {
                    points.Add(intersectionPoints[j]);
                }
            }
            cntp = points.Count;
            for (int j = 1; j < cntp; j++)
            {
                var xm = 0.5*(points[j].X + points[j - 1].X);
                var zm = surfaceLine.GetZatX(xm);

                if (Distance(xm, zm, slidingCircle.Center.X, slidingCircle.Center.Z) < slidingCircle.Radius)
                {
                    // Only a strictly wider pair replaces the current choice, so on equal widths
                    // the first pair wins. Example: pairs 2–5 and 9–20 with midpoints inside and
                    // 5–9 outside keep 9–20, the wider of widths 3 and 11.
                    if (Math.Abs(points[j].X - points[j - 1].X) > dist)
                    {
                        slidingCircle.LeftPoint = new Point2D
                                                      {
                                                          X = points[j - 1].X,
                                                          Z = points[j - 1].Z
                                                      };
                        slidingCircle.RightPoint = new Point2D
                                                       {
                                                           X = points[j].X,
                                                           Z = points[j].Z
                                                       };
                        dist = Math.Abs(points[j].X - points[j - 1].X);
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Adds edges where the circle crosses layer outlines, skipping layers wholly left of
        /// LeftPoint, wholly right of RightPoint or below the circle's lowest Z.
        /// </summary>
        private void DetermineCircleIntersectionPointsWithLayers(SlidingCircle slidingCircle)
        {
            foreach (var soilLayer2D in profile2D.Surfaces)
            {
                //check Geometry to see if all points are outside relevant range
                var leftoutsiderange = (soilLayer2D.GeometrySurface.OuterLoop.GetMaxX() < slidingCircle.LeftPoint.X);
                if (!leftoutsiderange)
                {
                    leftoutsiderange = (
                                           soilLayer2D.GeometrySurface.OuterLoop.GetMinX() >
                                           slidingCircle.RightPoint.X);
                }
                if (!leftoutsiderange)
                {
                    leftoutsiderange = (
                                           soilLayer2D.GeometrySurface.OuterLoop.GetMaxZ() <
                                           (slidingCircle.Center.Z - slidingCircle.Radius));
                }

                if (!leftoutsiderange)
                {
                    IList<Point2D> pt =
                        LineHelper.IntersectionPointsWithCircle(slidingCircle.Center.X, slidingCircle.Center.Z,
                                                                slidingCircle.Radius,
                                                                soilLayer2D.GeometrySurface.OuterLoop.CalcPoints);

                    int ptCount = pt.Count;
                    for (int j = 0; j < ptCount; j++)
                    {
                        // A crossing is used only when it lies strictly between the ends and
                        // strictly above the lowest Z of the circle.
                        if ((pt[j].X > slidingCircle.LeftPoint.X) && (pt[j].X < slidingCircle.RightPoint.X) &&
                            (pt[j].Z > (slidingCircle.Center.Z - slidingCircle.Radius)))
                        {
                            NextSlice(slidingCircle, pt[j].X);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds an edge at each crossing of the circle with the phreatic line strictly between the
        /// curve ends.
        /// </summary>
        private void DetermineCircleIntersectionPointsWithFreaticLine(SlidingCircle slidingCircle)
        {
            if (null != waternet.PhreaticLine)
            {
                IList<Point2D> pt =
                    LineHelper.IntersectionPointsWithCircle(slidingCircle.Center.X, slidingCircle.Center.Z,
                                                            slidingCircle.Radius, waternet.PhreaticLine.CalcPoints);

                for (int i = 0; i < pt.Count; i++)
                {
                    if ((pt[i].X > slidingCircle.LeftPoint.X) && (pt[i].X < slidingCircle.RightPoint.X))
                    {
                        NextSlice(slidingCircle, pt[i].X);
                    }
                }
            }
        }

        /// <summary>
        /// Works like the phreatic version, once for each waternet line.
        /// </summary>
        private void DetermineCircleIntersectionPointsWithWaternetLines(SlidingCircle slidingCircle)
        {
            foreach (var waternetLine in waternet.WaternetLineList)
            {
                IList<Point2D> pt = LineHelper.IntersectionPointsWithCircle(slidingCircle.Center.X,
                                                                            slidingCircle.Center.Z, slidingCircle.Radius,
                                                                            waternetLine.CalcPoints);

                int ptCount = pt.Count;
                for (int j = 0; j < ptCount; j++)
                {
                    if ((pt[j].X > slidingCircle.LeftPoint.X) && (pt[j].X < slidingCircle.RightPoint.X))
                    {
                        NextSlice(slidingCircle, pt[j].X);
                    }
                }
            }
        }

        /// <summary>
        /// Finds where the two-circle surface meets the surface line. The circle with the smaller
        /// centre X is the left one, and the active circle is preferred when the two are within
        /// 0.001. LeftPoint becomes the left circle's crossing nearest to, and left of, its centre,
        /// or a new default Point2D when there is none. When the surface line crosses TangentLine
        /// between the centres, RightPoint is left unchanged and false is returned.
        /// </summary>
        private bool DetermineSurfacePoints(SlidingDualCircle upliftVanSlidingCurve)
        {
            int segmentCount;

            var dif = double.MaxValue;
            var leftPt = new Point2D();
            var rightPt = new Point2D();

            //Uplift passive circle is left, active circle is right
            var leftCircle = upliftVanSlidingCurve.PassiveCircle;
            var rightCircle = upliftVanSlidingCurve.ActiveCircle;
            if (upliftVanSlidingCurve.ActiveCircle.X <= (upliftVanSlidingCurve.PassiveCircle.X + 0.001))
            {
                leftCircle = upliftVanSlidingCurve.ActiveCircle;
                rightCircle = upliftVanSlidingCurve.PassiveCircle;
            }

            bool found = false;

            var circlePoints = new List<Point2D>();

            double x = leftCircle.X;
            double z = leftCircle.Z;
            // The radius runs from the centre down to TangentLine.
            double r = leftCircle.Z - upliftVanSlidingCurve.TangentLine;
            int cnt = surfaceLine.CalcPoints.Count - 1;
            for (int i = 0; i < cnt; i++)
            {
                var ixNext = surfaceLine.CalcPoints[i + 1].X;
                // Segments are pruned by the circle's bounding box: segments ending left of it are
                // skipped, the loop stops at the first segment starting right of it, and segments
                // wholly above or below it are skipped. The early stop relies on the surface
                // points ascending in X.
                if (ixNext < x - r) continue;

                var izNext = surfaceLine.CalcPoints[i + 1].Z;
                var ix = surfaceLine.CalcPoints[i].X;
                if (ix > x + r) break;
                var iz = surfaceLine.CalcPoints[i].Z;

                if (Math.Max(iz, izNext) < z - r || Math.Min(iz, izNext) > z + r) continue;

                circlePoints.AddRange(Routines2D.IntersectCircleline(x, z, r, ix, ixNext, iz, izNext));
            }

            cnt = circlePoints.Count;
            // Among the crossings left of the centre, the one with the smallest horizontal
            // distance to the centre wins.
            for (int i = 0; i < cnt; i++)
            {
                var p = circlePoints[i];
                if (p.X < leftCircle.X)
                {
                    if (Math.Abs(p.X - leftCircle.X) < dif)
                    {
                        leftPt = p;
                        dif = Math.Abs(p.X - leftCircle.X);
                    }
                    found = true;
                }
            }

            // LeftPoint is assigned before the found test, so it changes even when false is
            // returned.
            upliftVanSlidingCurve.LeftPoint = leftPt;

            if (!found)
            {
                return false;
            }

            //right
            dif = double.MaxValue;
            found = false;

            bool submergedRight = false;

            segmentCount = surfaceLine.CalcPoints.Count - 1;
            // Tests each surface segment that overlaps the centres' X range for a crossing with
            // the horizontal segment from the left centre X to the right centre X at height
            // TangentLine.
            for (int i = 0; i < segmentCount; i++)
            {
                double xEnd = surfaceLine.CalcPoints[i + 1].X;
                if (xEnd < leftCircle.X) continue;

                double xStart = surfaceLine.CalcPoints[i].X;
                if (xStart > rightCircle.X) break;

                double dxSurface = xEnd - xStart;
                double tangentLength = rightCircle.X - leftCircle.X;
                double dzSurface = surfaceLine.CalcPoints[i + 1].Z - surfaceLine.CalcPoints[i].Z;
                double zAboveTangent = surfaceLine.CalcPoints[i].Z - upliftVanSlidingCurve.TangentLine;
                // Segment intersection in parametric form; both parameters are scaled by the
                // denominator and its sign, so no division is needed. The crossing is real when
                // both lie between 0 and the absolute denominator, and a horizontal surface
                // segment gives zero and is skipped. Example: tangent from 0 to 10 at Z 0 and
                // surface (4, 1) to (6, -1) give denominator 20, surface parameter 10 and tangent
                // parameter 10, so the crossing is at X 5.
                double denominator = -dzSurface * tangentLength;
                double sign = denominator > 0 ? 1.0 : -1.0;
                double absDenominator = Math.Abs(denominator);
                if (absDenominator > 0)
                {
                    double surfaceParameter = tangentLength * zAboveTangent * sign;
                    if (surfaceParameter >= 0 && surfaceParameter <= absDenominator)
                    {
                        double tangentParameter = dxSurface * zAboveTangent * sign -
                                                  dzSurface * (xStart - leftCircle.X) * sign;
                        if (tangentParameter >= 0 && tangentParameter <= absDenominator)
                        {
                            submergedRight = true;
                            break;
                        }
                    }
                }
            }

            // Without such a crossing, the right circle is intersected with the surface line like
            // the left one, keeping the crossing right of its centre and nearest to it.
            if (!submergedRight)
            {
                var xRight = rightCircle.X;
                var zRight = rightCircle.Z;
                var rRight = rightCircle.Z - upliftVanSlidingCurve.TangentLine;
                circlePoints = new List<Point2D>();
                cnt = surfaceLine.CalcPoints.Count - 1;
                for (int i = 0; i < cnt; i++)
                {
                    var ixNext = surfaceLine.CalcPoints[i + 1].X;
                    if (ixNext < xRight - rRight) continue;

                    var izNext = surfaceLine.CalcPoints[i + 1].Z;
                    var ix = surfaceLine.CalcPoints[i].X;
                    if (ix > xRight + rRight) break;
                    var iz = surfaceLine.CalcPoints[i].Z;

                    if (Math.Max(iz, izNext) < zRight - rRight || Math.Min(iz, izNext) > zRight + rRight) continue;

                    circlePoints.AddRange(Routines2D.IntersectCircleline(xRight, zRight, rRight, ix, ixNext, iz, izNext));
                }

                cnt = circlePoints.Count;
                for (int i = 0; i < cnt; i++)
                {
                    Point2D p = circlePoints[i];
                    if (p.X > rightCircle.X)
                    {
                        if (Math.Abs(p.X - rightCircle.X) < dif)
                        {
                            rightPt = p;
                            dif = Math.Abs(p.X - rightCircle.X);
                        }
                        found = true;
                    }
                }

                upliftVanSlidingCurve.RightPoint = rightPt;
            }

            // found is still false after a tangent crossing, so the method reports failure in that
            // case.
            return found;
        }

        /// <summary>
        /// Exactly two crossings of the circle with the extended surface line give LeftPoint and
        /// RightPoint directly. More than two are resolved by HandleIntersectionsMoreThanTwo, and
        /// zero or one return false.
        /// </summary>
        private bool DetermineSurfacePoints(SlidingCircle slidingCircle)
        {
            var surfaceIntersectionPoints = LineHelper.ExtendedSurfaceIntersectionPointsWithCircle(
                slidingCircle.Center.X, slidingCircle.Center.Z, slidingCircle.Radius, surfaceLine.CalcPoints);
            
            // The sort sets the order in which HandleIntersectionsMoreThanTwo pairs the crossings.
            surfaceIntersectionPoints.Sort();

            if (surfaceIntersectionPoints.Count == 2)
            {
                slidingCircle.LeftPoint = new Point2D
                                              {
                                                  X = surfaceIntersectionPoints[0].X,
                                                  Z = surfaceIntersectionPoints[0].Z
                                              };
                slidingCircle.RightPoint = new Point2D
                                               {
                                                   X = surfaceIntersectionPoints[1].X,
                                                   Z = surfaceIntersectionPoints[1].Z
                                               };
                return true;
            }
            return (surfaceIntersectionPoints.Count > 1) && HandleIntersectionsMoreThanTwo(slidingCircle, surfaceIntersectionPoints);
        }

        /// <summary>
        /// Adds evenly spaced edges inside every gap between consecutive slice left X values that
        /// is wider than striveWidth, using the same rule as the Uplift-Van list. The count is read
        /// before the loop, so slices appended by NextSlice are not revisited; the slices must be
        /// sorted beforehand.
        /// </summary>
        private void DivideLargeSlicesInSmaller(SlidingCurve slidingCurve)
        {
            if (!double.IsNaN(striveWidth) && (Math.Abs(striveWidth) > 0.01))
            {
                var sliceCount = slidingCurve.Slices.Count;
                for (int i = 0; i <= (sliceCount - 2); i++)
                {
                    var dif = slidingCurve.Slices[i + 1].TopLeftX - slidingCurve.Slices[i].TopLeftX;
                    if (dif > striveWidth)
                    {
                        var n = Convert.ToInt32(Math.Floor(dif / striveWidth));
                        double dx = dif / (n + 1);
                        for (int j = 1; j <= n; j++)
                        {
                            NextSlice(slidingCurve, slidingCurve.Slices[i].TopLeftX + (j * dx));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the centre X, centre Z and radius of the left or right circle, chosen by
        /// LeftCircleIsActive; the radius is centre Z minus TangentLine.
        /// </summary>
        private void DetermineCircleData(SlidingDualCircle slidingCircle, out double axMid, out double azMid,
                                         out double aRad, bool aIsLeftRequested)
        {
            if (aIsLeftRequested)
            {
                if (slidingCircle.LeftCircleIsActive)
                {
                    axMid = slidingCircle.ActiveCircle.X;
                    azMid = slidingCircle.ActiveCircle.Z;
                    aRad = (slidingCircle.ActiveCircle.Z - slidingCircle.TangentLine);
                }
                else
                {
                    axMid = slidingCircle.PassiveCircle.X;
                    azMid = slidingCircle.PassiveCircle.Z;
                    aRad = (slidingCircle.PassiveCircle.Z - slidingCircle.TangentLine);
                }
            }
            else
            {
                if (!slidingCircle.LeftCircleIsActive)
                {
                    axMid = slidingCircle.ActiveCircle.X;
                    azMid = slidingCircle.ActiveCircle.Z;
                    aRad = (slidingCircle.ActiveCircle.Z - slidingCircle.TangentLine);
                }
                else
                {
                    axMid = slidingCircle.PassiveCircle.X;
                    azMid = slidingCircle.PassiveCircle.Z;
                    aRad = (slidingCircle.PassiveCircle.Z - slidingCircle.TangentLine);
                }
            }
        }

        /// <summary>
        /// Adds to xs the X of every crossing of a water line with the two-circle surface:
        /// left-circle crossings left of its centre, the tangent line between the centres, and
        /// right-circle crossings right of its centre. A line wholly outside the circles'
        /// horizontal reach or below TangentLine is skipped.
        /// </summary>
        private void AddSliceAtIntersection(SlidingDualCircle slidingCircle, GeometryPointString waternetLine,
                                            double lxMidRight, double lRadRight, double lxMidLeft, double lRadLeft,
                                            double lzMidLeft, double lzMidRight, IList<double> xs)
        {
            if ((waternetLine.GetMinX() > (lxMidRight + lRadRight)) || (waternetLine.GetMaxX() < (lxMidLeft - lRadLeft)) ||
                (waternetLine.GetMaxZ() < slidingCircle.TangentLine))
            {
                return;
            }

            int cnt = waternetLine.CalcPoints.Count;
            // The line is open, so segments join consecutive points with no closing segment,
            // unlike the layer outlines.
            for (int j = 1; j < cnt; j++)
            {
                double x1 = waternetLine.CalcPoints[j - 1].X;
                double z1 = waternetLine.CalcPoints[j - 1].Z;
                double x2 = waternetLine.CalcPoints[j].X;
                double z2 = waternetLine.CalcPoints[j].Z;


                int isect;
                double xs0, zs0, xs1, zs1;
                HelpFunctions.Intersect_Circle_line(lxMidLeft, lzMidLeft, lRadLeft, x1, x2, z1, z2, out isect,
                    out xs0, out zs0, out xs1, out zs1);
                if (isect > 0 && xs0 < lxMidLeft)
                {
                    NextSlice(slidingCircle, xs0, xs);
                }
                if (isect > 1 && xs1 < lxMidLeft)
                {
                    NextSlice(slidingCircle, xs1, xs);
                }

                double xsect, zsect;
                if (HelpFunctions.IntersectLines(x1, z1, x2, z2, lxMidLeft, slidingCircle.TangentLine, lxMidRight,
                    slidingCircle.TangentLine, out xsect, out zsect))
                {
                    NextSlice(slidingCircle, xsect, xs);
                }

                HelpFunctions.Intersect_Circle_line(lxMidRight, lzMidRight, lRadRight, x1, x2, z1, z2, out isect,
                    out xs0, out zs0, out xs1, out zs1);
                if (isect > 0 && xs0 > lxMidRight)
                {
                    NextSlice(slidingCircle, xs0, xs);
                }
                if (isect > 1 && xs1 > lxMidRight)
                {
                    NextSlice(slidingCircle, xs1, xs);
                }
            }
        }
    }
}
