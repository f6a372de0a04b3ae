/*
 * Maps null to a Visibility. By default null gives Visible and any other value gives Collapsed,
 * and a parameter that parses as true reverses this.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
	public class NullToVisibilityConverter : MarkupExtension, IValueConverter
	{
		private static NullToVisibilityConverter converter;

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return converter ?? (converter = new NullToVisibilityConverter());
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// bool.TryParse ignores case, so either "True" or "true" inverts the mapping. A
			// missing or unparseable parameter leaves the flag false.
			bool.TryParse(parameter?.ToString(), out bool visibilityModeInverted);
			if (visibilityModeInverted)
			{
				return value == null ? Visibility.Collapsed : Visibility.Visible;
			}

			return value == null ? Visibility.Visible : Visibility.Collapsed;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
