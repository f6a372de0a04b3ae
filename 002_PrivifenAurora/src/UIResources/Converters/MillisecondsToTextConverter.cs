/*
 * Formats a duration as text, reading plain numbers as milliseconds. A TimeSpan is used as is,
 * while double, float, long and int go through TimeSpan.FromMilliseconds. A negative duration, and
 * a value of any other type, shows the infinity sign instead. ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
    public class MillisecondsToTextConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Text returned for negative or unrecognised durations.
        /// </summary>
        public const string Infinity = "∞";

        private static MillisecondsToTextConverter converter;

        /// <summary>
        /// Controls how the markup extension provides a value for the XAML markup string.
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns>Returns a converter for the markup string <see cref="MillisecondsToTextConverter"/></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new MillisecondsToTextConverter());
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TimeSpan timeSetting;
            // Cases match the exact boxed type, so null, a decimal, a short or a numeric string
            // falls through to the default branch.
            switch (value)
            {
                case TimeSpan timeSpanValue:
                    timeSetting = timeSpanValue;
                    break;
                case double doubleValue:
                    timeSetting = TimeSpan.FromMilliseconds(doubleValue);
                    break;
                case float floatValue:
                    timeSetting = TimeSpan.FromMilliseconds(floatValue);
                    break;
                case long longValue:
                    timeSetting = TimeSpan.FromMilliseconds(longValue);
                    break;
                case int intValue:
                    timeSetting = TimeSpan.FromMilliseconds(intValue);
                    break;
                default:
                    // TimeSpan.MinValue has negative TotalMilliseconds, so the check below maps
                    // any unrecognised input to Infinity rather than passing it to SpecialMethods.
                    timeSetting = TimeSpan.MinValue;
                    break;
            }

            // Example: an int -1 gives "∞"; 0 is not below zero, so it reaches
            // SpecialMethods.TimeSpanToString with TimeSpan.Zero.
            return timeSetting.TotalMilliseconds < 0 ? Infinity : SpecialMethods.TimeSpanToString(timeSetting);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
