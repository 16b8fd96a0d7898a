// Plain stand-in of the CAD host's dialog controls, written from the plug-in's calls. It is not the
// host's code. Attribute files are "<name>.<form class name>" files of "attribute=value" lines in
// EnvironmentFiles.PropertyFileDirectories (saved to the first folder, loaded from the first that
// holds the name).
namespace Tekla.Structures.Dialog.UIControls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Tekla.Structures.Catalogs;

    /// <summary>Saves and loads the form's bound values as named attribute files.</summary>
    public class SaveLoad : UserControl
    {
        private readonly ComboBox fileName = new ComboBox();

        public SaveLoad()
        {
            Height = 30;
            fileName.SetBounds(4, 4, 200, 21);
            fileName.DropDown += (s, e) => ListFiles();
            var load = new Button { Text = "Load", Bounds = new Rectangle(210, 3, 75, 23) };
            load.Click += (s, e) => LoadFile();
            var save = new Button { Text = "Save as", Bounds = new Rectangle(290, 3, 75, 23) };
            save.Click += (s, e) => SaveFile();
            Controls.AddRange(new Control[] { fileName, load, save });
        }

        private string Extension
        {
            get { return "." + FindForm().GetType().Name; }
        }

        private void ListFiles()
        {
            fileName.Items.Clear();
            foreach (string directory in EnvironmentFiles.PropertyFileDirectories)
                foreach (string file in Directory.GetFiles(directory, "*" + Extension))
                {
                    string name = Path.GetFileName(file);
                    name = name.Substring(0, name.Length - Extension.Length);
                    if (!fileName.Items.Contains(name))
                        fileName.Items.Add(name);
                }
        }

        private void LoadFile()
        {
            foreach (string directory in EnvironmentFiles.PropertyFileDirectories)
            {
                string path = Path.Combine(directory, fileName.Text + Extension);
                if (!File.Exists(path))
                    continue;
                var values = new Dictionary<string, object>();
                foreach (string line in File.ReadAllLines(path))
                {
                    int equals = line.IndexOf('=');
                    if (equals > 0)
                        values[line.Substring(0, equals)] = line.Substring(equals + 1);
                }
                ((PluginFormBase)FindForm()).LoadValues(values);
                return;
            }
        }

        private void SaveFile()
        {
            if (EnvironmentFiles.PropertyFileDirectories.Count == 0)
                return;
            var values = ((PluginFormBase)FindForm()).ReadValues();
            File.WriteAllLines(Path.Combine(EnvironmentFiles.PropertyFileDirectories[0], fileName.Text + Extension),
                values.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }
    }

    /// <summary>The row of dialog buttons; each raises its own event.</summary>
    public class OkApplyModifyGetOnOffCancel : UserControl
    {
        public event EventHandler OkClicked, ApplyClicked, ModifyClicked, GetClicked, OnOffClicked, CancelClicked;

        public OkApplyModifyGetOnOffCancel()
        {
            Height = 32;
            AddButton("OK", 0, (s, e) => OkClicked?.Invoke(this, e));
            AddButton("Apply", 1, (s, e) => ApplyClicked?.Invoke(this, e));
            AddButton("Modify", 2, (s, e) => ModifyClicked?.Invoke(this, e));
            AddButton("Get", 3, (s, e) => GetClicked?.Invoke(this, e));
            AddButton("On/Off", 4, (s, e) => OnOffClicked?.Invoke(this, e));
            AddButton("Cancel", 5, (s, e) => CancelClicked?.Invoke(this, e));
        }

        private void AddButton(string text, int slot, EventHandler click)
        {
            var button = new Button { Text = text, Name = text, Bounds = new Rectangle(4 + slot * 80, 4, 75, 23) };
            button.Click += click;
            Controls.Add(button);
        }
    }

    /// <summary>A drop-down list with a tool tip; its ImageList holds no images here, so items show as text.</summary>
    public class ImageListComboBox : ComboBox
    {
        private readonly ToolTip toolTip = new ToolTip();
        private string toolTipText;

        public ImageListComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public ImageList ImageList { get; set; }

        public string ToolTipText
        {
            get { return toolTipText; }
            set
            {
                toolTipText = value;
                toolTip.SetToolTip(this, value);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                toolTip.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A button that lists the catalog's items; picking one sets SelectedNumber and SelectedName
    /// and raises SelectionDone. Setting SelectedNumber in code raises nothing.
    /// </summary>
    public class ComponentCatalog : Button
    {
        public event EventHandler SelectionDone;

        public int SelectedNumber { get; set; }

        public string SelectedName { get; set; } = string.Empty;

        public ComponentCatalog()
        {
            Text = "...";
        }

        /// <summary>
        /// Tekla Structures opens its own component catalog here; this stub shows a plain list form
        /// titled "Catalog" built from the catalog items.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            var items = new List<ComponentItem>();
            ComponentItemEnumerator enumerator = new CatalogHandler().GetComponentItems();
            while (enumerator.MoveNext())
                items.Add(enumerator.Current);
            using (var picker = new Form { Text = "Catalog", Size = new Size(320, 400), StartPosition = FormStartPosition.CenterParent })
            {
                var list = new ListBox { Dock = DockStyle.Fill };
                list.Items.AddRange(items.Select(i => (object)(i.Number + "  " + i.Name)).ToArray());
                list.DoubleClick += (s, a) => picker.DialogResult = DialogResult.OK;
                var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                picker.Controls.AddRange(new Control[] { list, ok });
                picker.AcceptButton = ok;
                if (picker.ShowDialog(FindForm()) != DialogResult.OK || list.SelectedIndex < 0)
                    return;
                SelectedNumber = items[list.SelectedIndex].Number;
                SelectedName = items[list.SelectedIndex].Name;
            }
            SelectionDone?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BindableRadioButton : RadioButton
    {
    }

    public class LocalizeForm
    {
        public static readonly Translator Localization = new Translator();

        /// <summary>The host's translations; the stand-in starts with none.</summary>
        public class Translator
        {
            public Dictionary<string, string> Texts { get; } = new Dictionary<string, string>();

            public string GetText(string key)
            {
                string text;
                return Texts.TryGetValue(key, out text) ? text : "Can't get translation for " + key;
            }
        }
    }
}
