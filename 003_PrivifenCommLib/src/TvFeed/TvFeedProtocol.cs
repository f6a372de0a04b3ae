using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace Privifen.CommLib.TvFeed
{
    [Serializable]
    [XmlInclude(typeof(CommStreamBase))]
    [XmlInclude(typeof(MockCommStream))]
    [XmlInclude(typeof(SerialCommStream))]
    [XmlInclude(typeof(UdpCommStream))]
    [XmlInclude(typeof(TcpHostCommStream))]
    [XmlInclude(typeof(TcpClientCommStream))]
    [XmlInclude(typeof(MulticastHostCommStream))]
    [XmlInclude(typeof(MulticastClientCommStream))]
    [XmlInclude(typeof(WebClientCommStream))]
    [XmlInclude(typeof(ProtocolBase))]
    public class TvFeedProtocol : ProtocolBase, ISerializable, IEquatable<TvFeedProtocol>, ITvFeedProtocol
    {
        public event EventHandler<TvRawEventArgs> EventRawCommand;
        public event EventHandler<TvTxDataEventArgs> EventRxData;

        /// <summary>
        /// If true, transmission checksum in received data will be checked.
        /// Otherwise, checksum will be ignored if it's present and the valid data will be returned in the event data.
        /// </summary>
        public bool ValidateChecksum { get; set; } = true;

        [NonSerialized]
        readonly List<byte> rxData = new List<byte>();

        /// <summary>
        /// This implementation considers all data between SOH (0x01) and EOT (0x04) to be a command.
        /// All data not between an SOH and EOT will be ignored.
        /// Please be aware of this if looking for command data in stream.RawRxData(), only commands are examined.
        /// </summary>
        protected TvFeedProtocol()
        {
        }

        /// <summary>
        /// This implementation considers all data between SOH (0x01) and EOT (0x04) to be a command.
        /// All data not between an SOH and EOT will be ignored.
        /// Please be aware of this if looking for command data in stream.RawRxData(), only commands are examined.
        /// </summary>
        /// <param name="stream">CommStreamBase version to use to send and receive data.</param>
        public TvFeedProtocol(CommStreamBase stream)
            : base(stream)
        {
        }

        protected override void CommStream_RxDataEvent(object sender, CommDataEventArgs e)
        {
            var newData = e.Data;
            // Loop through each of the bytes processing them one at a time.
            foreach (byte data in newData)
            {
                switch (data)
                {
                    // start of data byte
                    case 0x01:
                        {
                            rxData.Clear();
                            rxData.Add(data);
                            break;
                        }
                    // end of transmission byte
                    case 0x04:
                        {
                            rxData.Add(data);
                            // needs to be more than 4 bytes long for <SOH><data><2 Chars><EOT>
                            if (rxData.Count > 4)
                            {
                                byte[] processedData = rxData.ToArray();

                                if(ValidateChecksum)
                                {
                                    // calculate the checksum
                                    int cSum = 0;
                                    // The sum skips SOH and stops before the two checksum
                                    // characters and EOT. Example: data "AB" sums to 0x83, so the
                                    // frame must carry "83".
                                    for (int t = 1; t < processedData.Length - 3; t++)
                                    {
                                        cSum += processedData[t];
                                    }
                                    cSum &= 0xFF;
                                    var strChecksum = $"{cSum:X2}";

                                    // pull out the checksum sent in data
                                    var strCheckSumReceived = Encoding.ASCII.GetString(processedData, processedData.Length - 3, 2);

                                    // validate checksum
                                    if (!strChecksum.Equals(strCheckSumReceived, StringComparison.OrdinalIgnoreCase))
                                    {
                                        // Frames with a checksum mismatch are dropped without
                                        // raising any event.
                                        continue;
                                    }
                                }

                                OnEventRawCommand(processedData);

                                // convert bytes to ascii string - don't include controls
                                var strData = Encoding.ASCII.GetString(processedData, 1, processedData.Length - 4); 

                                OnEventRxData(strData);
                            }
                            // The buffer is cleared after every EOT, so bytes that follow are
                            // ignored until the next SOH.
                            rxData.Clear();
                            break;
                        }
                    // default data byte
                    default:
                        {
                            // only add data if it is between beginning of transmission and end of transmission
                            if (rxData.Count > 0)
                            {
                                rxData.Add(data);
                            }
                            break;
                        }
                }
            }
        }

        private void OnEventRxData(string data)
        {
            EventRxData?.Invoke(this, new TvTxDataEventArgs { Data = data });
        }

        private void OnEventRawCommand(byte[] data)
        {
            EventRawCommand?.Invoke(this, new TvRawEventArgs { Data = data });
        }

        /// <summary>
        /// Frames the text as SOH, ASCII data, the low byte of the sum in two uppercase hex
        /// characters, then EOT. Example: "AB" is sent as 01 41 42 '8' '3' 04.
        /// </summary>
        public void SendData(string dataString)
        {
            // turn data string into byte array
            byte[] dataBytes = Encoding.ASCII.GetBytes(dataString);

            // calculate checksum for data
            int checkSum = 0;
            for (int t = 0; t < dataBytes.Length; t++)
            {
                checkSum += dataBytes[t];
            }
            var data = new byte[dataBytes.Length + 4];
            data[0] = 0x01;
            Buffer.BlockCopy(dataBytes, 0, data, 1, dataBytes.Length);
            var strChecksum = $"{checkSum & 0xFF:X2}";
            data[dataBytes.Length + 1] = (byte)strChecksum[0];
            data[dataBytes.Length + 2] = (byte)strChecksum[1];
            data[dataBytes.Length + 3] = 0x04;
            CommStream.SendData(data);
        }

        #region Serialization
        protected TvFeedProtocol(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            ValidateChecksum = (bool)info.GetValue(nameof(ValidateChecksum), typeof(bool));
        }

        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            base.GetObjectData(info, context);

            info.AddValue(nameof(ValidateChecksum), ValidateChecksum);
        }
        #endregion

        #region IEquatable
        public override bool Equals(object obj)
        {
            return obj is TvFeedProtocol protocol &&
                   ValidateChecksum == protocol.ValidateChecksum &&
                   base.Equals(obj);
        }

        public bool Equals(TvFeedProtocol other)
        {
            if (other != null && base.Equals(other) && ValidateChecksum == other.ValidateChecksum)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            int hashCode = 1956516246;
            hashCode = hashCode * -1521134295 + base.GetHashCode();
            hashCode = hashCode * -1521134295 + ValidateChecksum.GetHashCode();
            return hashCode;
        }

        public static bool operator ==(TvFeedProtocol left, TvFeedProtocol right)
        {
            return EqualityComparer<TvFeedProtocol>.Default.Equals(left, right);
        }

        public static bool operator !=(TvFeedProtocol left, TvFeedProtocol right)
        {
            return !(left == right);
        }
        #endregion
    }
}
