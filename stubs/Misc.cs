// Plain stand-in of the CAD host's API (user picks, prompts, settings), written from the plug-in's calls.
// Here no user is at hand: the example host or a test queues the picks and sets the settings.
using System;
using System.Collections.Generic;

namespace Tekla.Structures.Model.UI
{
    public class Picker
    {
        public enum PickObjectEnum { PICK_ONE_PART }

        // The objects the "user" picks, in order. An empty queue is a cancelled pick.
        public static readonly Queue<ModelObject> Answers = new Queue<ModelObject>();

        public ModelObject PickObject(PickObjectEnum type)
        {
            if (Answers.Count == 0) throw new ApplicationException("Pick cancelled: nothing to pick.");
            return Answers.Dequeue();
        }
    }
}

namespace Tekla.Structures.Model.Operations
{
    public static class Operation
    {
        public static string LastPrompt { get; private set; }

        public static void DisplayPrompt(string message)
        {
            LastPrompt = message;
            Console.WriteLine(message);
        }
    }
}

namespace Tekla.Structures.Datatype
{
    public static class Settings
    {
        // The host's settings by name; the example host or a test may change them.
        public static readonly Dictionary<string, object> Values = new Dictionary<string, object>
        {
            { "TeklaStructuresLanguage", "ENGLISH" },
            // The host's system and language folders: the stand-in has no installation, so its own folder.
            { "XS_SYSTEM", AppDomain.CurrentDomain.BaseDirectory },
            { "XS_LANGUAGE_FOLDER", AppDomain.CurrentDomain.BaseDirectory }
        };

        // null for an unknown setting.
        public static object GetValue(string name)
        {
            object value;
            return Values.TryGetValue(name, out value) ? value : null;
        }
    }
}
