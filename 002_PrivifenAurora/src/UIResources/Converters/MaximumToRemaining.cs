/*
 * Computes how much is left between a current and a maximum value and formats it as text.
 * values[0] and values[1] hold the numbers, values[2] a property name that picks the format; unset
 * bindings count as 0 or as no name. ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
    /// <summary>
    /// Converts Current Value and Maximum Value to a Remaining Value
    /// </summary>
    public class MaximumToRemaining : MarkupExtension, IMultiValueConverter
    {
        private static MaximumToRemaining converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new MaximumToRemaining());
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var current = System.Convert.ToDouble(values[0] == DependencyProperty.UnsetValue ? 0 : values[0]);
            var maximum = System.Convert.ToDouble(values[1] == DependencyProperty.UnsetValue ? 0 : values[1]);
            var property = values[2] == DependencyProperty.UnsetValue ? null : values[2]?.ToString();

            // Clamped at 0 and truncated toward zero: current 7.5 and maximum 10 give 2; a current
            // past the maximum gives 0.
            var remaining = (int) Math.Max(0, maximum - current);

            // "SingleStep" and "SelectedFrame" show the raw number, such as "2"; any other name,
            // null included, passes it to SpecialMethods.TimeSpanToString.
            return property == "SingleStep" || property == "SelectedFrame"
                ? remaining.ToString()
                : SpecialMethods.TimeSpanToString(remaining);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
