/*
 * Event handlers for the plugin dialog's option groups and its ten connection rows. Each row pairs
 * a component catalog, a number box, a combo of attribute-file names and an attribute control.
 * When the catalog changes, its pick is written into the number box. GetAttributeFilePrefix reads
 * that box to find the component type, FillComboFromFiles lists the matching property files as
 * name stems, and the chosen stem is copied into the attribute control. Typing a number pushes it
 * back into the catalog, load handlers refill the combo with a stored default, and save handlers
 * copy the combo text out. The toggle handlers enable or disable input groups from the selected
 * index of a type selector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Tekla.Structures.Catalogs;
using Tekla.Structures.Dialog;
using Tekla.Structures.Dialog.UIControls;

namespace GarraVio
{
    public partial class GarraVioForm : PluginFormBase
    {
        /// <summary>
        /// Index 0 disables both the value and its checkbox. Any other index enables them,
        /// including -1 when nothing is selected.
        /// </summary>
        private void ToggleTypeValueA(object sender, EventArgs e)
        {

            if(TypeSelectorA.SelectedIndex == 0)
            {
                this.TypeValueA.Enabled=false;
                this.TypeCheckA.Enabled=false;
            }
            else
            {
                this.TypeValueA.Enabled=true;
                this.TypeCheckA.Enabled=true;
            }
        }

        /// <summary>
        /// Uses the same index rule as group A, but on B's controls only. The two groups never
        /// affect each other.
        /// </summary>
        private void ToggleTypeValueB(object sender, EventArgs e)
        {
            if(TypeSelectorB.SelectedIndex == 0)
            {
                this.TypeValueB.Enabled=false;
                this.TypeCheckB.Enabled=false;
            }
            else
            {
                this.TypeValueB.Enabled=true;
                this.TypeCheckB.Enabled=true;
            }
        }

        /// <summary>
        /// Switches the same twelve controls in both branches. A control added to one list must
        /// also be added to the other, or it stays stuck in one state.
        /// </summary>
        private void ToggleOptionGroupC(object sender, EventArgs e)
        {
            if(TypeSelectorC.SelectedIndex==0)
            {
                this.OptionValueC2.Enabled=false;
                this.OptionCheckC4.Enabled=false;
                this.OptionValueC1.Enabled=false;
                this.OptionCheckC3.Enabled=false;
                this.OptionValueC4.Enabled=false;
                this.OptionCheckC6.Enabled=false;
                this.OptionValueC3.Enabled=false;
                this.OptionCheckC5.Enabled=false;
                this.OptionCheckC2.Enabled=false;
                this.OptionComboC1.Enabled=false;
                this.OptionComboC2.Enabled=false;
                this.OptionCheckC1.Enabled=false;
            }
            else
            {
                this.OptionCheckC2.Enabled=true;
                this.OptionComboC1.Enabled=true;
                this.OptionComboC2.Enabled=true;
                this.OptionValueC2.Enabled=true;
                this.OptionCheckC4.Enabled=true;
                this.OptionValueC1.Enabled=true;
                this.OptionCheckC3.Enabled=true;
                this.OptionValueC4.Enabled=true;
                this.OptionCheckC6.Enabled=true;
                this.OptionValueC3.Enabled=true;
                this.OptionCheckC5.Enabled=true;
                this.OptionCheckC1.Enabled=true;
            }
        }

        /// <summary>
        /// Switches the same six controls in both branches. Index 0 disables them and any other
        /// index, -1 included, enables them.
        /// </summary>
        private void ToggleOptionGroupD(object sender, EventArgs e)
        {

            if(TypeSelectorD.SelectedIndex==0)
            {
                this.OptionComboD2.Enabled=false;
                this.OptionComboD1.Enabled=false;
                this.OptionCheckD3.Enabled=false;
                this.OptionValueD.Enabled=false;
                this.OptionCheckD2.Enabled=false;
                this.OptionCheckD1.Enabled=false;

            }
            else
            {
                this.OptionComboD2.Enabled=true;
                this.OptionComboD1.Enabled=true;
                this.OptionCheckD3.Enabled=true;
                this.OptionValueD.Enabled=true;
                this.OptionCheckD2.Enabled=true;
                this.OptionCheckD1.Enabled=true;

            }
        }

        /// <summary>
        /// The rule here is inverted: only index 2 enables the four controls. Index 0, 1, -1 or any
        /// other value disables them.
        /// </summary>
        private void ToggleFlagGroupE(object sender, EventArgs e)
        {
            if(TypeSelectorE.SelectedIndex==2)
            {

                this.FlagValueE1.Enabled=true;
                this.FlagValueE2.Enabled=true;
                this.FlagCheckE2.Enabled=true;
                this.FlagCheckE1.Enabled=true;
            }
            else
            {

                this.FlagCheckE1.Enabled=false;
                this.FlagValueE1.Enabled=false;
                this.FlagValueE2.Enabled=false;
                this.FlagCheckE2.Enabled=false;

            }

        }

        /// <summary>
        /// Stores the catalog choice in the number box: the number when it is positive, otherwise
        /// the name. GetAttributeFilePrefix relies on this same split when it reads the box back.
        /// </summary>
        private void WriteCatalogSelection(ComponentCatalog catalog, Control control)

        {
            // Example: SelectedNumber 142 puts "142" in the box. SelectedNumber 0, or any negative
            // value, puts SelectedName there instead.
            if(catalog.SelectedNumber>0)
            {
                SetAttributeValue(control, catalog.SelectedNumber.ToString());
            }
            else
            {
                SetAttributeValue(control, catalog.SelectedName);
            }
        }

        /// <summary>
        /// Finds the catalog item that the box names and maps its component type to a prefix for
        /// attribute-file patterns. It matches by number when the text parses to a positive int,
        /// and by name otherwise.
        /// </summary>
        private string GetAttributeFilePrefix(TextBox textBox)
        {

            string prefix = string.Empty;

            // A new handler enumerates the whole catalog on every call. Each catalog-change and
            // load event pays one full scan.
            var handler = new Tekla.Structures.Catalogs.CatalogHandler();
            Tekla.Structures.Catalogs.ComponentItemEnumerator items = handler.GetComponentItems();

            int number = 0;
            // When parsing fails, number stays 0, so empty or non-numeric text goes to name
            // matching. Text such as "-5" parses to -5 and also goes to name matching, where "-5"
            // is compared with item names.
            int.TryParse(textBox.Text, out number);

            // If no item matches, this keeps default(ComponentTypeEnum), the member with value 0.
            // The chain below then decides the prefix from that value.
            Tekla.Structures.Catalogs.ComponentItem.ComponentTypeEnum componentType =

                default(Tekla.Structures.Catalogs.ComponentItem.ComponentTypeEnum);
            // The first matching item wins because of the break. Name matching is exact,
            // case-sensitive string equality.
            while(items.MoveNext())
            {

                if(number > 0)
                {
                    if(items.Current.Number == number)
                    {
                        componentType = items.Current.Type;
                        break;
                    }
                }
                else
                {
                    if(items.Current.Name == textBox.Text)
                    {
                        componentType = items.Current.Type;
                        break;
                    }
                }
            }

            // CONNECTION and DETAIL share one lookup key, and COMPONENT and SEAM share another.
            // CUSTOM_PART has its own key, and any other type leaves the prefix empty.
            if(componentType == Tekla.Structures.Catalogs.ComponentItem.ComponentTypeEnum.CONNECTION)
            {
                prefix = StringLookup.ata(30728);
            }
            else if(componentType == Tekla.Structures.Catalogs.ComponentItem.ComponentTypeEnum.COMPONENT)
            {

                prefix = StringLookup.ata(30732);
            }
            else if(componentType == Tekla.Structures.Catalogs.ComponentItem.ComponentTypeEnum.SEAM)
            {

                prefix = StringLookup.ata(30732);
            }
            else if(componentType == Tekla.Structures.Catalogs.ComponentItem.ComponentTypeEnum.DETAIL)
            {

                prefix = StringLookup.ata(30728);
            }
            else if(componentType == Tekla.Structures.Catalogs.ComponentItem.ComponentTypeEnum.CUSTOM_PART)
            {
                prefix = StringLookup.ata(30720);
            }

            // With an empty prefix, the caller's file pattern is just the number box text.
            return prefix;
        }

        /// <summary>
        /// Updates the catalog only when the box parses as an int. A name written there by
        /// WriteCatalogSelection leaves the catalog selection unchanged.
        /// </summary>
        private void ApplyNumberToCatalog3(object sender, EventArgs e)
        {

            int number = 0;
            if(int.TryParse(Connection3Number.Text, out number))

            {
                Connection3Catalog.SelectedNumber = number;
            }
        }

        /// <summary>
        /// The order of steps matters. The box must hold the new pick before the prefix and pattern
        /// are read from it, and the combo must be refilled before its text is stored.
        /// </summary>
        private void OnCatalogChanged3(object sender, EventArgs e)
        {
            WriteCatalogSelection(Connection3Catalog, Connection3Number);

            // Reads the box written on the previous line, so the type lookup follows the new
            // catalog choice.
            string prefix = GetAttributeFilePrefix(Connection3Number);

            // An empty default makes FillComboFromFiles choose the preferred or first file name by
            // itself.
            FillComboFromFiles(Connection3Combo, prefix + Connection3Number.Text, string.Empty);
            // If no file matched, the combo keeps its earlier text, and that text is stored here.
            SetAttributeValue(Connection3Attribute, Connection3Combo.Text);
        }

        private void ApplyNumberToCatalog2(object sender, EventArgs e)
        {

            int number = 0;
            if(int.TryParse(Connection2Number.Text, out number))

            {
                Connection2Catalog.SelectedNumber = number;
            }
        }

        /// <summary>
        /// Row 2 follows the same order of steps as row 3, on its own controls.
        /// </summary>
        private void OnCatalogChanged2(object sender, EventArgs e)
        {
            WriteCatalogSelection(Connection2Catalog, Connection2Number);
            string prefix = GetAttributeFilePrefix(Connection2Number);
            FillComboFromFiles(Connection2Combo, prefix + Connection2Number.Text, string.Empty);
            SetAttributeValue(Connection2Attribute, Connection2Combo.Text);
        }

        private void ApplyNumberToCatalog1(object sender, EventArgs e)
        {

            int number = 0;
            if(int.TryParse(Connection1Number.Text, out number))

            {
                Connection1Catalog.SelectedNumber = number;
            }
        }

        /// <summary>
        /// Row 1 follows the same order of steps, using only row 1's catalog, box, combo and
        /// attribute.
        /// </summary>
        private void OnCatalogChanged1(object sender, EventArgs e)
        {
            WriteCatalogSelection(Connection1Catalog, Connection1Number);
            string prefix = GetAttributeFilePrefix(Connection1Number);
            FillComboFromFiles(Connection1Combo, prefix + Connection1Number.Text, string.Empty);
            SetAttributeValue(Connection1Attribute, Connection1Combo.Text);
        }

        private void ApplyNumberToCatalog6(object sender, EventArgs e)
        {

            int number = 0;
            if(int.TryParse(Connection6Number.Text, out number))

            {
                Connection6Catalog.SelectedNumber = number;
            }
        }

        /// <summary>
        /// Row 6 follows the same order of steps as the other rows.
        /// </summary>
        private void OnCatalogChanged6(object sender, EventArgs e)
        {
            WriteCatalogSelection(Connection6Catalog, Connection6Number);
            string prefix = GetAttributeFilePrefix(Connection6Number);
            FillComboFromFiles(Connection6Combo, prefix + Connection6Number.Text, string.Empty);
            SetAttributeValue(Connection6Attribute, Connection6Combo.Text);
        }

        private void ApplyNumberToCatalog5(object sender, EventArgs e)
        {

            int number = 0;
            if(int.TryParse(Connection5Number.Text, out number))

            {
                Connection5Catalog.SelectedNumber = number;
            }
        }

        private void OnCatalogChanged5(object sender, EventArgs e)
        {
            WriteCatalogSelection(Connection5Catalog, Connection5Number);
            string prefix = GetAttributeFilePrefix(Connection5Number);
            FillComboFromFiles(Connection5Combo, prefix + Connection5Number.Text, string.Empty);
            SetAttributeValue(Connection5Attribute, Connection5Combo.Text);
        }

        private void ApplyNumberToCatalog4(object sender, EventArgs e)
        {

            int number = 0;
            if(int.TryParse(Connection4Number.Text, out number))

            {
                Connection4Catalog.SelectedNumber = number;
            }
        }

        private void OnCatalogChanged4(object sender, EventArgs e)
        {
            WriteCatalogSelection(Connection4Catalog, Connection4Number);
            string prefix = GetAttributeFilePrefix(Connection4Number);
            FillComboFromFiles(Connection4Combo, prefix + Connection4Number.Text, string.Empty);
            SetAttributeValue(Connection4Attribute, Connection4Combo.Text);
        }

        private void ApplyNumberToCatalog8(object sender, EventArgs e)
        {

            int number = 0;
            if(int.TryParse(Connection8Number.Text, out number))

            {
                Connection8Catalog.SelectedNumber = number;
            }
        }

        private void OnCatalogChanged8(object sender, EventArgs e)
        {
            WriteCatalogSelection(Connection8Catalog, Connection8Number);
            string prefix = GetAttributeFilePrefix(Connection8Number);
            FillComboFromFiles(Connection8Combo, prefix + Connection8Number.Text, string.Empty);
            SetAttributeValue(Connection8Attribute, Connection8Combo.Text);
        }

        private void ApplyNumberToCatalog9(object sender, EventArgs e)
        {

            int number = 0;
            if(int.TryParse(Connection9Number.Text, out number))

            {
                Connection9Catalog.SelectedNumber = number;
            }
        }

        private void OnCatalogChanged9(object sender, EventArgs e)
        {
            WriteCatalogSelection(Connection9Catalog, Connection9Number);
            string prefix = GetAttributeFilePrefix(Connection9Number);
            FillComboFromFiles(Connection9Combo, prefix + Connection9Number.Text, string.Empty);
            SetAttributeValue(Connection9Attribute, Connection9Combo.Text);
        }

        private void ApplyNumberToCatalog7(object sender, EventArgs e)
        {

            int number = 0;
            if(int.TryParse(Connection7Number.Text, out number))

            {
                Connection7Catalog.SelectedNumber = number;
            }
        }

        private void OnCatalogChanged7(object sender, EventArgs e)
        {
            WriteCatalogSelection(Connection7Catalog, Connection7Number);
            string prefix = GetAttributeFilePrefix(Connection7Number);
            FillComboFromFiles(Connection7Combo, prefix + Connection7Number.Text, string.Empty);
            SetAttributeValue(Connection7Attribute, Connection7Combo.Text);
        }

        private void ApplyNumberToCatalog10(object sender, EventArgs e)
        {

            int number = 0;
            if(int.TryParse(Connection10Number.Text, out number))

            {
                Connection10Catalog.SelectedNumber = number;
            }
        }

        /// <summary>
        /// Each row's handlers read and write only that row's controls, so rows never share state.
        /// </summary>
        private void OnCatalogChanged10(object sender, EventArgs e)
        {
            WriteCatalogSelection(Connection10Catalog, Connection10Number);
            string prefix = GetAttributeFilePrefix(Connection10Number);
            FillComboFromFiles(Connection10Combo, prefix + Connection10Number.Text, string.Empty);
            SetAttributeValue(Connection10Attribute, Connection10Combo.Text);
        }

        /// <summary>
        /// Rebuilds the combo from the property files that match pattern in every listed directory.
        /// It then picks its text: defaultText when that is non-empty, otherwise a preferred name
        /// or the first name found.
        /// </summary>
        private void FillComboFromFiles(ComboBox combo, string pattern, string defaultText)
        {

            // The names list mirrors the items added. A stem found in several directories is
            // listed once, at its first place.
            combo.Items.Clear();

            var names = new List<string>();

            // The order of PropertyFileDirectories sets the item order and decides which stem
            // becomes names[0].
            foreach(string directory in EnvironmentFiles.PropertyFileDirectories)
            {

                // Directory.GetFiles throws if a listed directory does not exist or the pattern is
                // malformed; nothing here catches it. An empty mask lists no file (Mono would throw).
                foreach(string file in pattern.Length == 0 ? new string[0] : Directory.GetFiles(directory, pattern))
                {

                    AddFileToCombo(file, ref names, combo);

                }
            }

            if(defaultText == string.Empty)
            {
                // The stem named by this lookup key wins over list order when it is present.
                if(names.Contains(StringLookup.ata(30725)))
                {
                    combo.Text = StringLookup.ata(30725);
                }
                else if(names.Count > 0)
                {
                    // Otherwise the first stem found is used. Example: stems "b" then "a" from the
                    // directories give "b".
                    combo.Text = names[0];
                }
                // When no file matched, combo.Text is left as it was before the call.
                return;
            }

            // A non-empty default is set as given, without checking whether it is one of the
            // listed names.
            combo.Text = defaultText;
        }

        /// <summary>
        /// Adds the stem only when it is not listed yet. Contains is case-sensitive, so "Beam" and
        /// "beam" both appear.
        /// </summary>
        private void AddFileToCombo(string file, ref List<string> names, ComboBox combo)
        {
            string stem = GetFileStem(file);

            if(!names.Contains(stem))
            {
                combo.Items.Add(stem);
                names.Add(stem);
            }
        }

        /// <summary>
        /// Walks the path backwards, collecting characters until the first separator, then reverses
        /// them. The collected text is thrown away once the walk reaches the last dot of the whole
        /// path, which drops the extension. Example: "dir/beam.x.y" collects "y.", resets, collects
        /// "x.maeb" and returns "beam.x".
        /// </summary>
        private string GetFileStem(string path)
        {

            string result = string.Empty;
            for(int i = path.Length - 1; i >= 0; i--)
            {

                if(path[i] == '\\' || path[i] == '/')
                {

                    return ReverseString(result);
                }

                result += path[i].ToString();

                // LastIndexOf runs over the full path, so only the final dot resets the text. If
                // that dot is in a directory name, as in "C:\a.b\file", the separator is reached
                // first and "file" comes back whole.
                if(i == path.LastIndexOf('.'))
                {

                    result = string.Empty;
                }
            }

            // Reached only when the path has no separator. Directory.GetFiles returns paths that
            // include their directory, so calls from FillComboFromFiles reach a separator first.
            return null;
        }

        /// <summary>
        /// Builds the reversed copy one character at a time, so "maeb" becomes "beam". An empty
        /// input returns an empty string.
        /// </summary>
        private string ReverseString(string text)
        {

            string result = string.Empty;
            for(int i = text.Length - 1; i >= 0; i--)

            {
                result = result + text[i].ToString();
            }

            return result;
        }

        /// <summary>
        /// Refills the combo like OnCatalogChanged3 but does not touch the catalog or the attribute
        /// control. It uses the stored attribute value as the default, and an empty stored value
        /// falls back to the automatic choice.
        /// </summary>
        private void LoadConnection3Attribute(object sender, EventArgs e)
        {
            string prefix = GetAttributeFilePrefix(Connection3Number);

            FillComboFromFiles(Connection3Combo, prefix + Connection3Number.Text, GetAttributeValue<string>(StringLookup.ata(30962)));
        }

        private void LoadConnection2Attribute(object sender, EventArgs e)
        {
            string prefix = GetAttributeFilePrefix(Connection2Number);

            // Row 2's refill works the same way, with row 2's own stored-value key.
            FillComboFromFiles(Connection2Combo, prefix + Connection2Number.Text, GetAttributeValue<string>(StringLookup.ata(30953)));
        }

        private void LoadConnection1Attribute(object sender, EventArgs e)
        {
            string prefix = GetAttributeFilePrefix(Connection1Number);

            FillComboFromFiles(Connection1Combo, prefix + Connection1Number.Text, GetAttributeValue<string>(StringLookup.ata(30948)));
        }

        private void LoadConnection6Attribute(object sender, EventArgs e)
        {
            string prefix = GetAttributeFilePrefix(Connection6Number);

            FillComboFromFiles(Connection6Combo, prefix + Connection6Number.Text, GetAttributeValue<string>(StringLookup.ata(30931)));
        }

        private void LoadConnection5Attribute(object sender, EventArgs e)
        {
            string prefix = GetAttributeFilePrefix(Connection5Number);

            FillComboFromFiles(Connection5Combo, prefix + Connection5Number.Text, GetAttributeValue<string>(StringLookup.ata(30926)));
        }

        private void LoadConnection4Attribute(object sender, EventArgs e)
        {
            string prefix = GetAttributeFilePrefix(Connection4Number);

            FillComboFromFiles(Connection4Combo, prefix + Connection4Number.Text, GetAttributeValue<string>(StringLookup.ata(30917)));
        }

        private void LoadConnection8Attribute(object sender, EventArgs e)
        {
            string prefix = GetAttributeFilePrefix(Connection8Number);

            // Row 8's refill works the same way. A stored name that is missing from the files is
            // still shown as the combo text.
            FillComboFromFiles(Connection8Combo, prefix + Connection8Number.Text, GetAttributeValue<string>(StringLookup.ata(30896)));
        }

        private void LoadConnection9Attribute(object sender, EventArgs e)
        {
            string prefix = GetAttributeFilePrefix(Connection9Number);

            FillComboFromFiles(Connection9Combo, prefix + Connection9Number.Text, GetAttributeValue<string>(StringLookup.ata(30895)));
        }

        private void LoadConnection7Attribute(object sender, EventArgs e)
        {
            string prefix = GetAttributeFilePrefix(Connection7Number);

            FillComboFromFiles(Connection7Combo, prefix + Connection7Number.Text, GetAttributeValue<string>(StringLookup.ata(30874)));
        }

        private void LoadConnection10Attribute(object sender, EventArgs e)
        {
            string prefix = GetAttributeFilePrefix(Connection10Number);

            // Row 10's refill works the same way, using row 10's own stored-value key.
            FillComboFromFiles(Connection10Combo, prefix + Connection10Number.Text, GetAttributeValue<string>(StringLookup.ata(30865)));
        }

        /// <summary>
        /// Copies whatever the combo shows into the attribute control, including typed text that is
        /// not among the listed files.
        /// </summary>
        private void SaveConnection3Attribute(object sender, EventArgs e)
        {
            SetAttributeValue(Connection3Attribute, Connection3Combo.Text);
        }

        private void SaveConnection2Attribute(object sender, EventArgs e)
        {
            SetAttributeValue(Connection2Attribute, Connection2Combo.Text);
        }

        private void SaveConnection1Attribute(object sender, EventArgs e)
        {
            SetAttributeValue(Connection1Attribute, Connection1Combo.Text);
        }

        private void SaveConnection7Attribute(object sender, EventArgs e)
        {
            SetAttributeValue(Connection7Attribute, Connection7Combo.Text);
        }

        private void SaveConnection10Attribute(object sender, EventArgs e)
        {
            // Row 10 works like the other save handlers. Each copies only its own row's combo into
            // its own attribute control.
            SetAttributeValue(Connection10Attribute, Connection10Combo.Text);
        }

        private void SaveConnection8Attribute(object sender, EventArgs e)
        {
            SetAttributeValue(Connection8Attribute, Connection8Combo.Text);
        }

        private void SaveConnection9Attribute(object sender, EventArgs e)
        {
            SetAttributeValue(Connection9Attribute, Connection9Combo.Text);
        }

        private void SaveConnection6Attribute(object sender, EventArgs e)
        {
            SetAttributeValue(Connection6Attribute, Connection6Combo.Text);
        }

        private void SaveConnection5Attribute(object sender, EventArgs e)
        {
            SetAttributeValue(Connection5Attribute, Connection5Combo.Text);
        }

        private void SaveConnection4Attribute(object sender, EventArgs e)
        {
            SetAttributeValue(Connection4Attribute, Connection4Combo.Text);
        }

        /// <summary>
        /// Releases the form's component container during explicit disposal, then lets the base
        /// form dispose the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // When disposing is false, the container is not touched. Only the base call runs.
            if(disposing && ComponentContainer != null)
            {

                ComponentContainer.Dispose();
            }

            // Runs in every case, so the base form always gets its own cleanup, whatever the
            // container state.
            base.Dispose(disposing);
        }
    }

}
