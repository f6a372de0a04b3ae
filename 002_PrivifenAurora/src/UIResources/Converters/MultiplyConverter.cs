/*
 * Multiplies a size by a fraction from a multi-binding and puts the product on the Thickness side
 * named by the parameter. A missing or unknown side gives zero.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Privifen.Aurora.UIResources.Converters
{
	public class MultiplyConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Both inputs must be boxed doubles, or these casts throw. Example: 200 and 0.25 with
			// "top" give (0,50,0,0).
			var height = (double)values[0];
			var percentOffset = (double)values[1];
			var mode = parameter?.ToString();

			var offset = percentOffset * height;		
			switch (mode)
			{
				case "left":
					return new Thickness(offset, 0, 0, 0);
				case "top":
					return new Thickness(0, offset, 0, 0);
				case "right":
					return new Thickness(0, 0, offset, 0);
				case "bottom":
					return new Thickness(0, 0, 0, offset);
				default:
					return new Thickness(0, 0, 0, 0);
			}

		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
