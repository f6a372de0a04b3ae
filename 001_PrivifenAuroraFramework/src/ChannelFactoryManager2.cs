using System;
using System.ServiceModel;

namespace Privifen.Aurora.Framework
{
    /// <summary>
    /// Creates objects used for interacting with web services.
    /// </summary>
    /// <typeparam name="T">The general ServiceChannel type.</typeparam>
    public sealed class ChannelFactoryManager2<T>: IChannelFactoryManager2<T>
        where T : class
    {

        /// <summary>
        /// CreateChannel, Dispose and CloseFactory take this lock so that replacing or closing
        /// the factory is serialized.
        /// </summary>
        private readonly object _padLock = new object();

        private readonly string _endpointName;
        private readonly string _userName;
        private readonly string _password;
        private ChannelFactory<T> _factory = null;

        private bool _objectDisposed;

        /// <summary>
        /// Initializes the Channel Factory Manager.
        /// Defaults the UserName and Password to NOT send the UserName and Password to the service.
        /// </summary>
        /// <param name="endpointName">Configuration string for how to implement the Channel Factory.  Typically defined in the client App.config.</param>
        public ChannelFactoryManager2(string endpointName) : this(endpointName, string.Empty, string.Empty) { }

        /// <summary>
        /// Initializes the Channel Manager.
        /// </summary>
        /// <param name="endpointName">Configuration string for how to implement the Channel Factory.  Typically defined in the client App.config.</param>
        /// <param name="userName">Used when authenticating a client against the service.  Set to string.Empty to send no authentication.</param>
        /// <param name="password">Used when authenticating a client against the service.  Set to string.Empty to send no authentication.</param>
        public ChannelFactoryManager2(string endpointName, string userName, string password)
        {
            if (string.IsNullOrEmpty(endpointName))
                throw new ArgumentNullException("endpointName");
            _userName = userName;
            _password = password;
            _endpointName = endpointName;
        }

        public string EndpointName => this._endpointName;

        /// <summary>
        /// Creates a new channel for the service.
        /// </summary>
        public T CreateChannel()
        {
            lock (_padLock)
            {
                ThrowIfDisposed();
                this.CheckFactoryState();
                // Each call returns a new channel that this class does not track; the caller must
                // close it, for example with SafeClose.
                return _factory.CreateChannel();
            }
        }

        /// <summary>
        /// Encapsulates all of the unmanaged resources release.
        /// </summary>
        public void Dispose()
        {
            lock (_padLock)
            {
                if (_objectDisposed)
                    return;

                // CloseFactory takes the same lock again; this works because C# locks are
                // re-entrant on the same thread.
                this.CloseFactory();

                _objectDisposed = true;
            }
        }


        /// <summary>
        /// Ensure the channel factory is in a state that can communicate with the associated web service.
        /// Manages the disposing of old factories that are in an undesirable state.
        /// </summary>
        private void CheckFactoryState()
        {
            // Unlike the cached manager, a factory that is still Opening is also replaced here.
            if (_factory == null || (_factory.State != CommunicationState.Opened))
            {
                if (_factory != null)
                    _factory.Abort();

                _factory = new ChannelFactory<T>(_endpointName);

                _factory.Credentials.UserName.UserName = _userName;
                _factory.Credentials.UserName.Password = _password;
                _factory.Open();
            }
        }

        /// <summary>
        /// Frees up the unmanaged resources under the channel factory.
        /// </summary>
        private void CloseFactory()
        {
            lock (_padLock)
            {
                ThrowIfDisposed();
                if (_factory == null)
                    return;

                try
                {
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
                    _factory.Abort();
                    _factory = null;
                }
            }
        }

        private void ThrowIfDisposed()
        {
            if (_objectDisposed)
                throw new ObjectDisposedException("ChannelFactoryManager2");
        }
    }
}
