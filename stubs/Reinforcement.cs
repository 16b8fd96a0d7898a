// Plain stand-in of the CAD host's API (reinforcement), written from the plug-in's calls.
// A bar follows its polygon; its diameter is the first number of its size, and every bend has
// the first of its radius values. The geometry with hooks adds each hook at its end of the bar.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    public class RebarHookData
    {
        // A custom hook is given by its angle (degrees, the sign picks the side), inner radius and
        // straight length.
        public enum RebarHookShapeEnum { NO_HOOK, CUSTOM_HOOK }

        public RebarHookShapeEnum Shape { get; set; }
        public double Angle { get; set; }
        public double Radius { get; set; }
        public double Length { get; set; }

        internal RebarHookData Copy() { return (RebarHookData)MemberwiseClone(); }
    }

    public class RebarGeometry
    {
        public PolyLine Shape { get; internal set; }
        public double Diameter { get; internal set; }
        public ArrayList BendingRadiuses { get; internal set; }
    }

    public abstract class Reinforcement : ModelObject
    {
        public Polygon Polygon { get; set; } = new Polygon();
        public string Size { get; set; } = "";
        public ArrayList RadiusValues { get; set; } = new ArrayList();
        public RebarHookData StartHook { get; set; } = new RebarHookData();
        public RebarHookData EndHook { get; set; } = new RebarHookData();

        // One geometry for the bar, in the current work plane.
        public ArrayList GetRebarGeometries(bool withHooks)
        {
            Reinforcement bar = (Reinforcement)Global().Copy(Model.Plane.TransformationMatrixToLocal);
            double[] size = new Profile { ProfileString = Size }.Numbers();
            double diameter = size.Length > 0 ? size[0] : 0;
            double radius = RadiusValues.Count > 0 ? Convert.ToDouble(RadiusValues[0]) : 0;
            List<Point> points = bar.Polygon.Points.Cast<Point>().ToList();
            List<double> radii = Enumerable.Repeat(radius, Math.Max(0, points.Count - 2)).ToList();
            if (withHooks)
            {
                AddHook(points, radii, bar.StartHook, diameter);
                points.Reverse();
                radii.Reverse();
                AddHook(points, radii, bar.EndHook, diameter);
                points.Reverse();
                radii.Reverse();
            }
            return new ArrayList
            {
                new RebarGeometry { Shape = new PolyLine(new ArrayList(points)), Diameter = diameter, BendingRadiuses = new ArrayList(radii) }
            };
        }

        // Puts a hook on the first point: the bar's axis goes on from there in an arc (inner
        // radius plus half the diameter) turning by the hook's angle toward the side of the next
        // leg (a straight bar: toward +Z, or +X along Z), then straight for the hook's length.
        // The arc becomes one corner, or two (90 degrees, then the rest) past 90 degrees, at the
        // crossings of its tangents; each corner has the hook's radius.
        private static void AddHook(List<Point> points, List<double> radii, RebarHookData hook, double diameter)
        {
            if (hook.Shape == RebarHookData.RebarHookShapeEnum.NO_HOOK || points.Count < 2) return;
            Vector w = new Vector(points[0] - points[1]);
            w.Normalize();
            Vector n = Vector.Cross(w, points.Count > 2 ? new Vector(points[2] - points[1]) : new Vector());
            if (n.GetLength() < 1e-9) n = Vector.Cross(w, new Vector(0, 0, 1));
            if (n.GetLength() < 1e-9) n = Vector.Cross(w, new Vector(1, 0, 0));
            Vector s = Vector.Cross(n, w);
            s.Normalize(hook.Angle < 0 ? -1 : 1);
            Func<double, Vector> along = t => new Vector(w * Math.Cos(t) + s * Math.Sin(t));
            double angle = Math.Abs(hook.Angle) * Math.PI / 180, rho = hook.Radius + diameter / 2, turned = 0;
            Point p = points[0];
            points.RemoveAt(0);
            foreach (double bend in angle > Math.PI / 2 ? new[] { Math.PI / 2, angle - Math.PI / 2 } : new[] { angle })
            {
                double tangent = rho * Math.Tan(bend / 2);
                Point corner = p + along(turned) * tangent;
                turned += bend;
                p = corner + along(turned) * tangent;
                points.Insert(0, corner);
                radii.Insert(0, hook.Radius);
            }
            points.Insert(0, p + along(turned) * hook.Length);
        }

        protected override void Rebase(Matrix m)
        {
            Polygon = new Polygon { Points = new ArrayList(Polygon.Points.Cast<Point>().Select(m.Transform).ToList()) };
            RadiusValues = new ArrayList(RadiusValues);
            StartHook = StartHook.Copy();
            EndHook = EndHook.Copy();
        }

        protected override string Describe()
        {
            return "size " + Size + ", polygon " + string.Join(" ", Polygon.Points.Cast<Point>());
        }
    }

    public class SingleRebar : Reinforcement
    {
    }

    public class RebarGroup : Reinforcement
    {
    }

    public class RebarMesh : Reinforcement
    {
    }

    public class CircleRebarGroup : Reinforcement
    {
        public enum CircleRebarGroupStirrupTypeEnum { STIRRUP_TYPE_POLYGONAL, STIRRUP_TYPE_SPIRAL }

        public CircleRebarGroupStirrupTypeEnum StirrupType { get; set; }
        public ArrayList Spacings { get; set; } = new ArrayList();
        public double StartPointOffsetValue { get; set; }
        public double EndPointOffsetValue { get; set; }

        protected override void Rebase(Matrix m)
        {
            base.Rebase(m);
            Spacings = new ArrayList(Spacings);
        }
    }
}
