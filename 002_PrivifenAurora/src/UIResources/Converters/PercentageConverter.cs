/*
 * Scales a double by the factor given in the converter parameter, and any failure gives 0.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
	public class PercentageConverter : MarkupExtension, IValueConverter
	{
		private static PercentageConverter converter;

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return converter ?? (converter = new PercentageConverter());
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			try
			{
				double percentage;
				// The parameter is parsed with the invariant culture and may contain thousands
				// separators. The value must be a boxed double, so an int gives 0. The factor is a
				// fraction: 300 with "0.5" gives 150, while "50" gives 15000.
				if (parameter == null || !double.TryParse(parameter.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out percentage) || !(value is double))
				{
					return 0d;
				}

				var returnValue = (double)value * percentage;
				return returnValue;
			}
			catch
			{
				return 0d;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
