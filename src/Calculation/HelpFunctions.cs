using System;

namespace Quarovan.WTIStability.Calculation
{
    public class HelpFunctions
    {
        private static int GetCurveNumberFromPoint(Data.Geo.Point2D point, Data.Geo.GeometryPointString surface)
        {
            int num = -1;
            for (int i = 1; i < surface.CalcPoints.Count; i++)
            {
                if (point.X >= (double)surface.CalcPoints[i - 1].X - 0.0001 && point.X <= (double)surface.CalcPoints[i].X + 0.0001 && point.Z >= (double)Math.Min(surface.CalcPoints[i - 1].Z, surface.CalcPoints[i].Z) - 0.0001 && point.Z <= (double)Math.Max(surface.CalcPoints[i - 1].Z, surface.CalcPoints[i].Z) + 0.0001)
                {
                    num = i;
                    break;
                }
            }
            return num;
        }

        public static double GetSignedDistanceOnBoundary(Data.Geo.Point2D startPoint, Data.Geo.Point2D endPoint, Data.Geo.GeometryPointString surfaceLine)
        {
			return (startPoint.X < endPoint.X ? HelpFunctions.GetDistanceOnBoundary(startPoint, endPoint, surfaceLine) : -HelpFunctions.GetDistanceOnBoundary(startPoint, endPoint, surfaceLine));
        }

        private static double GetDistanceOnBoundary(Data.Geo.Point2D startPoint, Data.Geo.Point2D endPoint, Data.Geo.GeometryPointString surface)
        {
            double num = 0.0;
            int num2 = 0;
            Data.Geo.Point2D point2D = startPoint;
            Data.Geo.Point2D point2D2 = endPoint;
            bool flag = Math.Abs((double)startPoint.X - (double)endPoint.X) < 0.001;
            if (flag)
            {
                num = (double)endPoint.Z - (double)startPoint.Z;
            }
            else
            {
                bool flag2 = startPoint.X > endPoint.X;
                if (flag2)
                {
                    point2D = endPoint;
                    point2D2 = startPoint;
                }
                int curveNumberFromPoint = HelpFunctions.GetCurveNumberFromPoint(point2D, surface);
                bool flag3 = curveNumberFromPoint > 0;
                if (flag3)
                {
                    num2 = HelpFunctions.GetCurveNumberFromPoint(point2D2, surface);
                    flag3 = (num2 >= curveNumberFromPoint && num2 <= surface.CalcPoints.Count);
                }
                if (flag3)
                {
                    bool flag4 = curveNumberFromPoint == num2;
                    if (flag4)
                    {
                        num = HelpFunctions.Distance2D((double)point2D.X, (double)point2D.Z, (double)point2D2.X, (double)point2D2.Z);
                    }
                    else
                    {
                        num = HelpFunctions.Distance2D((double)point2D.X, (double)point2D.Z, (double)surface.CalcPoints[curveNumberFromPoint].X, (double)surface.CalcPoints[curveNumberFromPoint].Z);
                        for (int i = curveNumberFromPoint + 1; i < num2; i++)
                        {
                            num += HelpFunctions.Distance2D((double)surface.CalcPoints[i].X, (double)surface.CalcPoints[i].Z, (double)surface.CalcPoints[i - 1].X, (double)surface.CalcPoints[i - 1].Z);
                        }
                        num += HelpFunctions.Distance2D((double)surface.CalcPoints[num2 - 1].X, (double)surface.CalcPoints[num2 - 1].Z, (double)point2D2.X, (double)point2D2.Z);
                    }
                }
            }
            return num;
        }

        public static void GetPointOnBoundaryAtDistance(ref Data.Geo.Point2D newPoint, Data.Geo.Point2D oldPoint, double aDistance, Data.Geo.GeometryPointString aSurface)
        {
            int num = aSurface.CalcPoints.Count;
            int curveNumberFromPoint = HelpFunctions.GetCurveNumberFromPoint(oldPoint, aSurface);
            bool flag = curveNumberFromPoint > 0;
            int num2 = curveNumberFromPoint;
            double num3 = 0.0;
            double x = (double)oldPoint.X;
            double z = (double)oldPoint.Z;
            bool flag2 = aDistance >= 0.0;
            if (flag2)
            {
                while (flag)
                {
                    bool flag3 = num2 >= num;
                    if (flag3)
                    {
                        break;
                    }
                    double num4 = HelpFunctions.Distance2D(x, z, (double)aSurface.CalcPoints[num2].X, (double)aSurface.CalcPoints[num2].Z);
                    bool flag4 = num4 > aDistance - num3;
                    if (flag4)
                    {
                        double num5 = (aDistance - num3) / num4;
                        newPoint.X = x + num5 * (aSurface.CalcPoints[num2].X - x);
                        newPoint.Z = z + num5 * (aSurface.CalcPoints[num2].Z - z);
                        flag = false;
                    }
                    else
                    {
                        num3 += num4;
                        x = (double)aSurface.CalcPoints[num2].X;
                        z = (double)aSurface.CalcPoints[num2].Z;
                        num2++;
                    }
                }
            }
            else
            {
                aDistance = -aDistance;
                while (flag && num2 > 0)
                {
                    double num6 = HelpFunctions.Distance2D(x, z, (double)aSurface.CalcPoints[num2 - 1].X, (double)aSurface.CalcPoints[num2 - 1].Z);
                    bool flag5 = num6 > aDistance - num3;
                    if (flag5)
                    {
                        double num7 = (aDistance - num3) / num6;
                        newPoint.X = x + num7 * (aSurface.CalcPoints[num2 - 1].X - x);
                        newPoint.Z = z + num7 * (aSurface.CalcPoints[num2 - 1].Z - z);
                        flag = false;
                    }
                    else
                    {
                        num3 += num6;
                        x = (double)aSurface.CalcPoints[num2 - 1].X;
                        z = (double)aSurface.CalcPoints[num2 - 1].Z;
                        num2--;
                    }
                }
            }
        }

        public static bool IntersectLines(double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4, out double xs, out double ys)
        {
            bool result = false;
            xs = 0.0;
            ys = 0.0;
            double num = x2 - x1;
            double num2 = y2 - y1;
            double num3 = x4 - x3;
            double num4 = y4 - y3;
            double num5 = num * num4 - num2 * num3;
            bool flag = Math.Abs(num5) > 1E-10;
            if (flag)
            {
                double num6 = (num3 * (y1 - y3) - num4 * (x1 - x3)) / num5;
                bool flag2 = num6 >= 0.0 && num6 <= 1.0;
                if (flag2)
                {
                    double num7 = (num * (y1 - y3) - num2 * (x1 - x3)) / num5;
                    bool flag3 = num7 >= 0.0 && num7 <= 1.0;
                    if (flag3)
                    {
                        result = true;
                        xs = x1 + num6 * num;
                        ys = y1 + num6 * num2;
                    }
                }
            }
            return result;
        }

        public static void Intersect_Circle_line(double xm, double ym, double r, double x1, double x2, double y1, double y2, out int ns, out double xs1, out double ys1, out double xs2, out double ys2)
        {
            double[] array = new double[3];
            double[] array2 = new double[3];
            ns = 0;
            double num = x2 - x1;
            double num2 = x1 - xm;
            double num3 = y2 - y1;
            double num4 = y1 - ym;
            bool flag = Math.Abs(num) > 1E-08 || Math.Abs(num3) > 1E-08;
            if (flag)
            {
                double num5 = num * num + num3 * num3;
                double num6 = 2.0 * (num * num2 + num3 * num4);
                double num7 = num2 * num2 + num4 * num4 - r * r;
                double num8 = num6 * num6 - 4.0 * num5 * num7;
                bool flag2 = num8 > 1E-08;
                double num9;
                if (flag2)
                {
                    num9 = (-num6 + Math.Sqrt(num8)) / (2.0 * num5);
                    bool flag3 = num9 >= -1E-08 && num9 <= 1.00000001;
                    if (flag3)
                    {
                        ns++;
                        array[ns] = x1 + num9 * num;
                        array2[ns] = y1 + num9 * num3;
                    }
                    num9 = (-num6 - Math.Sqrt(num8)) / (2.0 * num5);
                    bool flag4 = num9 >= -1E-08 && num9 <= 1.00000001;
                    if (flag4)
                    {
                        ns++;
                        array[ns] = x1 + num9 * num;
                        array2[ns] = y1 + num9 * num3;
                    }
                }
                else
                {
                    bool flag5 = Math.Abs(num8) <= 1E-08;
                    if (flag5)
                    {
                        num9 = -num6 / (2.0 * num5);
                        bool flag6 = num9 >= -1E-08 && num9 <= 1.00000001;
                        if (flag6)
                        {
                            ns++;
                            array[ns] = x1 + num9 * num;
                            array2[ns] = y1 + num9 * num3;
                        }
                    }
                }
            }
            else
            {
                bool flag7 = Math.Abs(Math.Pow(num2, 2.0) + Math.Pow(num4, 2.0) - Math.Pow(r, 2.0)) < 1E-08;
                if (flag7)
                {
                    ns++;
                    array[ns] = x1;
                    array2[ns] = y1;
                }
            }
            xs1 = array[1];
            ys1 = array2[1];
            xs2 = array[2];
            ys2 = array2[2];
        }
        
        public static Data.Geo.GeometryPointString GetIntersectionPointsCircleAndline(Circle circle, Data.Geo.GeometryPointString pointString)
        {
            double[] array = new double[3];
            double[] array2 = new double[3];
            int num = 0;
            double num2 = pointString.CalcPoints[1].X - pointString.CalcPoints[0].X;
            double num3 = (double)pointString.CalcPoints[0].X - circle.Xcentre;
            double num4 = pointString.CalcPoints[1].Z - pointString.CalcPoints[0].Z;
            double num5 = (double)pointString.CalcPoints[0].Z - circle.Zcentre;
            bool flag = Math.Abs(num2) > 1E-08 || Math.Abs(num4) > 1E-08;
            if (flag)
            {
                double num6 = num2 * num2 + num4 * num4;
                double num7 = 2.0 * (num2 * num3 + num4 * num5);
                double num8 = num3 * num3 + num5 * num5 - circle.Radius * circle.Radius;
                double num9 = num7 * num7 - 4.0 * num6 * num8;
                bool flag2 = num9 > 1E-08;
                double num10;
                if (flag2)
                {
                    num10 = (-num7 + Math.Sqrt(num9)) / (2.0 * num6);
                    bool flag3 = num10 >= -1E-08 && num10 <= 1.00000001;
                    if (flag3)
                    {
                        num++;
                        array[num] = (double)pointString.CalcPoints[0].X + num10 * num2;
                        array2[num] = (double)pointString.CalcPoints[0].Z + num10 * num4;
                    }
                    num10 = (-num7 - Math.Sqrt(num9)) / (2.0 * num6);
                    bool flag4 = num10 >= -1E-08 && num10 <= 1.00000001;
                    if (flag4)
                    {
                        num++;
                        array[num] = (double)pointString.CalcPoints[0].X + num10 * num2;
                        array2[num] = (double)pointString.CalcPoints[0].Z + num10 * num4;
                    }
                }
                else
                {
                    bool flag5 = Math.Abs(num9) <= 1E-08;
                    if (flag5)
                    {
                        num10 = -num7 / (2.0 * num6);
                        bool flag6 = num10 >= -1E-08 && num10 <= 1.00000001;
                        if (flag6)
                        {
                            num++;
                            array[num] = (double)pointString.CalcPoints[0].X + num10 * num2;
                            array2[num] = (double)pointString.CalcPoints[0].Z + num10 * num4;
                        }
                    }
                }
            }
            else
            {
                bool flag7 = Math.Abs(Math.Pow(num3, 2.0) + Math.Pow(num5, 2.0) - Math.Pow(circle.Radius, 2.0)) < 1E-08;
                if (flag7)
                {
                    num++;
                    array[num] = (double)pointString.CalcPoints[0].X;
                    array2[num] = (double)pointString.CalcPoints[0].Z;
                }
            }
            return new Data.Geo.GeometryPointString
            {
                CalcPoints = 
				{
					new Data.Geo.Point2D(array[1], array2[1]),
					new Data.Geo.Point2D(array[2], array2[2])
				}
            };
        }

        public static double Distance2D(double x1, double z1, double x2, double z2)
        {
            double num = x1 - x2;
            double num2 = z1 - z2;
            return Math.Sqrt(num * num + num2 * num2);
        }

        public static double LinInpolY(double xs, double ys, double xe, double ye, double xi)
        {
            double result;
            bool flag = Math.Abs(xe - xs) < 1E-15;
            if (flag)
            {
                result = (ye + ys) * 0.5;
            }
            else{
                result = ys + (ye - ys) * ((xi - xs) / (xe - xs));
            }
            return result;
        }
        
        public static Data.Geo.GeometryPointString FindVerticalLine(Data.Geo.GeometryPointString surfaceLine)
        {
            Data.Geo.GeometryPointString geometryPointString = new Data.Geo.GeometryPointString();
            for (int i = 0; i < surfaceLine.CalcPoints.Count - 1; i++)
            {
                double x = (double)surfaceLine.CalcPoints[i].X;
                double z = (double)surfaceLine.CalcPoints[i].Z;
                double x2 = (double)surfaceLine.CalcPoints[i + 1].X;
                double z2 = (double)surfaceLine.CalcPoints[i + 1].Z;
                bool flag = Math.Abs(x - x2) < 0.0005;
                if (flag)
                {
                    geometryPointString.CalcPoints.Add(new Data.Geo.Point2D(x, z));
                    geometryPointString.CalcPoints.Add(new Data.Geo.Point2D(x, z2));
                    break;
                }
            }
            return geometryPointString;
        }

        public static double GetZatXOnCircle(double x, double xCentre, double zCentre, double radius)
        {
            double result;
            try
            {
                double d = xCentre - x;
                double num = radius * radius - d * d;
                bool flag = num <= 1E-06;
                if (flag)
                {
                    result = zCentre;
                }
                else
                {
                    result = zCentre - Math.Sqrt(num);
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
