using System;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;

namespace pelnovel
{
    /// <summary>
    /// Point and vector helpers. "2D" members work in the XY plane and ignore Z.
    /// </summary>
    public static class Geo
    {
        /// <summary>
        /// Component-wise minimum of two points.
        /// </summary>
        public static Point GetSmallest(Point p1, Point p2)
        {
            return new Point(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y), Math.Min(p1.Z, p2.Z));
        }

        /// <summary>
        /// Component-wise maximum of two points.
        /// </summary>
        public static Point GetBiggest(Point p1, Point p2)
        {
            return new Point(Math.Max(p1.X, p2.X), Math.Max(p1.Y, p2.Y), Math.Max(p1.Z, p2.Z));
        }

        public static Point GetCenterPoint3D(Point p1, Point p2)
        {
            return new Point((p1.X + p2.X) / 2, (p1.Y + p2.Y) / 2, (p1.Z + p2.Z) / 2);
        }

        public static double GetDistanceBeetveenTwoPoints3D(Point p1, Point p2)
        {
            return Distance.PointToPoint(p1, p2);
        }

        public static double GetDistanceBeetveenTwoPoints2D(Point p1, Point p2)
        {
            return GetVectorLength2D(p2.X - p1.X, p2.Y - p1.Y);
        }

        public static bool CompareTwoPoints3D(Point p1, Point p2)
        {
            return Compare.EQ(p1.X, p2.X) && Compare.EQ(p1.Y, p2.Y) && Compare.EQ(p1.Z, p2.Z);
        }

        public static bool CompareTwoPoints2D(Point p1, Point p2)
        {
            return Compare.EQ(p1.X, p2.X) && Compare.EQ(p1.Y, p2.Y);
        }

        public static double GetVectorLength2D(Point vector)
        {
            return GetVectorLength2D(vector.X, vector.Y);
        }

        public static double GetVectorLength2D(double x, double y)
        {
            return Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// Vector from p1 to p2.
        /// </summary>
        public static Vector GetVectorLineSegment(Point p1, Point p2)
        {
            return new Vector(p2.X - p1.X, p2.Y - p1.Y, p2.Z - p1.Z);
        }

        /// <summary>
        /// Angle in radians at origin between the directions to p1 and to p2. 0 if either
        /// direction has no length.
        /// </summary>
        public static double GetAngle3D(Point origin, Point p1, Point p2)
        {
            return GetVectorLineSegment(origin, p1).GetAngleBetween(GetVectorLineSegment(origin, p2));
        }

        /// <summary>
        /// Point reached from p1 by turning the direction p1 to p2 by angle (radians,
        /// counter-clockwise in XY) and going distance along it. Z is that of p1.
        /// </summary>
        public static Point GetPointByAngleDistance2D(Point p1, Point p2, double angle, double distance)
        {
            double dx = p2.X - p1.X, dy = p2.Y - p1.Y;
            double length = GetVectorLength2D(dx, dy);
            if (length == 0)
                return new Point(p1);
            double cos = Math.Cos(angle), sin = Math.Sin(angle);
            double ux = (dx * cos - dy * sin) / length;
            double uy = (dx * sin + dy * cos) / length;
            return new Point(p1.X + ux * distance, p1.Y + uy * distance, p1.Z);
        }

        /// <summary>
        /// As above, at the distance between p1 and p2 (p2 turned around p1).
        /// </summary>
        public static Point GetPointByAngleDistance2D(Point p1, Point p2, double angle)
        {
            return GetPointByAngleDistance2D(p1, p2, angle, GetDistanceBeetveenTwoPoints2D(p1, p2));
        }

        /// <summary>
        /// Point at distance from start toward end.
        /// </summary>
        public static Point MovePointOnLine(Point start, Point end, double distance)
        {
            double length = GetDistanceBeetveenTwoPoints3D(start, end);
            if (length == 0)
                return new Point(start);
            double t = distance / length;
            return new Point(start.X + (end.X - start.X) * t, start.Y + (end.Y - start.Y) * t, start.Z + (end.Z - start.Z) * t);
        }

        /// <summary>
        /// Closest point to point on the line through p1 and p2; kept between p1 and p2 when
        /// withinSegment is true.
        /// </summary>
        public static Point GetClosestPointBetweenPointAndLineSegment3D(Point point, Point p1, Point p2, bool withinSegment)
        {
            Vector d = GetVectorLineSegment(p1, p2);
            double lengthSquared = d.X * d.X + d.Y * d.Y + d.Z * d.Z;
            if (lengthSquared == 0)
                return new Point(p1);
            double t = ((point.X - p1.X) * d.X + (point.Y - p1.Y) * d.Y + (point.Z - p1.Z) * d.Z) / lengthSquared;
            if (withinSegment)
                t = Math.Max(0.0, Math.Min(1.0, t));
            return new Point(p1.X + d.X * t, p1.Y + d.Y * t, p1.Z + d.Z * t);
        }

        public static Point GetClosestPointBetweenPointAndLineSegment3D(Point point, LineSegment segment, bool withinSegment)
        {
            return GetClosestPointBetweenPointAndLineSegment3D(point, segment.Point1, segment.Point2, withinSegment);
        }

        /// <summary>
        /// Coordinate system in the plane of the polygon: origin at the first point, X toward the
        /// first point apart from it, Y toward the first point off that line. A straight polygon
        /// gets any Y square to X.
        /// </summary>
        public static CoordinateSystem GetCoordinateSystemFromPolygon(List<Point> points)
        {
            Point origin = new Point(points[0]);
            Vector axisX = null;
            Vector axisY = null;
            foreach (Point p in points)
            {
                Vector v = GetVectorLineSegment(origin, p);
                if (Compare.ZR(v.GetLength()))
                    continue;
                if (axisX == null)
                {
                    axisX = v;
                    axisX.Normalize();
                    continue;
                }
                Vector normal = Vector.Cross(axisX, v);
                if (Compare.ZR(normal.GetLength() / v.GetLength()))
                    continue;
                axisY = Vector.Cross(normal, axisX);
                break;
            }

            if (axisX == null)
                axisX = new Vector(1, 0, 0);
            if (axisY == null)
            {
                axisY = Vector.Cross(new Vector(0, 0, 1), axisX);
                if (Compare.ZR(axisY.GetLength()))
                    axisY = new Vector(0, 1, 0);
            }
            axisY.Normalize();
            return new CoordinateSystem(origin, axisX, axisY);
        }

        /// <summary>
        /// Copies of the shape points of a rebar geometry.
        /// </summary>
        public static List<Point> ConvertPolygon(Tekla.Structures.Model.RebarGeometry geometry)
        {
            return ConvertPolygon(geometry.Shape);
        }

        /// <summary>
        /// Copies of the points of a polyline.
        /// </summary>
        public static List<Point> ConvertPolygon(PolyLine polyLine)
        {
            return polyLine.Points.Cast<Point>().Select(p => new Point(p)).ToList();
        }
    }
}
