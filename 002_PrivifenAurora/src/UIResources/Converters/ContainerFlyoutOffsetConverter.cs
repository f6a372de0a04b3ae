using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
    public sealed class ContainerFlyoutOffsetConverter : MarkupExtension, IValueConverter
    {
        private static ContainerFlyoutOffsetConverter converter;

        /// <summary>
        /// Controls how the markup extension provides a value for the XAML markup string.
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns>Returns a converter for the markup string <see cref="ContainerFlyoutOffsetConverter"/></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new ContainerFlyoutOffsetConverter());
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ToString and TryParse both use the current culture, so the number text round-trips.
            var parsed = double.TryParse(value?.ToString(), out var parsedDouble);

            // A parsed number becomes the bottom margin plus one, with a left margin of -1.
            // Example: 40 gives (-1, 0, 0, 41). An unparseable value gives a zero thickness.
            var thickness = parsed ? new Thickness(-1, 0, 0, parsedDouble + 1) : new Thickness();
            return thickness;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
