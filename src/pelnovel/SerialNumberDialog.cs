using System.Drawing;
using System.Windows.Forms;

namespace pelnovel
{
    /// <summary>
    /// Asks for the licence key. OK closes it with DialogResult.OK.
    /// </summary>
    public class SerialNumberDialog : Form
    {
        private readonly TextBox serialNumberTextBox = new TextBox();

        public SerialNumberDialog()
        {
            // Security looks for an open licence window by this title.
            Text = "PelsaVel License";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(320, 80);

            serialNumberTextBox.SetBounds(12, 12, 296, 21);
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(152, 45, 75, 23) };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(233, 45, 75, 23) };
            Controls.AddRange(new Control[] { serialNumberTextBox, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// The key as typed, without surrounding spaces.
        /// </summary>
        public string SerialNumber
        {
            get { return serialNumberTextBox.Text.Trim(); }
        }
    }
}
