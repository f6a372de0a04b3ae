/*
 * Replaces a null bound value with the parameter's text, and returns null when both are null. Any
 * other value is passed through unchanged and is not turned into text.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
	public class NullToTextConverter : MarkupExtension, IValueConverter
	{
		/// <summary>
		/// This field is static, so one converter instance serves every markup use.
		/// </summary>
		private static NullToTextConverter converter;

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return converter ?? (converter = new NullToTextConverter());
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			object convertedValue = value;
			if (value == null)
			{
				if (parameter == null)
				{
					return null;
				}

				convertedValue = parameter.ToString();
			}

			return convertedValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}
	}
}
