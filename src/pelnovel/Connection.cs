/*
 * Turns dialog weld settings into host Weld objects and inserts copies of them between parts.
 * GetWeldList maps each weldStructureData entry, field by field, onto a new Weld that is not yet
 * inserted. ConnectPartToPart takes one such Weld as a template, copies it through CopyWeld, joins
 * the beam as main object to the part as secondary object, and inserts the copy. The template
 * itself is never bound to parts or inserted here, so the same template can be reused for every
 * joint.
 */
using System.Collections.Generic;
using Tekla.Structures.Model;

namespace pelnovel
{
    public class Connection
    {
        /// <summary>
        /// One weld as set in the dialog. Fields ending in 2 are the below side.
        /// </summary>
        public struct weldStructureData
        {
            /// <summary>
            /// An int flag: GetWeldList treats any nonzero value, such as 1 or -1, as an around
            /// weld.
            /// </summary>
            public int around;
            public double cc;
            public double cc2;
            public double effective_throat_above;
            public double effective_throat_below;
            public double root_face_thick_above;
            public double root_face_thick_below;
            public double root_opening_above;
            public double root_opening_below;
            public int finish;
            public int finish2;
            /// <summary>
            /// ftype and ftype2 feed ContourAbove and ContourBelow, while type and type2 give
            /// TypeAbove and TypeBelow, and wtype gives ProcessType.
            /// </summary>
            public int ftype;
            public int ftype2;
            public double length;
            public double length2;
            public double size;
            public double size2;
            public string text;
            public int type;
            public int type2;
            public int wtype;
            public double angle;
            public double angle2;
        }

        /// <summary>
        /// A weld, not yet inserted, for each entry.
        /// </summary>
        public static List<Weld> GetWeldList(ref List<weldStructureData> data)
        {
            // Welds come out in the order of the entries, and an empty list gives an empty result.
            // The list is passed by ref but is only read, never replaced.
            List<Weld> welds = new List<Weld>();
            foreach (weldStructureData d in data)
            {
                Weld weld = new Weld();
                weld.AroundWeld = d.around != 0;
                weld.PitchAbove = d.cc;
                weld.PitchBelow = d.cc2;
                weld.EffectiveThroatAbove = d.effective_throat_above;
                weld.EffectiveThroatBelow = d.effective_throat_below;
                weld.RootFaceAbove = d.root_face_thick_above;
                weld.RootFaceBelow = d.root_face_thick_below;
                weld.RootOpeningAbove = d.root_opening_above;
                weld.RootOpeningBelow = d.root_opening_below;
                weld.FinishAbove = d.finish;
                weld.FinishBelow = d.finish2;
                weld.ContourAbove = d.ftype;
                weld.ContourBelow = d.ftype2;
                weld.LengthAbove = d.length;
                weld.LengthBelow = d.length2;
                weld.SizeAbove = d.size;
                weld.SizeBelow = d.size2;
                weld.ReferenceText = d.text;
                weld.TypeAbove = d.type;
                weld.TypeBelow = d.type2;
                weld.ProcessType = d.wtype;
                weld.AngleAbove = d.angle;
                weld.AngleBelow = d.angle2;
                welds.Add(weld);
            }
            return welds;
        }

        /// <summary>
        /// Welds part to beam with a copy of the given weld, made as a site or a shop weld by the
        /// type; any other value makes no weld. True if the weld was inserted.
        /// </summary>
        public static bool ConnectPartToPart(Beam beam, ModelObject part, Constants.ConnectionType type, Weld weld)
        {
            // Any other value, including an int the enum does not name, such as 0, returns false
            // before any weld is made.
            if (type != Constants.ConnectionType.SITE_WELD && type != Constants.ConnectionType.SHOP_WELD)
                return false;

            // Only the copy receives MainObject and SecondaryObject, so the caller's template
            // stays unbound across repeated calls.
            Weld newWeld = CopyWeld(weld);
            newWeld.MainObject = beam;
            newWeld.SecondaryObject = part;
            // SHOP_WELD (2) gives a shop weld and SITE_WELD (1) a site weld.
            newWeld.ShopWeld = type == Constants.ConnectionType.SHOP_WELD;
            // The result of Insert is returned as it is, so false means the host did not insert
            // the weld.
            return newWeld.Insert();
        }

        // The same weld settings on a new weld, so one template serves many joints.
        private static Weld CopyWeld(Weld weld)
        {
            // Copies exactly the 23 properties that GetWeldList sets. Any other Weld property
            // keeps the default of a new Weld.
            Weld copy = new Weld();
            copy.AroundWeld = weld.AroundWeld;
            copy.PitchAbove = weld.PitchAbove;
            copy.PitchBelow = weld.PitchBelow;
            copy.EffectiveThroatAbove = weld.EffectiveThroatAbove;
            copy.EffectiveThroatBelow = weld.EffectiveThroatBelow;
            copy.RootFaceAbove = weld.RootFaceAbove;
            copy.RootFaceBelow = weld.RootFaceBelow;
            copy.RootOpeningAbove = weld.RootOpeningAbove;
            copy.RootOpeningBelow = weld.RootOpeningBelow;
            copy.FinishAbove = weld.FinishAbove;
            copy.FinishBelow = weld.FinishBelow;
            copy.ContourAbove = weld.ContourAbove;
            copy.ContourBelow = weld.ContourBelow;
            copy.LengthAbove = weld.LengthAbove;
            copy.LengthBelow = weld.LengthBelow;
            copy.SizeAbove = weld.SizeAbove;
            copy.SizeBelow = weld.SizeBelow;
            copy.ReferenceText = weld.ReferenceText;
            copy.TypeAbove = weld.TypeAbove;
            copy.TypeBelow = weld.TypeBelow;
            copy.ProcessType = weld.ProcessType;
            copy.AngleAbove = weld.AngleAbove;
            copy.AngleBelow = weld.AngleBelow;
            return copy;
        }
    }
}
