/*
 * Combines the values of a multi-binding into one bool that is true when at least one of them is a
 * boxed true. ProvideValue hands XAML a cached converter, and Convert reads only the bool items.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
    public class AnyBoolToBoolConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// Created on the first ProvideValue call of this instance and returned again on later
        /// calls.
        /// </summary>
        private AnyBoolToBoolConverter _converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _converter ?? (_converter = new AnyBoolToBoolConverter());
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var containsAssigned = false;
            // OfType<bool> skips nulls, strings and DependencyProperty.UnsetValue, so an empty
            // array or one with no bool in it gives false.
            foreach (var value in values.OfType<bool>())
                containsAssigned |= value;

            return containsAssigned;
        }

        /// <summary>
        /// Not Implemented
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
