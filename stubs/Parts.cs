// Plain stand-in of the CAD host's API (parts and their solids), written from the plug-in's calls.
// A part's solid is a prism: a beam's box around its axis (profile "W*H": the first number is the
// width, the second the height, one number gives a square, none gives 100), or a contour plate's
// outline with the thickness of the first number in its profile, centred on the outline.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    public abstract class Part : ModelObject
    {
        internal const double FallbackSize = 100;

        public Profile Profile { get; set; } = new Profile();
        public string Class { get; set; } = "";
        public Position Position { get; set; } = new Position();

        // The part's own frame, in the coordinates its points are held in.
        internal abstract CoordinateSystem Frame();

        // The solid's base outline and the extrusion, in the coordinates its points are held in.
        internal abstract List<Point> Outline(out Vector extrusion);

        public CoordinateSystem GetCoordinateSystem()
        {
            CoordinateSystem cs = ((Part)Global()).Frame();
            Matrix m = Model.Plane.TransformationMatrixToLocal;
            return new CoordinateSystem(m.Transform(cs.Origin), m.TransformVector(cs.AxisX), m.TransformVector(cs.AxisY));
        }

        public Solid GetSolid() { return ((Part)Global()).SolidBy(Model.Plane.TransformationMatrixToLocal); }

        // LENGTH, HEIGHT and WIDTH: the solid's extent along the part's own X, Y and Z axes.
        public bool GetReportProperty(string name, ref double value)
        {
            int axis = Array.IndexOf(new[] { "LENGTH", "HEIGHT", "WIDTH" }, name);
            if (axis < 0) return false;
            Part g = (Part)Global();
            CoordinateSystem cs = g.Frame();
            Vector z = Vector.Cross(cs.AxisX, cs.AxisY);
            z.Normalize();
            Vector x = new Vector(cs.AxisX);
            x.Normalize();
            Solid own = g.SolidBy(Matrix.ToLocal(cs.Origin, x, Vector.Cross(z, x), z));
            Point size = own.MaximumPoint - own.MinimumPoint;
            value = axis == 0 ? size.X : axis == 1 ? size.Y : size.Z;
            return true;
        }

        public Assembly GetAssembly() { return new Assembly(this); }

        private Solid SolidBy(Matrix m)
        {
            Vector extrusion;
            List<Point> outline = Outline(out extrusion);
            return new Solid(outline.Select(m.Transform).Concat(outline.Select(p => m.Transform(p + extrusion))).ToList());
        }

        protected override void Rebase(Matrix m)
        {
            Profile = new Profile { ProfileString = Profile.ProfileString };
            Position = new Position { Depth = Position.Depth, Plane = Position.Plane };
        }

        protected override string Describe() { return "class " + Class + ", profile " + Profile.ProfileString; }
    }

    public class Beam : Part
    {
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }

        public Beam(Point startPoint, Point endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        // Origin at the start, X from start to end; Y is the height direction: square to the axis and
        // as near global up as it goes (global X for a vertical beam).
        internal override CoordinateSystem Frame()
        {
            Vector axis = new Vector(EndPoint - StartPoint);
            Vector x = new Vector(axis);
            x.Normalize();
            Vector up = Math.Abs(x.Z) > 0.999999 ? new Vector(1, 0, 0) : new Vector(0, 0, 1);
            Vector y = new Vector(up - x * Vector.Dot(up, x));
            y.Normalize();
            return new CoordinateSystem(new Point(StartPoint), axis, y);
        }

        internal override List<Point> Outline(out Vector extrusion)
        {
            CoordinateSystem cs = Frame();
            double[] n = Profile.Numbers();
            double width = n.Length > 0 ? n[0] : FallbackSize, height = n.Length > 1 ? n[1] : width;
            Vector x = new Vector(cs.AxisX);
            x.Normalize();
            Vector y = cs.AxisY * (height / 2), z = Vector.Cross(x, cs.AxisY) * (width / 2);
            extrusion = cs.AxisX;
            return new List<Point> { StartPoint - y - z, StartPoint + y - z, StartPoint + y + z, StartPoint - y + z };
        }

        protected override void Rebase(Matrix m)
        {
            base.Rebase(m);
            StartPoint = m.Transform(StartPoint);
            EndPoint = m.Transform(EndPoint);
        }

        protected override string Describe() { return base.Describe() + ", " + StartPoint + " to " + EndPoint; }
    }

    public class Chamfer
    {
    }

    public class ContourPoint : Point
    {
        private readonly Chamfer chamfer;

        public ContourPoint(Point point, Chamfer chamfer) : base(point) { this.chamfer = chamfer; }

        internal ContourPoint Moved(Matrix m) { return new ContourPoint(m.Transform(this), chamfer); }
    }

    public class Contour
    {
        public ArrayList ContourPoints { get; set; } = new ArrayList();
    }

    public class ContourPlate : Part
    {
        public Contour Contour { get; set; } = new Contour();

        public bool AddContourPoint(ContourPoint point)
        {
            Contour.ContourPoints.Add(point);
            return true;
        }

        private List<Point> Points() { return Contour.ContourPoints.Cast<Point>().ToList(); }

        // The outline's normal, by the sum of its edge cross products (any outline, convex or not).
        private Vector Normal() { return Solid.Newell(Points()); }

        // Origin at the first contour point, X along the first edge, Y in the plate's plane.
        internal override CoordinateSystem Frame()
        {
            List<Point> p = Points();
            Vector x = new Vector(p[1] - p[0]);
            Vector y = Vector.Cross(Normal(), x);
            y.Normalize();
            return new CoordinateSystem(new Point(p[0]), x, y);
        }

        internal override List<Point> Outline(out Vector extrusion)
        {
            double[] n = Profile.Numbers();
            extrusion = Normal() * (n.Length > 0 ? n[0] : FallbackSize);
            Vector half = extrusion * 0.5;
            return Points().Select(p => p - half).ToList();
        }

        protected override void Rebase(Matrix m)
        {
            base.Rebase(m);
            Contour = new Contour { ContourPoints = new ArrayList(Contour.ContourPoints.Cast<ContourPoint>().Select(p => p.Moved(m)).ToList()) };
        }

        protected override string Describe()
        {
            return base.Describe() + ", contour " + string.Join(" ", Points().Select(p => p.ToString()));
        }
    }

    // A prism: the first half of the points is the base outline, the second half the top outline.
    public class Solid
    {
        private const double Eps = 1e-6;
        private readonly List<Point> points;

        internal Solid(List<Point> points) { this.points = points; }

        public Point MinimumPoint { get { return new Point(points.Min(p => p.X), points.Min(p => p.Y), points.Min(p => p.Z)); } }

        public Point MaximumPoint { get { return new Point(points.Max(p => p.X), points.Max(p => p.Y), points.Max(p => p.Z)); } }

        // Where the segment from p1 to p2 crosses the solid's surface, ordered from p1.
        public ArrayList Intersect(Point p1, Point p2)
        {
            Vector d = new Vector(p2 - p1);
            List<KeyValuePair<double, Point>> hits = new List<KeyValuePair<double, Point>>();
            foreach (List<Point> face in Faces())
            {
                Vector normal = Newell(face);
                double den = Vector.Dot(d, normal);
                if (Math.Abs(den) < 1e-12) continue;
                double t = Vector.Dot(face[0] - p1, normal) / den;
                if (t < -1e-9 || t > 1 + 1e-9) continue;
                Point q = p1 + d * t;
                if (Inside(face, q, normal) && !hits.Any(h => Distance.PointToPoint(h.Value, q) < Eps))
                    hits.Add(new KeyValuePair<double, Point>(t, q));
            }
            return new ArrayList(hits.OrderBy(h => h.Key).Select(h => h.Value).ToList());
        }

        // The section of the solid by the plane through p1, p2 and p3: one closed outline (an
        // ArrayList of points) for each loop. A vertex on the plane counts as on its positive side.
        public IEnumerator IntersectAllFaces(Point p1, Point p2, Point p3)
        {
            Vector normal = Vector.Cross(new Vector(p2 - p1), new Vector(p3 - p1));
            normal.Normalize();
            List<Point[]> segments = new List<Point[]>();
            foreach (List<Point> face in Faces())
            {
                Vector along = Vector.Cross(normal, Newell(face));
                List<Point> cuts = new List<Point>();
                for (int i = 0; i < face.Count; i++)
                {
                    Point a = face[i], b = face[(i + 1) % face.Count];
                    double da = Vector.Dot(a - p1, normal), db = Vector.Dot(b - p1, normal);
                    if ((da >= 0) != (db >= 0)) cuts.Add(a + new Vector(b - a) * (da / (da - db)));
                }
                cuts = cuts.OrderBy(p => Vector.Dot(p, along)).ToList();
                for (int i = 0; i + 1 < cuts.Count; i += 2)
                    if (Distance.PointToPoint(cuts[i], cuts[i + 1]) > Eps) segments.Add(new[] { cuts[i], cuts[i + 1] });
            }
            ArrayList outlines = new ArrayList();
            while (segments.Count > 0)
            {
                ArrayList outline = new ArrayList { segments[0][0] };
                Point end = segments[0][1];
                segments.RemoveAt(0);
                while (Distance.PointToPoint(end, (Point)outline[0]) > 1e-3)
                {
                    int next = segments.FindIndex(g => Distance.PointToPoint(g[0], end) < 1e-3 || Distance.PointToPoint(g[1], end) < 1e-3);
                    if (next < 0) break;
                    outline.Add(end);
                    end = Distance.PointToPoint(segments[next][0], end) < 1e-3 ? segments[next][1] : segments[next][0];
                    segments.RemoveAt(next);
                }
                outlines.Add(outline);
            }
            return outlines.GetEnumerator();
        }

        private IEnumerable<List<Point>> Faces()
        {
            int n = points.Count / 2;
            yield return points.Take(n).ToList();
            yield return points.Skip(n).ToList();
            for (int i = 0; i < n; i++)
                yield return new List<Point> { points[i], points[(i + 1) % n], points[n + (i + 1) % n], points[n + i] };
        }

        internal static Vector Newell(List<Point> face)
        {
            Vector n = new Vector();
            for (int i = 0; i < face.Count; i++)
                n = new Vector(n + Vector.Cross(new Vector(face[i]), new Vector(face[(i + 1) % face.Count])));
            n.Normalize();
            return n;
        }

        // On an edge counts as inside; otherwise the even-odd rule in the plane's main projection.
        private static bool Inside(List<Point> face, Point q, Vector normal)
        {
            for (int i = 0; i < face.Count; i++)
                if (Distance.PointToLineSegment(q, new LineSegment(face[i], face[(i + 1) % face.Count])) < Eps) return true;
            double ax = Math.Abs(normal.X), ay = Math.Abs(normal.Y), az = Math.Abs(normal.Z);
            Func<Point, double> u = p => ax >= ay && ax >= az ? p.Y : p.X;
            Func<Point, double> v = p => az >= ax && az >= ay ? p.Y : p.Z;
            bool inside = false;
            for (int i = 0, j = face.Count - 1; i < face.Count; j = i++)
            {
                if ((v(face[i]) > v(q)) != (v(face[j]) > v(q)) &&
                    u(q) < (u(face[j]) - u(face[i])) * (v(q) - v(face[i])) / (v(face[j]) - v(face[i])) + u(face[i]))
                    inside = !inside;
            }
            return inside;
        }
    }
}
