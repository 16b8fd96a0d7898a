// Plain stand-in of the CAD host's API (3D geometry), written from the plug-in's calls.
// Real math, own code.
using System;
using System.Collections;
using System.Globalization;

namespace Tekla.Structures.Geometry3d
{
    public class Point
    {
        public double X, Y, Z;

        public Point() { }
        public Point(double x, double y, double z = 0) { X = x; Y = y; Z = z; }
        public Point(Point p) : this(p.X, p.Y, p.Z) { }

        public static Point operator +(Point a, Point b) { return new Point(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Point operator -(Point a, Point b) { return new Point(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.###}, {1:0.###}, {2:0.###})", X, Y, Z);
        }
    }

    public class Vector : Point
    {
        public Vector() { }
        public Vector(double x, double y, double z) : base(x, y, z) { }
        public Vector(Point p) : base(p) { }

        public static Vector operator *(Vector v, double f) { return new Vector(v.X * f, v.Y * f, v.Z * f); }

        public double GetLength() { return Math.Sqrt(Dot(this, this)); }

        // Both forms scale in place and return the new length (0 for a zero vector, which stays zero).
        public double Normalize() { return Normalize(1.0); }

        public double Normalize(double length)
        {
            double l = GetLength();
            if (l == 0) return 0;
            X *= length / l; Y *= length / l; Z *= length / l;
            return Math.Abs(length);
        }

        // Radians, 0..PI; 0 when either vector is zero.
        public double GetAngleBetween(Vector v)
        {
            double l = GetLength() * v.GetLength();
            if (l == 0) return 0;
            return Math.Acos(Math.Max(-1, Math.Min(1, Dot(this, v) / l)));
        }

        public Vector Cross(Vector v) { return Cross(this, v); }

        public static Vector Cross(Vector a, Vector b)
        {
            return new Vector(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        internal static double Dot(Point a, Point b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
    }

    public class CoordinateSystem
    {
        public Point Origin { get; set; }
        public Vector AxisX { get; set; }
        public Vector AxisY { get; set; }

        public CoordinateSystem() : this(new Point(), new Vector(1, 0, 0), new Vector(0, 1, 0)) { }
        public CoordinateSystem(Point origin, Vector axisX, Vector axisY) { Origin = origin; AxisX = axisX; AxisY = axisY; }
    }

    public class Line
    {
        public Point Origin { get; set; }
        public Vector Direction { get; set; }

        public Line() : this(new Point(), new Vector(1, 0, 0)) { }
        public Line(Point p1, Point p2) : this(p1, new Vector(p2 - p1)) { }
        public Line(Point origin, Vector direction) { Origin = new Point(origin); Direction = new Vector(direction); }
    }

    public class LineSegment
    {
        public Point Point1 { get; set; }
        public Point Point2 { get; set; }

        public LineSegment(Point p1, Point p2) { Point1 = p1; Point2 = p2; }
    }

    public class GeometricPlane
    {
        /// <summary>
        /// Origin and Normal are internal, read-only fields here, so plug-in code cannot read or
        /// set them, unlike Tekla, which exposes both as public properties.
        /// </summary>
        internal readonly Point Origin;
        internal readonly Vector Normal;

        public GeometricPlane(Point origin, Vector axisX, Vector axisY)
        {
            Origin = new Point(origin);
            Normal = Vector.Cross(axisX, axisY);
            Normal.Normalize();
        }

        public GeometricPlane(CoordinateSystem cs) : this(cs.Origin, cs.AxisX, cs.AxisY) { }
    }

    public class PolyLine
    {
        public ArrayList Points { get; set; }

        public PolyLine(ArrayList points) { Points = points; }
    }

    public static class Intersection
    {
        // null when the line is parallel to the plane (or the plane is degenerate).
        public static Point LineToPlane(Line line, GeometricPlane plane)
        {
            double d = Vector.Dot(line.Direction, plane.Normal);
            if (Math.Abs(d) < 1e-12 * Math.Max(1, line.Direction.GetLength())) return null;
            double t = Vector.Dot(plane.Origin - line.Origin, plane.Normal) / d;
            return line.Origin + line.Direction * t;
        }

        // The shortest segment between two lines (Point1 on line1); null when they are parallel.
        public static LineSegment LineToLine(Line line1, Line line2)
        {
            Vector d1 = line1.Direction, d2 = line2.Direction;
            Point w = line1.Origin - line2.Origin;
            double a = Vector.Dot(d1, d1), b = Vector.Dot(d1, d2), c = Vector.Dot(d2, d2);
            double den = a * c - b * b;
            if (Math.Abs(den) <= 1e-12 * a * c) return null;
            double d = Vector.Dot(d1, w), e = Vector.Dot(d2, w);
            double s = (b * e - c * d) / den, t = (a * e - b * d) / den;
            return new LineSegment(line1.Origin + d1 * s, line2.Origin + d2 * t);
        }
    }

    public static class Distance
    {
        public static double PointToPoint(Point a, Point b) { return new Vector(a - b).GetLength(); }

        public static double PointToLine(Point p, Line line) { return PointToPoint(p, Projection.PointToLine(p, line)); }

        public static double PointToLineSegment(Point p, LineSegment segment)
        {
            Vector d = new Vector(segment.Point2 - segment.Point1);
            double l = Vector.Dot(d, d);
            double t = l == 0 ? 0 : Math.Max(0, Math.Min(1, Vector.Dot(p - segment.Point1, d) / l));
            return PointToPoint(p, segment.Point1 + d * t);
        }
    }

    public static class Projection
    {
        public static Point PointToLine(Point p, Line line)
        {
            double l = Vector.Dot(line.Direction, line.Direction);
            if (l == 0) return new Point(line.Origin);
            return line.Origin + line.Direction * (Vector.Dot(p - line.Origin, line.Direction) / l);
        }

        public static Point PointToPlane(Point p, GeometricPlane plane)
        {
            return p - plane.Normal * Vector.Dot(p - plane.Origin, plane.Normal);
        }
    }

    // An affine map: p' = AxisX * p.X + AxisY * p.Y + AxisZ * p.Z + Translation.
    public class Matrix
    {
        private readonly Vector ax, ay, az, t;

        internal Matrix(Vector axisX, Vector axisY, Vector axisZ, Vector translation)
        {
            ax = axisX; ay = axisY; az = axisZ; t = translation;
        }

        public Point Transform(Point p)
        {
            return new Point(
                ax.X * p.X + ay.X * p.Y + az.X * p.Z + t.X,
                ax.Y * p.X + ay.Y * p.Y + az.Y * p.Z + t.Y,
                ax.Z * p.X + ay.Z * p.Y + az.Z * p.Z + t.Z);
        }

        internal Vector TransformVector(Point v) { return new Vector(Transform(v) - Transform(new Point())); }

        // Local to global for an orthonormal frame, and its inverse.
        internal static Matrix ToGlobal(Point o, Vector x, Vector y, Vector z) { return new Matrix(x, y, z, new Vector(o)); }

        internal static Matrix ToLocal(Point o, Vector x, Vector y, Vector z)
        {
            return new Matrix(new Vector(x.X, y.X, z.X), new Vector(x.Y, y.Y, z.Y), new Vector(x.Z, y.Z, z.Z),
                new Vector(-Vector.Dot(x, o), -Vector.Dot(y, o), -Vector.Dot(z, o)));
        }
    }

    public static class MatrixFactory
    {
        // Rotation by angle (radians) about the axis through the origin, clockwise seen from the
        // axis tip (right-handed by -angle), as the plug-in turns its frames along a bent bar.
        public static Matrix Rotate(double angle, Vector axis)
        {
            Vector k = new Vector(axis);
            k.Normalize();
            Func<Vector, Vector> turn = v =>
            {
                Point r = v * Math.Cos(angle) + Vector.Cross(k, v) * Math.Sin(-angle) + k * (Vector.Dot(k, v) * (1 - Math.Cos(angle)));
                return new Vector(r);
            };
            return new Matrix(turn(new Vector(1, 0, 0)), turn(new Vector(0, 1, 0)), turn(new Vector(0, 0, 1)), new Vector());
        }
    }
}
