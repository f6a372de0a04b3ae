/*
 * Passes the bound value through and replaces null with the converter parameter as given, without
 * converting it to double. ConvertBack returns its input unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
	public class NullToDoubleConverter : MarkupExtension, IValueConverter
	{
		/// <summary>
		/// This is an instance field, so each markup use creates its own converter in ProvideValue.
		/// </summary>
		private NullToDoubleConverter _converter;

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return _converter ?? (_converter = new NullToDoubleConverter());
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value ?? parameter;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}
	}
}
