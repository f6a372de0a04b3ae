using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using System.ComponentModel;
using Trace = System.Diagnostics.Trace;

namespace Privifen.CommLib
{
    /// <summary>
    /// Class defining a communication stream using UDP messaging
    /// </summary>
    [Serializable]
    public class UdpCommStream : CommStreamBase, IUdpCommStream, IDisposable
    {
        /// <summary>
        /// Sync object for thread safety
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private readonly object _lockObj = new object();
        /// <summary>
        /// UDP Socket
        /// http://msdn.2microsoft.com/en-us/library/system.net.sockets.udpclient.aspx
        /// </summary>
        [NonSerialized]
        [XmlIgnore] private Socket _udpSocket;
        /// <summary>
        /// The port to communicate with
        /// </summary>
        private int _port;
        /// <summary>
        /// The IP Address to bind
        /// </summary>
        private IPAddress _ipAddressBind = IPAddress.Any;
        /// <summary>
        /// The IP Address to send
        /// </summary>
        private IPAddress _ipAddressSend = IPAddress.Broadcast;
        /// <summary>
        /// The local EndPoint the socket is bound to
        /// http://msdn.2microsoft.com/en-us/library/system.net.ipendpoint.aspx
        /// </summary>
        [NonSerialized]
        [XmlIgnore] private IPEndPoint _iepBind;
        /// <summary>
        /// The remote EndPoint data is sent to
        /// http://msdn.2microsoft.com/en-us/library/system.net.ipendpoint.aspx
        /// </summary>
        [NonSerialized]
        [XmlIgnore] private IPEndPoint _iepSend;
        /// <summary>
        /// The size of the RX buffer
        /// </summary>
        private int _rxBufferSize = 65536; //default 64KB
        /// <summary>
        /// Array to store rx data
        /// </summary>
        [NonSerialized]
        [XmlIgnore] private byte[] _rxData;
        /// <summary>
        /// Array to store last rx data
        /// </summary>
        [NonSerialized]
        [XmlIgnore] private byte[] _lastRxData;
        /// <summary>
        /// ip address of last rx
        /// </summary>
        [NonSerialized]
        [XmlIgnore] private IPAddress _lastAddress;
        /// <summary>
        /// Time of last received message
        /// </summary>
        [NonSerialized]
        [XmlIgnore] private DateTime _lastRxTime = DateTime.MinValue;
        /// <summary>
        /// The data for the last message we transmitted or null if none.
        /// </summary>
        [NonSerialized]
        [XmlIgnore] private byte[] _lastTxData;
        /// <summary>
        /// Time of last sent message
        /// </summary>
        [NonSerialized]
        [XmlIgnore] private DateTime _lastTxTime = DateTime.MinValue;
        /// <summary>
        /// flag for dispose
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Udp Tx/Rx socket.
        /// Set to null for inactive
        /// http://msdn.2microsoft.com/en-us/library/system.net.sockets.udpclient.aspx
        /// </summary>
        protected Socket UdpSocket => this._udpSocket;

        /// <summary>
        /// Gets or sets the Rx and Tx port number
        /// </summary>
        /// <value>port number</value>
        public int Port
        {
            get
            {
                return this._port;
            }

            set
            {
                lock (this._lockObj)
                {
                    this._port = value;
                    // The send endpoint is rebuilt only when the socket exists; while closed,
                    // OpenHelper builds it from the stored values. The bind endpoint is not
                    // updated, so a new port takes effect for receiving only after a reopen.
                    if (this._udpSocket != null)
                    {
                        this._iepSend = new IPEndPoint(this._ipAddressSend, this._port);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the receive address
        /// </summary>
        /// <value>address to receive</value>
        public string AddressBind
        {
            get
            {
                return this._ipAddressBind.ToString();
            }

            set
            {
                // Null or empty selects Any, which binds every local interface. Invalid text
                // throws FormatException from IPAddress.Parse.
                if (string.IsNullOrEmpty(value))
                {
                    this._ipAddressBind = IPAddress.Any;
                }
                else
                {
                    this._ipAddressBind = IPAddress.Parse(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the send address
        /// </summary>
        /// <value>address to send</value>
        public string AddressSend
        {
            get
            {
                return this._ipAddressSend.ToString();
            }

            set
            {
                lock (this._lockObj)
                {
                    //set ip address, broadcast when empty
                    if (string.IsNullOrEmpty(value))
                    {
                        this._ipAddressSend = IPAddress.Broadcast;
                    }
                    else
                    {
                        // A host name is resolved to its first IPv4 address, as the TCP client
                        // resolves its connect address.
                        this._ipAddressSend = IPAddress.TryParse(value, out var address)
                            ? address
                            : Dns.GetHostEntry(value).AddressList.First(a => a.AddressFamily == AddressFamily.InterNetwork);
                    }

                    //update send port
                    if (this._udpSocket != null)
                    {
                        this._iepSend = new IPEndPoint(this._ipAddressSend, this._port);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the receive buffer size in bytes
        /// </summary>
        public int RxBufferSize
        {
            get
            {
                return this._rxBufferSize;
            }

            set
            {
                //set to 1024 bytes minunum
                if (value < 1024)
                {
                    this._rxBufferSize = 1024;
                }
                else
                {
                    this._rxBufferSize = value;
                }
            }
        }

        /// <summary>
        /// Gets the list of host IPs to exclude from receiving.
        /// </summary>
        [XmlIgnore]
        public List<IPAddress> ReceiveBlacklist { get; set; } = new List<IPAddress>();
        
        /// <summary>
        /// Gets the inclusive list of host IPs to accept receiving from
        /// </summary>
        [XmlIgnore]
        public List<IPAddress> ReceiveWhitelist { get; set; } = new List<IPAddress>();

        /// <summary>
        /// Readable property acting as a proxy for the receive blacklist.
        /// </summary>
        [XmlElement("ReceiveBlacklist")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ReceiveBlacklistCommaDelimited
        {
            get
            {
                if (this.ReceiveBlacklist == null || this.ReceiveBlacklist.Count == 0)
                {
                    return string.Empty;
                }

                var listOfStrings = this.ReceiveBlacklist.Select(x => x.ToString());

                return string.Join(",", listOfStrings);
            }

            set
            {
                this.ReceiveBlacklist = new List<IPAddress>();
                if (!string.IsNullOrWhiteSpace(value))
                {
                    foreach (var ip in value.Split(','))
                    {
                        this.ReceiveBlacklist.Add(IPAddress.Parse(ip));
                    }
                }
            }
        }

        /// <summary>
        /// Readable property acting as the proxy for the receive whitelist
        /// </summary>
        [XmlElement("ReceiveWhitelist")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ReceiveWhitelistCommaDelimited
        {
            get
            {
                if (this.ReceiveWhitelist == null || this.ReceiveWhitelist.Count == 0)
                {
                    return string.Empty;
                }

                var listOfStrings = this.ReceiveWhitelist.Select(x => x.ToString());

                return string.Join(",", listOfStrings);
            }

            set
            {
                // Parsing follows the same rules as the blacklist: the list is replaced, entries
                // are not trimmed, and a bad entry throws.
                this.ReceiveWhitelist = new List<IPAddress>();
                if (!string.IsNullOrWhiteSpace(value))
                {
                    foreach (var ip in value.Split(','))
                    {
                        this.ReceiveWhitelist.Add(IPAddress.Parse(ip));
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the flag for filtering duplicate packets
        /// </summary>
        public bool FilterDuplicatePackets { get; set; } = true;

        /// <summary>
        /// Gets or sets the time to qualify as a duplicate packet
        /// </summary>
        [XmlIgnore]
        public TimeSpan FilterTime { get; set; } = TimeSpan.FromMilliseconds(10.0);

        /// <summary>
        /// Gets or sets the flag for filtering echoed packets
        /// </summary>
        public bool FilterEchoedPackets { get; set; }

        /// <summary>
        /// Gets or sets the time to qualify as a echoed packet
        /// </summary>
        [XmlIgnore]
        public TimeSpan FilterEchoTime { get; set; } = TimeSpan.FromMilliseconds(100.0);

        /// <summary>
        /// Gets or sets an xml friendly of FilterTime
        /// </summary>
        [XmlElement("FilterTime")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long XmlFilterTime
        {
            get
            {
                // Stored as ticks because XmlSerializer cannot write TimeSpan; 10 ms is saved as
                // 100000.
                return this.FilterTime.Ticks;
            }

            set
            {
                this.FilterTime = TimeSpan.FromTicks(value);
            }
        }

        /// <summary>
        /// Gets or sets an xml friendly of FilterEchoTime
        /// </summary>
        [XmlElement("FilterEchoTime")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public long XmlFilterEchoTime
        {
            get
            {
                return this.FilterEchoTime.Ticks;
            }

            set
            {
                this.FilterEchoTime = TimeSpan.FromTicks(value);
            }
        }

        /// <summary>
        /// Define the connection info to be displayed in logs.
        /// </summary>
        public override string ConnectionInfo
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, this.ConnectionInfoFormat, this._port, this._ipAddressBind, this._ipAddressSend, this.FilterDuplicatePackets, this.FilterEchoedPackets);
            }
        }

        /// <summary>
        /// Gets the UDP binding endpoint.
        /// </summary>
        [XmlIgnore]
        public IPEndPoint BindEndPoint
        {
            get
            {
                return this._iepBind;
            }

            private set
            {
                this._iepBind = value;
            }
        }

        /// <summary>
        /// Gets the UDP sending endpoint.
        /// </summary>
        [XmlIgnore]
        public IPEndPoint SendEndPoint
        {
            get
            {
                return this._iepSend;
            }

            private set
            {
                this._iepSend = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected UdpCommStream()
            : this(27000)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="port">port number</param>
        public UdpCommStream(int port)
            : base()
        {
            this.Port = port;
            this.MaxPacketSize = 1500;

            this.ConnectionInfoFormat = "UDP: Port={0} Bind={1} Send={2} FilterDuplicate={3} FilterEcho={4}";
        }
        
        /// <summary>
        /// Opens the communication channel and starts a read thread for receiving data.
        /// </summary>
        /// <returns>True if success or false otherwise.</returns>
        public override bool Open()
        {
            try
            {
                this.OpenHelper();
                return true;
            }
            catch (SocketException cie)
            {
                Trace.TraceError(cie.Message);
                this.OnError(cie.Message, this.SourceName, null);
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
                this.OnError(ex.Message, this.SourceName, null);
            }

            // Any failure during open closes what was partly created, so the stream never stays
            // half open.
            this.Close();
            return false;
        }

        /// <summary>
        /// Helper to open communication channel.
        /// </summary>
        protected void OpenHelper()
        {
            lock (this._lockObj)
            {
                // Reopening closes the existing socket first, so settings changed since the last
                // open take effect on the new bind.
                if (this.IsOpen())
                {
                    this.Close();
                }

                //call base member
                base.Open();

                this._rxData = new byte[this._rxBufferSize];  //initialize rx buffer
                this._lastRxData = new byte[this._rxBufferSize];
                this._udpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp); //http://msdn.2microsoft.com/en-us/library/system.net.sockets.udpclient.aspx
                // Broadcast must be enabled, otherwise SendTo fails with the default send address
                // 255.255.255.255.
                this._udpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
                // ReuseAddress lets other sockets bind the same port, so several streams can
                // listen on it together.
                this._udpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                this._udpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, this._rxBufferSize);
                this._iepBind = new IPEndPoint(this._ipAddressBind, this._port);
                this._udpSocket.Bind(this._iepBind);

                //initialize callback endpoint
                this._iepSend = new IPEndPoint(this._ipAddressSend, this._port);
                this.SourceName = this._iepSend.ToString();

                //begin async receive, http://msdn.2microsoft.com/en-us/library/system.net.sockets.udpclient.beginreceivefrom.aspx
                EndPoint ep = new IPEndPoint(IPAddress.Any, 0);
                // The state passed is this instance so the static callback can recover it; the
                // receive loop is kept going by the callback's finally block re-arming
                // BeginReceiveFrom.
                this._udpSocket.BeginReceiveFrom(this._rxData, 0, this._rxData.Length, SocketFlags.None, ref ep, SocketReceiveFrom, this);
            }
        }

        /// <summary>
        /// Closes the communication channel.
        /// </summary>
        public override bool Close()
        {
            try
            {
                lock (this._lockObj)
                {
                    //call base member
                    base.Close();

                    //close port
                    if (this._udpSocket != null)
                    {
                        // The field is cleared before the socket is closed, so a pending callback
                        // that checks IsOpen sees the stream as closed.
                        Socket udpSocket = this._udpSocket;
                        this._udpSocket = null;

                        udpSocket.Close();

                        return true;
                    }

                    return false;
                }
            }
            finally
            {
                //call base member
                base.Close();
            }
        }

        /// <summary>
        /// Returns true if the channel is open or false otherwise.
        /// </summary>
        /// <returns>True if success or false otherwise.</returns>
        public override bool IsOpen()
        {
            if (this._udpSocket == null)
            {
                return false;
            }

            // A socket closed elsewhere but still referenced counts as not open.
            if (this._udpSocket.Handle == IntPtr.Zero)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends data.
        /// </summary>
        /// <param name="data">data to send</param>
        /// <returns>True if success or false otherwise.</returns>
        public override bool SendData(byte[] data)
        {
            try
            {
                lock (this._lockObj)
                {
                    //need a handle to pass data to callback
                    if (this.IsOpen())
                    {
                        //SendTo is synchronous but will not block indefinitely, http://msdn.2microsoft.com/en-us/library/system.net.sockets.udpclient.sendto.aspx
                        this._udpSocket.SendTo(data, this._iepSend);

                        //update copy of last message TX data
                        this._lastTxData = data;
                        this._lastTxTime = DateTime.Now;

                    }

                    // The base call runs even when the socket is closed, in which case nothing is
                    // sent on the wire.
                    return base.SendData(data);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
                this.OnError(ex.Message, this.SourceName, null);
            }

            return false;
        }

        /// <summary>
        /// asynchronous callback
        /// </summary>
        /// <param name="ar">IAsyncResult</param>
        private static void SocketReceiveFrom(IAsyncResult ar)
        {
            UdpCommStream ertd = ar.AsyncState as UdpCommStream;
            if (ertd == null)
            {
                Trace.TraceInformation($"Unknown result type in SocketReceiveFrom. type:{ar.GetType()}");
                return;
            }

            var timeCallback = DateTime.Now;

            //http://msdn.2microsoft.com/en-us/library/system.net.endpoint.aspx
            EndPoint ep = new IPEndPoint(IPAddress.Any, 0);

            // A receive that completes after Close exits here without re-arming, which ends the
            // receive loop.
            if (!ertd.IsOpen())
            {
                Trace.TraceInformation($"UDP socket was closed prior to receive callback. Info={ertd.ConnectionInfo} Time:{timeCallback:h:mm:ss.fff tt}");
                return;
            }

            try
            {
                //complete pertinent portion of async receive, http://msdn.2microsoft.com/en-us/library/system.net.sockets.udpclient.beginreceive.aspx
                var count = ertd._udpSocket.EndReceiveFrom(ar, ref ep);

                //pass data from callback to new thread event handler
                if (count > 0)
                {
                    try 
                    {
                        IPAddress rxAddress = ((IPEndPoint)ep).Address;

                        // This block only traces why the echo filter did or did not apply; the
                        // decision itself is made in the next statement.
                        if (ertd.FilterEchoedPackets)
                        {
                            if (ertd._lastTxData == null)
                            {
                                Trace.TraceInformation("No previous TX data.");
                            }
                            else if (!BuffersEqual(ertd._rxData, ertd._lastTxData, count))
                            {
                                Trace.TraceInformation("Data is not equal to TX data.");
                            }
                            else
                            {
                                var timeDiff = timeCallback - ertd._lastTxTime;
                                var timeRecent = timeDiff < ertd.FilterEchoTime;
                                Trace.TraceInformation($"Filter timeRecent:{timeRecent} timeDiff:{timeDiff}.");
                            }
                        }

                        //filter data we sent, we cannot filter just by IP address because we have no way to guarantee another device has distinct ip, we will filter on last data sent and time
                        if (ertd.FilterEchoedPackets &&
                            ertd._lastTxData != null &&
                            BuffersEqual(ertd._rxData, ertd._lastTxData, count) &&
                            timeCallback - ertd._lastTxTime < ertd.FilterEchoTime)
                        {
                            Trace.TraceInformation($"Skip echoed data from {rxAddress}. Time:{timeCallback:h:mm:ss.fff tt}");
                        }
                        else if (ertd.ReceiveBlacklist != null && ertd.ReceiveBlacklist.Contains(rxAddress))
                        {
                            Trace.TraceInformation($"Skip {rxAddress} since blacklisted. Time:{timeCallback:h:mm:ss.fff tt}");
                        }
                        else if (ertd.ReceiveWhitelist != null && ertd.ReceiveWhitelist.Count > 0 && !ertd.ReceiveWhitelist.Contains(rxAddress))
                        {
                            Trace.TraceInformation(
                                $"Skip {rxAddress} since not included in the non-empty whitelist. Time:{timeCallback:h:mm:ss.fff tt}");
                        }
                        else 
                        {
                            // The comparison covers only the first count bytes, so a shorter
                            // earlier packet whose prefix matches still counts as equal.
                            // _lastRxData starts as an empty buffer, but _lastAddress being null
                            // keeps the first packet from ever being treated as a duplicate.
                            bool bufferTest = BuffersEqual(ertd._rxData, ertd._lastRxData, count);

                            var timeDiff = timeCallback - ertd._lastRxTime;
                            var timeRecent = timeDiff < ertd.FilterTime;
                            
                            //filter identical packets
                            if (!ertd.FilterDuplicatePackets || ertd._lastAddress == null || timeRecent == false || bufferTest == false)
                            {
                                //issue transparent protocol receive callback
                                ertd.QueueReceiveData(ertd._rxData, 0, count, ep.ToString());

                                //update memory of previous packet and pre-initialize new rx data buffer
                                ertd._lastRxData = ertd._rxData;
                                // The buffer must be replaced before the finally block re-arms the
                                // receive, because the re-arm reads into _rxData.
                                ertd._rxData = new byte[ertd._rxBufferSize];
                                // The sender address is stored but is not part of the duplicate
                                // test; an identical packet from a different host inside
                                // FilterTime is still dropped.
                                ertd._lastAddress = rxAddress;
                                ertd._lastRxTime = timeCallback;
                            }
                            else 
                            {
                                // Encoding.Default is used only to render the skipped bytes for
                                // the trace message.
                                var rxAscii = Encoding.Default.GetString(ertd._rxData, 0, count);
                                // TimeSpan.Milliseconds is only the millisecond component, so a
                                // 1.25 s gap is shown as 250ms.
                                var msg = $"Skip duplicate data. Address={rxAddress} Diff={timeDiff.Milliseconds}ms Data={rxAscii} timeRecent={timeRecent} bufferMatch={bufferTest} Time:{timeCallback:h:mm:ss.fff tt}";
                                Trace.TraceInformation(msg);
                            }
                        }    
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex.Message);
                        ertd.OnError(ex.Message, ertd.SourceName, null);
                    }
                }
            }
            catch (SocketException se)
            {
                Trace.TraceError(se.Message);
                ertd.OnError(se.Message, ertd.SourceName, null);
            }
            catch (ArgumentException ae)
            {
                Trace.TraceError(ae.Message);
                ertd.OnError(ae.Message, ertd.SourceName, null);
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
                ertd.OnError(ex.Message, ertd.SourceName, null);
            }
            finally
            {
                //http://msdn.2microsoft.com/en-us/library/system.net.sockets.udpclient.beginreceive.aspx
                lock (ertd._lockObj)
                {
                    if (ertd.IsOpen())
                    {
                        ertd._udpSocket.BeginReceiveFrom(ertd._rxData, 0, ertd._rxData.Length, SocketFlags.None, ref ep, SocketReceiveFrom, ertd);
                    }
                }
            }
        }   

        /// <summary>
        /// Returns true if the IP address is the same or false otherwise
        /// </summary>
        /// <param name="ertd">IEndpoint</param>
        /// <returns>True if success or false otherwise.</returns>
        public override bool EndpointEquals(CommStreamBase ertd)
        {
            UdpCommStream wod = ertd as UdpCommStream;

            if (wod == null)
            {
                return false;
            }

            if (!this._port.Equals(wod._port))
            {
                return false;
            }

            // Any on either side matches any bind address, and broadcast on either side matches
            // any send address, so this is looser than Equals and checks only whether the two
            // endpoints could overlap.
            if (this._ipAddressBind.Equals(IPAddress.Any) ||
                wod._ipAddressBind.Equals(IPAddress.Any) ||
                this._ipAddressBind.Equals(wod._ipAddressBind))
            {
                if (this._ipAddressSend.Equals(IPAddress.Broadcast) ||
                    wod._ipAddressSend.Equals(IPAddress.Broadcast) ||
                    this._ipAddressSend.Equals(wod._ipAddressSend))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// See base class.
        /// </summary>
        /// <param name="obj">object to compare</param>
        /// <returns>See base class.</returns>
        public override bool Equals(object obj)
        {
            UdpCommStream wod = obj as UdpCommStream;
            // Addresses are compared as text, so these values must stay in step with GetHashCode.
            // The blacklist and whitelist are not compared.
            return wod != null &&
                   this.Port == wod.Port &&
                   this.AddressBind == wod.AddressBind &&
                   this.AddressSend == wod.AddressSend &&
                   this.RxBufferSize == wod.RxBufferSize &&
                   this.FilterDuplicatePackets == wod.FilterDuplicatePackets &&
                   this.XmlFilterTime == wod.XmlFilterTime &&
                   this.FilterEchoedPackets == wod.FilterEchoedPackets &&
                   this.XmlFilterEchoTime == wod.XmlFilterEchoTime &&
                   base.Equals(obj);
        }

        /// <summary>
        /// See base class.
        /// </summary>
        /// <returns>See base class.</returns>
        public override int GetHashCode()
        {
            var hashCode = 991539715;
            hashCode = (hashCode * -1521134295) + base.GetHashCode();
            hashCode = (hashCode * -1521134295) + this.Port.GetHashCode();
            hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(this.AddressBind);
            hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(this.AddressSend);
            hashCode = (hashCode * -1521134295) + this.RxBufferSize.GetHashCode();
            hashCode = (hashCode * -1521134295) + this.FilterDuplicatePackets.GetHashCode();
            hashCode = (hashCode * -1521134295) + this.XmlFilterTime.GetHashCode();
            hashCode = (hashCode * -1521134295) + this.FilterEchoedPackets.GetHashCode();
            hashCode = (hashCode * -1521134295) + this.XmlFilterEchoTime.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info">SerializationInfo</param>
        /// <param name="context">StreamingContext</param>
        protected UdpCommStream(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            this.Port = (Int32)info.GetValue("Port", typeof(Int32));
            this.AddressBind = (string)info.GetValue("AddressBind", typeof(string));
            this.AddressSend = (string)info.GetValue("AddressSend", typeof(string));
            this.RxBufferSize = (Int32)info.GetValue("RxBufferSize", typeof(Int32));
            this.FilterDuplicatePackets = (bool)info.GetValue("FilterDuplicatePackets", typeof(bool));
            // The stored keys carry tick values and go through the tick setters, so they must
            // match the names written in GetObjectData.
            this.XmlFilterTime = (long)info.GetValue("FilterTime", typeof(long));
            this.FilterEchoedPackets = (bool)info.GetValue("FilterEchoedPackets", typeof(bool));
            this.XmlFilterEchoTime = (long)info.GetValue("FilterEchoTime", typeof(long));
        }

        /// <summary>
        /// Serialization member.
        /// </summary>
        /// <param name="info">serialization info</param>
        /// <param name="context">serialization context</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            base.GetObjectData(info, context);

            info.AddValue("Port", this.Port);
            info.AddValue("AddressBind", this.AddressBind);
            info.AddValue("AddressSend", this.AddressSend);
            info.AddValue("RxBufferSize", this.RxBufferSize);
            info.AddValue("FilterDuplicatePackets", this.FilterDuplicatePackets);
            info.AddValue("FilterTime", this.XmlFilterTime);
            info.AddValue("FilterEchoedPackets", this.FilterEchoedPackets);
            info.AddValue("FilterEchoTime", this.XmlFilterEchoTime);
        }

        /// <summary>
        /// protected member implements IDispose pattern
        /// </summary>
        /// <param name="disposing">true if disposing managed objects</param>
        protected override void Dispose(bool disposing)
        {
            if (!this._isDisposed)
            {
                if (disposing)
                {
                    // Only the socket is released here; a receive callback still pending sees
                    // IsOpen return false and stops.
                    lock (this._lockObj)
                    {
                        //close port
                        if (this._udpSocket != null)
                        {
                            Socket udpSocket = this._udpSocket;
                            this._udpSocket = null;

                            udpSocket.Close();
                        }
                    }
                }

                this._isDisposed = true;
            }
        }
    }
}
