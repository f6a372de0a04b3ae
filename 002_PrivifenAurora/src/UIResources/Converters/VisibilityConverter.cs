/*
 * Shows an element when a bool value equals the expected value named by the parameter. The
 * expected value is true when no parameter is given, so a plain use maps true to Visible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
	public class VisibilityConverter : MarkupExtension, IValueConverter
	{
		private static VisibilityConverter converter;

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return converter ?? (converter = new VisibilityConverter());
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			bool showAsWhat;

			if (parameter == null)
			{
				showAsWhat = true;
			}
			else if (!bool.TryParse(parameter.ToString(), out showAsWhat))
			{
				// A parameter that does not parse as a bool hides the element, whatever the value
				// is.
				return Visibility.Collapsed;
			}

			// The value must be a boxed bool, or this cast throws.
			return (bool)value == showAsWhat ? Visibility.Visible : Visibility.Collapsed;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return false;
		}
	}
}
