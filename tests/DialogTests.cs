/*
 * Drives the plug-in dialog through its private controls. Each test sets text boxes, combo boxes
 * and check boxes read by field name, then clicks buttons of the shared button panel. It then
 * checks either the attributes the form raised through PluginFormBase.Applied or the controls' new
 * state. xUnit builds a new instance for every test, so each test works on a fresh, shown form and
 * the field holds only that test's last Apply or Modify. Applied values reach the run data through
 * Host.Program.Fill, as the plug-in would receive them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tekla.Structures.Catalogs;
using Tekla.Structures.Dialog;
using Tekla.Structures.Dialog.UIControls;
using Xunit;

namespace GarraVio.Tests
{
    public class DialogTests : IDisposable
    {
        // The dialog as the host opens it, shown so that its buttons click.
        private readonly GarraVioForm form = new GarraVioForm();
        /// <summary>
        /// Last dictionary raised by Applied; it stays null until a button raises the event, so
        /// read it only after clicking Apply or Modify.
        /// </summary>
        private Dictionary<string, object> applied;

        public DialogTests()
        {
            form.Show();
            // Applied is static, so the handler must come off again in Dispose; left on, it would
            // keep this finished instance alive and go on receiving later tests' attributes.
            PluginFormBase.Applied += OnApplied;
        }

        public void Dispose()
        {
            PluginFormBase.Applied -= OnApplied;
            form.Dispose();
        }

        private void OnApplied(Dictionary<string, object> attributes)
        {
            applied = attributes;
        }

        /// <summary>
        /// Reads a private field of the form by its exact name; a misspelt name makes GetField
        /// return null and the call throw, and a field of another type fails the cast.
        /// </summary>
        private T C<T>(string name) where T : class
        {
            return (T)typeof(GarraVioForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>
        /// The panel's Controls indexer finds a child by its Name, so button is a control name such
        /// as Apply, Get, Modify or On/Off.
        /// </summary>
        private void Click(string button)
        {
            ((Button)C<Control>("okApplyModifyButtons").Controls[button]).PerformClick();
        }

        [Fact]
        public void AppliedValuesReachTheRunDataAndGetBringsThemBack()
        {
            C<TextBox>("slabGapTextBox").Text = "150.5";
            C<TextBox>("wallWidthTextBox").Text = "3";
            C<TextBox>("wallHeightTextBox").Text = "0 500 1000";
            C<ComboBox>("topPlateTypeCombo").SelectedIndex = 4;

            // Apply sends the fields under their attribute names: the slab gap box becomes
            // dist_start, wall width nr_extra_det, wall height extra_dist_start and the top plate
            // type index location_system, while dist_end, never entered, comes back from Fill as
            // int.MinValue.
            Click("Apply");
            StructuresData data = Host.Program.Fill(applied);

            Assert.Equal(150.5, data.dist_start);
            Assert.Equal(3, data.nr_extra_det);
            Assert.Equal("0 500 1000", data.extra_dist_start);
            Assert.Equal(4, data.location_system);
            Assert.Equal(int.MinValue, data.dist_end);

            // The edits 99 and index 1 are never applied, so Get must bring back 150.5 and index 4
            // from the last Apply.
            C<TextBox>("slabGapTextBox").Text = "99";
            C<ComboBox>("topPlateTypeCombo").SelectedIndex = 1;
            Click("Get");

            Assert.Equal("150.5", C<TextBox>("slabGapTextBox").Text);
            Assert.Equal(4, C<ComboBox>("topPlateTypeCombo").SelectedIndex);
        }

        [Fact]
        public void SelectorsSwitchTheirControlsOffAndOn()
        {
            var cases = new[]
            {
                new { Selector = "boltTypeCombo", Off = 0, On = 1, Controls = "shearSpacingTextBox shearEnabledCheckBox" },
                new { Selector = "boltSizeCombo", Off = 0, On = 1, Controls = "shearOffsetTextBox shearOptionCheckBox" },
                new { Selector = "boltGradeCombo", Off = 0, On = 1, Controls = "shearCountTextBox shearEnableCheckBox" },
                new { Selector = "finishMaterialCombo", Off = 0, On = 1, Controls = "finishCountTextBox finishSpacingCheckBox" },
                new { Selector = "finishBoltCombo", Off = 0, On = 1, Controls = "finishOffsetTextBox finishOffsetCheckBox" },
                new { Selector = "finishWasherCombo", Off = 0, On = 1, Controls = "finishSpacingTextBox finishCountCheckBox" },
                new { Selector = "finishTypeCombo5", Off = 0, On = 1, Controls = "finishTextO finishCheckBox35" },
                new { Selector = "TypeSelectorA", Off = 0, On = 1, Controls = "TypeValueA TypeCheckA" },
                new { Selector = "TypeSelectorB", Off = 0, On = 1, Controls = "TypeValueB TypeCheckB" },
                new { Selector = "TypeSelectorC", Off = 0, On = 1, Controls = "OptionComboC1 OptionComboC2 OptionValueC1 OptionValueC2 OptionValueC3 OptionValueC4 OptionCheckC1 OptionCheckC2 OptionCheckC3 OptionCheckC4 OptionCheckC5 OptionCheckC6" },
                new { Selector = "TypeSelectorD", Off = 0, On = 1, Controls = "OptionComboD1 OptionComboD2 OptionValueD OptionCheckD1 OptionCheckD2 OptionCheckD3" },
                // Group E is on only at index 2, the wall edge only at 2, 5, 8 and 9.
                new { Selector = "TypeSelectorE", Off = 1, On = 2, Controls = "FlagValueE1 FlagValueE2 FlagCheckE1 FlagCheckE2" },
                new { Selector = "wallTypeCombo", Off = 3, On = 8, Controls = "wallEdgeCombo wallEdgeOptionCheckBox" },
            };
            foreach (var c in cases)
            {
                // Every selector is set to its Off index before its On index, so each control must
                // really change from disabled to enabled; mapping names through C<Control> also
                // fails here at once if a control is renamed.
                Control[] controls = c.Controls.Split(' ').Select(C<Control>).ToArray();
                C<ComboBox>(c.Selector).SelectedIndex = c.Off;
                Assert.All(controls, control => Assert.False(control.Enabled, c.Selector + " off: " + control.Name));
                C<ComboBox>(c.Selector).SelectedIndex = c.On;
                Assert.All(controls, control => Assert.True(control.Enabled, c.Selector + " on: " + control.Name));
            }
        }

        [Fact]
        public void ModifyStoresOnlyTickedValuesAndOnOffFlipsTheTicks()
        {
            C<TextBox>("slabGapTextBox").Text = "150";
            C<TextBox>("wallWidthTextBox").Text = "3";
            C<CheckBox>("slabGapCheckBox").Checked = true;

            // Modify sends only ticked values: slabGapCheckBox is the one tick, so dist_start
            // alone arrives although the wall width box holds 3 too.
            Click("Modify");
            Assert.Equal(new[] { "dist_start" }, applied.Keys);

            // On/Off inverts the ticks, as the two boxes checked here show: the slab gap tick
            // clears and its option tick, unset before, is set.
            Click("On/Off");
            Assert.False(C<CheckBox>("slabGapCheckBox").Checked);
            Assert.True(C<CheckBox>("slabGapOptionCheckBox").Checked);

            C<TextBox>("slabGapTextBox").Text = "99";
            // After the flip the 99 typed in is not what arrives: dist_start still reads 150, and
            // nr_extra_det, absent from the first Modify, now reads 3.
            Click("Modify");
            StructuresData data = Host.Program.Fill(applied);
            Assert.Equal(150, data.dist_start);
            Assert.Equal(3, data.nr_extra_det);
        }

        [Fact]
        public void ConnectionRowsListTheAttributeFilesOfTheirComponent()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Four empty files go into a new temporary folder added to the property file
            // directories, and two catalog items are registered; the assertions below show which
            // file each row lists.
            Directory.CreateDirectory(folder);
            foreach (string name in new[] { "3072862", "307281003", "3073244", "other.j62" })
                File.WriteAllText(Path.Combine(folder, name), "");
            EnvironmentFiles.PropertyFileDirectories.Add(folder);
            CatalogHandler.Items.Add(new ComponentItem { Name = "Base plate", Number = 62, Type = ComponentItem.ComponentTypeEnum.CONNECTION });
            CatalogHandler.Items.Add(new ComponentItem { Name = "Stiffener", Number = 1003, Type = ComponentItem.ComponentTypeEnum.DETAIL });
            try
            {
                // Picked in the catalog: the picker closes with its first row chosen.
                var timer = new Timer { Interval = 200 };
                // PerformClick on the catalog button returns only after the picker closes, so a
                // WinForms timer, whose ticks still run while the picker is up, polls every 200 ms
                // for a form titled Catalog and closes it.
                timer.Tick += (s, e) =>
                {
                    Form picker = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Catalog");
                    if (picker == null) return;
                    // Stopped first so no later tick touches the picker again; setting
                    // DialogResult then closes it.
                    timer.Stop();
                    ((ListBox)picker.Controls[0]).SelectedIndex = 0;
                    picker.DialogResult = DialogResult.OK;
                };
                timer.Start();
                C<TabControl>("mainTabControl").SelectedTab = C<TabPage>("connectionTab");
                C<ComponentCatalog>("Connection1Catalog").PerformClick();
                timer.Dispose();

                Assert.Equal("62", C<TextBox>("Connection1Number").Text);
                Assert.Equal(new object[] { "3072862" }, C<ComboBox>("Connection1Combo").Items.Cast<object>());
                Assert.Equal("3072862", C<TextBox>("Connection1Attribute").Text);

                // Typed as a number, listed when the values are loaded; an empty row lists nothing.
                C<TextBox>("Connection2Number").Text = "1003";
                Click("Get");
                Assert.Equal(new object[] { "307281003" }, C<ComboBox>("Connection2Combo").Items.Cast<object>());
                Assert.Equal("307281003", C<TextBox>("Connection2Attribute").Text);
                Assert.Empty(C<ComboBox>("Connection3Combo").Items);

                MethodInfo stem = typeof(GarraVioForm).GetMethod("GetFileStem", BindingFlags.Instance | BindingFlags.NonPublic);
                // GetFileStem drops the folder, whichever separator it uses, and only the last
                // extension: wall.standard.j62 gives wall.standard, and a dot in the folder name
                // a.b leaves 3072862 whole.
                Assert.Equal("wall.standard", stem.Invoke(form, new object[] { @"C:\attr\wall.standard.j62" }));
                Assert.Equal("3072862", stem.Invoke(form, new object[] { "/tmp/a.b/3072862" }));
            }
            finally
            {
                // Undone in finally so a failed assertion still restores the shared directory
                // list; Clear empties the whole catalog, not only the two items added.
                EnvironmentFiles.PropertyFileDirectories.Remove(folder);
                CatalogHandler.Items.Clear();
                Directory.Delete(folder, true);
            }
        }
    }
}
