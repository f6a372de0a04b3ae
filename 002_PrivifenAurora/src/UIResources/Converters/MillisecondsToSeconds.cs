using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
    /// <summary>
    /// Converts milliseconds to seconds
    /// </summary>
    public class MillisecondsToSeconds : MarkupExtension, IMultiValueConverter
    {
        private static MillisecondsToSeconds converter;

        /// <summary>
        /// Controls how the markup extension provides a value for the XAML markup string.
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns>Returns a converter for the markup string <see cref="MillisecondsToSeconds"/></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new MillisecondsToSeconds());
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue from an unresolved binding counts as 0. Convert.ToInt32 rounds a double
            // half to even, so 2.5 gives 2.
            var milliseconds = System.Convert.ToInt32(values[0] == DependencyProperty.UnsetValue ? 0 : values[0]);
            // The second value names the property being shown, and that name chooses the format.
            var proppertyName = values[1] == DependencyProperty.UnsetValue ? null : values[1]?.ToString();
            // SingleStep and SelectedFrame show the raw number, so 1500 gives "1500". Any other
            // name goes through TimeSpanToString.
            return proppertyName == "SingleStep" || proppertyName == "SelectedFrame" ? milliseconds.ToString() : SpecialMethods.TimeSpanToString(milliseconds);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
