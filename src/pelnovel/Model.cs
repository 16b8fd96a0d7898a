using Tekla.Structures.Model;

namespace pelnovel
{
    /// <summary>
    /// The host model, with model operations of this library.
    /// </summary>
    public class Model : Tekla.Structures.Model.Model
    {
        /// <summary>
        /// Cuts part by cutter: the cutter is inserted as a boolean operative part, the cut is
        /// made, and the cutter itself is deleted again.
        /// </summary>
        public static bool PartCut(Part part, Part cutter)
        {
            cutter.Class = BooleanPart.BooleanOperativeClassName;
            cutter.Insert();
            BooleanPart cut = new BooleanPart();
            cut.Father = part;
            cut.SetOperativePart(cutter);
            bool inserted = cut.Insert();
            cutter.Delete();
            return inserted;
        }
    }
}
