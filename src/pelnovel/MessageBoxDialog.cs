using System.Drawing;
using System.Windows.Forms;

namespace pelnovel
{
    /// <summary>
    /// A message with a text to copy into a mail, and a check box to stop the message.
    /// </summary>
    public class MessageBoxDialog : Form
    {
        private readonly Label messageLabel = new Label();
        private readonly TextBox emailTextBox = new TextBox();
        private readonly CheckBox showCheckBox = new CheckBox();

        public MessageBoxDialog()
        {
            Text = "PelsaVel";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(400, 200);

            messageLabel.SetBounds(12, 12, 376, 34);
            emailTextBox.Multiline = true;
            emailTextBox.ReadOnly = true;
            emailTextBox.SetBounds(12, 52, 376, 80);
            showCheckBox.Text = "Do not show this message again";
            showCheckBox.SetBounds(12, 140, 280, 21);
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(313, 167, 75, 23) };
            Controls.AddRange(new Control[] { messageLabel, emailTextBox, showCheckBox, okButton });
            AcceptButton = okButton;
            CancelButton = okButton;
        }

        public string MessageText
        {
            get { return messageLabel.Text; }
            set { messageLabel.Text = value; }
        }

        /// <summary>
        /// Text the user can copy into a mail to ask for a key.
        /// </summary>
        public string EmailText
        {
            get { return emailTextBox.Text; }
            set { emailTextBox.Text = value; }
        }

        /// <summary>
        /// The caller's name of the warning, kept for after the dialog closes.
        /// </summary>
        public string TypeOfWarning { get; set; }

        /// <summary>
        /// True when the user asked not to see the message again.
        /// </summary>
        public bool CheckShow
        {
            get { return showCheckBox.Checked; }
        }
    }
}
