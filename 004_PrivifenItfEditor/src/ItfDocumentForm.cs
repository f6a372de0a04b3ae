/*
 * MDI child form that holds one ITF_Reader and mirrors it in a list view. Every edit changes the
 * reader first and then calls RefreshView. RefreshView rebuilds the title, the description label
 * and all rows, so the view keeps nothing of its own except the selection. Saving writes the ITF
 * file. The two exports write CSV or DID files to a path picked in a save dialog and leave
 * FilePath unchanged.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Privifen.CommLib.ITF;
using Privifen.Sports.Did;

namespace Privifen.ItfEditor
{
    /// <summary>
    /// MDI child that shows one ITF file: its description and its fields, with their offsets.
    /// </summary>
    public partial class ItfDocumentForm : Form
    {
        private readonly ITF_Reader _itf;

        public ItfDocumentForm()
            : this(null)
        {
        }

        /// <summary>
        /// Opens the ITF file at the path given; with no path, a new document.
        /// </summary>
        public ItfDocumentForm(string? filePath)
        {
            InitializeComponent();
            // Without a path the reader starts empty. With a path the file is loaded here, before
            // the first RefreshView.
            _itf = filePath == null ? new ITF_Reader() : new ITF_Reader(filePath);
            FilePath = filePath;
            RefreshView();
        }

        /// <summary>
        /// Null until the document has a file.
        /// </summary>
        public string? FilePath { get; private set; }

        public void SaveFile()
        {
            // A document with no file yet goes to Save As, which may be cancelled and leave
            // FilePath null.
            if (FilePath == null)
            {
                SaveFileAs();
                return;
            }

            _itf.Save(FilePath);
        }

        public void SaveFileAs()
        {
            var path = AskPath("ITF Files (*.itf)|*.itf|All Files (*.*)|*.*", "itf");
            if (path != null)
            {
                // FilePath is set before saving so that the later RefreshView puts the new file
                // name in the title.
                FilePath = path;
                _itf.Save(FilePath);
                RefreshView();
            }
        }

        public void ExportCsv()
        {
            var path = AskPath("CSV Files (*.csv)|*.csv|All Files (*.*)|*.*", "csv");
            if (path == null)
            {
                return;
            }

            var csv = new StringBuilder("Name,Offset,Length,Justify,Sample_Text" + Environment.NewLine);
            foreach (var item in _itf.Items)
            {
                // Only the text columns go through CsvValue. Offset and length are numbers and
                // need no quoting.
                csv.AppendLine(string.Join(",", CsvValue(item.Name), item.Offset, item.Length, CsvValue(item.Justify), CsvValue(item.SampleText)));
            }
            File.WriteAllText(path, csv.ToString());
        }

        /// <summary>
        /// Writes the fields as a DID laid out by DataInterfaceDefinition.LoadNewDid: one data
        /// source and query, and a Result row per field.
        /// </summary>
        public void ExportDid()
        {
            var path = AskPath("Data Interface Definition (*.did)|*.did|All Files (*.*)|*.*", "did");
            if (path == null)
            {
                return;
            }

            var did = DataInterfaceDefinition.LoadNewDid();
            did.DataSource.First()["description"] = _itf.Description ?? string.Empty;
            var queryRow = did.Query.First();
            // The query takes the window title, which is the file name or Untitled.
            queryRow.name = Text;
            // This row is taken before the placeholder result is deleted, so every new Result row
            // is attached to it.
            var resultsRow = did.Results.First();
            // The placeholder result goes; each field becomes a result.
            did.Result.First().Delete();
            foreach (var item in _itf.Items)
            {
                // Each field is exported as a shown string column. Its int offset and length are
                // cast to uint for the DID's uint columns.
                did.Result.AddResultRow(item.Name, string.Empty, "string", (uint)item.Offset, (uint)item.Length, true,
                    string.Empty, item.Justify, item.SampleText, string.Empty, resultsRow);
            }
            did.Save(path);
        }

        public void AddField()
        {
            using (var dialog = new FieldDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _itf.Add(dialog.Item);
                    // Add appends, so the new field is the last one and gets selected.
                    RefreshView(_itf.Items.Count - 1);
                }
            }
        }

        public void EditField()
        {
            int index = SelectedIndex;
            if (index < 0)
            {
                return;
            }

            using (var dialog = new FieldDialog(_itf.Items[index]))
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Copied to an array so that one entry can be replaced before the whole list
                    // is rebuilt.
                    var items = _itf.Items.ToArray();
                    items[index] = dialog.Item;
                    ReplaceItems(items);
                    RefreshView(index);
                }
            }
        }

        public void DeleteField()
        {
            int index = SelectedIndex;
            if (index < 0)
            {
                return;
            }

            ReplaceItems(_itf.Items.Where((item, i) => i != index).ToArray());
            // Keeps the selection near the deleted row. Deleting index 2 of 3 leaves 2 fields and
            // selects index 1. Deleting the only field gives -1, so nothing is selected.
            RefreshView(Math.Min(index, _itf.Items.Count - 1));
        }

        public void EditDescription()
        {
            using (var dialog = new DescriptionDialog(_itf.Description))
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _itf.Description = dialog.Description;
                    // The fields are unchanged, so the current selection is kept.
                    RefreshView(SelectedIndex);
                }
            }
        }

        /// <summary>
        /// MultiSelect is off, so at most one index is selected. -1 means none.
        /// </summary>
        private int SelectedIndex => listFields.SelectedIndices.Count > 0 ? listFields.SelectedIndices[0] : -1;

        /// <summary>
        /// ITF_Reader has no remove or replace: the fields are added again, and AddRange works out
        /// their offsets from the lengths.
        /// </summary>
        private void ReplaceItems(ITF_Item[] items)
        {
            _itf.Clear();
            _itf.AddRange(items);
        }

        private void RefreshView(int selectedIndex = -1)
        {
            Text = FilePath == null ? "Untitled" : Path.GetFileName(FilePath);
            lblDescription.Text = _itf.Description ?? string.Empty;
            listFields.BeginUpdate();
            listFields.Items.Clear();
            foreach (var item in _itf.Items)
            {
                listFields.Items.Add(new ListViewItem(new[] { item.Name, item.Offset.ToString(), item.Length.ToString(), item.Justify, item.SampleText }));
            }
            // An out-of-range index, including -1, leaves nothing selected.
            if (selectedIndex >= 0 && selectedIndex < listFields.Items.Count)
            {
                listFields.Items[selectedIndex].Selected = true;
            }
            listFields.EndUpdate();
        }

        private string? AskPath(string filter, string defaultExt)
        {
            using (var dialog = new SaveFileDialog { Filter = filter, DefaultExt = defaultExt })
            {
                // Null means the user cancelled, and each caller then does nothing.
                return dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : null;
            }
        }

        private static string CsvValue(string value)
        {
            value = value ?? string.Empty;
            // Quotes a value only when it holds a comma, quote or line break, and doubles the
            // inner quotes: a,"b becomes "a,""b". A null value is written as empty.
            return value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
        }
    }
}
