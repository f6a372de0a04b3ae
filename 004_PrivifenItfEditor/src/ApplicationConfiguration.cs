using System.Windows.Forms;

namespace Privifen.ItfEditor
{
    internal static class ApplicationConfiguration
    {
        /// <summary>
        /// Must run before any window is created; SetCompatibleTextRenderingDefault throws
        /// afterwards.
        /// </summary>
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
#if NETCOREAPP3_0_OR_GREATER
            Application.SetHighDpiMode(HighDpiMode.SystemAware);
#endif
        }
    }
}
