/*
 * Holds the settings dialog of a Tekla Structures plugin: the fields are the controls on its tabs,
 * and the constructor builds them, hooks up position and help helpers, localizes the form and
 * shows a version string. The button handlers pass OK, Apply, Modify, Get, the on/off toggle and
 * Cancel to Apply, Modify, Get, ToggleSelection and Close. The selection-changed handlers read one
 * combo box's SelectedIndex and enable or disable a pair of other controls, so dependent inputs
 * follow the current choice. SetControlsEnabled and ContainsControl switch a whole collection of
 * controls on or off, except the ones passed as exceptions. All of these share no state beyond the
 * control fields themselves.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using pelnovel;

namespace GarraVio
{
    public partial class GarraVioForm : Tekla.Structures.Dialog.PluginFormBase
    {
		/// <summary>
		/// Public, and null until the constructor assigns it. It is built from
		/// Constants.LocalizationTable and then used to localize the whole form.
		/// </summary>
		public pelnovel.CSLocalization csLocalization;
        /// <summary>
        /// The constructor passes this control to pelnovel.UIHelp together with helpProvider.
        /// </summary>
        private Tekla.Structures.Dialog.UIControls.SaveLoad saveLoadControl;
        private Tekla.Structures.Dialog.UIControls.OkApplyModifyGetOnOffCancel okApplyModifyButtons;
        /// <summary>
        /// Groups the ten tab pages declared below, one each for general, connection, bottom, top,
        /// reinforcement, anchor, shear, bolt, weld and finish settings.
        /// </summary>
        private TabControl mainTabControl;
        private TabPage generalTab;
        private TabPage connectionTab;
        private TabPage bottomTab;
        private TabPage topTab;
        private TabPage reinforcementTab;
        private TabPage anchorTab;
        private TabPage shearTab;
        private TabPage boltTab;
        private TabPage weldTab;
        private TabPage finishTab;
        /// <summary>
        /// Each ImageListComboBox in this class is declared next to an ImageList, and the list
        /// holds the pictures its entries show.
        /// </summary>
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox topPlateTypeCombo;
        private ImageList topPlateImageList;
        private CheckBox topPlateCheckBox;
        private Label topPlateLabel;
        private Label topPlateSizeLabel;
        private Label topPlateGradeLabel;
        /// <summary>
        /// OnWallTypeChanged reads this combo's SelectedIndex to decide whether the wall edge
        /// inputs are usable.
        /// </summary>
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox wallTypeCombo;
        private CheckBox wallTypeCheckBox;
        private ImageList wallTypeImageList;
        private Label wallTypeLabel;
        private CheckBox wallTypeEnabledCheckBox;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox slabTypeCombo;
        private ImageList slabTypeImageList;
        /// <summary>
        /// The constructor hands this provider to pelnovel.UIHelp, so the help set up there goes
        /// through this field.
        /// </summary>
        private HelpProvider helpProvider;
        /// <summary>
        /// The constructor fills this label with pelnovel.Constants.GetProtectedVersion() after
        /// localization has run.
        /// </summary>
        private Label versionLabel;
        private Label statusLabel;
        private Label infoLabel;
        private PictureBox sketchPictureBox;
        private CheckBox wallEdgeCheckBox;
        /// <summary>
        /// This check box and wallEdgeCombo are enabled together only while wallTypeCombo has index
        /// 2, 5, 8 or 9 selected.
        /// </summary>
        private CheckBox wallEdgeOptionCheckBox;
        private ComboBox wallEdgeCombo;
        private ComboBox slabEdgeCombo;
        private Label slabEdgeLabel;
        private Label slabThicknessLabel;
        private CheckBox slabEdgeCheckBox;
        private CheckBox slabEdgeOptionCheckBox;
        private CheckBox slabGapCheckBox;
        private CheckBox slabGapOptionCheckBox;
        private TextBox slabGapTextBox;
        private TextBox slabOffsetTextBox;
        private TextBox slabHeightTextBox;
        private TextBox slabWidthTextBox;
        private PictureBox slabPreviewPictureBox;
        private PictureBox wallPreviewPictureBox;
        private CheckBox wallOffsetCheckBox;
        private CheckBox wallOffsetOptionCheckBox;
        private CheckBox wallGapCheckBox;
        private CheckBox wallGapOptionCheckBox;
        private CheckBox wallHeightCheckBox;
        private TextBox wallHeightTextBox;
        private TextBox wallWidthTextBox;
        private TextBox wallThicknessTextBox;
        private TextBox wallOffsetTextBox;
        private TextBox wallGapTextBox;
        private Label wallHeightLabel;
        private Label wallWidthLabel;
        private Label wallThicknessLabel;
        private Label wallOffsetLabel;
        private ImageList boltImageList;
        private ImageList anchorImageList;
        private Label anchorLabel;
        private Label anchorSpacingLabel;
        private ComboBox anchorCombo;
        private ComboBox anchorSpacingCombo;
        private ComboBox anchorDiameterCombo;
        private ComboBox anchorLengthCombo;
        private ComboBox anchorGradeCombo;
        private CheckBox anchorCheckBox;
        private CheckBox anchorOptionCheckBox;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox anchorTypeCombo;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox anchorPatternCombo;
        private TextBox anchorCountTextBox;
        private TextBox anchorSpacingTextBox;
        private TextBox anchorOffsetTextBox;
        /// <summary>
        /// The three shear check boxes with near-identical names follow different combos.
        /// shearEnabledCheckBox and shearSpacingTextBox follow boltTypeCombo. shearOptionCheckBox
        /// and shearOffsetTextBox follow boltSizeCombo. shearEnableCheckBox and shearCountTextBox
        /// follow boltGradeCombo.
        /// </summary>
        private CheckBox shearEnabledCheckBox;
        private CheckBox shearOptionCheckBox;
        private CheckBox shearEnableCheckBox;
        private TextBox shearSpacingTextBox;
        private TextBox shearOffsetTextBox;
        private TextBox shearCountTextBox;
        private CheckBox shearCheckBox;
        private CheckBox shearLockCheckBox;
        private CheckBox shearFlipCheckBox;
        private CheckBox shearMirrorCheckBox;
        private CheckBox shearHideCheckBox;
        private CheckBox boltCheckBox;
        private CheckBox boltOptionCheckBox;
        /// <summary>
        /// Index 0 in boltTypeCombo, boltSizeCombo or boltGradeCombo disables the matching pair of
        /// shear inputs, as set in the three bolt and shear handlers below.
        /// </summary>
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox boltTypeCombo;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox boltSizeCombo;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox boltGradeCombo;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox boltWasherCombo;
        private CheckBox boltEnableCheckBox;
        private CheckBox boltHoleCheckBox;
        private CheckBox boltThreadCheckBox;
        private CheckBox boltNutCheckBox;
        private CheckBox boltShimCheckBox;
        private CheckBox boltLockCheckBox;
        /// <summary>
        /// One of ten ConnectionN groups. Each group has a Number text box, a ComponentCatalog, a
        /// combo box and an Attribute text box declared among these fields, numbered 1 to 10.
        /// </summary>
        private TextBox Connection1Number;
        private CheckBox boltCountCheckBox;
        private ComboBox boltPatternCombo;
        private ComboBox boltEdgeCombo;
        private CheckBox boltOffsetCheckBox;
        private TextBox Connection2Number;
        private CheckBox boltEdgeCheckBox;
        private ComboBox boltLengthCombo;
        private ComboBox boltDiameterCombo;
        private CheckBox weldCheckBox;
        private CheckBox weldOptionCheckBox;
        private Label weldLabel;
        private Label weldSizeLabel;
        private Label weldLengthLabel;
        private Label weldTypeLabel;
        private Label weldProcessLabel;
        private Tekla.Structures.Dialog.UIControls.ComponentCatalog Connection1Catalog;
        private Tekla.Structures.Dialog.UIControls.ComponentCatalog Connection2Catalog;
        private Tekla.Structures.Dialog.UIControls.ComponentCatalog Connection3Catalog;
        private TextBox Connection3Number;
        private CheckBox finishCheckBox;
        private CheckBox finishOptionCheckBox;
        private CheckBox finishLockCheckBox;
        private CheckBox finishFlipCheckBox;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishTypeCombo;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishSizeCombo;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishGradeCombo;
        /// <summary>
        /// finishMaterialCombo, finishWasherCombo and finishBoltCombo each drive the enabled state
        /// of two finish inputs through their selection-changed handlers.
        /// </summary>
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishMaterialCombo;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishCoatCombo;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishWasherCombo;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishNutCombo;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishPlateCombo;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishBoltCombo;
        private ImageList finishImageList;
        private CheckBox finishEnableCheckBox;
        private CheckBox finishHoleCheckBox;
        private CheckBox finishSlotCheckBox;
        private CheckBox finishSpacingCheckBox;
        private CheckBox finishOffsetCheckBox;
        private CheckBox finishCountCheckBox;
        /// <summary>
        /// This text box follows finishWasherCombo, while finishSpacingCheckBox follows
        /// finishMaterialCombo. Controls that share a name part are not always switched together.
        /// </summary>
        private TextBox finishSpacingTextBox;
        private TextBox finishOffsetTextBox;
        private TextBox finishCountTextBox;
        private CheckBox finishEdgeCheckBox;
        private CheckBox finishCornerCheckBox;
        private CheckBox finishCenterCheckBox;
        private CheckBox finishRepeatCheckBox;
        private CheckBox finishMirrorCheckBox;
        private CheckBox finishRotateCheckBox;
        private CheckBox finishCheckBox2;
        private CheckBox finishCheckBox3;
        private CheckBox finishCheckBox4;
        private Label finishLabel;
        private CheckBox finishCheckBox5;
        private CheckBox finishCheckBox6;
        private CheckBox finishCheckBox7;
        private CheckBox finishCheckBox8;
        private CheckBox finishCheckBox9;
        private ComboBox finishComboA;
        private ComboBox finishComboB;
        private ComboBox finishComboC;
        private CheckBox finishCheckBox10;
        private CheckBox finishCheckBox11;
        private CheckBox finishCheckBox12;
        private TextBox finishTextA;
        private TextBox finishTextB;
        private TextBox finishTextC;
        private TextBox Connection4Number;
        private TextBox Connection5Number;
        private TextBox Connection6Number;
        private Tekla.Structures.Dialog.UIControls.ComponentCatalog Connection4Catalog;
        private Tekla.Structures.Dialog.UIControls.ComponentCatalog Connection5Catalog;
        private Tekla.Structures.Dialog.UIControls.ComponentCatalog Connection6Catalog;
        private CheckBox finishCheckBox13;
        private CheckBox finishCheckBox14;
        private CheckBox finishCheckBox15;
        private ComboBox finishComboD;
        private ComboBox finishComboE;
        private ComboBox finishComboF;
        private Label finishLabelA;
        private Label finishLabelB;
        private Label finishLabelC;
        private Label finishLabelD;
        private Label finishLabelE;
        private Label finishLabelF;
        private CheckBox finishCheckBox16;
        private CheckBox finishCheckBox17;
        private CheckBox finishCheckBox18;
        private CheckBox finishCheckBox19;
        private ComboBox finishComboG;
        private ComboBox finishComboH;
        private ComboBox finishComboI;
        private CheckBox finishCheckBox20;
        private ComboBox finishComboJ;
        private ComboBox finishComboK;
        private ComboBox finishComboL;
        private Label finishLabelG;
        private Label finishLabelH;
        private Label finishLabelI;
        private Label finishLabelJ;
        private Label finishLabelK;
        private Label finishLabelL;
        private Label finishLabelM;
        private CheckBox finishCheckBox21;
        private CheckBox finishCheckBox22;
        private CheckBox finishCheckBox23;
        private CheckBox finishCheckBox24;
        private CheckBox finishCheckBox25;
        private ComboBox finishComboM;
        private ComboBox finishComboN;
        private ComboBox finishComboO;
        private CheckBox finishCheckBox26;
        private CheckBox finishCheckBox27;
        private CheckBox finishCheckBox28;
        private TextBox finishTextG;
        private TextBox finishTextH;
        private TextBox finishTextI;
        private TextBox Connection7Number;
        private TextBox Connection9Number;
        private TextBox Connection8Number;
        private Tekla.Structures.Dialog.UIControls.ComponentCatalog Connection7Catalog;
        private Tekla.Structures.Dialog.UIControls.ComponentCatalog Connection9Catalog;
        private Tekla.Structures.Dialog.UIControls.ComponentCatalog Connection8Catalog;
        private CheckBox finishCheckBox29;
        private CheckBox finishCheckBox30;
        private CheckBox finishCheckBox31;
        private CheckBox finishCheckBox32;
        private CheckBox finishCheckBox33;
        private CheckBox finishCheckBox34;
        private CheckBox finishCheckBox35;
        private CheckBox TypeCheckA;
        private CheckBox TypeCheckB;
        private TextBox TypeValueB;
        private TextBox TypeValueA;
        /// <summary>
        /// Enabled together with finishCheckBox35 only while finishTypeCombo5 has something other
        /// than its first entry selected.
        /// </summary>
        private TextBox finishTextO;
        private CheckBox finishCheckBox38;
        private CheckBox finishCheckBox39;
        private CheckBox finishCheckBox40;
        private CheckBox finishCheckBox41;
        private CheckBox finishCheckBox42;
        private CheckBox finishCheckBox43;
        private CheckBox finishCheckBox44;
        private CheckBox finishCheckBox45;
        private CheckBox finishCheckBox46;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishTypeCombo2;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishTypeCombo3;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishTypeCombo4;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishTypeCombo5;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishTypeCombo6;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox TypeSelectorB;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishTypeCombo8;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishTypeCombo9;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox TypeSelectorA;
        private CheckBox finishCheckBox47;
        private ComboBox finishComboP;
        private CheckBox finishCheckBox48;
        private ComboBox finishComboQ;
        private CheckBox finishCheckBox49;
        private ComboBox finishComboR;
        private ImageList finishImageList2;
        private ComboBox finishComboS;
        private ComboBox finishComboT;
        private Label finishLabelN;
        private Label finishLabelO;
        private Label finishLabelP;
        private Label finishLabelQ;
        private Label finishLabelR;
        private Label finishLabelS;
        private Label finishLabelT;
        private CheckBox finishCheckBox50;
        private CheckBox finishCheckBox51;
        private CheckBox finishCheckBox52;
        private CheckBox finishCheckBox53;
        private CheckBox finishCheckBox54;
        private CheckBox finishCheckBox55;
        private CheckBox finishCheckBox56;
        private TextBox finishTextP;
        private TextBox finishTextQ;
        private TextBox finishTextR;
        private TextBox Connection10Number;
        private Tekla.Structures.Dialog.UIControls.ComponentCatalog Connection10Catalog;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox TypeSelectorE;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox TypeSelectorD;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox TypeSelectorC;
        private ImageList finishImageList3;
        private ImageList finishImageList4;
        private ImageList finishImageList5;
        private PictureBox finishPictureBox;
        private PictureBox finishPictureBox2;
        private CheckBox finishCheckBox57;
        private TextBox finishTextT;
        private CheckBox finishCheckBox58;
        private CheckBox finishCheckBox59;
        private CheckBox finishCheckBox60;
        private CheckBox finishCheckBox61;
        private TextBox finishTextU;
        private CheckBox OptionCheckC1;
        private CheckBox OptionCheckC2;
        private ComboBox OptionComboC1;
        private ComboBox OptionComboC2;
        private CheckBox finishCheckBox64;
        private CheckBox finishCheckBox65;
        private CheckBox OptionCheckD1;
        private CheckBox OptionCheckD2;
        private CheckBox FlagCheckE1;
        private TextBox FlagValueE1;
        private ComboBox finishComboW;
        private ComboBox finishComboX;
        private ComboBox OptionComboD1;
        private ComboBox OptionComboD2;
        private CheckBox OptionCheckD3;
        private TextBox OptionValueD;
        private CheckBox finishCheckBox70;
        private TextBox finishTextX;
        private CheckBox finishCheckBox71;
        private TextBox finishTextY;
        private CheckBox OptionCheckC3;
        private TextBox OptionValueC1;
        private CheckBox OptionCheckC4;
        private TextBox OptionValueC2;
        private CheckBox FlagCheckE2;
        private TextBox FlagValueE2;
        private CheckBox finishCheckBox75;
        private ComboBox finishComboAa;
        private CheckBox finishCheckBox76;
        private TextBox finishTextAc;
        private CheckBox finishCheckBox77;
        private TextBox finishTextAd;
        private CheckBox OptionCheckC5;
        private TextBox OptionValueC3;
        private CheckBox OptionCheckC6;
        private TextBox OptionValueC4;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishTypeCombo14;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishTypeCombo15;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishTypeCombo16;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishTypeCombo17;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishTypeCombo18;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishTypeCombo19;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishTypeCombo20;
        private Tekla.Structures.Dialog.UIControls.ImageListComboBox finishTypeCombo21;
        private ImageList finishImageList6;
        private ImageList finishImageList7;
        private ImageList finishImageList8;
        private ImageList finishImageList9;
        private ImageList finishImageList10;
        private TextBox finishTextAg;
        private Label finishLabelU;
        private CheckBox finishCheckBox80;
        private Label finishLabelV;
        private Label finishLabelW;
        private Label finishLabelX;
        private Label finishLabelY;
        private Label finishLabelZ;
        private Label finishLabelAa;
        private Label finishLabelAb;
        private Label finishLabelAc;
        private Label finishLabelAd;
        private Label finishLabelAe;
        private CheckBox finishCheckBox81;
        private TextBox finishTextAh;
        private CheckBox finishCheckBox82;
        private TextBox finishTextAi;
        private CheckBox finishCheckBox83;
        private TextBox finishTextAj;
        private CheckBox finishCheckBox84;
        private ComboBox finishComboAb;
        private CheckBox finishCheckBox85;
        private CheckBox finishCheckBox86;
        private TextBox finishTextAk;
        private CheckBox finishCheckBox87;
        private CheckBox finishCheckBox88;
        private TextBox finishTextAl;
        private CheckBox finishCheckBox89;
        private TextBox finishTextAm;
        private CheckBox finishCheckBox90;
        private TextBox finishTextAn;
        private CheckBox finishCheckBox91;
        private TextBox finishTextAo;
        private CheckBox finishCheckBox92;
        private CheckBox finishCheckBox93;
        private CheckBox finishCheckBox94;
        private CheckBox finishCheckBox95;
        private TextBox finishTextAp;
        private CheckBox finishCheckBox96;
        private TextBox finishTextAq;
        private CheckBox finishCheckBox97;
        private CheckBox finishCheckBox98;
        private CheckBox finishCheckBox99;
        private TextBox finishTextAr;
        private CheckBox finishCheckBox100;
        private Label finishLabelAf;
        private Label finishLabelAg;
        private CheckBox finishCheckBox101;
        private ComboBox finishComboAc;
        private CheckBox finishCheckBox102;
        private ComboBox finishComboAd;
        private ComboBox Connection3Combo;
        private ComboBox Connection2Combo;
        private ComboBox Connection1Combo;
        private ComboBox Connection5Combo;
        private ComboBox Connection6Combo;
        private ComboBox Connection4Combo;
        private ComboBox Connection7Combo;
        private ComboBox Connection9Combo;
        private ComboBox Connection8Combo;
        private TextBox Connection1Attribute;
        private TextBox Connection2Attribute;
        private TextBox Connection3Attribute;
        private TextBox Connection4Attribute;
        private TextBox Connection5Attribute;
        private TextBox Connection6Attribute;
        private TextBox Connection7Attribute;
        private TextBox Connection9Attribute;
        private TextBox Connection8Attribute;
        private TextBox Connection10Attribute;
        private ComboBox Connection10Combo;
        /// <summary>
        /// Starts as null, and no code in this class body assigns it.
        /// </summary>
        private IContainer ComponentContainer = null;

        /// <summary>
        /// The order matters. The controls must exist before the helpers and localization receive
        /// them, and the version text is written last.
        /// </summary>
        public GarraVioForm()
        {
            // Creates every control field above. Without this call the later lines would meet null
            // fields, for example helpProvider, saveLoadControl and versionLabel.
            InitializeComponent();

            // The UIPosition object is not stored in a field. Anything it sets up has to go
            // through the form reference it is given.
            new pelnovel.UIPosition(this, true);
            // Gets the form, its help provider, the save/load control and Constants.PathFull. Like
            // UIPosition, the object is not kept.
            new pelnovel.UIHelp(this, helpProvider, saveLoadControl, Constants.PathFull);

            // Runs after InitializeComponent, so Localize(this) sees the full control tree rather
            // than an empty form.
            csLocalization = new pelnovel.CSLocalization(Constants.LocalizationTable);
            csLocalization.Localize(this);

            // Because this line runs after Localize, the version string is the last value written
            // to this label.
            versionLabel.Text = pelnovel.Constants.GetProtectedVersion();
        }

        /// <summary>
        /// Moves focus forward when a Tab character arrives as a key press. Other characters are
        /// ignored and left to the control.
        /// </summary>
        private void OnTabKeyPress(object sender, KeyPressEventArgs e)
		{
			// Keys.Tab has the value 9, so the cast yields the tab character '\t' that KeyPress
			// reports.
			if (e.KeyChar == (char)Keys.Tab)
            {
                // The arguments mean: forward, only controls with TabStop set, look inside nested
                // containers, and wrap from the last control back to the first.
                SelectNextControl(ActiveControl, true, true, true, true);
            }
		}

        /// <summary>
        /// Sets Enabled to state on every control in controls, except those matched in ignore and
        /// except labels and picture boxes. Calling it with no ignore arguments gives an empty
        /// list, so every eligible control is switched.
        /// </summary>
        private void SetControlsEnabled(System.Windows.Forms.Control.ControlCollection controls, bool state, params System.Windows.Forms.Control[] ignore)
		{
            // Copies the params array into a list so ContainsControl can scan it. An explicit null
            // for ignore makes AddRange throw ArgumentNullException.
            List<Control> ignorelist = new List<Control>();
            ignorelist.AddRange(ignore);
            // Only the direct members of the collection are visited. Children inside a panel or
            // group box in that collection are not reached, although the container itself is
            // switched.
            foreach (Control control in controls)
            {
                // Ignored controls keep whatever Enabled value they already had.
                if (ContainsControl(control, ignorelist) == false)
                {
                    // Compares exact runtime types, so a plain Label or PictureBox is skipped but
                    // a class derived from Label is switched like any other control.
                    if( control.GetType() != typeof(System.Windows.Forms.Label) && control.GetType() != typeof(System.Windows.Forms.PictureBox))
						control.Enabled = state;
				}
			}
        }
        /// <summary>
        /// Reports whether control matches any entry of ignorelist, scanning in order and stopping
        /// at the first hit. An empty list gives false.
        /// </summary>
        private bool ContainsControl(Control control, List<Control> ignorelist)
        {
            bool inlist = false;
            foreach (Control listcontrol in ignorelist)
            {
                // Matches by Name, not by reference. A different control that shares a Name with
                // an ignored one is also treated as ignored.
                if (listcontrol.Name == control.Name)
                {
                    inlist = true;
                    break;
                }
            }
            return inlist;
        }

        /// <summary>
        /// Apply runs before Close, so it still works with the open form and its controls.
        /// </summary>
        private void OnOkClick(object sender, EventArgs e)
        {
            Apply();
            this.Close();
        }

        /// <summary>
        /// Same work as OK but leaves the dialog open.
        /// </summary>
        private void OnApplyClick(object sender, EventArgs e)
        {
            Apply();
        }

        /// <summary>
        /// Forwards the Modify button to Modify with no checks of its own.
        /// </summary>
        private void OnModifyClick(object sender, EventArgs e)
        {
            Modify();
        }

        /// <summary>
        /// Forwards the Get button to Get.
        /// </summary>
        private void OnGetClick(object sender, EventArgs e)
        {
            Get();
        }

        /// <summary>
        /// Forwards the on/off button to ToggleSelection.
        /// </summary>
        private void OnToggleSelectionClick(object sender, EventArgs e)
        {
            ToggleSelection();
        }

        /// <summary>
        /// Closes without calling Apply, so values changed since the last Apply or OK are not
        /// passed on from this handler.
        /// </summary>
        private void OnCloseClick(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Turns wallEdgeCombo and wallEdgeOptionCheckBox on only for four wall type entries. For
        /// example, index 5 enables both and index 3 disables both.
        /// </summary>
        private void OnWallTypeChanged(object sender, EventArgs e)
        {
            int index = wallTypeCombo.SelectedIndex;
            // Any other index, including -1 when nothing is selected, goes to the else branch and
            // disables both controls.
            if (index == 2 || index == 5 || index == 8 || index == 9)
            {
                wallEdgeCombo.Enabled = true;
                wallEdgeOptionCheckBox.Enabled = true;
            }
            else
            {
                wallEdgeCombo.Enabled = false;
                wallEdgeOptionCheckBox.Enabled = false;
            }
        }

        /// <summary>
        /// Reads boltGradeCombo and switches shearCountTextBox and shearEnableCheckBox. Index 0
        /// disables them. Any other index, including -1 with no selection, enables them.
        /// </summary>
        private void OnBoltGradeChanged(object sender, EventArgs e)
        {
            bool firstItemSelected = boltGradeCombo.SelectedIndex == 0;
            if (firstItemSelected)
            {
                shearCountTextBox.Enabled = false;
                shearEnableCheckBox.Enabled = false;
            }
            else
            {
                shearCountTextBox.Enabled = true;
                shearEnableCheckBox.Enabled = true;
            }
        }

        /// <summary>
        /// Reads boltSizeCombo and switches shearOffsetTextBox and shearOptionCheckBox, using the
        /// same index 0 rule as the bolt grade handler.
        /// </summary>
        private void OnShearSelectionChanged(object sender, EventArgs e)
        {
            bool firstItemSelected = boltSizeCombo.SelectedIndex == 0;
            if (firstItemSelected)
            {
                shearOffsetTextBox.Enabled = false;
                shearOptionCheckBox.Enabled = false;
            }
            else
            {
                shearOffsetTextBox.Enabled = true;
                shearOptionCheckBox.Enabled = true;
            }
        }

        /// <summary>
        /// Reads boltTypeCombo and switches shearSpacingTextBox and shearEnabledCheckBox. Index 0
        /// disables them, and every other index enables them.
        /// </summary>
        private void OnBoltSelectionChanged(object sender, EventArgs e)
        {
            bool firstItemSelected = boltTypeCombo.SelectedIndex == 0;
            if (firstItemSelected)
            {
                shearSpacingTextBox.Enabled = false;
                shearEnabledCheckBox.Enabled = false;
            }
            else
            {
                shearSpacingTextBox.Enabled = true;
                shearEnabledCheckBox.Enabled = true;
            }
        }

        /// <summary>
        /// Reads finishMaterialCombo and switches finishCountTextBox and finishSpacingCheckBox. For
        /// example, index 0 disables both and index 2 enables both.
        /// </summary>
        private void OnFinishSelectionChanged(object sender, EventArgs e)
        {
            bool firstItemSelected = finishMaterialCombo.SelectedIndex == 0;
            if (firstItemSelected)
            {
                finishCountTextBox.Enabled = false;
                finishSpacingCheckBox.Enabled = false;
            }
            else
            {
                finishCountTextBox.Enabled = true;
                finishSpacingCheckBox.Enabled = true;
            }
        }

        /// <summary>
        /// Reads finishBoltCombo and switches finishOffsetTextBox and finishOffsetCheckBox,
        /// disabling them only while the first entry is selected.
        /// </summary>
        private void OnFinishOffsetSelectionChanged(object sender, EventArgs e)
        {
            bool firstItemSelected = finishBoltCombo.SelectedIndex == 0;
            if (firstItemSelected)
            {
                finishOffsetTextBox.Enabled = false;
                finishOffsetCheckBox.Enabled = false;
            }
            else
            {
                finishOffsetTextBox.Enabled = true;
                finishOffsetCheckBox.Enabled = true;
            }
        }

        /// <summary>
        /// Reads finishWasherCombo and switches finishSpacingTextBox and finishCountCheckBox,
        /// disabling them only while the first entry is selected.
        /// </summary>
        private void OnFinishCountSelectionChanged(object sender, EventArgs e)
        {
            bool firstItemSelected = finishWasherCombo.SelectedIndex == 0;
            if (firstItemSelected)
            {
                finishSpacingTextBox.Enabled = false;
                finishCountCheckBox.Enabled = false;
            }
            else
            {
                finishSpacingTextBox.Enabled = true;
                finishCountCheckBox.Enabled = true;
            }
        }

        /// <summary>
        /// Reads finishTypeCombo5 and switches finishTextO and finishCheckBox35. Index 0 disables
        /// both; any other index, including -1 with nothing selected, enables them.
        /// </summary>
        private void OnFinishType5Changed(object sender, EventArgs e)
        {
            bool firstItemSelected = finishTypeCombo5.SelectedIndex == 0;
            if (firstItemSelected)
            {
                finishTextO.Enabled = false;
                finishCheckBox35.Enabled = false;
            }
            else
            {
                finishTextO.Enabled = true;
                finishCheckBox35.Enabled = true;
            }
        }
    }
}
