/*
 * Turns a number into a Thickness that has the number on one side, with the side chosen by the
 * converter parameter. A leading minus in the parameter negates the value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Privifen.Aurora.UIResources.Converters
{
	public class DoubleToThicknessConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var mode = parameter?.ToString();
			// The value's text is parsed with the current culture, and null or unparseable input
			// gives a zero Thickness.
			if (!double.TryParse(value?.ToString(), out double val))
			{
				return new Thickness(0, 0, 0, 0);
			}

			// Matches are exact and case-sensitive. For example, value 12 with "-top" gives
			// (0,-12,0,0), while "Top" falls to the zero default.
			switch (mode)
			{
				case "left":
					return new Thickness(val, 0, 0, 0);
				case "top":
					return new Thickness(0, val, 0, 0);
				case "right":
					return new Thickness(0, 0, val, 0);
				case "bottom":
					return new Thickness(0, 0, 0, val);
				case "-left":
					return new Thickness(-val, 0, 0, 0);
				case "-top":
					return new Thickness(0, -val, 0, 0);
				case "-right":
					return new Thickness(0, 0, -val, 0);
				case "-bottom":
					return new Thickness(0, 0, 0, -val);
				default:
					return new Thickness(0, 0, 0, 0);
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
