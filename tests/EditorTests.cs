/*
 * Drives the WinForms ITF editor through FormDriver: opening files named at start, adding, editing
 * and deleting fields, saving, exporting to CSV and DID, the recent-file list and the Window menu.
 * Each test gets its own temp directory, and Dispose closes the editor and deletes that directory.
 * A dialog is answered by queuing a handler with FormDriver.Answer or AnswerFile before the click
 * that opens it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Privifen.CommLib.ITF;
using Privifen.ItfEditor;
using Xunit;

namespace Privifen.Tests
{
    public class EditorTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets a new random folder.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        ItfEditorForm editor;

        public EditorTests()
        {
            Directory.CreateDirectory(dir);
            // The recent-file list lives under the application data folder: one of its own per test.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
        }

        public void Dispose()
        {
            // editor stays null if the test never called Start.
            editor?.Close();
            editor?.Dispose();
            Directory.Delete(dir, true);
        }

        string Sample(string name = "sample.itf")
        {
            string path = Path.Combine(dir, name);
            // Two fields: Home with length 3, right-justified, and Guest with length 4,
            // left-justified. Offsets follow from the lengths, so Guest starts at 3.
            File.WriteAllText(path, "[Template]\nNumFields=2\nDescription=Scoreboard\n[Field1]\nName=Home\nLength=3\nJustify=R\nSample_Text=12\n[Field2]\nName=Guest\nLength=4\nJustify=L\nSample_Text=7\n");
            return path;
        }

        ItfEditorForm Start(params string[] files)
        {
            // Kept in the field so that Dispose can close it. DoEvents lets loading and file
            // opening run before the assertions.
            editor = new ItfEditorForm(files);
            editor.Show();
            Application.DoEvents();
            return editor;
        }

        /// <summary>
        /// The single ListView on the active document window.
        /// </summary>
        ListView Fields => FormDriver.All(editor.ActiveMdiChild).OfType<ListView>().Single();

        /// <summary>
        /// Each row as text: name, offset, length, justify, sample.
        /// </summary>
        string[][] Rows => Fields.Items.Cast<ListViewItem>().Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToArray();

        /// <summary>
        /// Queues the answer for the next field dialog: fill in name, length, justify and sample,
        /// then press OK. Call it before the menu click that opens the dialog.
        /// </summary>
        void AnswerField(string name, int length, string justify, string sample)
        {
            FormDriver.Answer(dialog =>
            {
                var all = FormDriver.All(dialog).ToList();
                all.OfType<TextBox>().Single(t => t.Name == "txtName").Text = name;
                all.OfType<NumericUpDown>().Single().Value = length;
                all.OfType<ComboBox>().Single().SelectedItem = justify;
                all.OfType<TextBox>().Single(t => t.Name == "txtSample").Text = sample;
                all.OfType<Button>().Single(b => b.Name == "btnOk").PerformClick();
            });
        }

        [Fact]
        public void StartOpensNamedFilesAndReportsMissingOnes()
        {
            string missing = Path.Combine(dir, "none.itf");
            string message = null;
            // The message box for the missing file is read and closed; only the existing file
            // opens a window.
            FormDriver.Answer(box => { message = FormDriver.MessageText(box); box.Close(); });
            Start(Sample(), missing);

            Assert.True(editor.Visible);
            Assert.Single(editor.MdiChildren);
            Assert.Equal(new[] { "Home", "0", "3", "R", "12" }, Rows[0]);
            Assert.Equal(new[] { "Guest", "3", "4", "L", "7" }, Rows[1]);
            Assert.Equal($"The file '{missing}' could not be found.", message);
        }

        [Fact]
        public void NewFieldsSavedAsFileAndReopened()
        {
            Start();
            FormDriver.Click(editor, "File", "New");
            // A new document has no path yet.
            Assert.Null(((ItfDocumentForm)editor.ActiveMdiChild).FilePath);
            AnswerField("Clock", 5, "C", "12:00");
            FormDriver.Click(editor, "Edit", "Add Field...");

            // Save on a new document asks for a path.
            string path = Path.Combine(dir, "new.itf");
            FormDriver.AnswerFile(path);
            FormDriver.Click(editor, "File", "Save");
            string text = File.ReadAllText(path);
            Assert.Contains("NumFields=1", text);
            Assert.Contains("Name=Clock", text);
            Assert.Contains("Sample_Text=12:00", text);

            AnswerField("Period", 1, "N", "1");
            FormDriver.Click(editor, "Edit", "Add Field...");
            // The second save reuses the path without asking.
            FormDriver.Click(editor, "File", "Save");
            Assert.Equal(new[] { "Clock", "Period" }, new ITF_Reader(path).GetNameList());

            string copy = Path.Combine(dir, "copy.itf");
            FormDriver.AnswerFile(copy);
            FormDriver.Click(editor, "File", "Save As...");
            // Save As moves the document to the new path.
            Assert.Equal(copy, ((ItfDocumentForm)editor.ActiveMdiChild).FilePath);

            // Opening the copy adds a second window; Period sits at offset 5, just after Clock's 5
            // characters.
            editor.OpenFile(copy);
            Assert.Equal(2, editor.MdiChildren.Length);
            Assert.Equal(new[] { "Period", "5", "1", "N", "1" }, Rows[1]);
        }

        [Fact]
        public void EditingFieldsMovesOffsets()
        {
            string path = Sample();
            Start(path);
            Fields.Items[0].Selected = true;
            // Growing Home from 3 to 6 shifts Guest to offset 6.
            AnswerField("Home", 6, "L", "100");
            FormDriver.Click(editor, "Edit", "Edit Field...");
            Assert.Equal(new[] { "Guest", "6", "4", "L", "7" }, Rows[1]);

            AnswerField("Period", 2, "R", "1");
            FormDriver.Click(editor, "Edit", "Add Field...");
            // A new field goes after Guest: 6 + 4 = 10.
            Assert.Equal(new[] { "Period", "10", "2", "R", "1" }, Rows[2]);

            Fields.Items[0].Selected = true;
            // Deleting Home moves Guest to 0 and Period to 4.
            FormDriver.Click(editor, "Edit", "Delete Field");
            Assert.Equal(new[] { "Guest", "0", "4", "L", "7" }, Rows[0]);
            Assert.Equal("4", Rows[1][1]);

            FormDriver.Answer(dialog =>
            {
                FormDriver.All(dialog).OfType<TextBox>().Single().Text = "Clock board";
                FormDriver.All(dialog).OfType<Button>().Single(b => b.Name == "btnOk").PerformClick();
            });
            FormDriver.Click(editor, "Edit", "Edit Description...");
            // Save writes back to the file that was opened.
            FormDriver.Click(editor, "File", "Save");

            var saved = new ITF_Reader(path);
            Assert.Equal("Clock board", saved.Description);
            Assert.Equal(new[] { "Guest", "Period" }, saved.GetNameList());
        }

        [Fact]
        public void FieldWithoutNameIsRefused()
        {
            Start(Sample());
            string warning = null;
            FormDriver.Answer(dialog =>
            {
                // OK with no name brings up a warning box. Its answer closes the box and then
                // queues closing the field dialog, which is still open, so no field is added.
                FormDriver.Answer(box => { warning = FormDriver.MessageText(box); box.Close(); FormDriver.Answer(d => d.Close()); });
                FormDriver.All(dialog).OfType<Button>().Single(b => b.Name == "btnOk").PerformClick();
            });
            FormDriver.Click(editor, "Edit", "Add Field...");
            Assert.Equal("Enter a field name.", warning);
            Assert.Equal(2, Rows.Length);
        }

        [Fact]
        public void ExportsHoldTheFields()
        {
            Start(Sample());
            string csv = Path.Combine(dir, "fields.csv");
            FormDriver.AnswerFile(csv);
            FormDriver.Click(editor, "File", "Export to CSV...");
            // The CSV holds a header, then one line per field.
            Assert.Equal(new[] { "Name,Offset,Length,Justify,Sample_Text", "Home,0,3,R,12", "Guest,3,4,L,7" }, File.ReadAllLines(csv));

            string did = Path.Combine(dir, "fields.did");
            FormDriver.AnswerFile(did);
            FormDriver.Click(editor, "File", "Export to DID...");
            // Read back through DataInterfaceDefinition2, the DID export keeps the description,
            // field order, offsets and justification.
            var layout = DataInterfaceDefinition2.Load(did).CreateItfReader();
            Assert.Equal("Scoreboard", layout.Description);
            Assert.Equal(new[] { "Home", "Guest" }, layout.GetNameList());
            Assert.Equal(3, layout.Find("Guest").Offset);
            Assert.Equal("R", layout.Find("Home").Justify);
        }

        [Fact]
        public void RecentFilesAreNewestFirstAtMostTenAndKept()
        {
            Start();
            // Opens f0 to f10, then f3 again. f3 moves to the top, f10 comes second, f0 falls off
            // as the eleventh, and f1 is tenth.
            for (int i = 0; i < 11; i++)
            {
                editor.OpenFile(Sample($"f{i}.itf"));
            }
            editor.OpenFile(Path.Combine(dir, "f3.itf"));
            // Closing and starting again checks that the list is kept between runs.
            editor.Close();

            Start();
            // Recent Files sits under the first top-level menu; its entries read "&n path".
            var recent = editor.MainMenuStrip.Items.OfType<ToolStripMenuItem>().First().DropDownItems
                .OfType<ToolStripMenuItem>().Single(i => i.Text == "Recent &Files").DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
            Assert.Equal(10, recent.Length);
            Assert.Equal("&1 " + Path.Combine(dir, "f3.itf"), recent[0]);
            Assert.Equal("&2 " + Path.Combine(dir, "f10.itf"), recent[1]);
            Assert.DoesNotContain(recent, r => r.EndsWith("f0.itf"));
            Assert.EndsWith("f1.itf", recent[9]);
        }

        [Fact]
        public void WindowMenuOpensAndArrangesWindows()
        {
            Start(Sample());
            // New Window opens a second view of the same document, with the same title.
            FormDriver.Click(editor, "Window", "New Window");
            Assert.Equal(2, editor.MdiChildren.Length);
            Assert.All(editor.MdiChildren, c => Assert.Equal("sample.itf", c.Text));

            FormDriver.Click(editor, "Window", "Tile Vertical");
            // Tiling vertically gives the two windows different lefts and tiling horizontally
            // different tops; after Cascade their locations differ.
            var tiled = editor.MdiChildren.Select(c => c.Left).Distinct().Count();
            FormDriver.Click(editor, "Window", "Tile Horizontal");
            var stacked = editor.MdiChildren.Select(c => c.Top).Distinct().Count();
            FormDriver.Click(editor, "Window", "Cascade");
            Assert.Equal(2, tiled);
            Assert.Equal(2, stacked);
            Assert.NotEqual(editor.MdiChildren[0].Location, editor.MdiChildren[1].Location);
        }
    }
}
