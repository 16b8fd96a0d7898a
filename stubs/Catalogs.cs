// Plain stand-in of the CAD host's component catalog API, written from the plug-in's calls. It is
// not the host's code: the catalog is the static list CatalogHandler.Items, which the host fills.
using System.Collections.Generic;

namespace Tekla.Structures.Catalogs
{
    public class ComponentItem
    {
        /// <summary>Starts at 1, so default(ComponentTypeEnum) is none of the types.</summary>
        public enum ComponentTypeEnum { CONNECTION = 1, COMPONENT, SEAM, DETAIL, CUSTOM_PART }

        public string Name { get; set; }
        public int Number { get; set; }
        public ComponentTypeEnum Type { get; set; }
    }

    public class CatalogHandler
    {
        public static List<ComponentItem> Items { get; } = new List<ComponentItem>();

        public ComponentItemEnumerator GetComponentItems()
        {
            return new ComponentItemEnumerator(new List<ComponentItem>(Items));
        }
    }

    public class ComponentItemEnumerator
    {
        private readonly List<ComponentItem> items;
        private int index = -1;

        internal ComponentItemEnumerator(List<ComponentItem> items)
        {
            this.items = items;
        }

        public int GetSize()
        {
            return items.Count;
        }

        public bool MoveNext()
        {
            return ++index < items.Count;
        }

        public ComponentItem Current
        {
            get { return items[index]; }
        }
    }
}
