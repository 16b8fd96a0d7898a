using System.IO;
using System.Windows.Forms;
using Tekla.Structures.Dialog.UIControls;

namespace pelnovel
{
    /// <summary>
    /// F1 help for a form: the help file named after the form's class in the given folder, if it
    /// is there.
    /// </summary>
    public class UIHelp
    {
        public UIHelp(Form form, HelpProvider helpProvider, SaveLoad saveLoad, string folder)
        {
            string file = Path.Combine(folder, form.GetType().Name + ".chm");
            if (!File.Exists(file))
                return;
            helpProvider.HelpNamespace = file;
            helpProvider.SetShowHelp(form, true);
            helpProvider.SetShowHelp(saveLoad, true);
        }
    }
}
