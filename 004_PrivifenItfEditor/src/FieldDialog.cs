/*
 * Modal form that edits one ITF field. The parameterless constructor lays out the name, length,
 * justify and sample-text controls. The ITF_Item constructor then copies an existing field into
 * them. Item builds a new ITF_Item from the controls once ShowDialog returns. An OK close is
 * refused while the name is blank.
 */
using System.Drawing;
using System.Windows.Forms;
using Privifen.CommLib.ITF;

namespace Privifen.ItfEditor
{
    /// <summary>
    /// Asks for a field's name, length, justification and sample text.
    /// </summary>
    public class FieldDialog : Form
    {
        private readonly TextBox txtName = new TextBox { Name = "txtName", Left = 110, Top = 12, Width = 220 };
        /// <summary>
        /// Lengths are limited to 1 through 65535, and a new field starts at 1.
        /// </summary>
        private readonly NumericUpDown numLength = new NumericUpDown { Name = "numLength", Left = 110, Top = 42, Width = 80, Minimum = 1, Maximum = 65535, Value = 1 };
        private readonly ComboBox cboJustify = new ComboBox { Name = "cboJustify", Left = 110, Top = 72, Width = 80, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox txtSample = new TextBox { Name = "txtSample", Left = 110, Top = 102, Width = 220 };

        public FieldDialog()
        {
            Text = "Field";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new Size(345, 175);
            // The four justify constants are stored as strings, which is what Item casts
            // SelectedItem back to. Index 0 makes JustifyNone the default.
            cboJustify.Items.AddRange(new object[] { ITF_Item.JustifyNone, ITF_Item.JustifyLeft, ITF_Item.JustifyCenter, ITF_Item.JustifyRight });
            cboJustify.SelectedIndex = 0;
            var ok = new Button { Name = "btnOk", Text = "OK", Left = 174, Top = 138, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", Left = 255, Top = 138, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] {
                new Label { Text = "Name:", Left = 12, Top = 15, AutoSize = true }, txtName,
                new Label { Text = "Length:", Left = 12, Top = 45, AutoSize = true }, numLength,
                new Label { Text = "Justify:", Left = 12, Top = 75, AutoSize = true }, cboJustify,
                new Label { Text = "Sample Text:", Left = 12, Top = 105, AutoSize = true }, txtSample, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public FieldDialog(ITF_Item item)
            : this()
        {
            txtName.Text = item.Name;
            // item.Length must lie in 1..65535. NumericUpDown throws ArgumentOutOfRangeException
            // for a value outside Minimum and Maximum, such as 0.
            numLength.Value = item.Length;
            cboJustify.SelectedItem = item.Justify;
            txtSample.Text = item.SampleText;
        }

        /// <summary>
        /// Creates a new ITF_Item on every read. The decimal length is cast to int, and a null
        /// selection falls back to JustifyNone.
        /// </summary>
        public ITF_Item Item => new ITF_Item(txtName.Text, (int)numLength.Value, (string)cboJustify.SelectedItem ?? ITF_Item.JustifyNone, txtSample.Text);

        /// <summary>
        /// A field needs a name: OK keeps the dialog open until one is given.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Only an OK close is checked, so Cancel or the close box still closes the dialog. A
            // name of only spaces counts as empty, and setting e.Cancel keeps the dialog open for
            // another try.
            if (DialogResult == DialogResult.OK && txtName.Text.Trim().Length == 0)
            {
                MessageBox.Show(this, "Enter a field name.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
            }
            base.OnFormClosing(e);
        }
    }
}
