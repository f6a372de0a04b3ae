using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Privifen.Aurora.UIResources.Converters
{
    /// <summary>
    /// Converts a true or false to either Single Selection Mode or Extended Mode
    /// True = Single Selection Mode
    /// False = Extended Mode
    /// </summary>
    public sealed class BoolToListSelectionModeConverter : IValueConverter
    {
        /// <summary>
        /// Converts the specified value to <see cref="ListBox"/> <see cref="SelectionMode"/> <see cref="SelectionMode"/>.
        /// </summary>
        ///  <param name="value">The value.</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var toggle = true;
            // Only a boxed bool is read. A "False" string or null keeps the default of true, which
            // gives Single.
            if (value is bool)
            {
                toggle = (bool)value;
            }

            // true gives Single, and false gives Extended, which allows multi-selection with Shift
            // and Ctrl.
            return toggle ? SelectionMode.Single : SelectionMode.Extended;
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
