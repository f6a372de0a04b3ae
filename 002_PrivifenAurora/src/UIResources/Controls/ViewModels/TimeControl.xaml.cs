/*
 * Holds a duration split into minutes, seconds and milliseconds, each part kept in a
 * TimeViewModel, and keeps that split in step with a TimeSpan and a total millisecond count. Every
 * part setter, the Time and TotalMilliseconds setters and both commands end in
 * SetTotalMilliseconds. It sums the parts, clamps the total to between zero and 59:59.990, writes
 * the normalised parts back and raises change notifications for all five values. SetSelected marks
 * one part, and IncreaseTime or DecreaseTime then step it, with carries and borrows falling out of
 * the recompute.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Privifen.Aurora.UIResources.Controls.ViewModels;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight;

namespace Privifen.Aurora.UIResources.Controls.ViewModels
{
	public class TimeControlViewModel : ViewModelBase
    {
        private RelayCommand<TimeViewModel> _increaseTime;
        private RelayCommand<TimeViewModel> _decreaseTime;
        /// <summary>
        /// Null only until the first recompute; SetTotalMilliseconds always replaces it with a
        /// non-null value.
        /// </summary>
        private TimeSpan? _totalTime;
        /// <summary>
        /// Written together with _totalTime in SetTotalMilliseconds so the two describe the same
        /// duration.
        /// </summary>
        private int _totalMilliseconds;
        private TimeViewModel _minutesViewModel;
        private TimeViewModel _secondsViewModel;
        private TimeViewModel _millisecondsViewModel;

        public TimeControlViewModel()
        {
            MinutesViewModel = new TimeViewModel(1);
            SecondsViewModel = new TimeViewModel(1);
            MillisecondsViewModel = new TimeViewModel(10);
        }

        public RelayCommand<TimeViewModel> IncreaseTime
        {
            // Created lazily and cached, so later RaiseCanExecuteChanged calls go to the same
            // command instance that was handed out.
            get { return _increaseTime ?? (_increaseTime = new RelayCommand<TimeViewModel>(OnIncreaseTime, IncreaseTimeCanExecute)); }
        }

        public RelayCommand<TimeViewModel> DecreaseTime
        {
            get { return _decreaseTime ?? (_decreaseTime = new RelayCommand<TimeViewModel>(OnDecreaseTime, DecreaseTimeCanExecute)); }
        }

        public TimeSpan? Time
        {
            get { return _totalTime; }
            set
            {
                //Do not set it if nothing has changed
                if (value == _totalTime)
                {
                    return;
                }

                _totalTime = value;
                if (_totalTime == null)
                {
                    // A null time is recomputed as zero parts, so Time then reads as zero rather
                    // than null.
                    SetTotalMilliseconds(null, null, null);
                }
                else
                {
                    // TotalMinutes counts hours as minutes, so 1 h 30 min passes 90 minutes and
                    // the recompute pins the result to 59:59.990; anything below a millisecond is
                    // dropped.
                    SetTotalMilliseconds((int)_totalTime.Value.TotalMinutes, _totalTime.Value.Seconds, _totalTime.Value.Milliseconds);
                }
            }
        }

        public int TotalMilliseconds
        {
            get
            {
                return _totalMilliseconds;
            }
            set
            {
                if (value == _totalMilliseconds)
                {
                    return;
                }
                _totalMilliseconds = value;
                // Logs the requested value before clamping, so 4000000 is logged even though the
                // stored total becomes 3599990.
                System.Diagnostics.Trace.WriteLine(string.Format("DURATION: {0}ms", _totalMilliseconds));
                // Split back into parts and normalised, e.g. 125500 becomes 2 min, 5 s, 500 ms; the
                // minutes count the hours too, so an hour or more is pinned to 59:59.990.
                TimeSpan time = TimeSpan.FromMilliseconds(_totalMilliseconds);
                // A negative request such as -500 splits into 0 minutes, 0 seconds and -500 ms,
                // which the Math.Max in SetTotalMilliseconds turns into zero.
                SetTotalMilliseconds((int)time.TotalMinutes, time.Seconds, time.Milliseconds);
            }
        }

        public int? Minutes
        {
            get
            {
                return MinutesViewModel.Value;
            }
            set
            {
                //Do not set it if nothing has changed
                if (value == MinutesViewModel.Value)
                {
                    return;
                }
                MinutesViewModel.Value = value;

                // The getters read back from the part view models, so the value just written is
                // included; Minutes 1 with Seconds then set to 90 sums to 150000 ms and comes back
                // as 2 min 30 s.
                SetTotalMilliseconds(Minutes, Seconds, Milliseconds);
            }
        }

        public int? Seconds
        {
            get
            {

                return SecondsViewModel.Value;
            }
            set
            {
                //Do not set it if nothing has changed
                if (value == SecondsViewModel.Value)
                {
                    return;
                }
                SecondsViewModel.Value = value;

                // A seconds value outside 0 to 59 carries into or borrows from the minutes through
                // this recompute.
                SetTotalMilliseconds(Minutes, Seconds, Milliseconds);
            }
        }

        public int? Milliseconds

        {
            get
            {
                return MillisecondsViewModel.Value;
            }
            set
            {
                //Do not set it if nothing has changed
                if (value == MillisecondsViewModel.Value)
                {
                    return;
                }
                MillisecondsViewModel.Value = value;

                // A value of 1500 here adds one second and leaves 500 ms after the recompute.
                SetTotalMilliseconds(Minutes, Seconds, Milliseconds);
            }
        }

        public TimeViewModel MinutesViewModel
        {
            get
            {
                return _minutesViewModel;
            }
            private set
            {
                if (value == _minutesViewModel)
                {
                    return;
                }
                _minutesViewModel = value;
                // The part view models are only assigned in the constructor, so this notification
                // only fires during construction.
                RaisePropertyChanged("MinutesViewModel");
            }
        }

        public TimeViewModel SecondsViewModel
        {
            get
            {
                return _secondsViewModel;
            }
            private set
            {
                if (value == _secondsViewModel)
                {
                    return;
                }
                _secondsViewModel = value;
                RaisePropertyChanged("SecondsViewModel");
            }
        }

        public TimeViewModel MillisecondsViewModel
        {
            get
            {
                return _millisecondsViewModel;
            }
            private set
            {
                if (value == _millisecondsViewModel)
                {
                    return;
                }
                _millisecondsViewModel = value;
                RaisePropertyChanged("MillisecondsViewModel");
            }
        }

        #region Methods

        /// <summary>
        /// All three flags are cleared first so at most one part is selected; passing null leaves
        /// none selected, and the re-query below then disables both commands.
        /// </summary>
        public void SetSelected(TimeViewModel timeViewModel)
        {
            MinutesViewModel.IsSelected = false;
            SecondsViewModel.IsSelected = false;
            MillisecondsViewModel.IsSelected = false;
            if (timeViewModel!=null)
            {
                timeViewModel.IsSelected = true;
            }
            IncreaseTime.RaiseCanExecuteChanged();
            DecreaseTime.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Steps the given part down by its Scaling and lets the recompute borrow: at 1:00.000,
        /// lowering seconds by one gives -1 s, which sums to 59000 ms and shows as 0:59.000.
        /// </summary>
        private void OnDecreaseTime(TimeViewModel operation)
        {
            if (operation == null)
            {
                return;
            }

            // Zeroing the parts first means the subtraction works on numbers, since lifted
            // arithmetic on a null int? would give null.
            if (Time == null)
            {
                //Set the minimum time
                MinutesViewModel.Value = 0;
                SecondsViewModel.Value = 0;
                MillisecondsViewModel.Value = 0;
            }
            operation.Value -= operation.Scaling;
            SetTotalMilliseconds(MinutesViewModel.Value, SecondsViewModel.Value, MillisecondsViewModel.Value);
        }

        /// <summary>
        /// Steps the given part up by its Scaling; seconds at 59 plus one sums to the next whole
        /// minute with 0 seconds, and a total reaching one hour stays pinned at 59:59.990.
        /// </summary>
        private void OnIncreaseTime(TimeViewModel operation)
        {
            if (operation == null)
            {
                return;
            }
            if (Time==null)
            {
                //Set the minimum time
                MinutesViewModel.Value = 0;
                SecondsViewModel.Value = 0;
                MillisecondsViewModel.Value = 0;
            }
            operation.Value += operation.Scaling;
            SetTotalMilliseconds(MinutesViewModel.Value, SecondsViewModel.Value, MillisecondsViewModel.Value);
        }

        /// <summary>
        /// The argument is ignored; the command is available whenever any part is selected,
        /// whichever part is passed.
        /// </summary>
        private bool IncreaseTimeCanExecute(TimeViewModel arg)
        {
            return MillisecondsViewModel.IsSelected || SecondsViewModel.IsSelected || MinutesViewModel.IsSelected;
        }

        private bool DecreaseTimeCanExecute(TimeViewModel arg)
        {
            return MillisecondsViewModel.IsSelected || SecondsViewModel.IsSelected || MinutesViewModel.IsSelected;
        }

        /// <summary>
        /// Accepts null or out-of-range parts: minutes 2, seconds -30 and milliseconds 0 give 90000
        /// ms, shown as 1 min 30 s.
        /// </summary>
        private void SetTotalMilliseconds(int? minutes, int? seconds, int? milliseconds)
        {
            // A missing part counts as zero, so seconds 5 with the other parts null gives 5000 ms.
            if (minutes == null || seconds == null || milliseconds == null)
            {
                minutes = minutes ?? 0;
                seconds = seconds ?? 0;
                milliseconds = milliseconds ?? 0;
            }

            // Math.Max keeps the total at zero when negative parts outweigh the positive ones.
            _totalMilliseconds = Math.Max(0, minutes.Value * 60 * 1000 + seconds.Value * 1000 + milliseconds.Value);
            _totalTime = TimeSpan.FromMilliseconds(_totalMilliseconds);

            // One hour or more can't be shown with minutes below 60, so the parts and both totals
            // are pinned to 59:59.990, which is 3599990 ms.
            if (_totalTime >= TimeSpan.FromHours(1))
            {
                MinutesViewModel.Value = 59;
                SecondsViewModel.Value = 59;
                MillisecondsViewModel.Value = 990;
                _totalTime = new TimeSpan(0, 0, 59, 59, 990);
                _totalMilliseconds = (int)_totalTime.Value.TotalMilliseconds;
            }

            else
            {
                if (Time != null)
                {
                    // Writes the normalised parts back; a sum of 75000 ms gives 1 minute, 15
                    // seconds and 0 ms.
                    MinutesViewModel.Value = Time.Value.Minutes;
                    SecondsViewModel.Value = Time.Value.Seconds;
                    MillisecondsViewModel.Value = Time.Value.Milliseconds;
                }
                else
                {
                    MinutesViewModel.Value = null;
                    SecondsViewModel.Value = null;
                    MillisecondsViewModel.Value = null;
                }
            }
            // All five values are announced after every recompute, because a change to one part
            // can alter the others through carries, borrows and clamping.
            RaisePropertyChanged("Minutes");
            RaisePropertyChanged("Seconds");
            RaisePropertyChanged("Milliseconds");
            RaisePropertyChanged("TotalMilliseconds");
            RaisePropertyChanged("Time");
            IncreaseTime.RaiseCanExecuteChanged();
            DecreaseTime.RaiseCanExecuteChanged();
        }
        #endregion
    }
}
