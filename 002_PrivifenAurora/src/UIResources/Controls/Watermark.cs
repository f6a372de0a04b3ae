/*
 * Adds a placeholder to a TextBox through the Place attached property, and setting Place hooks the
 * box's Loaded, GotKeyboardFocus and LostKeyboardFocus events. When the box loads or loses focus
 * with empty text, a WatermarkAdorner built from the Place value is added to its adorner layer.
 * When the box gains focus with empty text, every WatermarkAdorner on it is hidden and removed.
 * Setting Place on anything that is not a TextBox has no effect.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Privifen.Aurora.UIResources.Controls
{
    /// <summary>
    /// Used as an attached property "Watermark.Place" for text boxes in order to set a watermark that is
    /// removed when the text box receives keyboard focus
    /// </summary>
    public static class Watermark
    {
        public static readonly DependencyProperty PlaceProperty = DependencyProperty.RegisterAttached("Place", typeof(object), typeof(Watermark), new FrameworkPropertyMetadata(null, OnWatermarkChanged));

        public static object GetPlace(DependencyObject target)
        {
            return target.GetValue(PlaceProperty);
        }

        public static void SetPlace(DependencyObject target, object value)
        {
            target.SetValue(PlaceProperty, value);
        }

        public static void OnWatermarkChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox textBox = d as TextBox;
            if (textBox == null)
            {
                return;
            }

            textBox.Loaded += control_Loaded;
            textBox.GotKeyboardFocus += textBox_GotKeyboardFocus;
            // Loaded and LostKeyboardFocus share control_Loaded, so leaving an empty box shows the
            // watermark again just as loading it does.
            textBox.LostKeyboardFocus += control_Loaded;
        }

        private static void textBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(textBox.Text))
            {
                RemoveWatermark(textBox);
            }
        }

        private static void control_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(textBox.Text))
            {
                ShowWatermark(textBox);
            }
        }

        private static void ShowWatermark(TextBox textBox)
        {
            // GetAdornerLayer returns null when no adorner layer is found above the box in the
            // visual tree, and nothing is shown in that case.
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(textBox);
            if (layer != null)
            {
                layer.Add(new WatermarkAdorner(textBox, GetPlace(textBox)));
            }
        }

        private static void RemoveWatermark(TextBox textBox)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(textBox);
            if (layer != null)
            {
                Adorner[] adorners = layer.GetAdorners(textBox);
                if (adorners == null)
                {
                    return;
                }

                // Only WatermarkAdorner instances are taken, so other adorners on the same box are
                // left in place.
                foreach (WatermarkAdorner adorner in adorners.OfType<WatermarkAdorner>())
                {
                    adorner.Visibility = Visibility.Hidden;
                    layer.Remove(adorner);
                }
            }
        }
    }
}
