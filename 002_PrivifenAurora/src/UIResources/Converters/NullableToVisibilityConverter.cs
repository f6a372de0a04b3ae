/*
 * Returns a string, not a Visibility. The result is the value's text, or the parameter's text when
 * the value is null or its text is empty, or an empty string when the parameter is null too.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
	public class NullableToVisibilityConverter : MarkupExtension, IValueConverter
	{
		private static NullableToVisibilityConverter converter;

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return converter ?? (converter = new NullableToVisibilityConverter());
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			string defaultReturnValue = parameter == null ? string.Empty : parameter.ToString();

			// Example: value "" with parameter "n/a" gives "n/a".
			return string.IsNullOrEmpty(value?.ToString()) ? defaultReturnValue : value.ToString();
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
