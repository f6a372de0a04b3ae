using System.Windows;

namespace Privifen.Aurora.Framework.Tools
{
    /// <summary>
    /// Window helpers.
    /// </summary>
    public static class Special
    {
        /// <summary>
        /// The window's rectangle on screen; a maximized window fills the work area.
        /// </summary>
        public static Rect GetWindowRectangle(Window window)
        {
            return window.WindowState == WindowState.Maximized
                ? SystemParameters.WorkArea
                : new Rect(window.Left, window.Top, window.ActualWidth, window.ActualHeight);
        }
    }
}
