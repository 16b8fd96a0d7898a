using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace pelnovel
{
    /// <summary>
    /// Remembers where a form was closed, by form name, for as long as the program runs, and
    /// puts the form there again when it is shown.
    /// </summary>
    public class UIPosition
    {
        private static readonly Dictionary<string, Point> positions = new Dictionary<string, Point>();

        public UIPosition(Form form, bool restore)
        {
            if (restore)
            {
                form.Load += (sender, e) =>
                {
                    Point location;
                    if (positions.TryGetValue(form.Name, out location))
                    {
                        form.StartPosition = FormStartPosition.Manual;
                        form.Location = location;
                    }
                };
            }
            form.FormClosing += (sender, e) => { positions[form.Name] = form.Location; };
        }
    }
}
