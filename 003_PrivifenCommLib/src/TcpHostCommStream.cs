using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml.Serialization;

namespace Privifen.CommLib
{
    /// <summary>
    /// A listening TCP server that keeps one TcpHostState per accepted client. Every member of
    /// hostItems is guarded by hostItemsLock.
    /// </summary>
    [Serializable]
    public class TcpHostCommStream : CommStreamBase, ISerializable, ITcpHostCommStream
    {
        #region Data Members

        [NonSerialized]
        [XmlIgnore]
        private readonly object hostItemsLock = new object();

        /// <summary>
        /// Set by Close() to wake the accept loop, which is otherwise blocked in WaitAny.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private readonly EventWaitHandle closingEvent = new ManualResetEvent(false);

        [NonSerialized]
        [XmlIgnore]
        private readonly IList<TcpHostState> hostItems = new List<TcpHostState>();

        [NonSerialized]
        [XmlIgnore]
        private Socket tcpSocket;

        [NonSerialized]
        [XmlIgnore]
        private IPEndPoint iepBind;

        /// <summary>
        /// When the list is empty or null, data goes to every client. Otherwise it goes only to
        /// clients whose remote endpoint string matches an entry, ignoring case.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private List<string> sendFilter = new List<string>();

        private int _port = 28000;
        private IPAddress _ipAddressBind = IPAddress.Any;
        private int listenBacklogSize = 1000;
        /// <summary>
        /// Defaults to 0, which leaves the socket send timeout infinite.
        /// </summary>
        private int timeoutMS;

        #endregion DataMembers

        #region Properties

        /// <summary>
        /// Gets or sets number of the port.
        /// </summary>
        /// <value>
        /// The port.
        /// </value>
        public int Port
        {
            // Values outside the range 1 to 65534 are ignored without error, so 65535 itself is
            // rejected.
            set { if (value > 0 && value < 65535) _port = value; }
            get { return _port; }
        }

        /// <summary>
        /// Gets or sets the ip address bind as a string.
        /// </summary>
        /// <value>
        /// The address bind.
        /// </value>
        public string AddressBind
        {
            get
            {
                if (_ipAddressBind == null)
                    return null;
                else
                    return _ipAddressBind.ToString();
            }
            set
            {
                // An address that does not parse leaves the previous bind address in place, which
                // is IPAddress.Any by default.
                if (IPAddress.TryParse(value, out var asIP))
                    _ipAddressBind = asIP;
            }
        }

        /// <summary>
        /// Gets the number of the connected sockets.
        /// </summary>
        /// <value>
        /// The connected sockets.
        /// </value>
        public int ConnectedSockets
        {
            get
            {
                lock (hostItemsLock)
                    return hostItems.Count;
            }
        }

        /// <inheritdoc />
        [XmlIgnore]
        public override string ConnectionInfo => string.Format(CultureInfo.CurrentCulture, ConnectionInfoFormat, _port, _ipAddressBind);

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while clients connect
        /// or disconnect.
        /// </summary>
        [XmlIgnore]
        public IReadOnlyList<TcpHostState> HostItems { get { lock (hostItemsLock) { return hostItems.ToArray(); } } }

        /// <summary>
        /// Gets or sets the filterlist of which tcp IP addresses to pass through the send data.
        /// </summary>
        /// <value>
        /// The send filter.
        /// </value>
        [XmlIgnore]
        public List<string> SendFilter
        {
            get { return sendFilter; }
            set { sendFilter = value; }
        }

        /// <summary>
        /// Gets or sets the height at which to limit the queue of incoming connections.
        /// </summary>
        /// <value>
        /// The size of the listen backlog.
        /// </value>
        public int ListenBacklogSize
        {
            get { return listenBacklogSize; }
            set { listenBacklogSize = value; }
        }

        /// <summary>
        /// Gets or sets the timeout in milliseconds. Mostly used for sending timeout.
        /// </summary>
        /// <value>
        /// The timeout.
        /// </value>
        [XmlIgnore]
        public TimeSpan Timeout
        {
            get { return new TimeSpan(0, 0, 0, 0, timeoutMS); }
            // The value is truncated to whole milliseconds; for example 1.9 ms is stored as 1.
            set { timeoutMS = (int)value.TotalMilliseconds; }
        }

        /// <summary>
        /// Gets or sets the total ticks that for the timeout because the XmlSerializer cannot handle the TimeSpan datatype properly.
        /// </summary>
        /// <value>
        /// The XML timeout.
        /// </value>
        [XmlElement("Timeout")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long XmlTimeout
        {
            // XML stores the timeout in ticks; for example 5000 ms is stored as 50,000,000 ticks.
            get { return Timeout.Ticks; }
            set { Timeout = TimeSpan.FromTicks(value); }
        }

        #endregion Properties

        #region CTor(s)

        protected TcpHostCommStream()
        {
            ConnectionInfoFormat = getDefaultConnectionInfoFormat();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TcpHostCommStream"/> class.
        /// </summary>
        /// <param name="port">The port we will be using for this instance.</param>
        public TcpHostCommStream(int port)
        {
            _port = port;
            ConnectionInfoFormat = getDefaultConnectionInfoFormat();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TcpHostCommStream"/> class.
        /// </summary>
        /// <param name="port">The port we will be using for this instance.</param>
        /// <param name="address">The IP address that we will bind our socket to.</param>
        public TcpHostCommStream(int port, string address)
        {
            _port = port;
            AddressBind = address;
            ConnectionInfoFormat = getDefaultConnectionInfoFormat();
        }

        #endregion CTor(s)

        private static string getDefaultConnectionInfoFormat()
        {
            var retVal = "tcpSocket: {1}:{0}";
            return retVal;
        }

        private void AddClient(TcpHostState client)
        {
            lock (hostItemsLock)
            {
                hostItems.Add(client);
            }

            // Any new client marks the host as connected.
            OnStateChange(true, true, ToString()); // No need to have a state change event for every connection but I am adding this to make a better status indication meaning that the server is listening but there is no client data being consumed yet.
        }

        private void RemoveClient(TcpHostState client)
        {
            RemoveClients(new[] { client });
        }

        private void RemoveAllClients()
        {
            // Takes the snapshot without the lock, so callers must already hold hostItemsLock, as
            // Close() does.
            RemoveClients(hostItems.ToArray());
        }

        private void RemoveClients(IEnumerable<TcpHostState> clientsToRemove)
        {
            if (clientsToRemove.Any() == false) { return; }

            bool previousState;
            bool currentState = false;

            lock (hostItemsLock)
            {
                foreach (var item in clientsToRemove)
                {
                    hostItems.Remove(item);
                }

                currentState = hostItems.Any(); // Is anyone connected.
            }

            previousState = IsOpen(); // Are we listening.

            // The host counts as connected only while it is listening and at least one client
            // remains.
            OnStateChange(previousState, previousState && currentState, ToString());
        }

        /// <summary>
        /// Opens this instance.
        /// </summary>
        public override bool Open()
        {
            try
            {
                // Reopening closes the old socket and its clients first, so only one accept loop
                // stays bound.
                if (IsOpen())
                    Close();

                // Must be reset before the accept loop starts; otherwise a set left over from an
                // earlier Close() would end the new loop at once.
                closingEvent.Reset();

                tcpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                // Assign the any address of the controller
                iepBind = new IPEndPoint(_ipAddressBind, _port);

                // Associate a local address with the socket.
                tcpSocket.Bind(iepBind);

                // The 10 ms receive timeout is set only on the listening socket.
                tcpSocket.ReceiveTimeout = 10;
                tcpSocket.SendTimeout = timeoutMS;

                // Create the backlog for connections. (Number of clients)
                tcpSocket.Listen(listenBacklogSize);

                // Start accepting client connections.
                ThreadPool.QueueUserWorkItem(ConnectToClient, this);

                // The host is listening but has no clients yet, so it reports open but not
                // connected.
                OnStateChange(true, false, ToString()); // We are not connected but we are in Listen mode.
                return true;
            }
            catch (SocketException se)
            {
                System.Diagnostics.Trace.TraceError(se.Message);
                OnError(se);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.Message);
                OnError(ex);
            }

            // Reached only after an exception; it releases a socket that may be partly set up.
            Close();

            return false;
        }

        /// <summary>
        /// Callback for a thread user work item
        /// </summary>
        /// <param name="state"></param>
        protected void ConnectToClient(Object state)
        {
            if (!(state is TcpHostCommStream callbackState)) { return; }

            // Runs on a pool thread until Close() sets closingEvent or sets tcpSocket to null.
            while (callbackState.tcpSocket != null && callbackState.tcpSocket.IsBound)
            {
                try
                {
                    // Wait for an action.
                    var result = callbackState.tcpSocket.BeginAccept(null, null);

                    // Lets make sure an event didn't occur since we started listening.
                    var wait = WaitHandle.WaitAny(new WaitHandle[] { result.AsyncWaitHandle, closingEvent });
                    // Index 1 is closingEvent, so the loop leaves without calling EndAccept on a
                    // socket being closed.
                    if (wait == 1)
                    {
                        break;
                    }

                    // Lets take the new connection and complete the connection process before we continue to listen.
                    var tcpConnection = callbackState.tcpSocket.EndAccept(result);

                    // Create a new state that identifies the socket parameter from this object so that the callback can identify the item.
                    var hostState = new TcpHostState(callbackState, tcpConnection);

                    AddClient(hostState);

                    // Each client gets its own receive chain, which keeps going in
                    // SocketReceiveFromMultiConnection.
                    hostState.TcpConnection.BeginReceive(hostState._RxData, 0, hostState._RxData.Length, SocketFlags.None, SocketReceiveFromMultiConnection, hostState);
                }
                catch (System.Net.Sockets.SocketException se)
                {
                    System.Diagnostics.Trace.TraceError(se.Message);
                    OnError(se);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.Message);
                    OnError(ex);
                }
            }

            System.Diagnostics.Trace.TraceInformation("ConnectToClient is done.");
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public override bool Close()
        {
            try
            {
                // Signalled first, so the accept loop stops waiting before the listener is closed.
                closingEvent.Set();

                lock (hostItemsLock)
                {
                    if (tcpSocket != null)
                    {
                        foreach (var item in hostItems)
                        {
                            try
                            {
                                if (item.TcpConnection.Connected)
                                {
                                    // Shutdown comes before Disconnect and Close so that pending
                                    // data on both directions is ended.
                                    item.TcpConnection.Shutdown(SocketShutdown.Both);

                                    var handle = item.TcpConnection.Handle;
                                    if (item.TcpConnection.IsBound && handle != IntPtr.Zero)
                                    {
                                        item.TcpConnection.Disconnect(false);
                                        item.TcpConnection.Close(100);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                System.Diagnostics.Trace.TraceError(ex.ToString());
                                OnError(ex);
                            }
                        }
                        RemoveAllClients();

                        if (tcpSocket.Connected)
                        {
                            tcpSocket.Disconnect(false);
                        }

                        tcpSocket.Close(100);
                    }
                    tcpSocket = null;

                    return true;
                }
            }
            finally
            {
                // Runs even when closing throws, so listeners always see the closed state.
                OnStateChange(false, false, ToString()); // We are definitely closed.
            }
        }

        /// <summary>
        /// Determines whether this instance is open.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance is open; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsOpen()
        {
            lock (hostItemsLock)
            {
                if (tcpSocket == null)
                {
                    return false;
                }

                // Reading Handle on a socket that has been closed may throw rather than return
                // zero.
                var handle = tcpSocket.Handle;
                if (handle == IntPtr.Zero)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Sends the data.
        /// </summary>
        /// <param name="data">The data as a byte array.</param>
        /// <param name="destination">The destination.</param>
        /// <returns></returns>
        public override bool SendData(byte[] data, string destination)
        {
            if (data == null || data.Length == 0) { return false; }

            lock (hostItemsLock)
            {
                if (hostItems != null && hostItems is List<TcpHostState> list)
                {
                    try
                    {
                        // Matches the destination against the client's remote endpoint string,
                        // ignoring case. If no client matches, Find returns null and the exception
                        // is caught, so the method returns false.
                        var socket = list.Find(h => h.ToString().Equals(destination, StringComparison.OrdinalIgnoreCase));

                        if (socket.TcpConnection.Connected)
                        {
                            // A client left out by the send filter is skipped, but the base is
                            // still told about the send.
                            if (IsItemInSendFilter(socket.ToString()))
                            {
                                socket.TcpConnection.Send(data);
                            }
                            base.SendData(data, destination);

                            if (IsConnected == false)
                                OnStateChange(true, true, ToString());
                        }
                        else
                        {
                            // A client found disconnected is removed, and the method still returns
                            // true even though nothing was sent.
                            RemoveClient(socket);

                            if (IsConnected) // If we are switching state.
                                OnStateChange(true, false, ToString());
                        }
                        return true;
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.TraceError(ex.ToString());
                        OnError(ex);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sends the data.
        /// </summary>
        /// <param name="data">The data as a byte array.</param>
        /// <returns></returns>
        public override bool SendData(byte[] data)
        {
            // Becomes true when at least one client is still connected, even if the send filter
            // excluded it.
            bool previousState = false;
            lock (hostItemsLock)
            {
                if (hostItems != null)
                {
                    var discList = new List<TcpHostState>();
                    foreach (var item in hostItems)
                    {
                        try
                        {
                            if (item.TcpConnection.Connected)
                            {
                                if (IsItemInSendFilter(item.ToString()))
                                {
                                    item.TcpConnection.Send(data);
                                }
                                previousState = true;
                            }
                            else
                            {
                                discList.Add(item);
                            }
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Trace.TraceError(ex.ToString());
                            OnError(ex);
                        }
                    }

                    // Called while hostItemsLock is held, because iterating hostItems and removing
                    // from it are not allowed to overlap.
                    RemoveClients(discList);
                }
            }

            if (previousState)
            {
                if (IsConnected == false)
                    OnStateChange(true, true, ToString());
            }

            return base.SendData(data, iepBind.Address.ToString()); // Also pass to the byte splitter.
        }

        /// <summary>
        /// Handles the SendEndReceiveFrom callback.
        /// </summary>
        /// <param name="ar">The IAsyncResult</param>
        private void SocketReceiveFromMultiConnection(IAsyncResult ar)
        {
            // Check to make sure something actually got passed in.
            if (ar == null) { return; }

            // Get the client state.
            var state = ar.AsyncState as TcpHostState;
            if (state == null) { return; }

            if (state.Parent == null)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("In SocketReceiveFromMultiConnection port.Parent was null for port={0}.", state.ToString()));
                return;
            }

            int bytesRead = 0;

            try
            {

                // Get the ipEndPoint
                Socket workSocket = state.TcpConnection;

                // The check uses workSocket.ToString(), which throws when workSocket is null.
                if (workSocket == null || workSocket.Handle == IntPtr.Zero || !workSocket.Connected)
                {
                    string msg = $"SocketReceiveFromMultiConnection socket closed or disposed: {workSocket.ToString()}";
                    System.Diagnostics.Trace.TraceInformation(msg);
                }
                else
                {
                    bytesRead = workSocket.EndReceive(ar);
                }
            }
            catch (SocketException se)
            {
                string msg = $"SocketError={se.SocketErrorCode}\n{se.ToString()}";
                System.Diagnostics.Trace.TraceError(msg);
                OnError(se);
            }

            // Despite its name, this flag means the connection should be closed. It is cleared
            // only after the next receive was started successfully.
            var connectedOk = true;

            // Zero bytes, or a failed EndReceive, means the client is gone.
            if (bytesRead > 0)
            {

                // Process the received data.
                string ip = state.ToString();
                state.Parent.QueueReceiveData(state._RxData, 0, bytesRead, ip);

                // Forget old packet data.
                state.CreateNewBuffer();

                if (state.TcpConnection.Connected)
                {
                    try
                    {
                        state.TcpConnection.BeginReceive(state._RxData, 0, state._RxData.Length, SocketFlags.None, SocketReceiveFromMultiConnection, state);
                        connectedOk = false;
                    }
                    catch (System.Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex.ToString());
                        OnError(ex);
                    }
                }
            }

            if (connectedOk)
            {
                // Close the connection.
                state.Parent.RemoveClient(state);
                // The client is removed from the list before its socket is closed, so a send
                // cannot pick it up in between.
                state.TcpConnection.Close();
            }
        }

        /// <summary>
        /// Gets whether the specified item is in send filter or not.
        /// </summary>
        /// <param name="item">The item corresponding to the send filter.</param>
        /// <returns>True if we are supposed to send the data to this item. </returns>
        private bool IsItemInSendFilter(string item)
        {
            // Is there a filter set?
            if (sendFilter == null || sendFilter.Count < 1)
            {
                return true; // The default condition is to send it to all because we have not set any filter.
            }

            // Loop through the list and see if the combination is found.
            foreach (var filterItem in sendFilter)
            {
                if (filterItem.Equals(item, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the connection info of this instance.
        /// </summary>
        /// <returns>
        /// The connection info.
        /// </returns>
        public override string ToString()
        {
            return ConnectionInfo;
        }

        /// <summary>
        /// Endpoints the equals.
        /// </summary>
        /// <param name="commStream">The communication stream.</param>
        /// <returns></returns>
        public override bool EndpointEquals(CommStreamBase commStream)
        {
            if (!(commStream is TcpHostCommStream similarItem))
                return false;

            if (!_port.Equals(similarItem._port))
                return false;

            // IPAddress.Any matches any address on the same port, because both binds would claim
            // that port.
            if (_ipAddressBind.Equals(IPAddress.Any) || similarItem._ipAddressBind.Equals(IPAddress.Any) || _ipAddressBind.Equals(similarItem._ipAddressBind))
                return true;

            return false;
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            var other = obj as TcpHostCommStream;

            // Compares the configuration only, not the live sockets or clients.
            return other != null &&
                   _port == other._port &&
                   EqualityComparer<IPAddress>.Default.Equals(_ipAddressBind, other._ipAddressBind) &&
                   listenBacklogSize == other.listenBacklogSize &&
                   timeoutMS == other.timeoutMS &&
                   base.Equals(obj);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // Standard multiply-and-add hash over the same fields that Equals compares.
            var hashCode = -258936879;
            hashCode = hashCode * -1521134295 + base.GetHashCode();
            hashCode = hashCode * -1521134295 + _port.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<IPAddress>.Default.GetHashCode(_ipAddressBind);
            hashCode = hashCode * -1521134295 + listenBacklogSize.GetHashCode();
            hashCode = hashCode * -1521134295 + timeoutMS.GetHashCode();
            return hashCode;
        }

        #region Serialization related methods.

        /// <summary>
        /// Initializes the CommStreamBase as a part of deserialization.
        /// </summary>
        /// <param name="info">The serialation info.</param>
        /// <param name="context">The streaming context.</param>
        protected TcpHostCommStream(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            // Goes through the property setters, so a port out of range or an address that does
            // not parse falls back to the defaults.
            Port = (int)info.GetValue(nameof(Port), typeof(int));
            AddressBind = (string)info.GetValue(nameof(AddressBind), typeof(string));
            ListenBacklogSize = (int)info.GetValue(nameof(ListenBacklogSize), typeof(int));
            // The key is "Timeout" but the value is stored in milliseconds, unlike the XML form,
            // which is stored in ticks.
            timeoutMS = (int)info.GetValue(nameof(Timeout), typeof(int));
        }

        /// <summary>
        /// Gets the object data used for serialization.
        /// </summary>
        /// <param name="info">The serialation info.</param>
        /// <param name="context">The streaming context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            base.GetObjectData(info, context);

            info.AddValue(nameof(Port), Port);
            info.AddValue(nameof(AddressBind), AddressBind);
            info.AddValue(nameof(ListenBacklogSize), ListenBacklogSize);
            info.AddValue(nameof(Timeout), timeoutMS);
        }

        #endregion

        #region IDisposable Support
        private bool disposedValue = false;

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Clears the field before closing, so other code that reads it sees null
                    // rather than a disposed socket.
                    var socket = tcpSocket;
                    if (socket != null)
                    {
                        tcpSocket = null;
                        socket.Close();
                    }
                }

                disposedValue = true;
            }
        }
        #endregion
    }
}
