using GalaSoft.MvvmLight;

namespace Privifen.Aurora.UIResources.Controls.ViewModels
{
	/// <summary>
	/// One part of a duration (minutes, seconds or milliseconds) and the step it moves by.
	/// </summary>
	public class TimeViewModel : ViewModelBase
	{
		private int? _value;
		private bool _isSelected;

		public TimeViewModel(int scaling)
		{
			Scaling = scaling;
		}

		public int Scaling { get; }

		public int? Value
		{
			get { return _value; }
			set { Set(ref _value, value); }
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			set { Set(ref _isSelected, value); }
		}
	}
}
