// Plain stand-in of the CAD host's API (the model, its work plane and its objects), written from
// the plug-in's calls. The model is one in-memory store for the whole process.
//
// Coordinates: the store keeps every object in global coordinates. An object in the caller's
// hands holds its points in the work plane that was current when they were given or read:
// Insert and Modify convert them to global with the current work plane; Select,
// Model.SelectModelObject, GetCoordinateSystem, GetSolid and GetReportProperty answer in the
// work plane current at the call. A TransformationPlane built with arguments reads them in the
// work plane current at construction; new TransformationPlane() is the global plane.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures
{
    public class Identifier
    {
        public int ID { get; set; }
    }

    public enum PositionTypeEnum { MIDDLE_PLANE, COLLISION_PLANE }

    public enum AutoDirectionTypeEnum { AUTODIR_NA, AUTODIR_DIAGONAL }
}

namespace Tekla.Structures.Model
{
    public class Model
    {
        private static readonly List<ModelObject> store = new List<ModelObject>();
        private static int lastId;
        internal static TransformationPlane Plane = new TransformationPlane();

        // For the example host and tests: copies of what the model holds, in insertion order, in
        // global coordinates.
        public static List<ModelObject> GetObjects()
        {
            Matrix identity = new TransformationPlane().TransformationMatrixToGlobal;
            return store.Select(o => o.Copy(identity)).ToList();
        }

        // For tests: empties the model and returns to the global work plane.
        public static void Reset()
        {
            store.Clear();
            lastId = 0;
            Plane = new TransformationPlane();
        }

        public WorkPlaneHandler GetWorkPlaneHandler() { return new WorkPlaneHandler(); }

        public ModelObject SelectModelObject(Identifier id)
        {
            ModelObject stored = Find(id);
            return stored == null ? null : stored.Copy(Plane.TransformationMatrixToLocal);
        }

        internal static ModelObject Find(Identifier id)
        {
            return id == null || id.ID == 0 ? null : store.Find(o => o.Identifier.ID == id.ID);
        }

        internal static void Add(ModelObject o)
        {
            o.Identifier = new Identifier { ID = ++lastId };
            store.Add(o.Copy(Plane.TransformationMatrixToGlobal));
        }

        internal static bool Replace(ModelObject o)
        {
            int i = store.IndexOf(Find(o.Identifier));
            if (i < 0) return false;
            store[i] = o.Copy(Plane.TransformationMatrixToGlobal);
            return true;
        }

        internal static bool Remove(ModelObject o) { return store.Remove(Find(o.Identifier)); }
    }

    public class WorkPlaneHandler
    {
        public TransformationPlane GetCurrentTransformationPlane() { return Model.Plane; }

        public bool SetCurrentTransformationPlane(TransformationPlane plane)
        {
            Model.Plane = plane;
            return true;
        }
    }

    public class TransformationPlane
    {
        // The plane's frame in global coordinates, orthonormal.
        private readonly Point o;
        private readonly Vector x, y, z;

        public TransformationPlane()
        {
            o = new Point();
            x = new Vector(1, 0, 0);
            y = new Vector(0, 1, 0);
            z = new Vector(0, 0, 1);
        }

        public TransformationPlane(CoordinateSystem cs) : this(cs.Origin, cs.AxisX, cs.AxisY) { }

        public TransformationPlane(Point origin, Vector axisX, Vector axisY)
        {
            Matrix toGlobal = Model.Plane.TransformationMatrixToGlobal;
            o = toGlobal.Transform(origin);
            x = toGlobal.TransformVector(axisX);
            x.Normalize();
            z = Vector.Cross(x, toGlobal.TransformVector(axisY));
            z.Normalize();
            y = Vector.Cross(z, x);
        }

        public Matrix TransformationMatrixToGlobal { get { return Matrix.ToGlobal(o, x, y, z); } }

        public Matrix TransformationMatrixToLocal { get { return Matrix.ToLocal(o, x, y, z); } }
    }

    public abstract class ModelObject
    {
        public Identifier Identifier { get; set; } = new Identifier();

        public virtual bool Insert()
        {
            if (!Linked()) return false;
            Model.Add(this);
            return true;
        }

        public virtual bool Modify() { return Linked() && Model.Replace(this); }

        public bool Delete() { return Model.Remove(this); }

        // Reads the object back from the model, in the current work plane.
        public bool Select()
        {
            ModelObject stored = Model.Find(Identifier);
            if (stored == null) return false;
            ModelObject fresh = stored.Copy(Model.Plane.TransformationMatrixToLocal);
            for (Type t = GetType(); t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(this, f.GetValue(fresh));
            return true;
        }

        public override string ToString()
        {
            return GetType().Name + " " + Identifier.ID + " " + Describe();
        }

        // A copy with its own points, moved by m.
        internal ModelObject Copy(Matrix m)
        {
            ModelObject c = (ModelObject)MemberwiseClone();
            c.Identifier = new Identifier { ID = Identifier.ID };
            c.Rebase(m);
            return c;
        }

        // This object in global coordinates: the stored one, else its own data read in the current work plane.
        internal ModelObject Global() { return Model.Find(Identifier) ?? Copy(Model.Plane.TransformationMatrixToGlobal); }

        protected abstract void Rebase(Matrix m);

        protected abstract string Describe();

        // Objects that refer to others can only be stored when those are in the model.
        protected virtual bool Linked() { return true; }

        protected static bool InModel(ModelObject o) { return o != null && Model.Find(o.Identifier) != null; }

        protected static string Id(ModelObject o) { return o == null ? "-" : o.Identifier.ID.ToString(); }
    }

    public class ModelObjectEnumerator : IEnumerator
    {
        private readonly IList items;
        private int index = -1;

        internal ModelObjectEnumerator(IList items) { this.items = items; }

        public ModelObject Current { get { return (ModelObject)items[index]; } }

        object IEnumerator.Current { get { return Current; } }

        public bool MoveNext() { return ++index < items.Count; }

        public void Reset() { index = -1; }
    }

    public class Profile
    {
        public string ProfileString { get; set; } = "";

        // The first numbers in the profile text, e.g. "PL20*200" gives 20 and 200.
        internal double[] Numbers()
        {
            return Regex.Matches(ProfileString ?? "", @"\d+(\.\d+)?").Cast<System.Text.RegularExpressions.Match>()
                .Select(m => double.Parse(m.Value, CultureInfo.InvariantCulture)).ToArray();
        }
    }

    public class Position
    {
        public enum DepthEnum { MIDDLE }

        public enum PlaneEnum { MIDDLE }

        public DepthEnum Depth { get; set; }
        public PlaneEnum Plane { get; set; }
    }

    public class Assembly : ModelObject
    {
        private readonly ModelObject mainPart;
        private ArrayList subAssemblies = new ArrayList();

        internal Assembly(ModelObject mainPart) { this.mainPart = mainPart; }

        public ModelObject GetMainPart() { return mainPart; }

        public ArrayList GetSubAssemblies() { return new ArrayList(subAssemblies); }

        public bool Remove(Assembly assembly)
        {
            bool had = subAssemblies.Contains(assembly);
            subAssemblies.Remove(assembly);
            return had;
        }

        // An assembly lives with its main part: saving it needs the main part in the model.
        public override bool Modify() { return InModel(mainPart); }

        protected override void Rebase(Matrix m) { subAssemblies = new ArrayList(subAssemblies); }

        protected override string Describe() { return "main part " + Id(mainPart) + ", " + subAssemblies.Count + " sub-assemblies"; }
    }
}
