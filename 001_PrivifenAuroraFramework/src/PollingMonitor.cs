using Privifen.Aurora.Framework.Interfaces;
using Privifen.Aurora.Framework.Tools;
using System;
using System.Diagnostics;
using System.Threading;

namespace Privifen.Aurora.Framework
{
    /// <summary>
    /// The classes that extend this class are services/models that should be running constantly in the background
    /// while the user is performing some other action. Examples include server status, time, etc. These classes will be 
    /// designed to perform in the background and should the implementing view or viewmodel close or go out of scope,
    /// the monitor will still clean itself up properly.
    /// </summary>
    public abstract class PollingMonitor : IMonitor
    {
        #region Members

        private bool _isBusy;
        private readonly Timer _pollingTimer;
        private CountdownTimer _countdownTimer;
        private readonly string _instanceId;
        private readonly object _updateLock = new object();
        private int _refreshInterval;

        #endregion Members

        #region Constructor

        protected PollingMonitor()
        {
            // This constructor leaves the timer disabled until Change is called.
            _pollingTimer = new Timer(TimerCallBack);
            _countdownTimer = new CountdownTimer();
            _countdownTimer.Elapsed += CountdownTimer_Elapsed;
            IsDisposed = false;
            // Type name plus four GUID characters tells instances apart in trace output; it is not
            // guaranteed unique.
            _instanceId = $"{GetType().Name}-{Guid.NewGuid().ToString().Substring(0, 4).ToUpper()}";
        }

        #endregion Constructor

        #region Required by derived classes

        /// <summary>
        /// Gets the value that is defined per class derived from this base class
        /// that defines the default refresh interval (in seconds) of said class
        /// </summary>
        public abstract int DefaultRefreshInterval { get; }

        /// <summary>
        /// Gets the value that is defined per class derived from this base class
        /// that defines the minimum refresh interval allowed for the class
        /// </summary>
        public abstract int MinRefreshInterval { get; }

        /// <summary>
        /// Gets the value that is defined per class derived from this base class
        /// that defines the maximum refresh interval allowed for the class
        /// </summary>
        public abstract int MaxRefreshInterval { get; }

        /// <summary>
        /// The method called at the specified interval (specified by <see cref="PollingMonitor.RefreshInterval"/> to do whatever
        /// operation is defined within.
        /// </summary>
        public abstract void Update();

        #endregion Required by derived classes

        #region Public methods

        /// <summary>
        /// Immediately starts monitoring at the specified interval number of seconds between each Update()
        /// </summary>
        /// <param name="refreshInterval">The number of seconds to wait before executing the <see cref="Update"/> methods.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">Exception thrown if input parameters are invalid such as 0 or less.</exception>
        /// <exception cref="System.ObjectDisposedException">Exception thrown if the object is disposed.</exception>
        public void StartMonitorImmediate(int refreshInterval)
        {
            StartMonitor(refreshInterval);
            // Overrides the random offset that StartMonitor just scheduled, so the first Update
            // runs at once.
            _pollingTimer.Change(TimeSpan.Zero, TimeSpan.FromSeconds(RefreshInterval));
        }

        /// <summary>
        /// Immediately starts monitoring at the default interval amount between each Update()
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">Exception thrown if the object is disposed.</exception>
        public void StartMonitorImmediate()
        {
            StartMonitorImmediate(DefaultRefreshInterval);
        }

        /// <summary>
        /// Gets the flag for if the current monitor is monitoring (polling). If this is false, the Update will not execute.
        /// </summary>
        public bool IsMonitoring { get; private set; }

        /// <summary>
        /// Gets or sets the refresh interval in number of seconds. Cannot be 0 or less.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">Exception thrown when the value is 0 or less.</exception>
        /// <exception cref="System.ObjectDisposedException">Exception thrown if the object is disposed.</exception>
        public int RefreshInterval
        {
            get
            {
                return _refreshInterval;
            }
            set
            {
                if (IsDisposed)
                {
                    throw new ObjectDisposedException("PollingMonitor");
                }
                else if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("RefreshInterval", "Interval cannot be 0 or less");
                }
                else
                {
                    // Out-of-range values are clamped, not rejected: with Min 5 and Max 60, 2
                    // becomes 5 and 100 becomes 60.
                    if (value < MinRefreshInterval)
                        _refreshInterval = MinRefreshInterval;
                    else if (value > MaxRefreshInterval)
                        _refreshInterval = MaxRefreshInterval;
                    else
                        _refreshInterval = value;

                    Random rnd = new Random();

                    // The upper bound is exclusive, so the first run lands between 1 and
                    // interval-1 (interval 10 gives 1..9); with interval 1, Next(1, 1) returns 1.
                    // The random start keeps monitors created together from polling in step.
                    int offset = rnd.Next(1, _refreshInterval);
                    Trace.WriteLine($"{_instanceId}: Set refresh interval at {_refreshInterval} and start in {offset}");
                    // Every set restarts the timer with a new offset, even while IsMonitoring is
                    // false; TimerCallBack then returns without updating.
                    _pollingTimer.Change(TimeSpan.FromSeconds(offset), TimeSpan.FromSeconds(_refreshInterval));
                }
            }
        }

        /// <summary>
        /// Starts the polling monitor at a specified interval in seconds.
        /// </summary>
        /// <param name="refreshInterval">Interval in seconds between polling iterations.</param>
        /// <exception cref="System.ObjectDisposedException">Exception thrown if the object is disposed.</exception>
        public void StartMonitor(int refreshInterval)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("PollingMonitor");
            }
            Trace.WriteLine($"{_instanceId}: Start monitor with {refreshInterval} interval");
            // Must be set before RefreshInterval starts the timer, or an early tick would see
            // IsMonitoring false and be dropped.
            IsMonitoring = true;
            RefreshInterval = refreshInterval; //starts the monitor
        }

        /// <summary>
        /// Starts the polling monitor at the default interval.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">Exception thrown if the object is disposed.</exception>
        public void StartMonitor()
        {
            StartMonitor(DefaultRefreshInterval);
        }
        /// <summary>
        /// Stops the polling monitor. Does not need to be restarted or reinitialized when restarting.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">Exception thrown if the object is disposed.</exception>
        public void StopMonitor()
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("PollingMonitor");
            }
            Trace.WriteLine($"{_instanceId}: Stop monitor");
            // The timer is parked, not disposed, so StartMonitor can reuse it.
            _pollingTimer.Change(Timeout.Infinite, Timeout.Infinite);
            _countdownTimer.Stop();
            IsMonitoring = false;
        }

        #endregion Public Methods

        #region Event handlers

        /// <summary>
        /// Executed when the timer reaches <see cref="RefreshInterval"/>
        /// </summary>
        private void TimerCallBack(object o)
        {
            // Catches ticks already queued when StopMonitor or Dispose ran.
            if (!IsMonitoring || IsDisposed)
            {
                return;
            }

            // Prevent reentrancy by testing if already in the Update() function
            if (_isBusy)
            {
                return;
            }

            // Create a Critical Section using lock (obj) { }
            lock (_updateLock)
            {
                // Check once more, this time inside the CS
                if (_isBusy)
                {
                    return;
                }
                _isBusy = true;
            }

            // Exceptions from Update or from event handlers are logged and swallowed here, since
            // an unhandled exception on a thread-pool thread ends the process. If Update throws,
            // UpdatingComplete is not raised and the countdown stays stopped until a later run
            // completes.
            try
            {
                RaiseUpdatingStartedEvent();
                // The events around this call are also raised on the thread-pool thread, so UI
                // handlers must marshal to their own thread.
                Update();  // Called from the thread-pool thread at the specified interval
                RaiseUpdatingCompleteEvent();
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex);
            }
            finally
            {
                // Another CS
                lock (_updateLock)
                {
                    // Reset in finally so a failed run does not block every later tick.
                    _isBusy = false;
                }
            }
        }

        public void StartMonitorImmediateWithCountdown()
        {
            StartMonitorImmediate(DefaultRefreshInterval);
            _countdownTimer.Start(RefreshInterval * 1000);
        }

        #endregion Event handlers

        #region Events

        /// <summary>
        /// When updating starts this gets fired
        /// </summary>
        public event EventHandler UpdatingStarted;
        public void RaiseUpdatingStartedEvent()
        {
            // The countdown is paused while Update runs and restarted from the full interval when
            // it completes.
            _countdownTimer.Stop();

            UpdatingStarted?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// When updating completes this gets fired
        /// </summary>
        public event EventHandler UpdatingComplete;
        public void RaiseUpdatingCompleteEvent()
        {
            _countdownTimer.Start(RefreshInterval * 1000);

            UpdatingComplete?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// This happens when the countdown timer updates
        /// </summary>
        public event CountdownEventHandler CountdownTick;
        public void RaiseCountdownTickEvent(CountdownEventArgs e)
        {
            CountdownTick?.Invoke(this, e);
        }
        private void CountdownTimer_Elapsed(object sender, CountdownEventArgs e)
        {
            RaiseCountdownTickEvent(e);
        }

        #endregion Events

        #region IDisposable

        protected bool Disposed { get; set; } = false;

        protected virtual void Dispose(bool disposing)
        {
            if (Disposed == false)
            {
                if (disposing)
                {
                    // Cleanup any managed objects here.
                    IsDisposed = true;
                    IsMonitoring = false;
                    _pollingTimer.Dispose();
                    _countdownTimer.Stop();
                    _countdownTimer.Elapsed -= CountdownTimer_Elapsed;
                    _countdownTimer.Dispose();
                }
            }
            // Set outside the check so a second Dispose call does nothing.
            Disposed = true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public bool IsDisposed { get; private set; }

        #endregion
    }

    #region PollingMonitor Util Classes

    /// <summary>
    /// KeyValuePair is not serializable. This is a quick class that is serializable
    /// for the service
    /// </summary>
    [Serializable]
    public class SerializableKeyValuePair
    {
        /// <summary>
        /// Serializers that create the object before filling it need this parameterless constructor
        /// and the settable properties below.
        /// </summary>
        public SerializableKeyValuePair() { }
        /// <summary>
        /// This is a serializable version of a Key/Value pair
        /// </summary>
        public SerializableKeyValuePair(string key, string value)
        {
            this.Key = key;
            this.Value = value;
        }

        public string Key { get; set; }
        public string Value { get; set; }

    }
    #endregion
}
