using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
    /// <summary>
    /// Shows the element when the value equals the boolean in the parameter and hides it when it
    /// does not. Both must parse as booleans.
    /// </summary>
    public class BoolToHiddenConverter : MarkupExtension, IValueConverter
    {
        private static BoolToHiddenConverter converter;

        /// <summary>
        /// Controls how the markup extension provides a value for the XAML markup string.
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns>Returns a converter for the markup string BoolToHiddenConverter</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new BoolToHiddenConverter());
        }


        /// <summary>
        /// When the values in the parameter and value match return <see cref="Visibility.Visible"/>
        /// else return <see cref="Visibility.Hidden"/>
        /// </summary>
        /// <param name="value">The boolean value to Convert</param>
        /// <param name="targetType"></param>
        /// <param name="parameter">the value to match</param>
        /// <param name="culture">Is null as there is no reason for it.</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
           // If either side fails to parse the result is Collapsed, which frees the layout space.
           // A mismatch gives Hidden, which keeps the space. A XAML string parameter such as
           // "False" works because both sides are parsed from text.
           if(!bool.TryParse(value?.ToString(), out bool tempBool) || !bool.TryParse(parameter?.ToString(), out bool compareBool))
               return Visibility.Collapsed;

            // Example: value false with parameter "False" gives Visible, and value true with
            // parameter "False" gives Hidden.
            return tempBool == compareBool ? Visibility.Visible : Visibility.Hidden;
        }

        // This is part of the IValueConverter interface. It is not used here because we do not perform conversions
        // going from the target to the source.
        /// <summary>
        /// Converts a command back value to the list of values
        /// </summary>
        /// <param name="value">Ignored</param>
        /// <param name="targetType">Ignored</param>
        /// <param name="parameter">Ignored</param>
        /// <param name="culture">Ignored</param>
        /// <returns>Returns false ignoring all values.</returns>
        /// <returns>*NOTE*: Ignores all input values.</returns>

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return false;
        }
    }
}
