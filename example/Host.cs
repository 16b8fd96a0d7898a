// Example host: does the CAD host's part for the plug-in and no more. It makes a stand-in model
// with a wall (Beam) and a slab (ContourPlate), opens the plug-in's dialog as the host does, and
// when the dialog applies its values fills a StructuresData from them, runs the plug-in
// (DefineInput, then Run) and prints what the model then holds.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Tekla.Structures.Catalogs;
using Tekla.Structures.Dialog;
using Tekla.Structures.Geometry3d;
using Tekla.Structures.Model;
using Tekla.Structures.Model.UI;
using Tekla.Structures.Plugins;
using GarraVio;

namespace Host
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // The folder whose attribute files the dialog's connection rows list.
            EnvironmentFiles.PropertyFileDirectories.Add(args.Length > 0 ? args[0] : AppDomain.CurrentDomain.BaseDirectory);
            // The host's component catalog: one item of each type.
            foreach (ComponentItem.ComponentTypeEnum type in Enum.GetValues(typeof(ComponentItem.ComponentTypeEnum)))
                CatalogHandler.Items.Add(new ComponentItem { Name = type.ToString().ToLower(), Number = (int)type, Type = type });
            Part[] parts = BuildModel();
            PluginFormBase.Applied += attributes =>
            {
                RunPlugin(Fill(attributes), parts);
                foreach (ModelObject o in Model.GetObjects()) Console.WriteLine(o);
            };
            Application.Run(new GarraVioForm());
        }

        // A 6 m wall, 200 thick and 3 m high, and a 200 thick slab lying on it.
        public static Part[] BuildModel()
        {
            Beam wall = new Beam(new Point(0, 0, 1500), new Point(6000, 0, 1500));
            wall.Profile.ProfileString = "200*3000";
            wall.Insert();
            ContourPlate slab = new ContourPlate();
            foreach (Point p in new[] { new Point(0, -100, 3100), new Point(6000, -100, 3100), new Point(6000, 4000, 3100), new Point(0, 4000, 3100) })
                slab.AddContourPoint(new ContourPoint(p, null));
            slab.Profile.ProfileString = "PL200";
            slab.Insert();
            return new Part[] { wall, slab };
        }

        // Sets each [StructuresField] field from the attribute of its name; an attribute the dialog
        // left unset gives the host's unset value.
        public static StructuresData Fill(Dictionary<string, object> attributes)
        {
            StructuresData data = new StructuresData();
            foreach (FieldInfo field in typeof(StructuresData).GetFields())
            {
                StructuresFieldAttribute name = (StructuresFieldAttribute)Attribute.GetCustomAttribute(field, typeof(StructuresFieldAttribute));
                if (name == null) continue;
                object value;
                if (attributes.TryGetValue(name.AttributeName, out value))
                    field.SetValue(data, Convert.ChangeType(value, field.FieldType));
                else
                    field.SetValue(data, field.FieldType == typeof(string) ? (object)"" : Convert.ChangeType(int.MinValue, field.FieldType));
            }
            return data;
        }

        // The user picks the wall, then the slab.
        public static bool RunPlugin(StructuresData data, Part[] parts)
        {
            foreach (Part part in parts) Picker.Answers.Enqueue(part);
            global::GarraVio.GarraVio plugin = new global::GarraVio.GarraVio(data);
            return plugin.Run(plugin.DefineInput());
        }
    }
}
