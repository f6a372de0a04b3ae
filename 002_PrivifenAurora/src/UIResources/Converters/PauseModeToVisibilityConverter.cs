using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using Privifen.Aurora.Framework;

namespace Privifen.Aurora.UIResources.Converters
{
    /// <summary>
    /// This class converts the pause mode to the appropriate visibility
    /// </summary>
    public class PauseModeToVisibilityConverter : MarkupExtension, IValueConverter
    {
        private static PauseModeToVisibilityConverter converter;

        /// <summary>
        /// Controls how the markup extension provides a value for the XAML markup string.
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns>Returns a converter for the markup string <see cref="PauseModeToVisibilityConverter"/></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new PauseModeToVisibilityConverter());
        }

        /// <summary>
        /// Converts the pause mode to the appropriate visibility
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed PauseModeTypes survives the "as" cast; anything else becomes None. A
            // plain XAML string parameter such as "Pause" is not the enum, so pass the enum value
            // itself.
            var mode = value as PauseModeTypes? ?? PauseModeTypes.None;
            var compared = parameter as PauseModeTypes? ?? PauseModeTypes.None;

            switch (mode)
            {
                // None and Stop stay collapsed whatever the parameter is.
                case PauseModeTypes.None:
                case PauseModeTypes.Stop:
                    return Visibility.Collapsed;
                case PauseModeTypes.Pause:
                    return compared == PauseModeTypes.Pause ? Visibility.Visible : Visibility.Collapsed;
                case PauseModeTypes.Hold:
                    return compared == PauseModeTypes.Hold ? Visibility.Visible : Visibility.Collapsed;
                // Hover shows both the Pause and the Hold elements.
                case PauseModeTypes.Hover:
                    return compared == PauseModeTypes.Pause || 
                           compared == PauseModeTypes.Hold ? Visibility.Visible : Visibility.Collapsed;
                case PauseModeTypes.Entrance:
                    return compared == PauseModeTypes.Entrance ? Visibility.Visible : Visibility.Collapsed;
                case PauseModeTypes.Exit:
                    return compared == PauseModeTypes.Exit ? Visibility.Visible : Visibility.Collapsed;
                // EntranceExit shows both the Entrance and the Exit elements.
                case PauseModeTypes.EntranceExit:
                    return compared == PauseModeTypes.Entrance || 
                           compared == PauseModeTypes.Exit ? Visibility.Visible : Visibility.Collapsed;
                // Values outside the listed members return null instead of a Visibility.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Not implemented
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
