/*
 * Shows only the file name of a bound path, or the parameter text when the path is null or empty.
 * The parameter must be set: without it the result is an empty string even for a valid path.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
    public class FilePathToTextConverter : MarkupExtension, IValueConverter
    {
        private static FilePathToTextConverter converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new FilePathToTextConverter());
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null)
            {
                return string.Empty;
            }

            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return parameter.ToString();
            }

            // Path.GetFileName keeps the part after the last directory separator, so
            // "C:\media\clip.mp4" gives "clip.mp4"; a path ending in a separator gives an empty
            // string.
            return Path.GetFileName(value.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
