using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Privifen.Tests
{
    /// <summary>
    /// Drives Windows Forms as a user would: menu clicks, and modal dialogs answered when they open.
    /// </summary>
    static class FormDriver
    {
        public static void Click(Form form, params string[] menuPath)
        {
            ToolStripItemCollection items = form.MainMenuStrip.Items;
            ToolStripMenuItem item = null;
            foreach (string text in menuPath)
            {
                item = items.OfType<ToolStripMenuItem>().First(i => i.Text.Replace("&", "") == text);
                items = item.DropDownItems;
            }
            item.PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// Answers the next modal form that opens, from inside its message loop.
        /// </summary>
        public static void Answer(Action<Form> answer)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (dialog != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    answer(dialog);
                }
            };
            timer.Start();
        }

        public static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>
        /// Answers the next file dialog with the path given, as a user types it and presses Save.
        /// </summary>
        public static void AnswerFile(string path)
        {
            Answer(dialog =>
            {
                All(dialog).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle != ComboBoxStyle.DropDownList).Text = path;
                All(dialog).OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            });
        }

        /// <summary>
        /// The text a message box shows, read from the box itself.
        /// </summary>
        public static string MessageText(Form box) =>
            box.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box))
                .Where(t => t != null && t != box.Text).OrderByDescending(t => t.Length).FirstOrDefault();
    }
}
