/*
 * Tekla Structures plug-in that has the user pick two parts and builds a connection between them
 * through a SlabConnectionBuilder. DefineInput stores the two part identifiers in the
 * StructuresDataPlugin wrapper, which the constructor creates from the dialog values. Run builds
 * only when the licence check and the wrapper's input check both pass. A finally block removes
 * helper objects and restores the user's work plane even when a build step throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Tekla.Structures;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures.Plugins;
using pelnovel;
using Model = Tekla.Structures.Model.Model;

namespace GarraVio
{
    [Plugin("GarraVio")]
    [PluginUserInterface("GarraVio.GarraVioForm")]
    public class GarraVio : PluginBase
    {
      //variables
        private StructuresDataPlugin data;
        private Model model;
        private List<InputDefinition> inputs;
        private CSLocalization localization;
      #region constructor
      public GarraVio(StructuresData _data)
      {
        data = new StructuresDataPlugin(this, _data);
        model = new Model();
      }
      #endregion
      #region for ui
      public override List<InputDefinition> DefineInput()
      {
        CreateLocalization();
        Picker picker = new Picker();
        inputs = new List<InputDefinition>();
        try
        {
          // If a pick fails or is cancelled, the empty catch leaves inputs with fewer than two
          // entries, and these are still handed to the wrapper and returned.
          Part firstPart = picker.PickObject(Picker.PickObjectEnum.PICK_ONE_PART) as Part;
          Part secondPart = picker.PickObject(Picker.PickObjectEnum.PICK_ONE_PART) as Part;
          inputs.Add(new InputDefinition(firstPart.Identifier));
          inputs.Add(new InputDefinition(secondPart.Identifier));
        }
        catch
        {
        }
        data.SetInputObjects(inputs, localization);
        return inputs;
      }
      #endregion
      #region messagebox
      /// <summary>
      /// Shows each message in its own blocking dialog, in list order, and always returns 1.
      /// </summary>
      private int ShowMessageBoxes(ArrayList message)
      {
        int i = 0;
        while (i < message.Count)
        {
          MessageBox.Show(message[i].ToString());
          i++;
        }
        return 1;
      }
      #endregion
      #region ProofSelection       
      /// <summary>
      /// Inserts a beam 100 units long along y from the origin of whatever work plane is current,
      /// sets its class after insertion, then deletes it. Run calls this before restoring the
      /// plane.
      /// </summary>
      private void ProofSelection()
      {
        Beam b1 = new Beam(new Point(0.0, 0.0, 0.0), new Point(0.0, 100.0, 0.0));
        b1.Profile.ProfileString = StringLookup.ata(18913);
        b1.Insert();
        b1.Class = StringLookup.ata(18904);
        b1.Delete();
      }
      #endregion
      #region Run
      public override bool Run(List<InputDefinition> input)
      {
        CreateLocalization();
        // Null or empty input, or a step that throws, reports failure. A refused licence or
        // invalid picks return true with nothing built.
        if (input == null) return false;
        if (input.Count <= 0) return false;
        try
        {
          //protection
          bool ObtainPermissionResult = false;
          // The singleton gets the program name and version strings before ObtainPermission. A
          // refusal only skips the build and does not change the return value.
          Security security = Security.GetInstance(); //singleton object                
          security.SecretProgramNameString = StringLookup.ata(18899);
          security.SecretVersionNumberString = StringLookup.ata(31266);
          ObtainPermissionResult = security.ObtainPermission(true);
          //Save Inputs
          if (inputs == null)
          {
            inputs = input;
            data.SetInputObjects(inputs, localization);
          }
          if (ObtainPermissionResult && data.isInputValid)
          {
            //setup
            ArrayList message_box = new ArrayList();
            // The current transformation plane is captured before any builder step, so the finally
            // block can put it back after the builder's work-plane step changes it.
            model = new Model();
            WorkPlaneHandler wph = model.GetWorkPlaneHandler();
            TransformationPlane tp = wph.GetCurrentTransformationPlane();
            // Data and model are passed by ref, so the builder can replace the references this
            // plug-in holds.
            SlabConnectionBuilder builder = new SlabConnectionBuilder(ref data, ref model, localization);
            //begin
            try
            {
              // The steps share the builder's state and run in this order. Reference beams and the
              // work plane come first, the fitting cut runs only when cutsCB2 is 0, spacings are
              // computed before any detail or connection is placed, and cut planes and contours
              // come last.
              builder.CreateReferenceBeams(data.wall, data.slab);
              builder.SetupWorkPlane(data.wall, data.slab);
              if (data.cutsCB2 == 0) builder.ApplyFittingCut(data.wall, data.slab);
              builder.CalculateSpacings(data.wall, data.slab);
              builder.PlaceJointDetails(data.wall, data.slab);
              builder.PlaceCcpdDetails(data.wall, data.slab);
              builder.PlaceBeamConnections(data.wall, data.slab);
              builder.PlaceSeams(data.wall, data.slab);
              builder.PlaceJointConnections(data.wall, data.slab);
              builder.ApplyCutPlanes(data.wall, data.slab);
              builder.PlaceCutContours(data.wall, data.slab);
            }
            finally
            {
              //end, also after a failed step
              ProofSelection(); builder.DeleteHelperBeams();
              wph.SetCurrentTransformationPlane(tp);
            }
            ShowMessageBoxes(message_box);
          }
        }
        catch { return false; }
        return true;
      }
      #endregion
      /// <summary>
      /// Called at the start of both DefineInput and Run, so localization is set before
      /// SetInputObjects uses it.
      /// </summary>
      private void CreateLocalization()
      {
        localization = new CSLocalization(StringLookup.ata(30775));
      }
    }
}
