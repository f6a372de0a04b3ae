/*
 * Frames outgoing Bodet scorepad messages and rebuilds incoming ones from the bytes the comm
 * stream delivers. Receiving keeps state in rxData and etxReceived, so one frame may arrive split
 * across several stream events. A frame is 0x01, an address byte, 0x02, one more byte, the
 * payload, 0x03 and a checksum. A frame whose checksum matches is parsed by ProcessData and raised
 * as EventRxData.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace Privifen.CommLib.BodetScorepad
{
    /// <summary>
    /// XmlInclude names the stream and protocol types so XmlSerializer can handle this object when
    /// its stream is any of these derived types.
    /// </summary>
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
    public class BodetProtocol : ProtocolBase, IBodetProtocol, ISerializable, IEquatable<BodetProtocol>
    {
        #region Properties

        /// <summary>
        /// Holds the frame being built between receive events. While it is empty, every byte except
        /// 0x01 is ignored.
        /// </summary>
        [NonSerialized]
        private readonly List<byte> rxData = new List<byte>();

        // Create an event for when a message has been received. With a NonSerialized, this event handler gets removed when the object gets serialized.
        [field: NonSerialized]
        public event EventHandler<BodetTxDataEventArgs> EventRxData;

        /// <summary>
        /// Set by 0x03 once the payload has started, so the next byte is read as the checksum.
        /// </summary>
        [NonSerialized]
        private bool etxReceived;

        /// <summary>
        /// Used to encode and decode the payload text, while the message id is always parsed as
        /// ASCII.
        /// </summary>
        public Encoding Encoding { get; set; } = Encoding.Default;

        #endregion

        #region Constructors

        protected BodetProtocol() { }
        public BodetProtocol(CommStreamBase stream) : base(stream) { }

        #endregion

        #region Methods

        protected override void CommStream_RxDataEvent(object sender, CommDataEventArgs e)
        {
            foreach (var b in e.Data)
            {
                // A 0x01 restarts the frame even in the middle of one. The checksum rule only
                // yields 0x20 to 0x7F, so a checksum byte never does this.
                if (b.Equals(0x01))
                {
                    etxReceived = false;
                    rxData.Clear();
                    rxData.Add(b);
                }
                else if (rxData.Count == 1)
                {
                    rxData.Add(b);
                }
                else if (b.Equals(0x02) && rxData.Count == 2)
                {
                    rxData.Add(b);
                }
                else if (b.Equals(0x03) && rxData.Count > 3)
                {
                    etxReceived = true;
                    rxData.Add(b);
                }
                else if (rxData.Count > 2)
                {
                    rxData.Add(b);
                    if (etxReceived)
                    {
                        byte checksum = 0;

                        // XOR runs from the address byte through the 0x03, leaving out the leading
                        // 0x01 and the checksum byte just added. Example:
                        // 0x00,0x02,0x00,0x30,0x31,0x03 XOR to 0x00, and the rule below lifts that
                        // to 0x20.
                        for (var i = 1; i < rxData.Count - 1; i++)
                        {
                            checksum ^= rxData[i];
                        }
                        checksum &= 0x7F;

                        if (checksum <= 0x20)
                            checksum += 0x20;

                        // More than 9 bytes means a header, two id digits, the status, at least
                        // one more byte, 0x03 and the checksum. A failed frame is dropped with no
                        // event.
                        if (checksum.Equals(b) && rxData.Count > 9)
                        {
                            ProcessData(rxData.ToArray(), e.Source);
                        }

                        // The buffer is cleared whether or not the frame passed, so the next frame
                        // must start with 0x01.
                        rxData.Clear();
                    }
                }
            }
        }

        private void ProcessData(byte[] data, string source)
        {
            // Frame bytes 4 and 5 are the id digits. An id that is not numeric drops the frame.
            var param = Encoding.ASCII.GetString(data, 4, 2);
            // Data starts at the id and ends just before 0x03, so it includes the id and the
            // status. A 10-byte frame gives 4 bytes of Data.
            if (int.TryParse(param, out var messageId))
            {
                // Fire the RxEvent
                EventRxData?.Invoke(this, new BodetTxDataEventArgs
                {
                    Source = source,
                    MessageId = messageId,
                    Status = data[6],
                    Data = Encoding.GetString(data, 4, data.Length - 6),
                    RawData = data
                });
            }
        }
        public bool Equals(BodetProtocol other)
        {
            return base.Equals(other);
        }

        #endregion

        #region Send Methods

        private bool SendMessage(byte[] message)
        {
            var msg = new List<byte>() {0x01, 0x00, 0x02, 0x00};
            msg.AddRange(message);
            msg.Add(0x03);
            byte checksum = 0;

            // Starting at 1 leaves out the 0x01, and the 0x03 added above is included, which
            // matches the receive check.
            for (var i = 1; i < msg.Count; i++)
            {
                checksum ^= msg[i];
            }

            checksum &= 0x7F;

            if (checksum <= 0x20)
                checksum += 0x20;

            msg.Add(checksum);

            var msgArr = msg.ToArray();
            return CommStream.SendData(msgArr);
        }

        public bool SendMessage(int msgId, string message)
        {
            var str = $"{msgId:D2}{message}";
            var msgArr = Encoding.GetBytes(str);
            return SendMessage(msgArr);
        }

        public bool SendMessage(int msgId, byte status, string message)
        {
            // The space holds the third byte, which is then overwritten with the raw status.
            // Example: id 7, status 0x31 and "AB" send '0','7',0x31,'A','B', and the receiver
            // reads the status at frame index 6.
            var str = $"{msgId:D2} {message}";
            var msgArr = Encoding.GetBytes(str);
            msgArr[2] = status;
            return SendMessage(msgArr);
        }
        #endregion
    }

    public interface IBodetProtocol
    {
        event EventHandler<BodetTxDataEventArgs> EventRxData;

        bool SendMessage(int msgId, byte status, string message);

        bool SendMessage(int msgId, string message);
    }

    /// <summary>
    /// RawData is the whole frame, including 0x01 and the checksum.
    /// </summary>
    public class BodetTxDataEventArgs : EventArgs
    {
        public string Source { get; set; } = string.Empty;

        public int MessageId { get; set; }

        public byte Status { get; set; }

        public string Data { get; set; }

        public byte[] RawData { get; set; }
    }
}
