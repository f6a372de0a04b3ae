using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
    public class MillisecondsToSecondsConverter : MarkupExtension, IValueConverter
    {
        private static MillisecondsToSecondsConverter converter;

        /// <summary>
        /// Controls how the markup extension provides a value for the XAML markup string.
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns>Returns a converter for the markup string <see cref="MillisecondsToSecondsConverter"/></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new MillisecondsToSecondsConverter());
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                // A null value passes the parameter through as the displayed result.
                return parameter;
            }

            int.TryParse(value?.ToString(), out int result);
            // Integer division by ten, padded to two digits. Example: 345 gives "34", and 5 or
            // unparseable text gives "00".
            return $"{result/10:D2}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int.TryParse(value?.ToString(), out int result);
            // Multiplying by ten does not restore the dropped digit: "34" gives back 340, not 345.
            return result * 10;
        }
    }
}
