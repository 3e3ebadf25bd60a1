/*
 * Stateless, all-static geometry helpers in the X–Z plane, for polylines stored in
 * GeometryPointString.CalcPoints and for circles. The private GetCurveNumberFromPoint maps a point
 * to the index of the segment it lies on. GetDistanceOnBoundary, GetSignedDistanceOnBoundary and
 * GetPointOnBoundaryAtDistance build on that index, so they share its 0.0001 tolerance and its
 * reliance on points ordered by increasing X. The segment–segment and segment–circle tests solve
 * the parametric form P1 + t·(P2 − P1) and keep only hits with t in [0, 1], give or take a small
 * tolerance. The remaining methods are standalone formulas for distance, interpolation, vertical
 * segments and circle heights.
 */
using System;

namespace Quarovan.WTIStability.Calculation
{
    public class HelpFunctions
    {
        /// <summary>
        /// Returns the index i of the first segment CalcPoints[i-1]..CalcPoints[i] whose bounding
        /// box, widened by 0.0001, contains the point. It returns -1 when no segment matches, which
        /// includes a line with fewer than two points. The X test takes CalcPoints[i-1] as the left
        /// end, so a match relies on X increasing along the line. A point on a shared vertex
        /// matches the earlier segment: with X values 0, 1, 2, a point at X = 1 gives 1, not 2.
        /// </summary>
        private static int GetCurveNumberFromPoint(Data.Geo.Point2D point, Data.Geo.GeometryPointString surface)
        {
            int curveNumber = -1;
            for (int i = 1; i < surface.CalcPoints.Count; i++)
            {
                if (point.X >= surface.CalcPoints[i - 1].X - 0.0001 && point.X <= surface.CalcPoints[i].X + 0.0001 && point.Z >= Math.Min(surface.CalcPoints[i - 1].Z, surface.CalcPoints[i].Z) - 0.0001 && point.Z <= Math.Max(surface.CalcPoints[i - 1].Z, surface.CalcPoints[i].Z) + 0.0001)
                {
                    curveNumber = i;
                    break;
                }
            }
            return curveNumber;
        }

        /// <summary>
        /// Signs the along-line length by direction. It is positive only when startPoint lies
        /// strictly left of endPoint; otherwise it is negated, so equal X values also take the
        /// minus sign.
        /// </summary>
        public static double GetSignedDistanceOnBoundary(Data.Geo.Point2D startPoint, Data.Geo.Point2D endPoint, Data.Geo.GeometryPointString surfaceLine)
        {
			return (startPoint.X < endPoint.X ? HelpFunctions.GetDistanceOnBoundary(startPoint, endPoint, surfaceLine) : -HelpFunctions.GetDistanceOnBoundary(startPoint, endPoint, surfaceLine));
        }

        /// <summary>
        /// Measures the length along the polyline between two points on it. When their X values are
        /// within 0.001, it returns the plain Z difference endPoint.Z - startPoint.Z, which may be
        /// negative. Otherwise the points are put in left-to-right order. It returns 0 if either
        /// point is off the line, or if the right point falls on an earlier segment than the left
        /// one.
        /// </summary>
        private static double GetDistanceOnBoundary(Data.Geo.Point2D startPoint, Data.Geo.Point2D endPoint, Data.Geo.GeometryPointString surface)
        {
            double distance = 0.0;
            int endCurveNumber = 0;
            Data.Geo.Point2D leftPoint = startPoint;
            Data.Geo.Point2D rightPoint = endPoint;
            if (Math.Abs(startPoint.X - endPoint.X) < 0.001)
            {
                distance = endPoint.Z - startPoint.Z;
            }
            else
            {
                if (startPoint.X > endPoint.X)
                {
                    leftPoint = endPoint;
                    rightPoint = startPoint;
                }
                int curveNumberFromPoint = HelpFunctions.GetCurveNumberFromPoint(leftPoint, surface);
                bool onSurface = curveNumberFromPoint > 0;
                if (onSurface)
                {
                    endCurveNumber = HelpFunctions.GetCurveNumberFromPoint(rightPoint, surface);
                    // A -1 for the right point fails the first comparison; the upper bound holds
                    // for any index that was found.
                    onSurface = (endCurveNumber >= curveNumberFromPoint && endCurveNumber <= surface.CalcPoints.Count);
                }
                if (onSurface)
                {
                    // Both points lie on one segment, so the straight distance between them is the
                    // length along the line.
                    if (curveNumberFromPoint == endCurveNumber)
                    {
                        distance = HelpFunctions.Distance2D(leftPoint.X, leftPoint.Z, rightPoint.X, rightPoint.Z);
                    }
                    else
                    {
                        // Example with points (0,0),(1,0),(2,0),(3,0): the left point (0.5,0) is
                        // on segment 1 and the right point (2.5,0) on segment 3. That gives 0.5 to
                        // (1,0), plus 1 for the whole segment 2, plus 0.5 from (2,0), for a total
                        // of 2.
                        distance = HelpFunctions.Distance2D(leftPoint.X, leftPoint.Z, surface.CalcPoints[curveNumberFromPoint].X, surface.CalcPoints[curveNumberFromPoint].Z);
                        for (int i = curveNumberFromPoint + 1; i < endCurveNumber; i++)
                        {
                            distance += HelpFunctions.Distance2D(surface.CalcPoints[i].X, surface.CalcPoints[i].Z, surface.CalcPoints[i - 1].X, surface.CalcPoints[i - 1].Z);
                        }
                        distance += HelpFunctions.Distance2D(surface.CalcPoints[endCurveNumber - 1].X, surface.CalcPoints[endCurveNumber - 1].Z, rightPoint.X, rightPoint.Z);
                    }
                }
            }
            return distance;
        }

        /// <summary>
        /// Walks aDistance along the polyline from oldPoint and writes the point reached into
        /// newPoint. Positive distances move toward higher indices and negative ones toward lower
        /// indices. newPoint is left unchanged when oldPoint is off the line or when the walk runs
        /// past either end of the line.
        /// </summary>
        public static void GetPointOnBoundaryAtDistance(ref Data.Geo.Point2D newPoint, Data.Geo.Point2D oldPoint, double aDistance, Data.Geo.GeometryPointString aSurface)
        {
            int pointCount = aSurface.CalcPoints.Count;
            int curveNumberFromPoint = HelpFunctions.GetCurveNumberFromPoint(oldPoint, aSurface);
            bool searching = curveNumberFromPoint > 0;
            int curveNumber = curveNumberFromPoint;
            double coveredDistance = 0.0;
            double x = oldPoint.X;
            double z = oldPoint.Z;
            if (aDistance >= 0.0)
            {
                while (searching)
                {
                    // Ran past the last point, so stop without setting newPoint.
                    if (curveNumber >= pointCount)
                    {
                        break;
                    }
                    double segmentLength = HelpFunctions.Distance2D(x, z, aSurface.CalcPoints[curveNumber].X, aSurface.CalcPoints[curveNumber].Z);
                    // The target lies inside this piece when its length exceeds the distance still
                    // to go. An equal or zero length moves on to the next vertex instead, so a
                    // distance of exactly 0 from a vertex passes it by.
                    if (segmentLength > aDistance - coveredDistance)
                    {
                        // Example with points (0,0),(2,0),(4,0), oldPoint (1,0) and distance 2:
                        // the first piece, to (2,0), is 1 long and is used up. That leaves 1 of a
                        // piece 2 long, so a fraction of 0.5 gives (3,0).
                        double fraction = (aDistance - coveredDistance) / segmentLength;
                        newPoint.X = x + fraction * (aSurface.CalcPoints[curveNumber].X - x);
                        newPoint.Z = z + fraction * (aSurface.CalcPoints[curveNumber].Z - z);
                        searching = false;
                    }
                    else
                    {
                        coveredDistance += segmentLength;
                        x = aSurface.CalcPoints[curveNumber].X;
                        z = aSurface.CalcPoints[curveNumber].Z;
                        curveNumber++;
                    }
                }
            }
            else
            {
                // On the backward walk, the first target is the current segment's left end,
                // CalcPoints[curveNumber-1]. The loop ends without setting newPoint once index 0
                // has been passed.
                aDistance = -aDistance;
                while (searching && curveNumber > 0)
                {
                    double segmentLength = HelpFunctions.Distance2D(x, z, aSurface.CalcPoints[curveNumber - 1].X, aSurface.CalcPoints[curveNumber - 1].Z);
                    if (segmentLength > aDistance - coveredDistance)
                    {
                        double fraction = (aDistance - coveredDistance) / segmentLength;
                        newPoint.X = x + fraction * (aSurface.CalcPoints[curveNumber - 1].X - x);
                        newPoint.Z = z + fraction * (aSurface.CalcPoints[curveNumber - 1].Z - z);
                        searching = false;
                    }
                    else
                    {
                        coveredDistance += segmentLength;
                        x = aSurface.CalcPoints[curveNumber - 1].X;
                        z = aSurface.CalcPoints[curveNumber - 1].Z;
                        curveNumber--;
                    }
                }
            }
        }

        /// <summary>
        /// Tests whether segment (x1,y1)-(x2,y2) meets segment (x3,y3)-(x4,y4), with both ends
        /// included. The denominator is the cross product of the two directions. At 1E-10 or less
        /// the segments count as parallel and false is returned, even when they overlap. On false,
        /// xs and ys are 0.
        /// </summary>
        public static bool IntersectLines(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4, out double xs, out double ys)
        {
            bool result = false;
            xs = 0.0;
            ys = 0.0;
            double dx1 = x2 - x1;
            double dy1 = y2 - y1;
            double dx2 = x4 - x3;
            double dy2 = y4 - y3;
            double denominator = dx1 * dy2 - dy1 * dx2;
            if (Math.Abs(denominator) > 1E-10)
            {
                // fraction1 and fraction2 are the positions along the first and second segment,
                // each 0 at its start and 1 at its end; both must lie in [0, 1].
                double fraction1 = (dx2 * (y1 - y3) - dy2 * (x1 - x3)) / denominator;
                if (fraction1 >= 0.0 && fraction1 <= 1.0)
                {
                    double fraction2 = (dx1 * (y1 - y3) - dy1 * (x1 - x3)) / denominator;
                    if (fraction2 >= 0.0 && fraction2 <= 1.0)
                    {
                        result = true;
                        xs = x1 + fraction1 * dx1;
                        ys = y1 + fraction1 * dy1;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Finds where the segment from (x1,y1) to (x2,y2) meets the circle with centre (xm,ym) and
        /// radius r; note the argument order x1, x2, y1, y2. ns gives the number of points found
        /// (0, 1 or 2), and outputs for points not found stay 0.
        /// </summary>
        public static void Intersect_Circle_line(double xm, double ym, double r, double x1, double x2, double y1, double y2, out int ns, out double xs1, out double ys1, out double xs2, out double ys2)
        {
            // Slots are filled from index 1, so slot 0 is never used and the hits map onto xs1/ys1
            // and xs2/ys2.
            double[] xIntersections = new double[3];
            double[] yIntersections = new double[3];
            ns = 0;
            double dx = x2 - x1;
            double dxCentre = x1 - xm;
            double dy = y2 - y1;
            double dyCentre = y1 - ym;
            if (Math.Abs(dx) > 1E-08 || Math.Abs(dy) > 1E-08)
            {
                // Substituting P1 + t·d into |P − M|² = r² gives a·t² + b·t + c = 0 in the segment
                // parameter t.
                double a = dx * dx + dy * dy;
                double b = 2.0 * (dx * dxCentre + dy * dyCentre);
                double c = dxCentre * dxCentre + dyCentre * dyCentre - r * r;
                double discriminant = b * b - 4.0 * a * c;
                double fraction;
                if (discriminant > 1E-08)
                {
                    // Because a is positive, the + root is the larger t, so when both hits lie on
                    // the segment the first one is nearer (x2,y2). Example: centre (0,0), r = 1
                    // and segment (-2,0)-(2,0) give a = 16, b = -16, c = 3 and discriminant 64.
                    // Then t = 0.75 and then 0.25, so x = 1 and then x = -1.
                    fraction = (-b + Math.Sqrt(discriminant)) / (2.0 * a);
                    // t may fall outside [0, 1] by up to 1E-08, so that hits exactly at the
                    // segment ends are kept.
                    if (fraction >= -1E-08 && fraction <= 1.00000001)
                    {
                        ns++;
                        xIntersections[ns] = x1 + fraction * dx;
                        yIntersections[ns] = y1 + fraction * dy;
                    }
                    fraction = (-b - Math.Sqrt(discriminant)) / (2.0 * a);
                    if (fraction >= -1E-08 && fraction <= 1.00000001)
                    {
                        ns++;
                        xIntersections[ns] = x1 + fraction * dx;
                        yIntersections[ns] = y1 + fraction * dy;
                    }
                }
                else
                {
                    // A discriminant near zero means a tangent and gives one point; a clearly
                    // negative one gives none.
                    if (Math.Abs(discriminant) <= 1E-08)
                    {
                        fraction = -b / (2.0 * a);
                        if (fraction >= -1E-08 && fraction <= 1.00000001)
                        {
                            ns++;
                            xIntersections[ns] = x1 + fraction * dx;
                            yIntersections[ns] = y1 + fraction * dy;
                        }
                    }
                }
            }
            else
            {
                // For a zero-length segment, its single point counts as a hit only if it lies on
                // the circle within 1E-08.
                if (Math.Abs(Math.Pow(dxCentre, 2.0) + Math.Pow(dyCentre, 2.0) - Math.Pow(r, 2.0)) < 1E-08)
                {
                    ns++;
                    xIntersections[ns] = x1;
                    yIntersections[ns] = y1;
                }
            }
            xs1 = xIntersections[1];
            ys1 = yIntersections[1];
            xs2 = xIntersections[2];
            ys2 = yIntersections[2];
        }
        
        /// <summary>
        /// Runs the same circle test as Intersect_Circle_line on the first two points of
        /// pointString only. It therefore needs at least two points and ignores any others.
        /// </summary>
        public static Data.Geo.GeometryPointString GetIntersectionPointsCircleAndline(Circle circle, Data.Geo.GeometryPointString pointString)
        {
            double[] xIntersections = new double[3];
            double[] zIntersections = new double[3];
            int count = 0;
            double dx = pointString.CalcPoints[1].X - pointString.CalcPoints[0].X;
            double dxCentre = pointString.CalcPoints[0].X - circle.Xcentre;
            double dz = pointString.CalcPoints[1].Z - pointString.CalcPoints[0].Z;
            double dzCentre = pointString.CalcPoints[0].Z - circle.Zcentre;
            if (Math.Abs(dx) > 1E-08 || Math.Abs(dz) > 1E-08)
            {
                double a = dx * dx + dz * dz;
                double b = 2.0 * (dx * dxCentre + dz * dzCentre);
                double c = dxCentre * dxCentre + dzCentre * dzCentre - circle.Radius * circle.Radius;
                double discriminant = b * b - 4.0 * a * c;
                double fraction;
                if (discriminant > 1E-08)
                {
                    fraction = (-b + Math.Sqrt(discriminant)) / (2.0 * a);
                    if (fraction >= -1E-08 && fraction <= 1.00000001)
                    {
                        count++;
                        xIntersections[count] = pointString.CalcPoints[0].X + fraction * dx;
                        zIntersections[count] = pointString.CalcPoints[0].Z + fraction * dz;
                    }
                    fraction = (-b - Math.Sqrt(discriminant)) / (2.0 * a);
                    if (fraction >= -1E-08 && fraction <= 1.00000001)
                    {
                        count++;
                        xIntersections[count] = pointString.CalcPoints[0].X + fraction * dx;
                        zIntersections[count] = pointString.CalcPoints[0].Z + fraction * dz;
                    }
                }
                else
                {
                    if (Math.Abs(discriminant) <= 1E-08)
                    {
                        fraction = -b / (2.0 * a);
                        if (fraction >= -1E-08 && fraction <= 1.00000001)
                        {
                            count++;
                            xIntersections[count] = pointString.CalcPoints[0].X + fraction * dx;
                            zIntersections[count] = pointString.CalcPoints[0].Z + fraction * dz;
                        }
                    }
                }
            }
            else
            {
                if (Math.Abs(Math.Pow(dxCentre, 2.0) + Math.Pow(dzCentre, 2.0) - Math.Pow(circle.Radius, 2.0)) < 1E-08)
                {
                    count++;
                    xIntersections[count] = pointString.CalcPoints[0].X;
                    zIntersections[count] = pointString.CalcPoints[0].Z;
                }
            }
            // The result always holds two points and the hit count is not returned; slots with no
            // hit come back as (0,0).
            return new Data.Geo.GeometryPointString
            {
                CalcPoints = 
				{
					new Data.Geo.Point2D(xIntersections[1], zIntersections[1]),
					new Data.Geo.Point2D(xIntersections[2], zIntersections[2])
				}
            };
        }

        public static double Distance2D(double x1, double z1, double x2, double z2)
        {
            double dx = x1 - x2;
            double dz = z1 - z2;
            return Math.Sqrt(dx * dx + dz * dz);
        }

        /// <summary>
        /// Linearly interpolates y at xi on the line through (xs,ys) and (xe,ye), and also
        /// extrapolates when xi lies outside that range. For example, (0,0), (10,5) and xi = 4 give
        /// 2. When xs and xe are within 1E-15, the mean of ys and ye is returned instead of
        /// dividing by zero.
        /// </summary>
        public static double LinInpolY(double xs, double ys, double xe, double ye, double xi)
        {
            double result;
            if (Math.Abs(xe - xs) < 1E-15)
            {
                result = (ye + ys) * 0.5;
            }
            else{
                result = ys + (ye - ys) * ((xi - xs) / (xe - xs));
            }
            return result;
        }
        
        /// <summary>
        /// Returns the first segment of surfaceLine whose ends differ in X by less than 0.0005, as
        /// two points that both take the first point's X. The result is empty when there is no such
        /// segment.
        /// </summary>
        public static Data.Geo.GeometryPointString FindVerticalLine(Data.Geo.GeometryPointString surfaceLine)
        {
            Data.Geo.GeometryPointString geometryPointString = new Data.Geo.GeometryPointString();
            for (int i = 0; i < surfaceLine.CalcPoints.Count - 1; i++)
            {
                double x = surfaceLine.CalcPoints[i].X;
                double z = surfaceLine.CalcPoints[i].Z;
                double x2 = surfaceLine.CalcPoints[i + 1].X;
                double z2 = surfaceLine.CalcPoints[i + 1].Z;
                if (Math.Abs(x - x2) < 0.0005)
                {
                    geometryPointString.CalcPoints.Add(new Data.Geo.Point2D(x, z));
                    geometryPointString.CalcPoints.Add(new Data.Geo.Point2D(x, z2));
                    break;
                }
            }
            return geometryPointString;
        }

        /// <summary>
        /// Returns Z on the lower half of the circle at the given X. When r² − d² is at most 1E-06,
        /// which covers x outside the circle and at its side edges, zCentre is returned. Example:
        /// centre (0,10), radius 5 and x = 3 give 10 − 4 = 6.
        /// </summary>
        public static double GetZatXOnCircle(double x, double xCentre, double zCentre, double radius)
        {
            double result;
            try
            {
                double d = xCentre - x;
                double dzSquared = radius * radius - d * d;
                if (dzSquared <= 1E-06)
                {
                    result = zCentre;
                }
                else
                {
                    result = zCentre - Math.Sqrt(dzSquared);
                }
            }
            catch
            {
                result = zCentre;
            }
            return result;
        }
    }
}
