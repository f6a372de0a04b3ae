using System;
using System.Globalization;
using System.Windows.Data;
using System.Linq;
using System.Windows.Markup;
using Privifen.Aurora.Framework;

namespace Privifen.Aurora.UIResources.Converters
{
    /// <summary>
    /// A converter that is designed to convert a double value (Value) which if flexText (array index 5) is not provided
    /// is returned as a integer value that is between the the desired range (array index 1 &amp; 2) based of the range 
    /// of the actual value range (array index 3 &amp; 4). If flexText is provided resulting value gets appended with 
    /// the given index value.
    /// </summary>
    public class ActualValueToDesiredValue : MarkupExtension, IMultiValueConverter
    {
        private ActualValueToDesiredValue _converter;

        /// <summary>
        /// Controls how the markup extension provides a value for the XAML markup string.
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns>Returns a converter for the markup string ActualValueToDesiredValue</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _converter ?? (_converter = new ActualValueToDesiredValue());
        }

        /// <summary>
        /// Converts the desired range to the actual range and formats it as text
        /// Index 0 - Actual Value
        /// index 1 - Desired Low
        /// index 2 - Desired High
        /// index 3 - Actual Low
        /// index 4 - Actual High
        /// index 5 - FlexText (Optional)
        /// </summary>
        /// <param name="values">Values (Actual Value, Desired Low, Desired High, Actual Low, Actual High, FlexText)</param>
        /// <param name="targetType">Expected <see cref="string"/></param>
        /// <param name="parameter">Not Used</param>
        /// <param name="culture">Not Used</param>
        /// <returns>Returns the converted value.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var result = 0;
            var actualValue = 0.0;

            const string failString = "InvalidValues";
            // With fewer than five values the text marker is returned instead of a number, and a
            // text binding will display it.
            if (values == null || values.Length < 5)
            {
                return failString;
            }

            try
            {
                for (var index = 0; index < 5; index++)
                {
                    // Only boxed doubles pass. An int, or UnsetValue from a pending binding,
                    // returns the failure marker.
                    if (!(values[index] is double))
                        return failString;
                }

                actualValue = (double)values[0];
                var desiredLow = (double)values[1];
                var desiredHigh = (double)values[2];
                var actualLow = (double)values[3];
                var actualHigh = (double)values[4];

                // NaN bounds at indexes 3 or 4 pass the value at index 0 through, truncated to an
                // integer.
                if (double.IsNaN(actualLow) || double.IsNaN(actualHigh))
                {
                    result = (int)actualValue;
                }
                else
                {
                    double multiplier = 0.0;
                    double actualDifference = actualHigh - actualLow;
                    double desiredDifference = desiredHigh - desiredLow;
                    // When indexes 1 and 2 are equal the multiplier stays 0, so every value maps
                    // to the value at index 3 and no division by zero occurs.
                    if (desiredDifference != 0.0)
                        multiplier = actualDifference / desiredDifference;

                    // This is a linear map truncated toward zero. Example: value 50, bounds 0 and
                    // 100 at indexes 1 and 2, bounds 0 and 255 at indexes 3 and 4. The multiplier
                    // is 2.55, and 50 × 2.55 = 127.5 becomes 127.
                    result = (int)(((actualValue - desiredLow) * multiplier) + actualLow);
                }
            }
            catch (Exception ex)
            {
                // Any exception in the mapping is logged and shown as the failure marker instead
                // of being passed to the binding.
                LogHelper.LogError(ex);
                return failString;
            }

            string flexText = null;
            if (values.Length > 5)
            {
                // Index 5 may be a char or a string. Any other type is ignored and gives no
                // suffix.
                if (values[5] is char)
                {
                    flexText = new string((char) values[5], 1);
                }
                else if (values[5] is string)
                {
                    flexText = (string) values[5];
                }
            }

            // A suffix that is blank or contains control characters is dropped. Example: 127 with
            // "%" gives "127%", and 127 with "\t" gives "127".
            if (string.IsNullOrWhiteSpace(flexText) || flexText.Any(ch => char.IsControl(ch)))
            {
                return $"{result}";
            }
            else
            {
                return $"{result}{flexText}";
            }
        }

        /// <summary>
        /// Converting back is not supported
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>Returns null</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
