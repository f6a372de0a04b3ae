using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
    /// <summary>
    /// Returns Visible or Collapsed only, never Hidden.
    /// </summary>
    public class MultiBoolToHiddenConverter : MarkupExtension, IMultiValueConverter
    {
        private static MultiBoolToHiddenConverter converter;

        /// <summary>
        /// Controls how the markup extension provides a value for the XAML markup string.
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns>Returns a converter for the markup string MultiBoolToHiddenConverter</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new MultiBoolToHiddenConverter());
        }

        /// <summary>
        /// Converts a set of boolean values to a single visibility. If all the boolean values match the parameter then it is <see cref="Visibility.Visible"/>
        /// else it is <see cref="Visibility.Collapsed"/>
        /// </summary>
        /// <param name="values">Boolean values</param>
        /// <param name="targetType">Ignored</param>
        /// <param name="parameter">The value all the boolean values should match</param>
        /// <param name="culture">Ignored</param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The result starts as true, so an empty array is treated as all true.
            var containsAssigned = true;
            foreach (var value in values)
            {
                // Unparseable values such as UnsetValue are skipped rather than failing the
                // result, unlike AllBoolToBoolConverter.
                if (bool.TryParse(value?.ToString(), out var tempBool))
                {
                    containsAssigned &= tempBool;
                }
            }

            // A missing or unparseable parameter compares against true, so by default the element
            // is visible only when every value is true.
            if (!bool.TryParse(parameter?.ToString(), out var compareBool))
                compareBool = true;

            // Example: {true, false} with parameter "False" gives false == false, so Visible. With
            // no parameter the same values give Collapsed.
            return containsAssigned == compareBool ? (object)Visibility.Visible : Visibility.Collapsed;
        }

        // This is part of the IValueConverter interface. It is not used here because we do not perform conversions
        // going from the target to the source.

        /// <summary>
        /// Converts a command back value to the list of values
        /// </summary>
        /// <param name="value">Ignored</param>
        /// <param name="targetTypes">Ignored</param>
        /// <param name="parameter">Ignored</param>
        /// <param name="culture">Ignored</param>
        /// <returns>Returns null</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
