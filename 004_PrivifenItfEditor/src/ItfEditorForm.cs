/*
 * Hosts document windows as MDI children, forwards every File, Edit and export command to the
 * active child, and keeps a most-recent-first list of opened paths in a text file under the user's
 * application data folder. The constructor cleans up the startup paths, loads the saved list and
 * builds its submenu. The startup files open only once the form has been shown. OpenFile is the
 * common route for the dialog, startup files, recent entries and New Window. Each successful open
 * or save moves that path to the top of the list, writes the file and rebuilds the submenu.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Privifen.ItfEditor
{
    /// <summary>
    /// Main ITF Editor form that serves as the MDI parent container.
    /// </summary>
    public partial class ItfEditorForm : Form
    {
        /// <summary>
        /// Cap on the recent list, applied both when reading the file and when adding a path.
        /// </summary>
        private const int MaxRecentFiles = 10;
        private readonly string _recentFilesPath;
        private readonly List<string> _recentFiles = new List<string>();
        private readonly string[] _startupFiles;

        public ItfEditorForm()
            : this(Array.Empty<string>())
        {
        }

        public ItfEditorForm(IEnumerable<string>? startupFiles)
        {
            InitializeComponent();

            // One path per line, most recent first, for example under
            // AppData\Privifen\ItfEditor\recent.txt.
            _recentFilesPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "Privifen", "ItfEditor", "recent.txt");

            // Drops blank arguments, resolves relative ones against the current directory and
            // removes duplicates that differ only in case, keeping the first; "a.itf" and "A.ITF"
            // run from C:\work give the single entry C:\work\a.itf.
            _startupFiles = (startupFiles ?? Array.Empty<string>())
                .Where(path => !string.IsNullOrWhiteSpace(path))
                .Select(Path.GetFullPath)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToArray();

            // Loading must come before the menu build, or the submenu would show only the
            // "(empty)" placeholder.
            LoadRecentFiles();
            UpdateRecentFilesMenu();

            if (_startupFiles.Length > 0)
            {
                // Opening waits until the parent is visible, so children and any error boxes
                // appear over a shown window.
                Shown += ItfEditorForm_Shown;
            }
        }

        /// <summary>
        /// Null when there is no active child or it is not an ItfDocumentForm, so every handler
        /// using ?. then does nothing.
        /// </summary>
        private ItfDocumentForm? ActiveDocument => ActiveMdiChild as ItfDocumentForm;

        private void ItfEditorForm_Shown(object? sender, EventArgs e)
        {
            // Unsubscribing keeps the startup files from being opened a second time.
            Shown -= ItfEditorForm_Shown;
            foreach (var file in _startupFiles)
            {
                OpenFile(file);
            }
        }

        private void NewFile_Click(object? sender, EventArgs e)
        {
            var form = new ItfDocumentForm();
            form.MdiParent = this;
            form.Show();
        }

        private void OpenFile_Click(object? sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog
            {
                Filter = "ITF Files (*.itf)|*.itf|All Files (*.*)|*.*",
                DefaultExt = "itf"
            })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    OpenFile(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// A blank path is ignored silently and a missing file is reported. Any exception while
        /// creating or showing the child is shown with its message. The path is added to the recent
        /// list only after Show returns without throwing.
        /// </summary>
        public void OpenFile(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return;
            }

            // Makes the path absolute, so recent entries from startup, the dialog and the menu all
            // take the same form.
            filePath = Path.GetFullPath(filePath);
            if (!File.Exists(filePath))
            {
                MessageBox.Show(this, $"The file '{filePath}' could not be found.", "Open File",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            try
            {
                var form = new ItfDocumentForm(filePath)
                {
                    MdiParent = this
                };
                form.Show();
                AddRecentFile(filePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, $"Unable to open '{filePath}'.{Environment.NewLine}{Environment.NewLine}{ex.Message}",
                    "Open File", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void Save_Click(object? sender, EventArgs e)
        {
            ActiveDocument?.SaveFile();
            // FilePath is read after saving so that a name picked in a save dialog is the one
            // recorded.
            if (ActiveDocument?.FilePath is { } path)
            {
                AddRecentFile(path);
            }
        }

        private void SaveAs_Click(object? sender, EventArgs e)
        {
            ActiveDocument?.SaveFileAs();
            if (ActiveDocument?.FilePath is { } path)
            {
                AddRecentFile(path);
            }
        }

        private void ExportCsv_Click(object? sender, EventArgs e)
        {
            ActiveDocument?.ExportCsv();
        }

        private void ExportDid_Click(object? sender, EventArgs e)
        {
            ActiveDocument?.ExportDid();
        }

        private void Exit_Click(object? sender, EventArgs e)
        {
            Close();
        }

        // Edit menu handlers
        private void AddField_Click(object? sender, EventArgs e)
        {
            ActiveDocument?.AddField();
        }

        private void EditField_Click(object? sender, EventArgs e)
        {
            ActiveDocument?.EditField();
        }

        private void DeleteField_Click(object? sender, EventArgs e)
        {
            ActiveDocument?.DeleteField();
        }

        private void EditDescription_Click(object? sender, EventArgs e)
        {
            ActiveDocument?.EditDescription();
        }

        // Window menu handlers
        private void NewWindow_Click(object? sender, EventArgs e)
        {
            // Does nothing for a document that has no file path yet; otherwise the file is opened
            // again in a new child.
            if (ActiveDocument?.FilePath is { } path)
            {
                OpenFile(path);
            }
        }

        private void Cascade_Click(object? sender, EventArgs e)
        {
            LayoutMdi(MdiLayout.Cascade);
        }

        private void TileVertical_Click(object? sender, EventArgs e)
        {
            LayoutMdi(MdiLayout.TileVertical);
        }

        private void TileHorizontal_Click(object? sender, EventArgs e)
        {
            LayoutMdi(MdiLayout.TileHorizontal);
        }

        /// <summary>
        /// Move-to-front: an identical string is removed, then the path is inserted at index 0.
        /// With ten entries A..J, adding K gives K,A..I; adding C gives C,A,B,D..J. Only one entry
        /// is added at a time, so one trim is enough.
        /// </summary>
        private void AddRecentFile(string filePath)
        {
            _recentFiles.Remove(filePath);
            _recentFiles.Insert(0, filePath);

            if (_recentFiles.Count > MaxRecentFiles)
            {
                _recentFiles.RemoveAt(_recentFiles.Count - 1);
            }

            SaveRecentFiles();
            UpdateRecentFilesMenu();
        }

        private void LoadRecentFiles()
        {
            _recentFiles.Clear();
            if (File.Exists(_recentFilesPath))
            {
                var lines = File.ReadAllLines(_recentFilesPath);
                // Keeps the first ten non-blank lines, which are the newest because the list is
                // written in that order.
                _recentFiles.AddRange(lines.Where(l => !string.IsNullOrWhiteSpace(l)).Take(MaxRecentFiles));
            }
        }

        private void SaveRecentFiles()
        {
            var directory = Path.GetDirectoryName(_recentFilesPath);
            // The folder may not exist before the first save.
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory!);
            }

            // Rewrites the whole file each time, so it always matches the in-memory list.
            File.WriteAllLines(_recentFilesPath, _recentFiles);
        }

        private void UpdateRecentFilesMenu()
        {
            // The submenu is rebuilt from scratch, which discards the old items together with
            // their click handlers.
            mnuRecentFiles.DropDownItems.Clear();

            if (_recentFiles.Count == 0)
            {
                // A disabled placeholder keeps the submenu from opening empty.
                var emptyItem = new ToolStripMenuItem("(empty)")
                {
                    Enabled = false
                };
                mnuRecentFiles.DropDownItems.Add(emptyItem);
            }
            else
            {
                for (int i = 0; i < _recentFiles.Count; i++)
                {
                    // Declared inside the loop body, so each click handler captures its own path.
                    var path = _recentFiles[i];
                    // The ampersand makes the number the access key, for example "&1
                    // C:\work\a.itf".
                    var item = new ToolStripMenuItem($"&{i + 1} {path}");
                    item.Click += (s, e) => OpenFile(path);
                    mnuRecentFiles.DropDownItems.Add(item);
                }
            }
        }
    }
}
