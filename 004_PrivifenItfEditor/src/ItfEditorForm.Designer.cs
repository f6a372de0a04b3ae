using System.Windows.Forms;
using System.Drawing;

namespace Privifen.ItfEditor
{
    partial class ItfEditorForm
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ItfEditorForm));
            menuStrip = new MenuStrip();
            mnuFile = new ToolStripMenuItem("&File");
            mnuNew = new ToolStripMenuItem("&New", null, NewFile_Click, Keys.Control | Keys.N);
            mnuOpen = new ToolStripMenuItem("&Open...", null, OpenFile_Click, Keys.Control | Keys.O);
            mnuSave = new ToolStripMenuItem("&Save", null, Save_Click, Keys.Control | Keys.S);
            mnuSaveAs = new ToolStripMenuItem("Save &As...", null, SaveAs_Click);
            mnuRecentFiles = new ToolStripMenuItem("Recent &Files");
            mnuExportCsv = new ToolStripMenuItem("Export to &CSV...", null, ExportCsv_Click);
            mnuExportDid = new ToolStripMenuItem("Export to &DID...", null, ExportDid_Click);
            mnuExit = new ToolStripMenuItem("E&xit", null, Exit_Click, Keys.Alt | Keys.F4);
            mnuFile.DropDownItems.AddRange(new ToolStripItem[] { mnuNew, mnuOpen, mnuSave, mnuSaveAs,
                new ToolStripSeparator(), mnuExportCsv, mnuExportDid, new ToolStripSeparator(),
                mnuRecentFiles, new ToolStripSeparator(), mnuExit });
            mnuEdit = new ToolStripMenuItem("&Edit");
            mnuAddField = new ToolStripMenuItem("&Add Field...", null, AddField_Click);
            mnuEditField = new ToolStripMenuItem("&Edit Field...", null, EditField_Click);
            mnuDeleteField = new ToolStripMenuItem("&Delete Field", null, DeleteField_Click, Keys.Delete);
            mnuEditDescription = new ToolStripMenuItem("Edit &Description...", null, EditDescription_Click);
            mnuEdit.DropDownItems.AddRange(new ToolStripItem[] { mnuAddField, mnuEditField, mnuDeleteField,
                new ToolStripSeparator(), mnuEditDescription });
            mnuWindow = new ToolStripMenuItem("&Window");
            mnuNewWindow = new ToolStripMenuItem("&New Window", null, NewWindow_Click);
            mnuCascade = new ToolStripMenuItem("&Cascade", null, Cascade_Click);
            mnuTileVertical = new ToolStripMenuItem("Tile &Vertical", null, TileVertical_Click);
            mnuTileHorizontal = new ToolStripMenuItem("Tile &Horizontal", null, TileHorizontal_Click);
            mnuWindow.DropDownItems.AddRange(new ToolStripItem[] { mnuNewWindow, new ToolStripSeparator(),
                mnuCascade, mnuTileVertical, mnuTileHorizontal });
            menuStrip.Items.AddRange(new ToolStripItem[] { mnuFile, mnuEdit, mnuWindow });
            menuStrip.MdiWindowListItem = mnuWindow;
            SuspendLayout();
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1000, 600);
            IsMdiContainer = true;
            MainMenuStrip = menuStrip;
            Controls.Add(menuStrip);
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            Name = "ItfEditorForm";
            Text = "Privifen ITF Editor";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private MenuStrip menuStrip;
        private ToolStripMenuItem mnuFile;
        private ToolStripMenuItem mnuNew;
        private ToolStripMenuItem mnuOpen;
        private ToolStripMenuItem mnuSave;
        private ToolStripMenuItem mnuSaveAs;
        private ToolStripMenuItem mnuRecentFiles;
        private ToolStripMenuItem mnuExportCsv;
        private ToolStripMenuItem mnuExportDid;
        private ToolStripMenuItem mnuExit;
        private ToolStripMenuItem mnuEdit;
        private ToolStripMenuItem mnuAddField;
        private ToolStripMenuItem mnuEditField;
        private ToolStripMenuItem mnuDeleteField;
        private ToolStripMenuItem mnuEditDescription;
        private ToolStripMenuItem mnuWindow;
        private ToolStripMenuItem mnuNewWindow;
        private ToolStripMenuItem mnuCascade;
        private ToolStripMenuItem mnuTileVertical;
        private ToolStripMenuItem mnuTileHorizontal;
    }
}
