/*
 * Converts a TimeSpan to its tick count for numeric targets such as slider values, and converts a
 * number of ticks back to a TimeSpan.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Privifen.Aurora.UIResources.Converters
{
	public sealed class TimeSpanToTicksConverter : MarkupExtension, IValueConverter
	{
		private static TimeSpanToTicksConverter converter;

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return converter ?? (converter = new TimeSpanToTicksConverter());
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			TimeSpan? nonTicksValue = null;

			if (value is TimeSpan)
			{
				nonTicksValue = (TimeSpan)value;
			}
			else if (value is TimeSpan?)
			{
				nonTicksValue = (TimeSpan?)value;
			}

			// Null or non-TimeSpan input becomes 0 ticks. A long or long? target receives a long,
			// and every other target receives a double; for example, 1.5 seconds gives 15000000.
			var ticks = (nonTicksValue ?? TimeSpan.FromTicks(0)).Ticks;

			if (targetType == typeof(long)) { return ticks; }
			if (targetType == typeof(long?)) { return ticks; }
			if (targetType == typeof(double)) { return (double)ticks; }
			if (targetType == typeof(double?)) { return (double)ticks; }

			return (double)ticks;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			long? ticks = null;

			if (value is long)
			{
				ticks = (long)value;
			}
			else if (value is long?)
			{
				ticks = (long?)value;
			}
			else if (value is double)
			{
				ticks = (long)(double)value;
			}
			else if (value is double?)
			{
				ticks = (long?)((double?)value).Value;
			}

			// Only long and double inputs are read, and any other input gives TimeSpan.Zero.
			// Doubles are truncated toward zero, so 15000000.7 gives 15000000 ticks.
			return TimeSpan.FromTicks((long)(ticks ?? 0));
		}
	}
}
