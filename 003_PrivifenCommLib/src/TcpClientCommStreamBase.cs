/*
 * Holds the shared TCP client logic: connect endpoint, bind address, receive buffer size and
 * timeout. Open binds to an ephemeral local port, connects in non-blocking mode and waits up to
 * the timeout, then starts an asynchronous receive handled by the subclass's SocketReceiveFrom.
 * Two abstract hooks let subclasses decide what Open does with an existing socket and with a
 * timed-out connect. Open runs under userOpenCloseLock, and Close clears tcpSocket, both for users
 * and on Open's failure path. Configuration persists through ISerializable; sockets, endpoints and
 * the receive buffer do not.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml.Serialization;

namespace Privifen.CommLib
{
    [Serializable]
    public abstract class TcpClientCommStreamBase : CommStreamBase, ITcpClientCommStream
    {
        [NonSerialized]
        [XmlIgnore]
        protected Socket tcpSocket;

        /// <summary>
        /// Defaults are port 27000, binding to any interface, and connecting to loopback.
        /// </summary>
        protected int _port = 27000;
        protected IPAddress _ipAddressBind = IPAddress.Any;
        protected IPAddress _ipAddressConnect = IPAddress.Loopback;
        /// <summary>
        /// Keeps the text the user supplied, so AddressConnect returns a hostname rather than the
        /// resolved IP.
        /// </summary>
        private string _addressOrHostname;

        [NonSerialized]
        [XmlIgnore]
        protected IPEndPoint iepBind;
        [NonSerialized]
        [XmlIgnore]
        protected IPEndPoint iepConnect;

        /// <summary>
        /// Size of the array allocated for each pending receive; RxBufferSize keeps it at 1024 or
        /// more.
        /// </summary>
        protected int rxBufferSize = 65536;

        [NonSerialized]
        [XmlIgnore]
        protected byte[] _RxData;

        /// <summary>
        /// In milliseconds; used as the send timeout and, converted to microseconds, as the connect
        /// wait, so it also sets the length of the Close delay.
        /// </summary>
        protected double timeoutMS = 10;

        [NonSerialized]
        [XmlIgnore]
        protected object userOpenCloseLock = new object();

        static string getDefaultConnectionInfoFormat() => "tcpSocket: {1}:{0} binding:{2}";

        protected TcpClientCommStreamBase()
        {
            ConnectionInfoFormat = getDefaultConnectionInfoFormat();
        }

        protected TcpClientCommStreamBase(int port, string address)
        {
            _port = port;
            AddressConnect = address;
            SourceName = AddressBind + ":" + Port.ToString();
            ConnectionInfoFormat = getDefaultConnectionInfoFormat();
        }

        public int Port { get { return _port; } set { _port = value; } }
        public string AddressBind
        {
            get
            {
                if (_ipAddressBind == null)
                        return null;
                return _ipAddressBind.ToString();
            }
            set
            {
                // Input that does not parse, including null, leaves the previous bind address
                // unchanged.
                if (IPAddress.TryParse(value, out var bind))
                    _ipAddressBind = bind;
            }
        }
        public string AddressConnect
        {
            get { return _addressOrHostname; }
            set
            {
                _addressOrHostname = value;
                // A non-IP string is resolved through DNS and its first IPv4 address is used. If
                // there is none, the connect address becomes null and ConnectionInfo reports
                // Closed; a failed lookup throws from the setter.
                _ipAddressConnect = IPAddress.TryParse(value, out var tempAddressIP)
                    ? tempAddressIP
                    : Dns.GetHostEntry(value).AddressList?.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            }
        }

        public int RxBufferSize
        {
            get
            {
                return rxBufferSize;
            }

            set
            {
                // Values below 1024 are raised to 1024; for example, 500 becomes 1024.
                if (value < 1024)
                {
                    rxBufferSize = 1024;
                }
                else
                {
                    rxBufferSize = value;
                }
            }
        }

        public override string ConnectionInfo
        {
            get
            {
                // Copies the fields to locals so the null check and the formatting see the same
                // values.
                IPAddress connectIP = _ipAddressConnect;
                IPAddress bindIP = _ipAddressBind;
                if (connectIP != null && bindIP != null)
                { 
                    return string.Format(CultureInfo.CurrentCulture, ConnectionInfoFormat, _port, connectIP, bindIP);
                }

                return "Closed";
            }
        }

        public bool IsSocketConnected
        {
            get
            {
                if (this.tcpSocket != null && this.tcpSocket.Connected == true)
                {
                    return true;
                }
                return false;
            }
        }

        [XmlIgnore]
        public TimeSpan Timeout
        {
            get
            {
                return TimeSpan.FromMilliseconds(timeoutMS);
            }

            set
            {
                timeoutMS = value.TotalMilliseconds;
            }
        }

        /// <summary>
        /// Exposes the same value as Timeout as a plain number of milliseconds, stored in the XML
        /// element Timeout, since the TimeSpan form is XmlIgnore.
        /// </summary>
        [XmlElement("Timeout")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public double XmlTimeout
        {
            get
            {
                return timeoutMS;
            }

            set
            {
                timeoutMS = value;
            }
        }

        protected abstract bool ShouldExitBecauseAlreadyOpened();

        public override bool IsOpen()
        {
            // A socket with a live handle counts as open even when it is not connected;
            // IsSocketConnected checks the connection itself.
            Socket s = tcpSocket;
            if (s == null)
            {
                return false;
            }
            if (s.Handle == IntPtr.Zero)
            {
                return false;
            }
            return true;
        }

        protected abstract bool ConnectionTimedOutOnOpenLogic(int timeoutMicroseconds);

        public override bool Open()
        {
            try
            {
                lock (userOpenCloseLock)
                {
                    // A subclass returns true to keep an existing socket, or false to continue and
                    // build a fresh connection.
                    if (ShouldExitBecauseAlreadyOpened()) return true;

                    OnStateChange(true, false, SourceName);
                    _RxData = new byte[rxBufferSize];

                    tcpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    tcpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    tcpSocket.SendTimeout = (int)timeoutMS;
                    // Local port 0 lets the operating system choose an ephemeral port on the bind
                    // address.
                    iepBind = new IPEndPoint(_ipAddressBind, 0);
                    iepConnect = new IPEndPoint(_ipAddressConnect, _port);
                    tcpSocket.ReceiveTimeout = 10; // Non-zero avoids setting of non-blocking mode internally by .NET that can cause BeginConnect "buffer too small to hold address of peer" exception
                    tcpSocket.ExclusiveAddressUse = false;
                    tcpSocket.Bind(iepBind);

                    const int WSAEWOULDBLOCK = 10035;

                    try
                    {
                        tcpSocket.Blocking = false;
                        // In non-blocking mode Connect normally fails at once with WSAEWOULDBLOCK
                        // while the handshake goes on; any other error is rethrown to the outer
                        // catch.
                        tcpSocket.Connect(iepConnect);
                    }
                    catch (SocketException e)
                    {
                        if (e.ErrorCode != WSAEWOULDBLOCK)
                        {
                            throw;
                        }

                        // Poll takes microseconds, so the default 10 ms becomes 10000. A timeout
                        // of zero would not wait at all and is replaced by 10000 microseconds.
                        int timeout = (int)(timeoutMS * 1000);
                        if (timeout == 0) timeout = 10000;
                        // Once the socket becomes writable, the connect has finished; otherwise
                        // the subclass hook decides the outcome.
                        if (!tcpSocket.Poll(timeout, SelectMode.SelectWrite))
                        {
                            return ConnectionTimedOutOnOpenLogic(timeout);
                        }

                        // Switches back to blocking mode so that later Send calls honour
                        // SendTimeout.
                        tcpSocket.Blocking = true;
                    }

                    EndPoint ep = iepConnect;
                    // Starts the first asynchronous receive, with this instance as AsyncState; the
                    // callback then starts each following receive.
                    tcpSocket.BeginReceiveFrom(_RxData, 0, _RxData.Length, SocketFlags.None, ref ep, new AsyncCallback(SocketReceiveFrom), this);

                    OnStateChange(true, true, SourceName);
                    return true;
                }
            }
            catch (SocketException ex)
            {
                Trace.TraceError(ex.Message);
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }

            // Every exception from the steps above ends here: it is logged, the socket is closed
            // and false is returned.
            Close();
            return false;
        }

        public override bool Close()
        {
            base.Close();

            Socket s = tcpSocket;

            if (s != null)
            {
                // Sleeps for the longer of the two timeouts between shutdown and close; with the
                // defaults both are 10 ms, so Close blocks for about 10 ms.
                int c = Math.Max(s.ReceiveTimeout, s.SendTimeout);

                if (s.Connected == true)
                {
                    s.Shutdown(SocketShutdown.Both);
                }

                Thread.Sleep(c);

                s.Close();
            }

            // Cleared last, so IsOpen stays true until the socket is closed; a receive callback
            // that runs afterwards finds no socket and only traces.
            tcpSocket = null;

            return true;
        }

        protected abstract void SocketReceiveFrom(IAsyncResult ar);

        public override bool EndpointEquals(CommStreamBase ertd)
        {
            TcpClientCommStreamBase tcp = ertd as TcpClientCommStreamBase;
            if (tcp == null) return false;

            if (this._port != tcp._port) return false;
            if (!EqualityComparer<IPAddress>.Default.Equals(this._ipAddressConnect, tcp._ipAddressConnect)) return false;

            // so client can accept from all interfaces
            if (!EqualityComparer<IPAddress>.Default.Equals(this._ipAddressBind, IPAddress.Any) &&
                !EqualityComparer<IPAddress>.Default.Equals(tcp._ipAddressBind, IPAddress.Any) &&
                !EqualityComparer<IPAddress>.Default.Equals(this._ipAddressBind, tcp._ipAddressBind)) return false;


            return true;
        }

        public override bool Equals(object obj)
        {
            TcpClientCommStreamBase c = obj as TcpClientCommStreamBase;
            // Unlike EndpointEquals, the bind address must match exactly, and buffer size and
            // timeout count too.
            return c != null &&
                   _port == c._port &&
                   EqualityComparer<IPAddress>.Default.Equals(_ipAddressBind, c._ipAddressBind) &&
                   EqualityComparer<IPAddress>.Default.Equals(_ipAddressConnect, c._ipAddressConnect) &&
                   rxBufferSize == c.rxBufferSize &&
                   timeoutMS == c.timeoutMS &&
                   base.Equals(obj);
        }

        public override int GetHashCode()
        {
            var hashCode = 686665950;
            hashCode = hashCode * -1521134295 + base.GetHashCode();
            hashCode = hashCode * -1521134295 + _port.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<IPAddress>.Default.GetHashCode(_ipAddressBind);
            hashCode = hashCode * -1521134295 + EqualityComparer<IPAddress>.Default.GetHashCode(_ipAddressConnect);
            hashCode = hashCode * -1521134295 + rxBufferSize.GetHashCode();
            hashCode = hashCode * -1521134295 + timeoutMS.GetHashCode();
            return hashCode;
        }

        #region Serialization

        /// <summary>
        /// Properties are restored through their setters, so the connect address may trigger a DNS
        /// lookup and a small buffer size is raised to 1024.
        /// </summary>
        protected TcpClientCommStreamBase(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            if (info == null) throw new ArgumentNullException("info");

            Port = (int)info.GetValue("Port", typeof(int));
            AddressBind = (string)info.GetValue("AddressBind", typeof(string));
            AddressConnect = (string)info.GetValue("AddressConnect", typeof(string));
            RxBufferSize = (int)info.GetValue("RxBufferSize", typeof(int));
            timeoutMS = (double)info.GetValue("Timeout", typeof(double));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            base.GetObjectData(info, context);
            info.AddValue("Port", Port);
            info.AddValue("AddressBind", AddressBind);
            info.AddValue("AddressConnect", AddressConnect);
            info.AddValue("RxBufferSize", RxBufferSize);
            info.AddValue("Timeout", timeoutMS);
        }

        #endregion

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Dispose only closes the socket; it skips the shutdown and the delay that
                    // Close performs.
                    var s = tcpSocket;
                    if (s != null)
                    {
                        tcpSocket = null;
                        s.Close();
                    }
                }

                disposedValue = true;
            }
        }
        #endregion
    }
}
