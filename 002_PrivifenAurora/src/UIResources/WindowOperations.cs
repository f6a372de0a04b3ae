using System.Windows;
using System.Windows.Input;

namespace Privifen.Aurora.UIResources
{
    /// <summary>
    /// Contains common Window operation methods
    /// </summary>
    public static class WindowOperations
    {
        public static void OnMinimize(DependencyObject dependencyObject)
        {
            // Window.GetWindow returns null for an element that is not hosted in a window, so the
            // call does nothing in that case.
            Window owner = Window.GetWindow(dependencyObject);
            if (owner == null) return;

            owner.WindowState = WindowState.Minimized;
        }

        public static void OnMaximize(DependencyObject dependencyObject)
        {
            Window owner = Window.GetWindow(dependencyObject);

            // A null owner gives a null state, which matches no case. A minimised window also
            // matches no case and is left as it is.
            switch (owner?.WindowState)
            {
                case WindowState.Normal:
                    owner.WindowState = WindowState.Maximized;
                    break;

                case WindowState.Maximized:
                    owner.WindowState = WindowState.Normal;
                    break;
            }
        }

        public static void OnClose(DependencyObject dependencyObject)
        {
            Window owner = Window.GetWindow(dependencyObject);
            owner?.Close();
        }

        public static void OnDragMove(DependencyObject dependencyObject)
        {
            Window owner = Window.GetWindow(dependencyObject);
            // DragMove works only while the left mouse button is held down, so call this from a
            // mouse-down handler.
            owner?.DragMove();
        }

        /// <summary>
        /// Sets the style of the window based on the fullscreen mode
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <param name="isFullscreen"></param>
        public static void ToggleFullscreen(DependencyObject dependencyObject, bool isFullscreen)
        {
            Window window = Window.GetWindow(dependencyObject);
            if (window == null) return;

            // The glass state is read on every toggle, so the fullscreen style follows the current
            // system setting rather than the setting at start-up.
            var isGlassEnabled = SystemParameters.IsGlassEnabled;
            SetWindowStyle(window, isGlassEnabled, isFullscreen);
        }

        /// <summary>
        /// Sets the appropriate windows style based on the OS and normal/fullscreen mode.
        /// </summary>
        /// <param name="window"></param>
        /// <param name="isGlassEnabled"><see cref="SystemParameters.IsGlassEnabled"/></param>
        /// <param name="isFullscreen"></param>
        private static void SetWindowStyle(Window window, bool isGlassEnabled, bool isFullscreen)
        {
            // Normal state only needs to set style
            if(!isFullscreen)
            {
                // SetResourceReference keeps a dynamic link, so a later change to the named
                // resource restyles the window without another call.
                window.SetResourceReference(FrameworkElement.StyleProperty, "MainWindowNormalStyle");
                return;
            }

            // Have to make sure we reset for the appropriate fullscreen theme, but cycling to hidden and back to visible
            // in order to force the re-draw
            if (isGlassEnabled)
            {
                window.Visibility = Visibility.Hidden;
                window.SetResourceReference(FrameworkElement.StyleProperty, "MainWindowFullscreenStyleAero");
                window.Visibility = Visibility.Visible;
            }
            else
            {
                window.Visibility = Visibility.Hidden;
                window.SetResourceReference(FrameworkElement.StyleProperty, "MainWindowFullscreenStyleClassic");
                window.Visibility = Visibility.Visible;
                // Keyboard focus is given back to the window after the hide and show cycle. The
                // Aero path does not do this.
                Keyboard.Focus(window);
            }
        }
    }
}
