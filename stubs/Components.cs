// Plain stand-in of the CAD host's API (components, details, seams, connections, cuts, welds),
// written from the plug-in's calls. They record what they are given and are stored on Insert;
// the stand-in runs no component code, so a component makes no child objects.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    public class Polygon
    {
        public ArrayList Points { get; set; } = new ArrayList();
    }

    public class ComponentInput
    {
        // Input objects, polygons and points, in the order given.
        private List<object> items = new List<object>();

        public bool AddInputObject(ModelObject o) { items.Add(o); return true; }

        public bool AddInputPolygon(Polygon polygon) { items.Add(polygon); return true; }

        public bool AddOneInputPosition(Point point) { items.Add(point); return true; }

        internal IEnumerable<ModelObject> Objects() { return items.OfType<ModelObject>(); }

        internal ComponentInput Moved(Matrix m)
        {
            return new ComponentInput
            {
                items = items.Select(i => i is Point ? m.Transform((Point)i)
                    : i is Polygon ? new Polygon { Points = new ArrayList(((Polygon)i).Points.Cast<Point>().Select(m.Transform).ToList()) }
                    : i).ToList()
            };
        }

        public override string ToString()
        {
            return string.Join(" ", items.Select(i => i is ModelObject ? "object " + ((ModelObject)i).Identifier.ID
                : i is Polygon ? "polygon " + string.Join(" ", ((Polygon)i).Points.Cast<Point>()) : i.ToString()));
        }
    }

    // What components, details, seams and connections have in common.
    public abstract class BaseComponent : ModelObject
    {
        private string attributeFile = "";
        private Dictionary<string, object> attributes = new Dictionary<string, object>();
        private ModelObject primary;
        private List<ModelObject> secondaries = new List<ModelObject>();
        private Point referencePoint;
        private List<Point> inputPositions = new List<Point>();
        private ComponentInput input = new ComponentInput();

        public string Name { get; set; } = "";
        public int Number { get; set; }
        public Vector UpVector { get; set; } = new Vector();
        public AutoDirectionTypeEnum AutoDirectionType { get; set; }
        public PositionTypeEnum PositionType { get; set; }
        public bool AutoPosition { get; set; }

        /// <summary>
        /// Only records the file name and returns true. No attribute file is read, so the stored
        /// attributes are only those given by SetAttribute, whereas Tekla loads the values stored
        /// in the file.
        /// </summary>
        public bool LoadAttributesFromFile(string file)
        {
            attributeFile = file;
            return true;
        }

        public bool SetAttribute(string name, int value) { attributes[name] = value; return true; }

        public bool SetAttribute(string name, double value) { attributes[name] = value; return true; }

        public bool SetPrimaryObject(ModelObject o) { primary = o; return true; }

        public bool SetSecondaryObject(ModelObject o) { secondaries.Add(o); return true; }

        public bool SetReferencePoint(Point p) { referencePoint = p; return true; }

        public bool SetInputPositions(Point start, Point end)
        {
            inputPositions = new List<Point> { start, end };
            return true;
        }

        public bool SetComponentInput(ComponentInput componentInput)
        {
            input = componentInput;
            return true;
        }

        // Stored only with a name or a catalog number and with all its input parts in the model.
        protected override bool Linked()
        {
            IEnumerable<ModelObject> parts = secondaries.Concat(input.Objects());
            if (primary != null) parts = parts.Concat(new[] { primary });
            return (Name != "" || Number > 0) && parts.All(InModel);
        }

        protected override void Rebase(Matrix m)
        {
            attributes = new Dictionary<string, object>(attributes);
            secondaries = new List<ModelObject>(secondaries);
            referencePoint = referencePoint == null ? null : m.Transform(referencePoint);
            inputPositions = inputPositions.Select(m.Transform).ToList();
            UpVector = m.TransformVector(UpVector);
            input = input.Moved(m);
        }

        protected override string Describe()
        {
            return "\"" + Name + "\" number " + Number + ", attributes from " + attributeFile
                + string.Concat(attributes.Select(a => ", " + a.Key + "=" + a.Value))
                + ", primary " + Id(primary) + ", secondary " + string.Join(" ", secondaries.Select(Id))
                + (referencePoint == null ? "" : ", reference " + referencePoint)
                + (inputPositions.Count == 0 ? "" : ", positions " + string.Join(" ", inputPositions))
                + ", input " + input + ", up " + UpVector + ", " + AutoDirectionType + ", " + PositionType;
        }
    }

    public class Component : BaseComponent
    {
        public Component() { }

        public Component(ComponentInput componentInput) { SetComponentInput(componentInput); }

        public ModelObjectEnumerator GetChildren() { return new ModelObjectEnumerator(new ArrayList()); }
    }

    public class Detail : BaseComponent
    {
    }

    public class Seam : BaseComponent
    {
    }

    public class Connection : BaseComponent
    {
    }

    public class Plane
    {
        public Point Origin { get; set; } = new Point();
        public Vector AxisX { get; set; } = new Vector(1, 0, 0);
        public Vector AxisY { get; set; } = new Vector(0, 1, 0);
    }

    // A cut or fit of the father part by a plane.
    public abstract class PlaneOperation : ModelObject
    {
        public Plane Plane { get; set; } = new Plane();
        public ModelObject Father { get; set; }

        protected override bool Linked() { return InModel(Father); }

        protected override void Rebase(Matrix m)
        {
            Plane = new Plane { Origin = m.Transform(Plane.Origin), AxisX = m.TransformVector(Plane.AxisX), AxisY = m.TransformVector(Plane.AxisY) };
        }

        protected override string Describe()
        {
            return "father " + Id(Father) + ", plane at " + Plane.Origin + " x " + Plane.AxisX + " y " + Plane.AxisY;
        }
    }

    public class CutPlane : PlaneOperation
    {
    }

    public class Fitting : PlaneOperation
    {
    }

    // A weld between two parts, with its settings for the side above and below the line.
    public class Weld : ModelObject
    {
        public ModelObject MainObject { get; set; }
        public ModelObject SecondaryObject { get; set; }
        public bool ShopWeld { get; set; }
        public bool AroundWeld { get; set; }
        public int ProcessType { get; set; }
        public string ReferenceText { get; set; } = "";
        public double SizeAbove { get; set; }
        public double SizeBelow { get; set; }
        public int TypeAbove { get; set; }
        public int TypeBelow { get; set; }
        public double AngleAbove { get; set; }
        public double AngleBelow { get; set; }
        public int ContourAbove { get; set; }
        public int ContourBelow { get; set; }
        public int FinishAbove { get; set; }
        public int FinishBelow { get; set; }
        public double LengthAbove { get; set; }
        public double LengthBelow { get; set; }
        public double PitchAbove { get; set; }
        public double PitchBelow { get; set; }
        public double EffectiveThroatAbove { get; set; }
        public double EffectiveThroatBelow { get; set; }
        public double RootFaceAbove { get; set; }
        public double RootFaceBelow { get; set; }
        public double RootOpeningAbove { get; set; }
        public double RootOpeningBelow { get; set; }

        protected override bool Linked() { return InModel(MainObject) && InModel(SecondaryObject); }

        protected override void Rebase(Matrix m) { }

        protected override string Describe()
        {
            return "main " + Id(MainObject) + ", secondary " + Id(SecondaryObject) + (ShopWeld ? ", shop" : ", site") + ", size " + SizeAbove + "/" + SizeBelow;
        }
    }

    // A cut of the father part by the shape of an operative part, which the cut keeps as its own copy.
    public class BooleanPart : ModelObject
    {
        public const string BooleanOperativeClassName = "BOOLEAN";

        public ModelObject Father { get; set; }
        public Part OperativePart { get; private set; }

        public bool SetOperativePart(Part part)
        {
            OperativePart = part;
            return true;
        }

        protected override bool Linked() { return InModel(Father) && InModel(OperativePart); }

        protected override void Rebase(Matrix m) { OperativePart = OperativePart == null ? null : (Part)OperativePart.Copy(m); }

        protected override string Describe() { return "father " + Id(Father) + ", operative " + OperativePart; }
    }
}
