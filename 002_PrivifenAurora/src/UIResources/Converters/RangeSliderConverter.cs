/*
 * Computes a margin that makes a band stretch between a range slider's two thumbs. It uses five
 * bound values and a horizontal padding given as the parameter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
	public  class RangeSliderConverter : MarkupExtension, IMultiValueConverter
	{
		private RangeSliderConverter _converter;

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return _converter ?? (_converter = new RangeSliderConverter());
		}

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// The inputs come in order: actual width, lower bound, maximum, lower thumb value and
			// upper thumb value. Each is parsed from its text with the current culture and becomes
			// 0 if parsing fails.
			double actualWidth;
			double.TryParse(values[0].ToString(), out actualWidth); 
			
			double lowerValue;
			double.TryParse(values[1].ToString(), out lowerValue);
			
			double maxValue;
			double.TryParse(values[2].ToString(), out maxValue);

			double value;
			double.TryParse(values[3].ToString(), out value);
			
			double upperValue;
			double.TryParse(values[4].ToString(), out upperValue);
			
			double horizontalPadding;
			double.TryParse(parameter.ToString(), out horizontalPadding);

			double valueRange = maxValue - lowerValue;

			// Example: width 220, padding 10, lower 0, max 100, value 20 and upper 70 give a track
			// of 200. Left is 0.2*200+10=50 and right is (1-0.7)*200+10=70.
			var left = (value - lowerValue) / valueRange * (actualWidth - horizontalPadding * 2) + horizontalPadding;
			var right = (1 - ((upperValue - lowerValue) / valueRange)) * (actualWidth - horizontalPadding * 2) + horizontalPadding;

			return new Thickness(left, 0, right, 0);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
