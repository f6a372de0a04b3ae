using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
    public class MarkSliderPositionConverter : MarkupExtension, IMultiValueConverter
    {
        private static MarkSliderPositionConverter converter;

        /// <summary>
        /// Controls how the markup extension provides a value for the XAML markup string.
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns>Returns a converter for the markup string <see cref="MarkSliderPositionConverter"/></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new MarkSliderPositionConverter());
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The current value may be any number, such as a marker's whole milliseconds; the other
            // three are direct casts and must be boxed doubles, and the parameter a Thickness.
            var currentValue = System.Convert.ToDouble(values[0]);
            var minimumValue = (double) values[1];
            var maximumValue = (double) values[2];
            var actualWidth = (double) values[3];
            var margin = (Thickness) parameter;
            // Example: current 25, minimum 0, maximum 100 and width 200 give 0.25 × 200 = 50, and
            // margin.Left is added to that.
            var percent = (currentValue - minimumValue)/(maximumValue - minimumValue);
            var left = actualWidth*percent;

            // Only the left side of the parameter is used; the other sides are always zero.
            return new Thickness(left + margin.Left, 0, 0, 0);
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
