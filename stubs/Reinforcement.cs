// Plain stand-in of the CAD host's API (reinforcement), written from the plug-in's calls.
// A bar follows its polygon; its diameter is the first number of its size, and every bend has
// the first of its radius values. Hooks are recorded (no hook is the only shape) and add no legs to the geometry.
using System.Collections;
using System.Linq;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    public class RebarHookData
    {
        public enum RebarHookShapeEnum { NO_HOOK }

        public RebarHookShapeEnum Shape { get; set; }
        public double Angle { get; set; }
        public double Radius { get; set; }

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
            double radius = RadiusValues.Count > 0 ? System.Convert.ToDouble(RadiusValues[0]) : 0;
            return new ArrayList
            {
                new RebarGeometry
                {
                    Shape = new PolyLine(bar.Polygon.Points),
                    Diameter = size.Length > 0 ? size[0] : 0,
                    BendingRadiuses = new ArrayList(Enumerable.Repeat(radius, System.Math.Max(0, bar.Polygon.Points.Count - 2)).ToList())
                }
            };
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
