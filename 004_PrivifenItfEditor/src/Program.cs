/*
 * Sets up rendering, then runs the MDI editor, passing command-line arguments as files to open.
 */
using System;
using System.Windows.Forms;

namespace Privifen.ItfEditor
{
    internal static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            ApplicationConfiguration.Initialize();
            Application.Run(new ItfEditorForm(args));
        }
    }
}
