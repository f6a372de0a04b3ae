/*
 * Hides an element while a count is below a threshold given as the converter parameter. Both are
 * read from their ToString text, so an int or a numeric string works. ConvertBack returns 0
 * whatever it receives.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
    public class CountToVisibilityConverter : MarkupExtension, IValueConverter
    {
        private CountToVisibilityConverter _converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _converter ?? (_converter = new CountToVisibilityConverter());
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // If either the value or the parameter fails to parse as an int, the element stays
            // Visible.
            if (!int.TryParse(value?.ToString(), out var actualCount))
            {
                return Visibility.Visible;
            }

            if (!int.TryParse(parameter?.ToString(), out var desiredCount))
            {
                return Visibility.Visible;
            }

            // Example: count 2 with parameter "3" gives Collapsed; count 3 gives Visible, since an
            // equal count is not below the threshold.
            return actualCount < desiredCount ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return 0;
        }
    }
}
