using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Privifen.Aurora.UIResources.Framework.Tools
{
    /// <summary>
    /// Attaches the ability to show/hide watermark
    /// </summary>
    public static class Watermark
    {
        /// <summary>
        /// Identifies the Watermark attached property
        /// </summary>
        public static readonly DependencyProperty PlaceProperty = DependencyProperty.RegisterAttached("Place", typeof(object), typeof(Watermark), new FrameworkPropertyMetadata(null, OnWatermarkChanged));

        /// <summary>
        /// Gets the text that appears when the text box is unfocused and empty.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static object GetPlace(DependencyObject target)
        {
            return target.GetValue(PlaceProperty);
        }

        /// <summary>
        /// Sets the text that appears when the text box is unfocused and empty.
        /// </summary>
        /// <param name="target"><see cref="DependencyObject"/></param>
        /// <param name="value"></param>
        public static void SetPlace(DependencyObject target, object value)
        {
            target.SetValue(PlaceProperty, value);
        }

        /// <summary>
        ///  Hooks the text box events when the watermark is set.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        public static void OnWatermarkChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only TextBox targets get handlers. On any other element the value is stored but has
            // no effect.
            if (d is TextBox control)
            {
                control.Loaded += control_Loaded;
                control.GotKeyboardFocus += textBox_GotKeyboardFocus;
                // Losing focus reuses the Loaded handler, so both events show the watermark only
                // when the text is empty.
                control.LostKeyboardFocus += control_Loaded;
                control.TextChanged += TextBox_TextChanged;
            }
        }

        /// <summary>
        /// Show/Hide watermark if textbox is empty / watermark is empty
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!(sender is TextBox textBox)) return;

            // While the box has focus the watermark stays hidden, even after the text is cleared.
            if (textBox.IsKeyboardFocused)
            {
                RemoveWatermark(textBox);
            }
            else if (!string.IsNullOrEmpty(textBox.Text))
            {
                RemoveWatermark(textBox);
            }
            else
            {
                ShowWatermark(textBox);
            }
        }

        /// <summary>
        /// Focused event handler  , Check if textbox equal to String.Empty , show/hide the watermark.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void textBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (!(sender is TextBox textBox)) return;

            // Non-empty text never carries a watermark, so only the empty case needs removing.
            if (string.IsNullOrEmpty(textBox.Text))
                RemoveWatermark(textBox);
        }

        /// <summary>
        ///  TextBox Loaded event handler , Check if the  text box is null or empty and show/hide watermark.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void control_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is TextBox control)) return;

            if (string.IsNullOrEmpty(control.Text))
                ShowWatermark(control);
        }

        ///  <summary>
        /// Add the adorner to the adorner layer passing in the inner control for tracking purposes.
        ///  </summary>
        /// <param name="textBox"></param>
        private static void ShowWatermark(UIElement textBox)
        {
            // GetAdornerLayer returns null until the box sits under an adorner layer, and the
            // watermark is skipped until then. The content is the Place value read at this moment.
            AdornerLayer.GetAdornerLayer(textBox)?.Add(new WatermarkAdorner(textBox, GetPlace(textBox)));
        }

        ///  <summary>
        /// Remove watermark by searching for the adorner based on the adorned object.
        ///  </summary>
        /// <param name="textBox"></param>
        private static void RemoveWatermark(UIElement textBox)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(textBox);
            var adorners = layer?.GetAdorners(textBox);
            if (adorners == null) return;

            // Only WatermarkAdorner instances are removed; other adorners on the same box stay.
            foreach (var adorner in adorners.OfType<WatermarkAdorner>())
            {
                    adorner.Visibility = Visibility.Hidden;
                    layer.Remove(adorner);
            }
        }
    }
}
