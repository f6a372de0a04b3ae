/*
 * Turns only the first value of a multi-binding into a Visibility: true shows the element and
 * false collapses it. Later values are never read, and ProvideValue returns one converter kept in
 * a static field.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
    /// <summary>
    /// converts a boolean array to a visibility value
    /// </summary>
    public class BoolToVisibilityMultiConverter : MarkupExtension, IMultiValueConverter
    {
        private static BoolToVisibilityMultiConverter converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new BoolToVisibilityMultiConverter());
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null array, a null first value, or text bool.TryParse rejects, such as "1", falls
            // back to Visible rather than Collapsed.
            if (!bool.TryParse(values?[0]?.ToString(), out bool value))
                return Visibility.Visible;

            return value ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
