using System.Windows.Forms;
using System.Drawing;

namespace Privifen.ItfEditor
{
    partial class ItfDocumentForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer? components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            lblDescription = new Label();
            listFields = new ListView();
            SuspendLayout();
            lblDescription.Dock = DockStyle.Top;
            lblDescription.Height = 24;
            lblDescription.TextAlign = ContentAlignment.MiddleLeft;
            listFields.Dock = DockStyle.Fill;
            listFields.View = View.Details;
            listFields.FullRowSelect = true;
            listFields.MultiSelect = false;
            listFields.HideSelection = false;
            listFields.Columns.Add("Name", 180);
            listFields.Columns.Add("Offset", 60);
            listFields.Columns.Add("Length", 60);
            listFields.Columns.Add("Justify", 60);
            listFields.Columns.Add("Sample Text", 240);
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(640, 400);
            Controls.Add(listFields);
            Controls.Add(lblDescription);
            Name = "ItfDocumentForm";
            ResumeLayout(false);
        }

        #endregion
        private Label lblDescription;
        private ListView listFields;
    }
}
