using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace Privifen.Aurora.UIResources.Converters
{
    /// <summary>
    /// A value convert class for converting SolidColorBrush to Color before data is passed to the binded node
    /// and convert it back to SolidColorBrush when data is passed back from the binded node.
    /// </summary>
    public class ColorBrushConverter : IValueConverter
    {
        /// <summary>
        /// Convert <see cref="SolidColorBrush"/> to <see cref="Color"/>
        /// </summary>
        /// <param name="value">Must be object of <see cref="SolidColorBrush"/> Type</param>
        /// <param name="targetType">Ignored.</param>
        /// <param name="parameter">Ignored</param>
        /// <param name="culture">Ignored</param>
        /// <returns>
        /// <see cref="Color"/> of the brush.
        /// If the given value is not a <see cref="SolidColorBrush"/>; then returns null.
        /// </returns>
        public object Convert(object value,
                                Type targetType,
                                object parameter,
                                CultureInfo culture)
        {
            // Gradient, image and other brush types give null, as does a null value.
            SolidColorBrush brush = value as SolidColorBrush;
            if (brush == null)
            {
                return null;
            }

            // Color is a struct, so the caller gets a copy, and edits to it do not change the
            // brush.
            return brush.Color;
        }

        /// <summary>
        /// <see cref="ConvertBack"/> <see cref="Color"/> to <see cref="SolidColorBrush"/> 
        /// </summary>
        /// <param name="value">Must be object of <see cref="Color"/> Type</param>
        /// <param name="targetType">Ignored.</param>
        /// <param name="parameter">Ignored</param>
        /// <param name="culture">Ignored</param>
        /// <returns>
        /// <see cref="SolidColorBrush"/> containing the converted value.
        /// If the given value doesn't satisfy criteria of under Converter Back; then throw an exception.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <see langword="null" />.</exception>
        public object ConvertBack(object value,
                                    Type targetType,
                                    object parameter,
                                    CultureInfo culture)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value), "Unable to convert color back.");
            }

            // The unboxing cast throws InvalidCastException for anything that is not a Color, such
            // as a string or a brush.
            Color col = (Color)value;
            // A new brush is created on each call, so the source receives a fresh object rather
            // than the brush it held before.
            return new SolidColorBrush(col);
        }
    }
}
