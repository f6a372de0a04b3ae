/*
 * Wraps the UDP stream from UdpCommStream as a multicast client. A validated group address drives
 * both the group joined on Open and the send address. TTL and loopback settings are stored, then
 * pushed onto the live socket at once if it is open, or later when Open runs. Address changes and
 * Open share one per-instance lock. IPAddress.Broadcast stands for "no group": it is the default,
 * the fallback for empty or out-of-range input, and it makes Open skip the multicast socket
 * options.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml.Serialization;

namespace Privifen.CommLib
{
    [Serializable]
    public class MulticastClientCommStream : UdpCommStream
    {
        /// <summary>
        /// Held while AddressMulticast changes and while Open runs, so the two cannot interleave;
        /// it is excluded from both binary and XML serialization.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        readonly object lockObj = new object();   // A common lock for each object instance
        /// <summary>
        /// Inclusive bounds of the IPv4 multicast range, which IsValidMulticastAddress compares as
        /// integers.
        /// </summary>
        readonly IPAddress ipAddressMulticastStart = IPAddress.Parse("224.0.0.0");
        readonly IPAddress ipAddressMulticastEnd = IPAddress.Parse("239.255.255.255");
        /// <summary>
        /// Broadcast here means that no multicast group is set.
        /// </summary>
        IPAddress _ipAddressMulticast = IPAddress.Broadcast;

        /// <summary>
        /// Stored values that Open applies to UdpSocket, or that the setters apply at once when the
        /// socket is already open.
        /// </summary>
        int multicastTimeToLive = 2;
        bool multicastLoopback = true;

        public string AddressMulticast
        {
            get { return _ipAddressMulticast.ToString(); }
            set
            {
                lock (lockObj)
                {
                    // Null or empty input resets the group to the broadcast placeholder. A
                    // non-empty string that is not an IP address makes IPAddress.Parse throw,
                    // which leaves the previous address in place.
                    if (string.IsNullOrEmpty(value))
                    {
                        _ipAddressMulticast = IPAddress.Broadcast;
                    }
                    else
                    {
                        IPAddress tempAddress = IPAddress.Parse(value);
                        if (IsValidMulticastAddress(tempAddress))
                        {
                            _ipAddressMulticast = tempAddress;
                        }
                        else
                        {
                            _ipAddressMulticast = IPAddress.Broadcast;
                        }
                    }
                    // The send target always follows the group, including the broadcast fallback.
                    AddressSend = _ipAddressMulticast.ToString();
                }
            }
        }

        protected MulticastClientCommStream()
        {
            _ipAddressMulticast = IPAddress.Broadcast;
            ConnectionInfoFormat = getDefaultConnectionInfoFormat();
        }

        public MulticastClientCommStream(int port, string address) : base(port)
        {
            // Unlike the AddressMulticast setter, this accepts any parsable address without the
            // range check.
            _ipAddressMulticast = IPAddress.Parse(address);
            AddressSend = _ipAddressMulticast.ToString();
            ConnectionInfoFormat = getDefaultConnectionInfoFormat();
        }

        static string getDefaultConnectionInfoFormat() => "MulticastClient: Port={0} Bind={1} Multicast={2} Send={3}";

        bool IsValidMulticastAddress(IPAddress tempAddress)
        {
            long tempAddressValue = GetAddressValue(tempAddress.GetAddressBytes());
            long validStartValue = GetAddressValue(ipAddressMulticastStart.GetAddressBytes());
            long validEndValue = GetAddressValue(ipAddressMulticastEnd.GetAddressBytes());

            if (tempAddressValue < validStartValue || tempAddressValue > validEndValue)
            {
                return false;
            }
            return true;
        }

        long GetAddressValue(byte[] tempBytes)
        {
            long addressValue = 0;
            foreach (byte b in tempBytes)
            {
                addressValue *= 256;
                addressValue += Convert.ToInt16(b);
            }
            return addressValue;
        }

        public int MulticastTimeToLive
        {
            get { return multicastTimeToLive; }
            set
            {
                multicastTimeToLive = value;
                if (IsOpen())
                {
                    // Only an open socket gets the new value here; a closed one picks it up in
                    // Open.
                    UdpSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, multicastTimeToLive);
                }
            }
        }

        public bool MulticastLoopback
        {
            get { return multicastLoopback; }
            set
            {
                multicastLoopback = value;
                if (IsOpen())
                {
                    UdpSocket.MulticastLoopback = multicastLoopback;
                }
            }
        }

        public override string ConnectionInfo
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, ConnectionInfoFormat, Port, AddressBind, AddressMulticast, AddressSend);
            }
        }

        public override bool Open()
        {
            try
            {
                lock (lockObj)
                {
                    // Closes first so that each Open starts from a fresh socket.
                    Close();
                    OpenHelper();
                    // Only a real group is joined. AddMembership uses the bind address as the
                    // local interface, and TTL and loopback are set after the join.
                    if (!IPAddress.Broadcast.Equals(_ipAddressMulticast))
                    {
                        UdpSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(_ipAddressMulticast, IPAddress.Parse(AddressBind)));
                        UdpSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, multicastTimeToLive);
                        UdpSocket.MulticastLoopback = multicastLoopback;
                    }
                    OnStateChange(true, SourceName);
                }
                return true;
            }
            catch (SocketException ex)
            {
                Trace.TraceError(ex.Message);
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }

            // A failure inside the lock ends here: the partly opened socket is closed and false is
            // returned instead of an exception.
            Close();
            return false;
        }

        #region ISerializable

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected MulticastClientCommStream(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            if (info == null) throw new ArgumentNullException("info");

            // Values pass through the public setters after the base state is restored. The
            // multicast address is therefore validated again, and TTL and loopback reach the
            // socket only if it is open.
            AddressMulticast = (string)info.GetValue("AddressMulticast", typeof(string));
            MulticastTimeToLive = (int)info.GetValue("MulticastTimeToLive", typeof(int));
            MulticastLoopback = (bool)info.GetValue("MulticastLoopback", typeof(bool));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            base.GetObjectData(info, context);
            info.AddValue("AddressMulticast", AddressMulticast);
            info.AddValue("MulticastTimeToLive", MulticastTimeToLive);
            info.AddValue("MulticastLoopback", MulticastLoopback);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
