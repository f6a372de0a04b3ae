/*
 * Builds a WPF popup that shows a bold title above a wrapped message and places it relative to a
 * target element. The one static field holds the popup that is open now, so showing a new error
 * first closes the one before it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Privifen.Aurora.Framework
{
    /// <summary>
    /// One popup, shared by the application, that shows an input error beside a control.
    /// </summary>
    public static class ErrorPopup
    {
        private static Popup popup;

        public static void ShowError(string title, string message, PlacementMode placement, double horizontalOffset, double verticalOffset, UIElement target)
        {
            // Closing the previous popup first means this class never keeps more than one error
            // popup open.
            HidePopup();
            var text = new StackPanel();
            text.Children.Add(new TextBlock { Text = title, FontWeight = FontWeights.Bold });
            text.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 300 });
            // With StaysOpen set to false, WPF closes the popup when the user clicks outside it,
            // but the field still refers to it until the next show or hide call.
            popup = new Popup
            {
                Child = new Border { Child = text, Background = Brushes.LightYellow, BorderBrush = Brushes.Red, BorderThickness = new Thickness(1), Padding = new Thickness(4) },
                Placement = placement,
                HorizontalOffset = horizontalOffset,
                VerticalOffset = verticalOffset,
                PlacementTarget = target,
                StaysOpen = false,
                IsOpen = true
            };
        }

        public static void HidePopup()
        {
            // Calling this when no popup is open does nothing.
            if (popup != null)
            {
                popup.IsOpen = false;
                popup = null;
            }
        }
    }
}
