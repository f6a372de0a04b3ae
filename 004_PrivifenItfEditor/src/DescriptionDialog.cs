/*
 * Modal form that edits a single description string. The constructor fills the text box from its
 * argument, and the caller reads Description after ShowDialog returns OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Privifen.ItfEditor
{
    /// <summary>
    /// Asks for the ITF description.
    /// </summary>
    public class DescriptionDialog : Form
    {
        private readonly TextBox txtDescription = new TextBox { Name = "txtDescription", Left = 12, Top = 12, Width = 320 };

        public DescriptionDialog(string? description)
        {
            Text = "Description";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(345, 80);
            // A null description opens as an empty box.
            txtDescription.Text = description ?? string.Empty;
            var ok = new Button { Name = "btnOk", Text = "OK", Left = 174, Top = 45, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", Left = 255, Top = 45, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { txtDescription, ok, cancel });
            // Enter and Esc map to these buttons. Their DialogResult closes the form and is the
            // value ShowDialog returns.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string Description => txtDescription.Text;
    }
}
