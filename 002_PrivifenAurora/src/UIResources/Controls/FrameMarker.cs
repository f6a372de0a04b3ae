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
				// Millisecond copy of Time kept for binding; a null Time gives 0. It raises no
				// change notification, so bindings to it refresh only through other notifications.
				TimeInMilliseconds = (int)(value?.TotalMilliseconds ?? 0);
			}
		}

		public int TimeInMilliseconds { get; private set; }
	}
}
