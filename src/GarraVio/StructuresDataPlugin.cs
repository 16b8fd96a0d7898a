/*
 * Copies a saved plugin attribute set (StructuresData) into working fields, replaces any value the
 * parent plugin reports as unset with a fallback, and resolves the plugin's two picked input
 * objects into a beam (wall) and a part (slab). The constructor copies every value first and then
 * calls CheckDefaultValues, which depends on parentPlugin already being assigned. SetInputObjects
 * is called separately with the plugin's input list and clears isInputValid on any problem, so
 * callers should read isInputValid after that call. The row-based groups ccpd, ccps and ccpp are
 * stored as parallel arrays, where the same index across a group's arrays describes one row.
 * GetWeldStructureList packs the w1 weld fields into a one-item list for the pelnovel connection
 * code.
 */
#region Usings
using System.Collections.Generic;
using System.Diagnostics;
using Tekla.Structures;
using Tekla.Structures.Model;
using Tekla.Structures.Model.Operations;
using pelnovel;
using Model = Tekla.Structures.Model.Model;
using InputDefinition = Tekla.Structures.Plugins.PluginBase.InputDefinition;
#endregion


namespace GarraVio
{
    /// <summary>
    /// Holds the attribute values and selected parts for one plugin run. The public fields are
    /// plain copies that callers read and may overwrite, while the four properties can only be set
    /// from this class or a derived one.
    /// </summary>
    public class StructuresDataPlugin
    {

        #region Fields
        /// <summary>
        /// Model handle created in the constructor and used by SetInputObjects to look up the
        /// picked objects by identifier.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Model modelValue;
        /// <summary>
        /// Starts true in the constructor and is only ever cleared, by SetInputObjects, after which
        /// it is not set back to true.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool inputValid;
        /// <summary>
        /// Input list kept exactly as passed to SetInputObjects; index 0 is read as the wall and
        /// index 1 as the slab.
        /// </summary>
        private List<InputDefinition> inputObjects;
        /// <summary>
        /// Owning plugin, used only to ask IsDefaultValue whether each copied attribute was left
        /// unset.
        /// </summary>
        private GarraVio parentPlugin;
        /// <summary>
        /// Typed as Beam, so a picked object of any other kind ends up here as null through the as
        /// cast and fails validation.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Beam wallPart;
        /// <summary>
        /// Typed as Part, so any part kind is accepted for the slab, including a beam.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Part slabPart;


        /// <summary>
        /// General placement and distance attributes, copied one to one from the matching
        /// StructuresData members.
        /// </summary>
        public int locationSystem;
        public double distStart;
        public double distEnd;
        public int leftRight;
        public int topOffsetSystem;
        public double topOffsetVal;
        public int borderIndex;
        public int jointsSecCB;
        public double jointDisVal;
        public string extraDistStart;
        public int numberExtraDet;
        public string extraDistEnd;
        public string distanceList1;
        public string distanceList2;


        /// <summary>
        /// First row group. Each array is sized by Defaults.CcpdRowCount, but the constructor fills
        /// only indices 0 to 2 from data.
        /// </summary>
        public int[] ccpdConTo;
        public string[] ccpdName;
        public int[] ccpdCreatePos;
        public string[] ccpdFile;
        public double[] ccpdHOffset;
        public int[] ccpdOrientation;
        public int[] ccpdPos;
        public double[] ccpdCbVerRot;
        public int[] ccpdVer;

        /// <summary>
        /// Second row group, sized by Defaults.CcpsRowCount and filled from data at indices 0 to 2.
        /// </summary>
        public string[] ccpsName;
        public string[] ccpsFile;
        public double[] ccpsCbVerRot;
        public int[] ccpsVer;
        public int[] ccpsUpdir;
        public int[] ccpsCreatePos;
        public double[] ccpsHOffset;
        public int[] ccpsPos;
        public int[] ccpsDirection;

        /// <summary>
        /// Third row group, sized by Defaults.CcppRowCount and filled from data at indices 0 to 2.
        /// </summary>
        public string[] ccppName;
        public double[] ccppCbVerRot;
        public string[] ccppFile;
        public int[] ccppRotation;
        public int[] ccppVer;
        public int[] ccppConnection;
        public int[] ccppCreatePos;
        public double[] ccppHOffset;
        public int[] ccppPos;
        public int[] ccppDirection;
        public int[] ccppConTo;

        /// <summary>
        /// Single-valued group that is not stored per row, with two file and rotation pairs.
        /// </summary>
        public string ccpjName;
        public string ccpjFile1;
        public string ccpjFile2;
        public int ccpjRotation1;
        public int ccpjRotation2;
        public int ccpjNr;
        public int ccpjAppNr;

        /// <summary>
        /// Cut switches and dimensions; topHeight and bottomHeight are read from data.Ht and
        /// data.Hb.
        /// </summary>
        public int cutsCB1;
        public int cutsCB2;
        public int cutsCB3;
        public int cutsCB4;
        public int cutsCB5;
        public int cutsCB6;
        public int cutsCB7;
        public int cutsCB8;
        public int cutsCB9;
        public int cutsCB10;
        public double offs1;
        public double offs2;
        public double offs3;
        public double cutsOffset4;
        public double cutsOffset5;
        public double topHeight;
        public double bottomHeight;
        public double cutsBvalue;
        public double cutsB2value;
        public double cutsBLvalue;
        public double cutsBRvalue;
        public double cutsHT2value;
        public double cutsHT2value2;
        /// <summary>
        /// Weld attributes. The plain and "2" pairs are passed through GetWeldStructureList as the
        /// first and second value of a single weld.
        /// </summary>
        public double w1Size;
        public double w1Size2;
        public int w1Type;
        public int w1Type2;
        public double w1Angle;
        public double w1Angle2;
        public int w1Ftype;
        public int w1Ftype2;
        public int w1Finish;
        public int w1Finish2;
        public double w1Length;
        public double w1Length2;
        public double w1Cc;
        public double w1Cc2;
        public double w1RootFaceThick;
        public int w1Wtype;
        public int w1Around;
        public int w1Stitch;
        public string w1Text;
        public double w1EffectiveThroat;
        public double w1RootOpening;
        public int interSwitch;
        public int distriSwitch;
        #endregion
        #region Properties
        /// <summary>
        /// Protected setter: only the constructor assigns it in the shown code.
        /// </summary>
        public Model model
        {
            get => modelValue;
            protected set => modelValue = value;
        }

        /// <summary>
        /// Read this after SetInputObjects; the constructor alone never makes it false.
        /// </summary>
        public bool isInputValid
        {
            get => inputValid;
            protected set => inputValid = value;
        }

        /// <summary>
        /// Null until SetInputObjects finds a Beam at input index 0.
        /// </summary>
        public Beam wall
        {
            get => wallPart;
            protected set => wallPart = value;
        }

        /// <summary>
        /// Null until SetInputObjects finds a Part at input index 1.
        /// </summary>
        public Part slab
        {
            get => slabPart;
            protected set => slabPart = value;
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Copies every attribute from data into fields and then applies fallbacks. data and plugin
        /// must both be non-null, or the first member access throws.
        /// </summary>
        public StructuresDataPlugin(GarraVio plugin, StructuresData data)
        {
            // Set first so that later validation steps only ever need to clear the flag.
            isInputValid = true;
            parentPlugin = plugin;
            // Creates the Tekla model handle that SetInputObjects later uses for
            // SelectModelObject.
            model = new Model();
            locationSystem = data.location_system;
            distStart = data.dist_start;
            distEnd = data.dist_end;
            leftRight = data.left_right;
            topOffsetSystem = data.top_offset_system;
            topOffsetVal = data.top_offset_val;
            borderIndex = data.border_index;
            jointsSecCB = data.joints_secCB;
            jointDisVal = data.joint_dis_val;
            extraDistStart = data.extra_dist_start;
            numberExtraDet = data.nr_extra_det;
            extraDistEnd = data.extra_dist_end;
            distanceList1 = data.distanceList1;
            distanceList2 = data.distanceList2;
            //
            ccpdName = new string[Defaults.CcpdRowCount];
            ccpdFile = new string[Defaults.CcpdRowCount];
            ccpdOrientation = new int[Defaults.CcpdRowCount];
            ccpdPos = new int[Defaults.CcpdRowCount];
            ccpdCreatePos = new int[Defaults.CcpdRowCount];
            ccpdHOffset = new double[Defaults.CcpdRowCount];
            ccpdConTo = new int[Defaults.CcpdRowCount];
            ccpdCbVerRot = new double[Defaults.CcpdRowCount];
            ccpdVer = new int[Defaults.CcpdRowCount];
            // Rows are copied field by field from numbered members, for example ccpd_con_to2 goes
            // to ccpdConTo[1]. Rows beyond the third keep the array's default of null or 0 until
            // CheckDefaultValues runs.
            ccpdConTo[0] = data.ccpd_con_to1; ccpdConTo[1] = data.ccpd_con_to2; ccpdConTo[2] = data.ccpd_con_to3;
            ccpdName[0] = data.ccpd_name1; ccpdName[1] = data.ccpd_name2; ccpdName[2] = data.ccpd_name3;
            ccpdCreatePos[0] = data.ccpd_create_pos1; ccpdCreatePos[1] = data.ccpd_create_pos2; ccpdCreatePos[2] = data.ccpd_create_pos3;
            ccpdFile[0] = data.ccpd_file1; ccpdFile[1] = data.ccpd_file2; ccpdFile[2] = data.ccpd_file3;
            ccpdHOffset[0] = data.ccpd_h1_offset; ccpdHOffset[1] = data.ccpd_h2_offset; ccpdHOffset[2] = data.ccpd_h3_offset;
            ccpdOrientation[0] = data.ccpd_orientation1; ccpdOrientation[1] = data.ccpd_orientation2; ccpdOrientation[2] = data.ccpd_orientation3;
            ccpdPos[0] = data.ccpd_pos1; ccpdPos[1] = data.ccpd_pos2; ccpdPos[2] = data.ccpd_pos3;
            ccpdCbVerRot[0] = data.ccpd_cbVerRot1; ccpdCbVerRot[1] = data.ccpd_cbVerRot2; ccpdCbVerRot[2] = data.ccpd_cbVerRot3;
            ccpdVer[0] = data.ccpd_ver1; ccpdVer[1] = data.ccpd_ver2; ccpdVer[2] = data.ccpd_ver3;
            //
            ccpsName = new string[Defaults.CcpsRowCount];
            ccpsFile = new string[Defaults.CcpsRowCount];
            ccpsUpdir = new int[Defaults.CcpsRowCount];
            ccpsCreatePos = new int[Defaults.CcpsRowCount];
            ccpsHOffset = new double[Defaults.CcpsRowCount];
            ccpsPos = new int[Defaults.CcpsRowCount];
            ccpsDirection = new int[Defaults.CcpsRowCount];
            ccpsCbVerRot = new double[Defaults.CcpsRowCount];
            ccpsVer = new int[Defaults.CcpsRowCount];
            // Same three-row pattern as the first group. The height offsets come from the
            // ccps_det_h*_offset members.
            ccpsName[0] = data.ccps_name1; ccpsName[1] = data.ccps_name2; ccpsName[2] = data.ccps_name3;
            ccpsFile[0] = data.ccps_file1; ccpsFile[1] = data.ccps_file2; ccpsFile[2] = data.ccps_file3;
            ccpsCbVerRot[0] = data.ccps_cbVerRot1; ccpsCbVerRot[1] = data.ccps_cbVerRot2; ccpsCbVerRot[2] = data.ccps_cbVerRot3;
            ccpsVer[0] = data.ccps_ver1; ccpsVer[1] = data.ccps_ver2; ccpsVer[2] = data.ccps_ver3;
            ccpsUpdir[0] = data.ccps_updir1; ccpsUpdir[1] = data.ccps_updir2; ccpsUpdir[2] = data.ccps_updir3;
            ccpsCreatePos[0] = data.ccps_create_pos1; ccpsCreatePos[1] = data.ccps_create_pos2; ccpsCreatePos[2] = data.ccps_create_pos3;
            ccpsHOffset[0] = data.ccps_det_h1_offset; ccpsHOffset[1] = data.ccps_det_h2_offset; ccpsHOffset[2] = data.ccps_det_h3_offset;
            ccpsPos[0] = data.ccps_pos1; ccpsPos[1] = data.ccps_pos2; ccpsPos[2] = data.ccps_pos3;
            ccpsDirection[0] = data.ccps_direction1; ccpsDirection[1] = data.ccps_direction2; ccpsDirection[2] = data.ccps_direction3;
            //
            ccppName = new string[Defaults.CcppRowCount];
            ccppFile = new string[Defaults.CcppRowCount];
            ccppRotation = new int[Defaults.CcppRowCount];
            ccppConTo = new int[Defaults.CcppRowCount];
            ccppConnection = new int[Defaults.CcppRowCount];
            ccppCreatePos = new int[Defaults.CcppRowCount];
            ccppHOffset = new double[Defaults.CcppRowCount];
            ccppPos = new int[Defaults.CcppRowCount];
            ccppDirection = new int[Defaults.CcppRowCount];
            ccppCbVerRot = new double[Defaults.CcppRowCount];
            ccppVer = new int[Defaults.CcppRowCount];
            // Three rows again. This group also carries rotation and connection values per row.
            ccppName[0] = data.ccpp_name1; ccppName[1] = data.ccpp_name2; ccppName[2] = data.ccpp_name3;
            ccppCbVerRot[0] = data.ccpp_cbVerRot1; ccppCbVerRot[1] = data.ccpp_cbVerRot2; ccppCbVerRot[2] = data.ccpp_cbVerRot3;
            ccppFile[0] = data.ccpp_file1; ccppFile[1] = data.ccpp_file2; ccppFile[2] = data.ccpp_file3;
            ccppRotation[0] = data.ccpp_rotation1; ccppRotation[1] = data.ccpp_rotation2; ccppRotation[2] = data.ccpp_rotation3;
            ccppVer[0] = data.ccpp_ver1; ccppVer[1] = data.ccpp_ver2; ccppVer[2] = data.ccpp_ver3;
            ccppConnection[0] = data.ccpp_connection1; ccppConnection[1] = data.ccpp_connection2; ccppConnection[2] = data.ccpp_connection3;
            ccppCreatePos[0] = data.ccpp_create_pos1; ccppCreatePos[1] = data.ccpp_create_pos2; ccppCreatePos[2] = data.ccpp_create_pos3;
            ccppHOffset[0] = data.ccpp_det_h1_offset; ccppHOffset[1] = data.ccpp_det_h2_offset; ccppHOffset[2] = data.ccpp_det_h3_offset;
            ccppPos[0] = data.ccpp_pos1; ccppPos[1] = data.ccpp_pos2; ccppPos[2] = data.ccpp_pos3;
            ccppDirection[0] = data.ccpp_direction1; ccppDirection[1] = data.ccpp_direction2; ccppDirection[2] = data.ccpp_direction3;
            ccppConTo[0] = data.ccpp_con_to1; ccppConTo[1] = data.ccpp_con_to2; ccppConTo[2] = data.ccpp_con_to3;
            //
            ccpjName = data.CcpjName;
            ccpjFile1 = data.CcpjFile1;
            ccpjFile2 = data.CcpjFile2;
            ccpjRotation1 = data.CcpjRotation1;
            ccpjRotation2 = data.CcpjRotation2;
            ccpjNr = data.CcpjNr;
            ccpjAppNr = data.CcpjAppNr;
            //
            cutsCB1 = data.CutsCB1;
            cutsCB2 = data.CutsCB2;
            cutsCB3 = data.CutsCB3;
            cutsCB4 = data.CutsCB4;
            cutsCB5 = data.CutsCB5;
            cutsCB6 = data.CutsCB6;
            cutsCB7 = data.CutsCB7;
            cutsCB8 = data.CutsCB8;
            cutsCB9 = data.CutsCB9;
            cutsCB10 = data.CutsCB10;
            offs1 = data.Offs1;
            offs2 = data.Offs2;
            offs3 = data.Offs3;
            cutsOffset4 = data.CutsOffset4;
            cutsOffset5 = data.CutsOffset5;
            // Stored under longer names: Ht becomes topHeight and Hb becomes bottomHeight.
            topHeight = data.Ht;
            bottomHeight = data.Hb;
            cutsBvalue = data.CutsBvalue;
            cutsB2value = data.CutsB2value;
            cutsBLvalue = data.CutsBLvalue;
            cutsBRvalue = data.CutsBRvalue;
            cutsHT2value = data.CutsHT2value;
            cutsHT2value2 = data.CutsHT2value2;
            //
            w1Size = data.W1Size;
            w1Size2 = data.W1Size2;
            w1Type = data.W1Type;
            w1Type2 = data.W1Type2;
            w1Angle = data.W1Angle;
            w1Angle2 = data.W1Angle2;
            w1Ftype = data.W1Ftype;
            w1Ftype2 = data.W1Ftype2;
            w1Finish = data.W1Finish;
            w1Finish2 = data.W1Finish2;
            w1Length = data.W1Length;
            w1Length2 = data.W1Length2;
            w1Cc = data.W1Cc;
            w1Cc2 = data.W1Cc2;
            w1RootFaceThick = data.W1RootFaceThick;
            w1Wtype = data.W1Wtype;
            w1Around = data.W1Around;
            w1Stitch = data.W1Stitch;
            w1Text = data.W1Text;
            w1EffectiveThroat = data.W1EffectiveThroat;
            w1RootOpening = data.W1RootOpening;
            // The last two switches use snake-case source members like the first block.
            interSwitch = data.inter_switch;
            distriSwitch = data.distri_switch;

            // Must run after every field is copied and parentPlugin is set, because it tests the
            // copied values through parentPlugin.
            CheckDefaultValues();
        }
        #endregion
        #region Methods
        /// <summary>
        /// Checks the plugin's picked objects and stores them as wall and slab. Success leaves
        /// isInputValid as it was; any failure sets it to false, and some failures also show a
        /// localized prompt.
        /// </summary>
        public void SetInputObjects(List<InputDefinition> inputPlugin,
           CSLocalization csLocalization)
        {
            // Any exception in the lookups is caught below. For example, a list with one entry
            // throws at index 1 and ends with isInputValid false.
            try
            {
                //
                // Input Objects
                this.inputObjects = inputPlugin;
                //
                if (inputObjects == null ||
                    inputObjects.Count == 0)
                {
                    // The method does not return here. It falls through to the null check, which
                    // then prompts, because wall and slab are still null on a fresh instance.
                    isInputValid = false;
                }
                else
                {
                    //
                    // wall
                    Identifier identifier1 = inputObjects[0].GetInput() as Identifier;
                    // If the selected object is not a Beam, the as cast gives null and the check
                    // below rejects the input.
                    this.wall = model.SelectModelObject(identifier1) as Beam;
                    //
                    // slab
                    Identifier identifier2 = inputObjects[1].GetInput() as Identifier;
                    // Part accepts any part type, so this check only rules out objects that are
                    // not parts.
                    this.slab = model.SelectModelObject(identifier2) as Part;
                }
                //
                if (wall == null || slab == null)
                {
                    // Shows the localized "toBeSelected" text in the Tekla prompt line. The early
                    // return skips the identity test, which would otherwise dereference null.
                    Operation.DisplayPrompt(csLocalization.GetText("toBeSelected"));
                    isInputValid = false;
                    return;
                }
                //
                if (wall.Identifier.ID == slab.Identifier.ID)
                {
                    // Shows the localized "slabIDenticalToWall" text and marks the input invalid.
                    Operation.DisplayPrompt(csLocalization.GetText("slabIDenticalToWall"));
                    isInputValid = false;
                    return;
                }
            }
            catch
            {
                // Swallows every exception without a prompt, so the only signal to the caller is
                // isInputValid being false.
                isInputValid = false;
            }
        }

        /// <summary>
        /// Builds a new list on each call with exactly one weld entry taken from the current w1
        /// field values, so changes to those fields before the call are picked up.
        /// </summary>
        public List<pelnovel.Connection.weldStructureData> GetWeldStructureList()
        {
            // A fresh list each time, so callers can change it without affecting this object.
            List<pelnovel.Connection.weldStructureData> list = new List<pelnovel.Connection.weldStructureData>();
            //
            pelnovel.Connection.weldStructureData item = default(pelnovel.Connection.weldStructureData);
            item.around = w1Around;
            item.cc = w1Cc;
            item.cc2 = w1Cc2;
            // A single value feeds both sides. Effective throat, root face thickness and root
            // opening are each written to the above and below members alike.
            item.effective_throat_above = w1EffectiveThroat;
            item.effective_throat_below = w1EffectiveThroat;
            item.root_face_thick_above = w1RootFaceThick;
            item.root_face_thick_below = w1RootFaceThick;
            item.root_opening_above = w1RootOpening;
            item.root_opening_below = w1RootOpening;
            // The remaining members map one to one, with each "2" field going to the matching "2"
            // member.
            item.finish = w1Finish;
            item.finish2 = w1Finish2;
            item.ftype = w1Ftype;
            item.ftype2 = w1Ftype2;
            item.length = w1Length;
            item.length2 = w1Length2;
            item.size = w1Size;
            item.size2 = w1Size2;
            item.text = w1Text;
            item.type = w1Type;
            item.type2 = w1Type2;
            item.wtype = w1Wtype;
            item.angle = w1Angle;
            item.angle2 = w1Angle2;
            // Only one weld entry is ever added.
            list.Add(item);
            return list;
        }

        /// @brief Check if values are default. If yes, set them to predefined values.
        private void CheckDefaultValues()
        {
            //
            if (parentPlugin.IsDefaultValue(locationSystem)) this.locationSystem = 0;
            // IsDefaultValue on the owning plugin decides whether the value was left unset. If it
            // was, a fixed fallback is written. For example, an unset distStart becomes 100, while
            // an explicit 50 is kept.
            if (parentPlugin.IsDefaultValue(distStart)) distStart = 100;
            if (parentPlugin.IsDefaultValue(distEnd)) distEnd = 100;
            if (parentPlugin.IsDefaultValue(leftRight)) leftRight = 0;
            if (parentPlugin.IsDefaultValue(topOffsetSystem)) topOffsetSystem = 0;
            if (parentPlugin.IsDefaultValue(topOffsetVal)) topOffsetVal = 0;
            if (parentPlugin.IsDefaultValue(borderIndex)) borderIndex = 0;
            if (parentPlugin.IsDefaultValue(jointsSecCB)) jointsSecCB = 0;
            if (parentPlugin.IsDefaultValue(jointDisVal)) jointDisVal = 0;
            // Unset text fields fall back to an empty string rather than being left as they were.
            if (parentPlugin.IsDefaultValue(extraDistStart)) extraDistStart = string.Empty;
            if (parentPlugin.IsDefaultValue(numberExtraDet)) numberExtraDet = 0;
            if (parentPlugin.IsDefaultValue(extraDistEnd)) extraDistEnd = string.Empty;
            if (parentPlugin.IsDefaultValue(distanceList1)) distanceList1 = string.Empty;
            if (parentPlugin.IsDefaultValue(distanceList2)) distanceList2 = string.Empty;
            //
            for (int i = 0; i < Defaults.CcpdRowCount; i++)
            {
                if (parentPlugin.IsDefaultValue(ccpdConTo[i])) ccpdConTo[i] = 0;
                if (parentPlugin.IsDefaultValue(ccpdName[i])) ccpdName[i] = string.Empty;
                if (parentPlugin.IsDefaultValue(ccpdCreatePos[i])) ccpdCreatePos[i] = 0;
                // Unset file names fall back to "/" rather than empty, the same in all three row
                // groups and for ccpjFile1 and ccpjFile2.
                if (parentPlugin.IsDefaultValue(ccpdFile[i])) ccpdFile[i] = "/";
                // This group's height offset falls back to 300, whereas the same field in the
                // other two groups falls back to 0.
                if (parentPlugin.IsDefaultValue(ccpdHOffset[i])) ccpdHOffset[i] = 300;
                if (parentPlugin.IsDefaultValue(ccpdOrientation[i])) ccpdOrientation[i] = 0;
                if (parentPlugin.IsDefaultValue(ccpdPos[i])) ccpdPos[i] = 0;
                if (parentPlugin.IsDefaultValue(ccpdCbVerRot[i])) ccpdCbVerRot[i] = 0;
                if (parentPlugin.IsDefaultValue(ccpdVer[i])) ccpdVer[i] = 0;

            }
            //
            for (int i = 0; i < Defaults.CcpsRowCount; i++)
            {
                if (parentPlugin.IsDefaultValue(ccpsName[i])) ccpsName[i] = string.Empty;
                if (parentPlugin.IsDefaultValue(ccpsFile[i])) ccpsFile[i] = "/";
                if (parentPlugin.IsDefaultValue(ccpsCbVerRot[i])) ccpsCbVerRot[i] = 0;
                if (parentPlugin.IsDefaultValue(ccpsVer[i])) ccpsVer[i] = 0;
                if (parentPlugin.IsDefaultValue(ccpsUpdir[i])) ccpsUpdir[i] = 0;
                if (parentPlugin.IsDefaultValue(ccpsCreatePos[i])) ccpsCreatePos[i] = 0;
                if (parentPlugin.IsDefaultValue(ccpsHOffset[i])) ccpsHOffset[i] = 0;
                if (parentPlugin.IsDefaultValue(ccpsPos[i])) ccpsPos[i] = 0;
                if (parentPlugin.IsDefaultValue(ccpsDirection[i])) ccpsDirection[i] = 0;
            }
            //
            for (int i = 0; i < Defaults.CcppRowCount; i++)
            {
                if (parentPlugin.IsDefaultValue(ccppName[i])) ccppName[i] = string.Empty;
                if (parentPlugin.IsDefaultValue(ccppCbVerRot[i])) ccppCbVerRot[i] = 0;
                if (parentPlugin.IsDefaultValue(ccppFile[i])) ccppFile[i] = "/";
                if (parentPlugin.IsDefaultValue(ccppRotation[i])) ccppRotation[i] = 0;
                if (parentPlugin.IsDefaultValue(ccppVer[i])) ccppVer[i] = 0;
                // Connection is the only field in this group whose fallback is 2 rather than 0.
                if (parentPlugin.IsDefaultValue(ccppConnection[i])) ccppConnection[i] = 2;
                if (parentPlugin.IsDefaultValue(ccppCreatePos[i])) ccppCreatePos[i] = 0;
                if (parentPlugin.IsDefaultValue(ccppHOffset[i])) ccppHOffset[i] = 0;
                if (parentPlugin.IsDefaultValue(ccppPos[i])) ccppPos[i] = 0;
                if (parentPlugin.IsDefaultValue(ccppDirection[i])) ccppDirection[i] = 0;
                if (parentPlugin.IsDefaultValue(ccppConTo[i])) ccppConTo[i] = 0;
            }
            //
            if (parentPlugin.IsDefaultValue(ccpjName)) ccpjName = string.Empty;
            if (parentPlugin.IsDefaultValue(ccpjFile1)) ccpjFile1 = "/";
            if (parentPlugin.IsDefaultValue(ccpjFile2)) ccpjFile2 = "/";
            if (parentPlugin.IsDefaultValue(ccpjRotation1)) ccpjRotation1 = 0;
            if (parentPlugin.IsDefaultValue(ccpjRotation2)) ccpjRotation2 = 0;
            if (parentPlugin.IsDefaultValue(ccpjNr)) ccpjNr = 0;
            if (parentPlugin.IsDefaultValue(ccpjAppNr)) ccpjAppNr = 0;
            //
            if (parentPlugin.IsDefaultValue(cutsCB1)) cutsCB1 = 0;
            if (parentPlugin.IsDefaultValue(cutsCB2)) cutsCB2 = 0;
            if (parentPlugin.IsDefaultValue(cutsCB3)) cutsCB3 = 0;
            if (parentPlugin.IsDefaultValue(cutsCB4)) cutsCB4 = 0;
            if (parentPlugin.IsDefaultValue(cutsCB5)) cutsCB5 = 0;
            if (parentPlugin.IsDefaultValue(cutsCB6)) cutsCB6 = 0;
            if (parentPlugin.IsDefaultValue(cutsCB7)) cutsCB7 = 0;
            if (parentPlugin.IsDefaultValue(cutsCB8)) cutsCB8 = 0;
            if (parentPlugin.IsDefaultValue(cutsCB9)) cutsCB9 = 0;
            if (parentPlugin.IsDefaultValue(cutsCB10)) cutsCB10 = 0;
            if (parentPlugin.IsDefaultValue(offs1)) offs1 = 0;
            // offs2 and offs3 fall back to 200 while offs1 falls back to 0. An unset offs2
            // therefore becomes 200, but an explicit 0 is only kept if IsDefaultValue does not
            // treat it as unset.
            if (parentPlugin.IsDefaultValue(offs2)) offs2 = 200;
            if (parentPlugin.IsDefaultValue(offs3)) offs3 = 200;
            if (parentPlugin.IsDefaultValue(cutsOffset4)) cutsOffset4 = 0;
            if (parentPlugin.IsDefaultValue(cutsOffset5)) cutsOffset5 = 0;
            // topHeight falls back to 20 and bottomHeight falls back to 0.
            if (parentPlugin.IsDefaultValue(topHeight)) topHeight = 20;
            if (parentPlugin.IsDefaultValue(bottomHeight)) bottomHeight = 0;
            if (parentPlugin.IsDefaultValue(cutsBvalue)) cutsBvalue = 0;
            if (parentPlugin.IsDefaultValue(cutsB2value)) cutsB2value = 0;
            if (parentPlugin.IsDefaultValue(cutsBLvalue)) cutsBLvalue = 0;
            if (parentPlugin.IsDefaultValue(cutsBRvalue)) cutsBRvalue = 0;
            if (parentPlugin.IsDefaultValue(cutsHT2value)) cutsHT2value = 0;
            if (parentPlugin.IsDefaultValue(cutsHT2value2)) cutsHT2value2 = 0;
            // Every weld fallback is 0, except w1Text, which becomes an empty string.
            if (parentPlugin.IsDefaultValue(w1Size)) w1Size = 0;
            if (parentPlugin.IsDefaultValue(w1Size2)) w1Size2 = 0;
            if (parentPlugin.IsDefaultValue(w1Type)) w1Type = 0;
            if (parentPlugin.IsDefaultValue(w1Type2)) w1Type2 = 0;
            if (parentPlugin.IsDefaultValue(w1Angle)) w1Angle = 0;
            if (parentPlugin.IsDefaultValue(w1Angle2)) w1Angle2 = 0;
            if (parentPlugin.IsDefaultValue(w1Ftype)) w1Ftype = 0;
            if (parentPlugin.IsDefaultValue(w1Ftype2)) w1Ftype2 = 0;
            if (parentPlugin.IsDefaultValue(w1Finish)) w1Finish = 0;
            if (parentPlugin.IsDefaultValue(w1Finish2)) w1Finish2 = 0;
            if (parentPlugin.IsDefaultValue(w1Length)) w1Length = 0;
            if (parentPlugin.IsDefaultValue(w1Length2)) w1Length2 = 0;
            if (parentPlugin.IsDefaultValue(w1Cc)) w1Cc = 0;
            if (parentPlugin.IsDefaultValue(w1Cc2)) w1Cc2 = 0;
            if (parentPlugin.IsDefaultValue(w1RootFaceThick)) w1RootFaceThick = 0;
            if (parentPlugin.IsDefaultValue(w1Wtype)) w1Wtype = 0;
            if (parentPlugin.IsDefaultValue(w1Around)) w1Around = 0;
            if (parentPlugin.IsDefaultValue(w1Stitch)) w1Stitch = 0;
            if (parentPlugin.IsDefaultValue(w1Text)) w1Text = string.Empty;
            if (parentPlugin.IsDefaultValue(w1EffectiveThroat)) w1EffectiveThroat = 0;
            if (parentPlugin.IsDefaultValue(w1RootOpening)) w1RootOpening = 0;
            // The two switches are tested last and fall back to 0.
            if (parentPlugin.IsDefaultValue(interSwitch)) interSwitch = 0;
            if (parentPlugin.IsDefaultValue(distriSwitch)) distriSwitch = 0;
        }
        #endregion
    }
}
