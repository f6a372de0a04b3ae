using System;
using GalaSoft.MvvmLight;

namespace Privifen.Aurora.UIResources.Controls
{
	/// <summary>
	/// Bindable marker with a label and a time on the timeline.
	/// </summary>
	public sealed class FrameMarker : ViewModelBase
	{
		private string _label;

		public string Label
		{
			get { return _label; }
			set
			{
				if (value == _label)
				{
					return;
				}

				_label = value;
				RaisePropertyChanged(nameof(Label));
			}
		}

		private TimeSpan? time;

		public TimeSpan? Time
		{
			get { return time; }
			set
			{
				time = value;
				// Millisecond copy of Time kept for binding; a null Time gives 0. It is raised
				// together with Time, so bindings to either refresh when Time changes.
				TimeInMilliseconds = (int)(value?.TotalMilliseconds ?? 0);
				RaisePropertyChanged(nameof(Time));
				RaisePropertyChanged(nameof(TimeInMilliseconds));
			}
		}

		public int TimeInMilliseconds { get; private set; }
	}
}
