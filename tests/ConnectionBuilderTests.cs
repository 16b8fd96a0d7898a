using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using pelnovel;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.Operations;
using Xunit;
using Model = Tekla.Structures.Model.Model;
using InputDefinition = Tekla.Structures.Plugins.PluginBase.InputDefinition;

namespace GarraVio.Tests
{
    // The wall-slab connection, built as Run builds it once the licence check has passed: the
    // tests start behind the check, from the dialog's data and the picked wall and slab.
    public class ConnectionBuilderTests
    {
        // The example host's 6 m wall (X 0..6000, Y -100..100, Z 0..3000) and the 200 thick slab
        // lying on it (Z 3000..3200, Y -100..4000), here from X x0 to x1.
        static Part[] Parts(double x0 = 0, double x1 = 6000)
        {
            Model.Reset();
            Part[] parts = Host.Program.BuildModel();
            ((ContourPlate)parts[1]).Contour.ContourPoints = new ArrayList(new[] { x0, x1, x1, x0 }.Select((x, i) => new ContourPoint(new Point(x, i < 2 ? -100 : 4000, 3100), null)).ToList());
            parts[1].Modify();
            return parts;
        }

        static CSLocalization Localization() { return new CSLocalization(StringLookup.ata(30775)); }

        // The dialog's values, "name=value;...", the others unset, with the wall and the slab picked.
        static StructuresDataPlugin Data(Part wall, Part slab, string values = "")
        {
            Dictionary<string, object> attributes = new Dictionary<string, object>();
            foreach (string[] v in values.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(v => v.Split('='))) attributes[v[0]] = v[1];
            StructuresData dialog = Host.Program.Fill(attributes);
            StructuresDataPlugin data = new StructuresDataPlugin(new global::GarraVio.GarraVio(dialog), dialog);
            data.SetInputObjects(new List<InputDefinition> { new InputDefinition(wall.Identifier), new InputDefinition(slab.Identifier) }, Localization());
            return data;
        }

        // Run's steps after the checks, in its order (here an exception fails the test, where Run
        // would swallow it).
        static void Build(StructuresDataPlugin data)
        {
            Assert.True(data.isInputValid);
            Model model = new Model();
            WorkPlaneHandler planes = model.GetWorkPlaneHandler();
            TransformationPlane plane = planes.GetCurrentTransformationPlane();
            SlabConnectionBuilder dr = new SlabConnectionBuilder(ref data, ref model, Localization());
            dr.CreateReferenceBeams(data.wall, data.slab);
            dr.SetupWorkPlane(data.wall, data.slab);
            if (data.cutsCB2 == 0) dr.ApplyFittingCut(data.wall, data.slab);
            dr.CalculateSpacings(data.wall, data.slab);
            dr.PlaceJointDetails(data.wall, data.slab);
            dr.PlaceCcpdDetails(data.wall, data.slab);
            dr.PlaceBeamConnections(data.wall, data.slab);
            dr.PlaceSeams(data.wall, data.slab);
            dr.PlaceJointConnections(data.wall, data.slab);
            dr.ApplyCutPlanes(data.wall, data.slab);
            dr.PlaceCutContours(data.wall, data.slab);
            dr.DeleteHelperBeams();
            planes.SetCurrentTransformationPlane(plane);
        }

        // For each object of the type in the model, the point (global) that follows key in its description.
        static string[] At(string type, string key)
        {
            return Model.GetObjects().Where(o => o.GetType().Name == type).Select(o => Regex.Match(o.ToString(), key + @" (\([^)]*\))").Groups[1].Value).ToArray();
        }

        [Fact]
        public void RunPlacesTheRowsAtTheSpacingsAndRemovesItsHelpers()
        {
            Part[] parts = Parts();
            Build(Data(parts[0], parts[1], "nr_extra_det=3;ccpd_name1=detail;ccpp_name1=part;ccpp_create_pos1=1;ccps_name1=seam;ccps_create_pos1=3;ccpj_name1=joint"));

            // Wall and joint X 0..6000, 100 in from each end (unset), 3 between: (6000 - 200) / 4 = 1450
            // apart, at 100 1550 3000 4450 5900. Details (inner positions) sit on the wall's axis
            // (Y 0, Z 1500); parts (all) and seams (ends) on the wall's face to the slab (Y 100) at
            // the slab's underside (Z 3000).
            Assert.Equal(new[] { "(1550, 0, 1500)", "(3000, 0, 1500)", "(4450, 0, 1500)" }, At("Detail", "reference"));
            Assert.Equal(new[] { "(100, 100, 3000)", "(1550, 100, 3000)", "(3000, 100, 3000)", "(4450, 100, 3000)", "(5900, 100, 3000)" }, At("Component", "input"));
            Assert.Equal(new[] { "(100, 100, 3000)", "(5900, 100, 3000)" }, At("Seam", "positions"));
            Assert.Contains("primary 1, secondary 2", Model.GetObjects().OfType<Tekla.Structures.Model.Connection>().Single().ToString());
            Assert.Equal(2 + 3 + 5 + 2 + 1, Model.GetObjects().Count);
            Assert.Equal(1, Model.GetObjects().OfType<Beam>().Count()); // the wall: the helper beams are gone
        }

        [Theory]
        [InlineData(0, 0, "slabIDenticalToWall")]
        [InlineData(1, 0, "toBeSelected")]
        public void WrongPicksArePromptedAndStopTheRun(int wall, int slab, string prompt)
        {
            Part[] parts = Parts();
            Assert.False(Data(parts[wall], parts[slab]).isInputValid);
            Assert.Equal(Localization().GetText(prompt), Operation.LastPrompt);
        }

        // Details on the wall at every position, one between the ends unless the row sets others,
        // with the slab from X -1000 to 4000: where it crosses the wall's face (top offset system
        // 0) or its box (1), the joint runs -1000..4000, its middle at 1500.
        [Theory]
        [InlineData("location_system=0", "100 2000 3900")] // overlap of wall and joint, 0..4000
        [InlineData("top_offset_system=1", "100 2000 3900")]
        [InlineData("location_system=1", "100 3000 5900")] // the wall
        [InlineData("location_system=2", "-900 1500 3900")] // the joint
        [InlineData("location_system=3", "100 2000 3900")] // wall start to joint end
        [InlineData("location_system=4", "-900 2500 5900")] // joint start to wall end
        [InlineData("location_system=5", "2900 3000 3100")] // 100 either side of the wall's middle
        [InlineData("location_system=6", "1400 1500 1600")] // 100 either side of the joint's middle
        [InlineData("location_system=1;left_right=1", "100 3000")] // no end position
        [InlineData("location_system=1;left_right=2", "3000 5900")] // no start position
        [InlineData("location_system=1;left_right=1;ccpd_create_pos1=3", "100")] // the ends alike
        [InlineData("top_offset_system=2;location_system=2", "-900 1500 3900")] // central line run from either end
        [InlineData("location_system=1;extra_dist_start=200 300;extra_dist_end=200", "100 300 600 3150 5700 5900")] // (5800 - 700) / 2
        [InlineData("ccpd_create_pos1=2", "1500")]
        [InlineData("ccpd_create_pos1=5;distanceList1=-1000 500 2*3000 4500", "500 3000 3000")] // only inside the joint
        [InlineData("top_offset_system=1;ccpd_create_pos1=6;distanceList2=-1000 500 4000", "500")]
        public void DetailsStandAtTheSpacingsOfTheLocationSystem(string values, string xs)
        {
            Part[] parts = Parts(-1000, 4000);
            Build(Data(parts[0], parts[1], "ccpd_name1=detail;ccpd_create_pos1=1;nr_extra_det=1;" + values));

            Assert.Equal(xs.Split(' ').Select(x => "(" + x + ", 0, 1500)"), At("Detail", "reference"));
        }

        [Theory]
        [InlineData("100 2*250", "100 250 250")]
        [InlineData("100;x\t2.5", "100 2.5")]
        [InlineData("a*3 50", "50")]
        [InlineData("", "")]
        public void DistanceListsRepeatWithAStarAndSkipWhatIsNoNumber(string text, string expected)
        {
            List<double> values = null;
            int count = Input.ParseFloatList(text, ref values);

            Assert.Equal(expected, string.Join(" ", values.Select(v => v.ToString(CultureInfo.InvariantCulture))));
            Assert.Equal(values.Count, count);
        }

        [Fact]
        public void WeldListCarriesEachDialogValueToItsWeld()
        {
            Part[] parts = Parts();
            List<pelnovel.Connection.weldStructureData> list = Data(parts[0], parts[1], "w1_size=6;w1_size2=5;w1_type=1;w1_type2=2;w1Angle=30;w1Angle2=45;w1_ftype=3;w1_ftype2=4;w1_finish=5;w1_finish2=6;"
                + "w1_length=80;w1_length2=90;w1_cc=150;w1_cc2=160;w1_root_face_thick=7;w1_wtype=8;w1_around=1;w1_text=W;w1_effective_throat=9;w1_root_opening=2").GetWeldStructureList();
            Weld w = pelnovel.Connection.GetWeldList(ref list).Single();

            Assert.Equal(new object[] { 6.0, 5.0, 1, 2, 30.0, 45.0, 3, 4, 5, 6, 80.0, 90.0, 150.0, 160.0, 7.0, 7.0, 8, true, "W", 9.0, 9.0, 2.0, 2.0 },
                new object[] { w.SizeAbove, w.SizeBelow, w.TypeAbove, w.TypeBelow, w.AngleAbove, w.AngleBelow, w.ContourAbove, w.ContourBelow, w.FinishAbove, w.FinishBelow, w.LengthAbove, w.LengthBelow,
                    w.PitchAbove, w.PitchBelow, w.RootFaceAbove, w.RootFaceBelow, w.ProcessType, w.AroundWeld, w.ReferenceText, w.EffectiveThroatAbove, w.EffectiveThroatBelow, w.RootOpeningAbove, w.RootOpeningBelow });
            Assert.True(pelnovel.Connection.ConnectPartToPart((Beam)parts[0], parts[1], Constants.ConnectionType.SHOP_WELD, w));
            Assert.Contains("main 1, secondary 2, shop, size 6/5", Model.GetObjects().Last().ToString());
        }

        // A row placed at a vertical location, or on the wall at each position, works in a plane of
        // its own, which it must close again (ata(19046) names a component row).
        [Theory]
        [InlineData("ccpd_name1=19046;ccpd_create_pos1=3")]
        [InlineData("ccpp_name1=part;ccpp_create_pos1=3;ccpp_ver1=3")]
        [InlineData("ccps_name1=seam;ccps_create_pos1=3;ccps_ver1=3")]
        public void RowsAtAVerticalLocationRestoreTheWorkPlane(string values)
        {
            Part[] parts = Parts();
            StructuresDataPlugin data = Data(parts[0], parts[1], values);
            Model model = new Model();
            SlabConnectionBuilder dr = new SlabConnectionBuilder(ref data, ref model, Localization());
            dr.CreateReferenceBeams(data.wall, data.slab);
            dr.SetupWorkPlane(data.wall, data.slab);
            dr.CalculateSpacings(data.wall, data.slab);
            TransformationPlane plane = model.GetWorkPlaneHandler().GetCurrentTransformationPlane();
            dr.PlaceCcpdDetails(data.wall, data.slab);
            dr.PlaceBeamConnections(data.wall, data.slab);
            dr.PlaceSeams(data.wall, data.slab);

            Assert.Same(plane, model.GetWorkPlaneHandler().GetCurrentTransformationPlane());
        }

        // At the joint's middle (3000), 150 to the left and 50 to the right (2850..3050, centre
        // 2950), top recess 100 deep: cutter's mid level (3200.26 + 3100) / 2 = 3150.13. The cutters
        // reach from the slab's edge (Y -100; beam and contour 0.26 beyond it, the plate's third
        // point 30) to 300 past the wall's face to the slab (Y 400); the contour is 100 wide, and
        // 200 wide over its last 40 (Y 360..400).
        [Theory]
        [InlineData(0, "operative Beam", "(2950, -100.26, 3150.13) to (2950, 400, 3150.13)")]
        [InlineData(1, "operative ContourPlate", "contour (2850, 400, 3150.13) (2850, -100, 3150.13) (3050, -130, 3150.13) (3050, 400, 3150.13)")]
        [InlineData(2, "operative ContourPlate", "contour (2950, -100.26, 3150.13) (2950, 360, 3150.13) (2850, 360, 3150.13) (2850, 400, 3150.13) (3050, 400, 3150.13) (3050, 360, 3150.13) (3050, 360, 3150.13) (3050, -100.26, 3150.13)")]
        public void CutterModesCutTopAndBottomRecesses(int mode, string cutter, string shape)
        {
            Part[] parts = Parts();
            Build(Data(parts[0], parts[1], "cutsCB9=2;cutsBLvalue=150;cutsBRvalue=50;cutsHT2value=100;cutsHT2value2=50;cutsBvalue=100;cutsB2value=40;cutsOffset4=300;cutsOffset5=300;cutsCB7=" + mode));

            List<ModelObject> cuts = Model.GetObjects().Skip(2).ToList();
            Assert.Equal(new[] { "BooleanPart", "BooleanPart" }, cuts.Select(c => c.GetType().Name));
            Assert.Contains(cutter, cuts[0].ToString());
            Assert.Contains(shape, cuts[0].ToString());
        }

        // The slab is fitted (use 0) or cut (use 1) by a plane through the wall's face to the slab
        // (Y 100), or with position 2 and offset 50, 50 in from the opposite face (Y -50); Z 0 is
        // the height of the helper point, which the stand-in's unknown report properties leave at 0.
        [Theory]
        [InlineData("", "Fitting", "(6000, 100, 0)")]
        [InlineData("cutsCB2=1;cutsCB3=2;offs1=50", "CutPlane", "(6000, -50, 0)")]
        public void TheSlabIsFittedOrCutAtTheWall(string values, string type, string origin)
        {
            Part[] parts = Parts();
            Build(Data(parts[0], parts[1], "cutsCB1=1;" + values));

            Assert.Equal(new[] { origin }, At(type, "plane at"));
        }
    }
}
