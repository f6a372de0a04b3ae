using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
    /// <summary>
    /// An object used to convert a boolean value from True to False or from False to True. 
    /// *NOTE*: This only works with values that inherit from boolean.
    /// </summary>
    public class BooleanInvertConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// A single instance of the static BooleanInvertConverter class. This saves heap space because XAML will only
        /// create a new instance of the BooleanInvertConverter the first time it is used.
        /// </summary>
        private static BooleanInvertConverter converter;

        /// <summary>
        /// Controls how the markup extension provides a value for the XAML markup string.
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns>Returns a converter for the markup string BooleanInvertConverter</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new BooleanInvertConverter());
        }

        /// <summary>
        /// Inverts a boolean value. *NOTE* Only used with objects that inherit from boolean
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // TryParse leaves false on failure, so null or non-boolean input gives true. Boolean
            // strings such as "False" are accepted as well as bools.
            bool.TryParse(value?.ToString(), out var tempBool);
            return !tempBool;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // same as convert
            bool.TryParse(value?.ToString(), out var tempBool);
            // This inverts the same way as Convert, so a two-way binding round trip returns the
            // original value.
            return !tempBool;
        }
    }
}
