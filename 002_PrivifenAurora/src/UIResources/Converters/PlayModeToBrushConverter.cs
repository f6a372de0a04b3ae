/*
 * Picks a brush for a PlayMode by looking up a named resource in the application's resources.
 * Idle, values that are not a PlayMode and unlisted modes get white.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using Privifen.Aurora.Framework;

namespace Privifen.Aurora.UIResources.Converters
{
	public sealed class PlayModeToBrushConverter : MarkupExtension, IValueConverter
	{
		private static PlayModeToBrushConverter converter;

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return converter ?? (converter = new PlayModeToBrushConverter());
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var playMode = PlayMode.Idle;

			// Any input that is not a PlayMode, null included, keeps the Idle default and so ends
			// in the white branch.
			if (value is PlayMode)
			{
				var temp = (PlayMode)value;
				playMode = temp;
			}

			switch (playMode)
			{
				// TryFindResource returns null for a missing key, and the as cast yields null when
				// the resource is not a SolidColorBrush, so the binding then receives null. Both
				// loop modes share one key.
				case PlayMode.Playing:
					return Application.Current.TryFindResource("ContinuousColor") as SolidColorBrush;
				case PlayMode.LoopContinuous:
					return Application.Current.TryFindResource("NumTimesColor") as SolidColorBrush;
				case PlayMode.LoopN:
					return Application.Current.TryFindResource("NumTimesColor") as SolidColorBrush;
				case PlayMode.Paused:
					return Application.Current.TryFindResource("SelectedFrameColor") as SolidColorBrush;
				case PlayMode.SingleStep:
					return Application.Current.TryFindResource("SingleStepColor") as SolidColorBrush;
				default:
					return Brushes.White;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
