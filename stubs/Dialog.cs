// Plain stand-in of the CAD host's dialog API (plug-in form base, dialog settings, attribute file
// folders), written from the plug-in's calls. It is not the host's code.
//
// Binding: the form's InitializeComponent calls Bind(control, attribute name, type, filter box)
// once for each [StructuresField] attribute. A combo box holds an int attribute as its
// SelectedIndex; a text box holds its attribute as text, parsed with the invariant culture.
// Attributes holds the plug-in's stored values by attribute name; a name absent from it is unset.
namespace Tekla.Structures.Dialog
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Forms;

    public class PluginFormBase : Form
    {
        /// <summary>Raised by Apply and Modify with a copy of the stored attributes.</summary>
        public static event Action<Dictionary<string, object>> Applied;

        /// <summary>Raised after Get or a loaded attribute file has put values into the controls.</summary>
        public event EventHandler AttributesLoaded;

        /// <summary>The plug-in's stored attributes, by attribute name.</summary>
        public Dictionary<string, object> Attributes { get; } = new Dictionary<string, object>();

        private readonly Dictionary<Control, string> names = new Dictionary<Control, string>();
        private readonly Dictionary<Control, Type> types = new Dictionary<Control, Type>();
        private readonly Dictionary<Control, CheckBox> filters = new Dictionary<Control, CheckBox>();

        protected void Bind(Control control, string attributeName, Type type, CheckBox filter)
        {
            names[control] = attributeName;
            types[control] = type;
            filters[control] = filter;
        }

        /// <summary>Stores every bound value; a value that can't be read leaves its attribute unset.</summary>
        public void Apply()
        {
            Store(false);
        }

        /// <summary>Stores the values whose filter box is ticked.</summary>
        public void Modify()
        {
            Store(true);
        }

        private void Store(bool tickedOnly)
        {
            foreach (KeyValuePair<Control, string> pair in names)
            {
                if (tickedOnly && !filters[pair.Key].Checked)
                    continue;
                object value = ReadControl(pair.Key);
                if (value == null)
                    Attributes.Remove(pair.Value);
                else
                    Attributes[pair.Value] = value;
            }
            Applied?.Invoke(new Dictionary<string, object>(Attributes));
        }

        /// <summary>Loads the stored attributes back into their controls.</summary>
        public void Get()
        {
            LoadValues(Attributes);
        }

        public void ToggleSelection()
        {
            foreach (CheckBox filter in filters.Values)
                filter.Checked = !filter.Checked;
        }

        /// <summary>Sets the dialog's value of the control's attribute; Apply stores it.</summary>
        public void SetAttributeValue(Control control, object value)
        {
            WriteControl(control, value);
        }

        /// <summary>The dialog's value of the attribute, else its stored value, else unset: default(T), "" for text.</summary>
        public T GetAttributeValue<T>(string attributeName)
        {
            object value = null;
            foreach (KeyValuePair<Control, string> pair in names)
                if (pair.Value == attributeName)
                    value = ReadControl(pair.Key);
            if (value == null)
                Attributes.TryGetValue(attributeName, out value);
            if (value == null && typeof(T) == typeof(string))
                value = string.Empty;
            return value == null ? default(T) : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>The current value of every bound control that has one (used by SaveLoad).</summary>
        internal Dictionary<string, object> ReadValues()
        {
            var values = new Dictionary<string, object>();
            foreach (KeyValuePair<Control, string> pair in names)
            {
                object value = ReadControl(pair.Key);
                if (value != null)
                    values[pair.Value] = value;
            }
            return values;
        }

        /// <summary>Puts the given values into the controls bound to their names (used by Get and SaveLoad).</summary>
        internal void LoadValues(IDictionary<string, object> values)
        {
            foreach (KeyValuePair<Control, string> pair in names)
                if (values.ContainsKey(pair.Value))
                    WriteControl(pair.Key, values[pair.Value]);
            AttributesLoaded?.Invoke(this, EventArgs.Empty);
        }

        private object ReadControl(Control control)
        {
            ComboBox combo = control as ComboBox;
            if (combo != null)
                return combo.SelectedIndex < 0 ? null : (object)combo.SelectedIndex;
            Type type = types.ContainsKey(control) ? types[control] : typeof(string);
            try
            {
                return Convert.ChangeType(control.Text.Trim(), type, CultureInfo.InvariantCulture);
            }
            catch
            {
                return null;
            }
        }

        private static void WriteControl(Control control, object value)
        {
            ComboBox combo = control as ComboBox;
            if (combo != null)
            {
                int index = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                combo.SelectedIndex = index >= 0 && index < combo.Items.Count ? index : -1;
            }
            else
            {
                control.Text = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }

    public static class Dialogs
    {
        /// <summary>The stand-in has no dialog settings to load.</summary>
        public static void SetSettings(string settings)
        {
        }
    }

    public static class EnvironmentFiles
    {
        /// <summary>The folders where attribute files live, searched in order; the host fills it.</summary>
        public static List<string> PropertyFileDirectories { get; } = new List<string>();
    }
}
