using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
    /// <summary>
    /// A converter that will return true if all the values in the array are true.
    /// </summary>
    public sealed class AllBoolToBoolConverter : MarkupExtension, IMultiValueConverter
    {
        private AllBoolToBoolConverter _converter;

        /// <summary>
        /// Controls how the markup extension provides a value for the XAML markup string.
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns>Returns a converter for the markup string AllBoolToBoolConverter</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _converter ?? (_converter = new AllBoolToBoolConverter());
        }

        /// <summary>
        /// Attempts to convert the list of values to a single bool.
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The result starts as true, so an empty array yields true.
            var containsAssigned = true;
            foreach (var value in values)
            {
                // Any value whose text is not a boolean makes the whole result false. For example,
                // DependencyProperty.UnsetValue during binding set-up gives false.
                if (!bool.TryParse(value?.ToString(), out var tempBool))
                    return false;

                // Example: {true, "True", false} gives false, and {true, "true"} gives true,
                // because string values are parsed as well.
                containsAssigned &= tempBool;
            }

            return containsAssigned;
        }

        /// <summary>
        /// Attempts to convert a back value to the list of values
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>Throws <see cref="NotImplementedException"/></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
