using System;
using System.Windows;
using System.Windows.Threading;

namespace Privifen.Aurora.Framework.Tools
{
    /// <summary>
    /// Runs an action on a dispatcher's thread.
    /// </summary>
    public static class CallMarshall
    {
        /// <summary>
        /// Runs the action at once when already on the dispatcher's thread, else invokes it there.
        /// </summary>
        public static void Execute(Dispatcher dispatcher, Action action)
        {
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }
    }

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
