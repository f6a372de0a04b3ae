using System;
using System.ServiceModel;
using System.Threading;

namespace Privifen.Aurora.Framework
{
    /// <summary>
    /// Manages the Caching of the channel factory.  Wraps the management of the following:
    /// -- Close unused channels after a certain time period for the inactivity timer.
    /// -- Proper Closing of the channel factory when program is finished.
    /// -- Proper cascading closes when the channel factory is closed and disposed.
    /// </summary>
    public sealed class CachedChannelFactoryManager<T> : ICachedChannelFactoryManager<T>
        where T : class
    {

        /// <summary>
        /// A single lock guards the factory, the channel and the disposed flag; the Channel getter,
        /// Dispose and the timer callback all take it.
        /// </summary>
        private readonly object _padLock = new object();

        private readonly string _endpointName;
        private readonly string _userName;
        private readonly string _password;

        private ChannelFactory<T> _factory = null;
        private T _channel;

        private readonly Timer _inactivityCloseTimer;

        private bool _objectDisposed;

        /// <summary>
        /// Initializes the Channel Factory Manager.
        /// Defaults the UserName and Password to NOT send the UserName and Password to the service.
        /// </summary>
        /// <param name="endpointName">Configuration string for how to implement the Channel Factory.  Typically defined in the client App.config.</param>
        public CachedChannelFactoryManager(string endpointName) : this(endpointName, string.Empty, string.Empty) { }

        /// <summary>
        /// Initializes the Channel Manager.
        /// </summary>
        /// <param name="endpointName">Configuration string for how to implement the Channel Factory.  Typically defined in the client App.config.</param>
        /// <param name="userName">Used when authenticating a client against the service.</param>
        /// <param name="password">Used when authenticating a client against the service.</param>
        public CachedChannelFactoryManager(string endpointName, string userName, string password)
        {
            if (string.IsNullOrEmpty(endpointName))
                throw new ArgumentNullException("endpointName");
            _userName = userName;
            _password = password;
            _endpointName = endpointName;
            // Auto close code
            _inactivityCloseTimer = new Timer(this.AutoCloseChannel);
            //Disable timer from invoking the timerCallback() method until we Change() explicitly
            _inactivityCloseTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }


        /// <summary>
        /// Retrieves the cached web service channel.
        /// Checks the cached web service channel's current state to ensure it is NOT in the process of timing out or closing/closed.
        /// When the underlying web service channel is in an unusable state, a fresh cached channel is created for the requested service.
        /// </summary>
        public T Channel
        {
            get
            {
                // The lock also makes the timer callback wait, so the channel cannot be closed
                // between the state checks and the return.
                lock (_padLock)
                {
                    ThrowIfDisposed();
                    // The factory must be checked before the channel, because the channel is
                    // created from the factory.
                    CheckFactoryState();
                    CheckServiceState();
                    // Every access pushes the auto-close further out, so a channel that is used
                    // often stays open.
                    StartInactivityResetTimer();
                    return _channel;
                }
            }
        }

        public string EndpointName => this._endpointName;

        /// <summary>
        /// Encapsulates all of the unmanaged resources release.
        /// </summary>
        public void Dispose()
        {
            lock (_padLock)
            {
                if (_objectDisposed)
                    return;

                this.CloseChannel();
                this.CloseFactory();

                _inactivityCloseTimer.Dispose();

                _objectDisposed = true;
            }
        }

        #region Auto close management

        // when the timer expires
        private void AutoCloseChannel(object o)
        {
            // This runs on a timer thread, where an exception that is not caught would end the
            // process, so every failure is swallowed.
            try
            {
                lock (_padLock)
                {
                    // Dispose may already have run; without this check, CloseChannel would throw
                    // ObjectDisposedException.
                    if (_objectDisposed)
                        return;
                    this.CloseChannel();
                }
            }
            catch (Exception)
            {
                // we might as well fail silently
            }
        }
        #endregion

        /// <summary>
        /// Ensure the channel factory is in a state that can communicate with the associated web service.
        /// Manages the disposing of old factories that are in an undesirable state.
        /// </summary>
        private void CheckFactoryState()
        {
            // A factory that is Opening is kept as it is; any other state, such as Faulted or
            // Closed, is aborted and replaced.
            if (_factory == null || (_factory.State != CommunicationState.Opened
                                    && _factory.State != CommunicationState.Opening))
            {
                if (_factory != null)
                    _factory.Abort();

                // The endpoint name must match a client endpoint configuration, or the constructor
                // throws.
                _factory = new ChannelFactory<T>(_endpointName);

                _factory.Credentials.UserName.UserName = _userName;
                _factory.Credentials.UserName.Password = _password;
                _factory.Open();
            }
        }

        /// <summary>
        /// Ensures the cached channel is in a usable state to communciate with the associated web service.
        /// Manages the disposing of old, undesirable cached channels.
        /// </summary>
        private void CheckServiceState()
        {
            IClientChannel channel = _channel as IClientChannel;
            // A faulted or closed channel is aborted and a new one is opened, so callers never get
            // a channel that has already failed.
            if (channel == null || (channel.State != CommunicationState.Opened
                                    && channel.State != CommunicationState.Opening))
            {
                if (channel != null)
                    channel.Abort();

                _channel = _factory.CreateChannel();
                channel = _channel as IClientChannel;
                // The channel is opened explicitly so that connection errors appear here, inside
                // the lock, and not on the first call.
                channel.Open();
            }
        }

        private void StartInactivityResetTimer()
        {

            // Without a binding there is no send timeout, so the timer is left as it was and the
            // channel never auto-closes.
            if (_factory != null)
            {
                if (_factory.Endpoint != null)
                {
                    if (_factory.Endpoint.Binding != null)
                    {
                        long inactivityDueTimeMillisecons = GetInactivityDueTime(_factory.Endpoint.Binding.SendTimeout);
                        _inactivityCloseTimer.Change(inactivityDueTimeMillisecons, Timeout.Infinite);
                    }
                }
            }

        }


        /// <summary>
        /// Calculates due time for the inactivity close timer from the send timeout.
        /// Subtracts 10 percent of the send timeout, but never more than 2 seconds.
        /// </summary>
        /// <param name="sendTimeout">Send timeout in TimeSpan</param>
        /// <returns>Available inactivity time in milliseconds.</returns>
        private static long GetInactivityDueTime(TimeSpan sendTimeout)
        {
            long sendTimeoutMillisecons = (long)sendTimeout.TotalMilliseconds;
            // Takes the larger of "timeout less 2 s" and 90 % of the timeout. For example, 60 000
            // ms gives max(58 000, 54 000) = 58 000, and 10 000 ms gives max(8 000, 9 000) = 9
            // 000.
            return Math.Max((sendTimeoutMillisecons - 2000), (long)(sendTimeoutMillisecons * .9));
        }

        /// <summary>
        /// Closes the channel if it is valid.
        /// Throws if called after the class has been disposed.
        /// </summary>
        private void CloseChannel()
        {
            // Dispose calls this before it sets the disposed flag, so the check passes during
            // teardown.
            ThrowIfDisposed();
            if (_channel == null)
                return;

            (_channel as IClientChannel).SafeClose();
            _channel = null;
        }

        /// <summary>
        /// Closes the factory if it is valid.
        /// Throws if called after the class has been disposed.
        /// </summary>
        private void CloseFactory()
        {
            ThrowIfDisposed();
            if (_factory == null)
                return;

            try
            {
                // The channel is closed before its factory.
                this.CloseChannel();
                if (_factory.State == CommunicationState.Opened)
                {
                    _factory.Close();
                }
            }
            catch (Exception e)
            {
                LogHelper.LogError(e, $"Channel Factory {_endpointName} was aborted because it was not correctly closed.");
            }
            finally
            {
                // Abort always runs, even after a successful Close, so the factory is released
                // whatever happened.
                _factory.Abort();
                _factory = null;
            }
        }

        private void ThrowIfDisposed()
        {
            if (_objectDisposed)
                throw new ObjectDisposedException("CachedChannelFactoryManager");
        }
    }
}
