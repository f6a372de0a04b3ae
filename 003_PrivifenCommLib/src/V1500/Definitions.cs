using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using System.Xml.Serialization;

namespace Privifen.CommLib.V1500
{
#if V1500_DEFINITIONS_COPY // IV1500Protocol.cs holds the fuller copy of these three types
    public enum V1500L1Command
    {
        Poll = 0,
        Ack = 1,
        Nak = 2,
        Identify = 3,
        BroadcastEnable = 8,
        BroadcastDisable = 9,
        BroadcastStatus = 10,
        Unsupported
    };

    public enum V1500L2Command : byte
    {
        V15CMD_RUN_MSG = 6,
        V15CMD_STOP_MSG = 7,
        V15CMD_SET_DIMMING = 0xe,
        V15CMD_BLANK_SIGN = 0xf
    }

    public interface IV1500Protocol
    {
        /// <summary>
        /// Event occurs when raw data is received and V1500 will process it
        /// </summary>
        event EventHandler<V1500CommandEventArgs> V1500RawDataEvent;

        /// <summary>
        /// Event occurs when command poll received
        /// </summary>
        event EventHandler<V1500CommandEventArgs> V1500PollEvent;

        /// <summary>
        /// Event occurs when ack received
        /// </summary>
        event EventHandler<V1500CommandEventArgs> V1500AckEvent;

        /// <summary>
        /// Event occurs when nak received
        /// </summary>
        event EventHandler<V1500CommandEventArgs> V1500NakEvent;

        /// <summary>
        /// Event occurs when command run received
        /// </summary>
        event EventHandler<V1500RunEventArgs> RunCommandEvent;

        /// <summary>
        /// Event occurs when command stop received
        /// </summary>
        event EventHandler<V1500StopEventArgs> StopCommandEvent;

        /// <summary>
        /// Event occurs when command dimming received
        /// </summary>
        event EventHandler<V1500DimmingEventArgs> DimmingCommandEvent;

        /// <summary>
        /// Event occurs when command blank received
        /// </summary>
        event EventHandler<V1500BlankEventArgs> BlankCommandEvent;

        /// <summary>
        /// Event occurs when command broadcast request status received
        /// </summary>
        event EventHandler<V1500BroadcastStatusEventArgs> BroadcastStatusCommandEvent;

        /// <summary>
        /// List of broadcast addresses which have been enabled
        /// </summary>
        List<byte> BroadcastAddresses { get; }

        /// <summary>
        /// Dimming level is shortened to the lower 6 bits on 1500 type board when sending.
        /// Valid range is 0-63.
        /// </summary>
        int DimmingLevel { get; set; }

        /// <summary>
        /// Calculate length, checksum and combine data back into the V1500 format of data to send
        /// for a layer2 command.
        /// </summary>
        /// <param name="Address">V1500 Sign Address</param>
        /// <param name="tagCmd">Tag upper 4-Bits, Command lower 4-Bits.</param>
        /// <param name="data">Data to send, not including length and checksum.</param>
        /// <returns>True if data transmitted with no exceptions, false otherwise</returns>
        bool SendData(byte Address, byte tagCmd, byte[] data);

        /// <summary>
        /// Calculate length, checksum and combine data back into the V1500 format of data to send
        /// for a layer2 command.
        /// </summary>
        /// <param name="Address">V1500 Sign Address</param>
        /// <param name="cmd">Layer 1 command, combined with the next tag.</param>
        /// <param name="data">Data to send, not including length and checksum.</param>
        /// <returns>True if data transmitted with no exceptions, false otherwise</returns>
        bool SendData(byte Address, V1500L1Command cmd, byte[] data);

        /// <summary>
        /// Send a V1500 run message.
        /// </summary>
        /// <param name="address">Receiving address</param>
        /// <param name="msg">Name of the message to run.</param>
        /// <returns>True on successful send, false otherwise.</returns>
        bool SendRunMsg(byte address, string msg, byte numRunTimes = 0, byte priority = 0);

        /// <summary>
        /// Send a V1500 stop message.
        /// </summary>
        /// <param name="address">Receiving address.</param>
        /// <param name="msg">Name of the message.</param>
        /// <returns>True on successful send, false otherwise.</returns>
        bool SendStopMsg(byte address, string msg);

        /// <summary>
        /// Send dimming command
        /// </summary>
        /// <param name="address">Receiving address</param>
        /// <param name="option">0 = Set Dimming Level, 1 = Dimming Enabled, 2 = Dimming Disabled</param>
        /// <param name="dimmingLevel">Brightness level 0-63.</param>
        /// <returns>True on successful send, false otherwise.</returns>
        bool SendDimming(byte address, byte option, byte dimmingLevel);

        /// <summary>
        /// Send blank message
        /// </summary>
        /// <param name="address">Receiving address</param>
        /// <param name="option">0 = Turn off sign power supplies, 1 = Turn on sign power supplies</param>
        bool SendBlank(byte address, byte option);

        /// <summary>
        /// Send broadcast enable command
        /// </summary>
        /// <param name="address">Device address to send message, must be a normal 0-240 address</param>
        /// <param name="broadcastAddress">The broadcast address to enable, must be a 241-255 address</param>
        bool SendEnableBroadcast(byte address, byte broadcastAddress);

        /// <summary>
        /// Send broadcast disable command
        /// </summary>
        /// <param name="address">Device address to send message, must be a normal 0-240 address</param>
        /// <param name="broadcastAddress">The broadcast address to disable, must be a 241-255 address</param>
        bool SendDisableBroadcast(byte address, byte broadcastAddress);

        /// <summary>
        /// Send broadcast request for status command
        /// </summary>
        /// <param name="address">Broadcast address to request status</param>
        bool SendRequestBroadcastStatus(byte address);
    }
#endif

    /// <summary>
    /// This class implements the V1500 communication protocol.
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
    [XmlInclude(typeof(ProtocolBase))]
    public class V1500Protocol : ProtocolBase, ISerializable, IV1500Protocol, IEquatable<V1500Protocol>
    {
        /// <summary>
        /// Guards the receive state (buffer, expected count, running checksum) so bytes from
        /// separate receive events are never interleaved into one packet.
        /// </summary>
        [NonSerialized]
        readonly object syncObject = new object();

        /// <summary>
        /// Event occurs each time library receives valid data to process
        /// </summary>
        public event EventHandler<V1500CommandEventArgs> V1500RawDataEvent;

        /// <summary>
        /// Event occurs when command poll received
        /// </summary>
        public event EventHandler<V1500CommandEventArgs> V1500PollEvent;

        /// <summary>
        /// Event occurs when ack received
        /// </summary>
        public event EventHandler<V1500CommandEventArgs> V1500AckEvent;

        /// <summary>
        /// Event occurs when nak received
        /// </summary>
        public event EventHandler<V1500CommandEventArgs> V1500NakEvent;

        /// <summary>
        /// Event occurs when command run received
        /// </summary>
        public event EventHandler<V1500RunEventArgs> RunCommandEvent;

        /// <summary>
        /// Event occurs when command stop received
        /// </summary>
        public event EventHandler<V1500StopEventArgs> StopCommandEvent;

        /// <summary>
        /// Event occurs when command dimming received
        /// </summary>
        public event EventHandler<V1500DimmingEventArgs> DimmingCommandEvent;

        /// <summary>
        /// Event occurs when command blank received
        /// </summary>
        public event EventHandler<V1500BlankEventArgs> BlankCommandEvent;

        /// <summary>
        /// Event occurs when command broadcast request status received
        /// </summary>
        public event EventHandler<V1500BroadcastStatusEventArgs> BroadcastStatusCommandEvent;

        /// <summary>
        /// Creates the protocol without a stream.
        /// </summary>
        protected V1500Protocol()
        {
        }

        /// <summary>
        /// Creates the protocol on the given stream.
        /// Received packets start with the preamble 0x55 0xAA followed by address, length, tag/command and checksum.
        /// </summary>
        /// <param name="stream">CommStreamBase version to use to send and receive data.</param>
        public V1500Protocol(CommStreamBase stream)
            : base(stream)
        {
        }

        /// <summary>
        /// List of broadcast addresses which have been enabled
        /// </summary>
        public List<byte> BroadcastAddresses { get; private set; } = new List<byte>();

        /// <summary>
        /// Dimming level is shortened to the lower 6 bits on 1500 type board when sending.
        /// Valid range is 0-63.
        /// </summary>
        public int DimmingLevel { get; set; } = 15;

        /// <summary>
        /// Calculate length, checksum and combine data back into the V1500 format of data to send
        /// for a layer2 command.
        /// </summary>
        /// <param name="Address">V1500 Sign Address</param>
        /// <param name="tagCmd">Tag upper 4-Bits, Command lower 4-Bits.</param>
        /// <param name="data">Data to send, not including length and checksum.</param>
        /// <returns>True if data transmitted with no exceptions, false otherwise</returns>
        public bool SendData(byte Address, byte tagCmd, byte[] data)
        {
            // The tag/command byte is sent exactly as given, so reply paths can echo the tag of
            // the command they answer instead of advancing the local tag.
            var rawData = FormatV1500Data(Address, tagCmd, data);
            return CommStream.SendData(rawData);
        }

        /// <summary>
        /// Calculate length, checksum and combine data back into the V1500 format of data to send
        /// for a layer2 command.
        /// </summary>
        /// <param name="Address">V1500 Sign Address</param>
        /// <param name="cmd">Layer 1 command, combined with the next tag.</param>
        /// <param name="data">Data to send, not including length and checksum.</param>
        /// <returns>True if data transmitted with no exceptions, false otherwise</returns>
        public bool SendData(byte Address, V1500L1Command cmd, byte[] data)
        {
            // Advances the rolling tag before formatting, so each command sent through this
            // overload carries the next tag value 0-15.
            UpdateTagCmd(cmd);

            var rawData = FormatV1500Data(Address, TagCmd, data);
            return CommStream.SendData(rawData);
        }

        /// <summary>
        /// Send a V1500 run message.
        /// </summary>
        /// <param name="address">Receiving address</param>
        /// <param name="msg">Name of the message to run.</param>
        /// <returns>True on successful send, false otherwise.</returns>
        public bool SendRunMsg(byte address, string msg, byte numRunTimes = 0, byte priority = 0)
        {
            // Message names are fixed 17-character ASCII fields; an empty or longer name is
            // refused before anything is sent.
            if (msg == null || msg.Length == 0 || msg.Length > 17)
            {
                return false;
            }

            // Layer 2 command 6 followed by an option byte of 0.
            List<byte> data = new List<byte>() { 6, 0 };
            // Space padding keeps the field exactly 17 bytes, which the receiver reads back from
            // offset 2.
            data.AddRange(Encoding.ASCII.GetBytes(msg.PadRight(17)));
            data.Add(numRunTimes);
            data.Add(priority);
            // Zero padding brings the run payload to 32 bytes: 2 + 17 + 2 + 11.
            data.AddRange(new byte[11]);

            return SendData(address, V1500L1Command.Poll, data.ToArray());
        }

        /// <summary>
        /// Send a V1500 stop message.
        /// </summary>
        /// <param name="address">Receiving address.</param>
        /// <param name="msg">Name of the message.</param>
        /// <returns>True on successful send, false otherwise.</returns>
        public bool SendStopMsg(byte address, string msg)
        {
            if (msg == null || msg.Length == 0 || msg.Length > 17)
            {
                return false;
            }

            // Layer 2 command 7 followed by an option byte of 0.
            List<byte> data = new List<byte>() { 7, 0 };
            data.AddRange(Encoding.ASCII.GetBytes(msg.PadRight(17)));
            // Zero padding brings the stop payload to 32 bytes: 2 + 17 + 13.
            data.AddRange(new byte[13]);

            return SendData(address, V1500L1Command.Poll, data.ToArray());
        }

        /// <summary>
        /// Send dimming command
        /// </summary>
        /// <param name="address">Receiving address</param>
        /// <param name="option">0 = Set Dimming Level, 1 = Dimming Enabled, 2 = Dimming Disabled</param>
        /// <param name="dimmingLevel">Brightness level 0-63.</param>
        /// <returns>True on successful send, false otherwise.</returns>
        public bool SendDimming(byte address, byte option = 1, byte dimmingLevel = 0x3f)
        {
            // Only options 0, 1 and 2 exist.
            if (option > 0x02)
            {
                return false;
            }
            // The level is checked against the 6-bit range only when option 0 sets it; for options
            // 1 and 2 the level byte is sent as given.
            if (option == 0 && dimmingLevel > 0x3f)
            {
                return false;
            }

            List<byte> data = new List<byte>() { (byte)V1500L2Command.V15CMD_SET_DIMMING, option, dimmingLevel };
            // Pads the dimming payload to a fixed 8 bytes.
            data.AddRange(new byte[5]);

            return SendData(address, V1500L1Command.Poll, data.ToArray());
        }

        /// <summary>
        /// Send blank message
        /// </summary>
        /// <param name="address">Receiving address</param>
        /// <param name="option">0 = Turn off sign power supplies, 1 = Turn on sign power supplies</param>
        public bool SendBlank(byte address, byte option = 0)
        {
            List<byte> data = new List<byte>() { (byte)V1500L2Command.V15CMD_BLANK_SIGN, option };
            // Pads the blank payload to a fixed 8 bytes.
            data.AddRange(new byte[6]);

            return SendData(address, V1500L1Command.Poll, data.ToArray());
        }

        /// <summary>
        /// Send broadcast enable command
        /// </summary>
        /// <param name="address">Device address to send message, must be a normal 0-240 address</param>
        /// <param name="broadcastAddress">The broadcast address to enable, must be a 241-255 address</param>
        public bool SendEnableBroadcast(byte address, byte broadcastAddress = 0)
        {
            // These broadcast payloads are 8 bytes long, with the broadcast address in the first
            // byte.
            List<byte> data = new List<byte>() { broadcastAddress };
            data.AddRange(new byte[7]);

            return SendData(address, V1500L1Command.BroadcastEnable, data.ToArray());
        }

        /// <summary>
        /// Send broadcast disable command
        /// </summary>
        /// <param name="address">Device address to send message, must be a normal 0-240 address</param>
        /// <param name="broadcastAddress">The broadcast address to disable, must be a 241-255 address</param>
        public bool SendDisableBroadcast(byte address, byte broadcastAddress = 0)
        {
            List<byte> data = new List<byte>() { broadcastAddress };
            data.AddRange(new byte[7]);

            return SendData(address, V1500L1Command.BroadcastDisable, data.ToArray());
        }

        /// <summary>
        /// Send broadcast request for status command
        /// </summary>
        /// <param name="address">Broadcast address to request status</param>
        public bool SendRequestBroadcastStatus(byte address)
        {
            // A status request is 8 zero bytes; the address being queried is the packet address
            // itself.
            List<byte> data = new List<byte>();
            data.AddRange(new byte[8]);

            return SendData(address, V1500L1Command.BroadcastStatus, data.ToArray());
        }

        /// <summary>
        /// Status replies are sent only to a normal address, so a broadcast group never gets a
        /// flood of answers from every member.
        /// </summary>
        private bool SendBroadcastStatusResponse(byte address, byte tag, V1500L1Command cmd)
        {
            if (IsBroadcastAddress(address))
            {
                return false;
            }

            // The reply reports the last ack or nak this board recorded for a broadcast command.
            List<byte> data = new List<byte>() { (byte)cmd };
            data.AddRange(new byte[7]);

            // Reuses the received tag so the requester can match this reply to its request.
            var tagCmd = (byte)((tag << 4) | (byte)V1500L1Command.BroadcastStatus);
            return SendData(address, tagCmd, data.ToArray());
        }

        public byte Address { get; set; }

        public bool BroadcastEnabled { get; set; }

        public byte TagCmd { get; set; }
        [NonSerialized]
        byte tag;

        /// <summary>
        /// Ack payload layout: layer 2 command, error code, then any extra bytes.
        /// </summary>
        void SendAckResponse(byte address, byte tag, V1500L2Command l2Cmd, byte errorCode, byte[] data)
        {
            List<byte> ackData = new List<byte> { (byte)l2Cmd, errorCode };
            if (data != null)
            {
                ackData.AddRange(data);
            }
            SendAck(address, tag, ackData.ToArray());
        }

        /// <summary>
        /// Send layer 1 ack response
        /// </summary>
        /// <param name="address">Address to send</param>
        /// <param name="tag">Tag from received command</param>
        /// <param name="data">Ack data associated with this command</param>
        void SendAck(byte address, byte tag, byte[] data)
        {
            // Broadcast commands are never answered on the wire; the result is stored and returned
            // later on a broadcast status request.
            if (IsBroadcastAddress(address))
            {
                broadcastCmdResponse = V1500L1Command.Ack;
                return;
            }
            byte cmd = (byte)V1500L1Command.Ack;
            var tagCmd = (byte)((tag << 4) | cmd);
            SendData(address, tagCmd, data);
        }

        /// <summary>
        /// Send layer 1 ack or nak response
        /// </summary>
        /// <param name="address">Address to send</param>
        /// <param name="tag">Tag from received command</param>
        /// <param name="ack">True to reply ack command, false to reply nak command</param>
        void SendAckNak(byte address, byte tag, bool ack = true)
        {
            var cmd = ack ? V1500L1Command.Ack : V1500L1Command.Nak;
            // Same rule as in SendAck: only the ack or nak outcome of a broadcast command is
            // recorded, and nothing is sent.
            if (IsBroadcastAddress(address))
            {
                broadcastCmdResponse = cmd;
                return;
            }

            var tagCmd = (byte)((tag << 4) | (byte)cmd);
            SendData(address, tagCmd, new byte[0]);
        }

        /// <summary>
        /// Calculate length, checksum and combine data into V1500 format to send directly.
        /// </summary>
        /// <param name="Address">V1500 Sign Address</param>
        /// <param name="tagCmd">Tag upper 4-Bits, Command lower 4-Bits.</param>
        /// <param name="data">Data to send, not including length and checksum.</param>
        /// <returns>Formatted V1500 data to send</returns>
        public static byte[] FormatV1500Data(byte Address, byte tagCmd, byte[] data)
        {
            // A header-only packet is 6 bytes: 0x55 0xAA, address, length, tag/command, header
            // checksum. Any payload adds its length plus one trailing checksum byte, so 8 data
            // bytes give 15 bytes in all.
            int length = 6;
            int dataLength = 0;
            if (data != null && data.Length != 0)
            {
                dataLength = data.Length;
                length += dataLength + 1;
            }
            var rawData = new byte[length];
            rawData[0] = 0x55;
            rawData[1] = 0xAA;
            rawData[2] = Address;
            // Convert.ToByte throws OverflowException for payloads over 255 bytes.
            rawData[3] = Convert.ToByte(dataLength);
            rawData[4] = tagCmd;
            int checksum = 0;
            //Checksum is from first preamble to tag, the lower 4-bits and upper 4-bits of tag/cmd are separate in checksum calculation.
            for (int i = 0; i < 5; i++)
            {
                // The checksum is the negated sum, so all bytes of a section plus their checksum
                // add up to 0 mod 256. Example: header bytes summing to 0x1F3 give a checksum of
                // 0x0D.
                checksum -= rawData[i];
            }
            rawData[5] = (byte)(checksum & 0xFF);

            if (data != null && data.Length != 0)
            {
                Buffer.BlockCopy(data, 0, rawData, 6, data.Length);
                // The payload has its own checksum, computed over the data bytes only.
                checksum = 0;
                for (int i = 0; i < data.Length; i++)
                {
                    checksum -= data[i];
                }
                rawData[6 + data.Length] = (byte)(checksum & 0xFF);
            }

            return rawData;
        }

        void UpdateTagCmd(V1500L1Command cmd)
        {
            // The tag is 4 bits wide, so it wraps from 15 back to 0.
            if (++tag > 0x0F)
            {
                tag = 0;
            }

            TagCmd = (byte)((tag << 4) | (byte)cmd);
        }

        protected override void CommStream_RxDataEvent(object sender, CommDataEventArgs e)
        {
            AddRxData(e.Data, e.Source);
        }

        void AddRxData(byte[] rxData, string source)
        {
            if(rxData == null)
            {
                return;
            }

            lock (syncObject)
            {
                // Source selects which per-source buffer SourceRxData returns, so it must be set
                // before any bytes are added.
                Source = source;
                for (int i = 0; i < rxData.Length; i++)
                {
                    AddRxData(rxData[i]);
                }
            }
        }

        const int RxHeaderSize = 6;
        [NonSerialized]
        int rxCount = 0;
        [NonSerialized]
        uint rxChecksum = 0;

        /// <summary>
        /// A byte-driven state machine. 0x55 starts a packet, 0xAA arms a 6-byte header, the header
        /// checksum is checked, and then rxCount grows to cover the payload and its checksum.
        /// </summary>
        void AddRxData(byte rxByte)
        {
            try
            {
                lock (syncObject)
                {
                    List<byte> data = SourceRxData;
                    // Reset clears any partial packet, so a preamble byte always restarts framing
                    // when the buffer is empty.
                    if (data.Count == 0 && rxByte == 0x55)
                    {
                        Reset(data);
                        AddData(data, rxByte);
                        return;
                    }
                    if (data.Count == 1 && rxByte == 0xAA)
                    {
                        AddData(data, rxByte);
                        // The expected count now covers the 6-byte header; the payload is added
                        // once the header checks out.
                        rxCount = RxHeaderSize;
                        return;
                    }
                    if (data.Count + 1 < rxCount)
                    {
                        AddData(data, rxByte);
                        return;
                    }
                    if (data.Count + 1 == rxCount)
                    {
                        AddData(data, rxByte);
                        // Every byte so far was subtracted by AddData, so a correct section ends
                        // at 0 in the low 8 bits.
                        rxChecksum &= 0xFF;
                        //Checksum occurs after entire packet, or header only, for V1500 commands.
                        //If checksum fails, resend the data minus the first two preamble bytes.
                        //If checksum is at the end of a header only, length + new header, reset for new header.
                        if (rxChecksum != 0)
                        {
                            // On a bad checksum the bytes after the preamble are fed through
                            // again, so a real packet that started inside this one can still be
                            // found.
                            byte[] rxData = new byte[data.Count - 2];
                            Buffer.BlockCopy(data.ToArray(), 2, rxData, 0, rxData.Length);
                            Reset(data);
                            AddRxData(rxData, Source);
                            return;
                        }
                        // A good header with a payload to come extends the expected count by the
                        // length byte plus one checksum byte and restarts the running checksum for
                        // the payload. A header-only packet (length 0) is complete as it stands.
                        if (data.Count == RxHeaderSize && data[3] > 0) // header with data to follow
                        {
                            rxCount += data[3] + 1;
                            rxChecksum = 0;
                            return;
                        }

                        ProcessProtocol(data.ToArray());
                        return;
                    }

                    // An unexpected 0x55 starts a new packet; any other stray byte drops the
                    // partial packet.
                    if (rxByte == 0x55)
                    {
                        Reset(data);
                        AddData(data, rxByte);
                        return;
                    }

                    Reset(data);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }
        }

        void AddData(List<byte> data, byte rxByte)
        {
            data.Add(rxByte);
            // A running negative sum matches the sender's checksum scheme, so a valid section ends
            // at zero.
            rxChecksum -= rxByte;
        }

        /// <summary>
        /// Reset the protocol data used for recieving so a new message can be formed
        /// </summary>
        void Reset(List<byte> data)
        {
            rxCount = 0;
            data.Clear();
            rxChecksum = 0;
        }

        /// <summary>
        /// Process V1500 protocol with data
        /// </summary>
        /// <param name="rxData">Data to process</param>
        /// <returns>Error code</returns>
        ErrorCode ProcessProtocol(byte[] rxData)
        {
            var errorCode = ErrorCode.None;
            try
            {
                byte[] layer2Cmd = new byte[0];
                // Anything shorter than a header is ignored quietly.
                if (rxData.Length < RxHeaderSize) //Need more data
                {
                    return ErrorCode.None;
                }

                byte address = rxData[2];
                //Address 1-240 are normal addresses.
                if (address > 0 && address <= 240 && address != Address)
                {
                    return ErrorCode.None;
                }
                //Address 241-255 are broadcast addresses.
                if (address >= 241 && address <= 255)
                {
                    // A group address is accepted only after this board has enabled that group.
                    if (!BroadcastEnabled || !BroadcastAddresses.Contains(address))
                    {
                        return ErrorCode.None;
                    }
                }
                //Address 0 is global broadcast, check it is enabled and accept all broadcast addresses.
                else if (address == 0)
                {
                    if (!BroadcastEnabled)
                    {
                        return ErrorCode.None;
                    }
                }

                var tagCmd = rxData[4];
                // The low 4 bits hold the command. Values that are not named in the enum fall
                // through to the default case.
                V1500L1Command level1Command = (V1500L1Command)(tagCmd & 0x0F);
                var tag = (byte)(tagCmd >> 4);
                var dataLength = rxData[3];
                // The payload is copied only when the whole declared length plus its checksum byte
                // is present; otherwise handlers receive an empty array.
                if (dataLength > 0 && rxData.Length >= dataLength + RxHeaderSize + 1)
                {
                    layer2Cmd = new byte[dataLength];
                    Buffer.BlockCopy(rxData, RxHeaderSize, layer2Cmd, 0, dataLength);
                }

                // Raised for every packet that passes the address filter, before command-specific
                // handling.
                V1500RawDataEvent?.Invoke(this, new V1500CommandEventArgs
                {
                    Address = address,
                    Tag = tag,
                    Level1Command = level1Command,
                    Data = layer2Cmd
                });

                switch (level1Command)
                {
                    //Layer 2 commands.
                    case V1500L1Command.Poll:
                        ProcessLayer2PollCommands(address, tag, layer2Cmd);
                        break;

                    case V1500L1Command.Ack:
                        ProcessLayer2AckCommands(address, tag, layer2Cmd);
                        //Don't respond to ack
                        break;

                    case V1500L1Command.Nak:
                        V1500NakEvent?.Invoke(this, new V1500CommandEventArgs
                        {
                            Address = address,
                            Tag = tag,
                            Level1Command = level1Command,
                            Data = layer2Cmd
                        });
                        //Don't respond to nak
                        break;

                    //Layer 1 commands.
                    case V1500L1Command.Identify:
                        Trace.TraceInformation($"V1500 Identify address:{address} tag:{tag}");
                        break;

                    case V1500L1Command.BroadcastEnable:
                        ProcessLayer2BroadcastEnable(address, tag, layer2Cmd);
                        break;

                    case V1500L1Command.BroadcastDisable:
                        ProcessLayer2BroadcastDisable(address, tag, layer2Cmd);
                        break;

                    case V1500L1Command.BroadcastStatus:
                        ProcessLayer2BroadcastStatus(address, tag);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }

            return errorCode;
        }

        //Default response for broadcast commands not addressed to the specific board.
        [NonSerialized]
        V1500L1Command broadcastCmdResponse = V1500L1Command.Unsupported;

        void ProcessLayer2BroadcastStatus(byte address, byte tag)
        {
            Trace.TraceInformation($"V1500 BroadcastStatus address:{address} tag:{tag}");
            BroadcastStatusCommandEvent?.Invoke(this, new V1500BroadcastStatusEventArgs
            {
                Address = address,
                Tag = tag,
                Command = broadcastCmdResponse
            });

            SendBroadcastStatusResponse(address, tag, broadcastCmdResponse);
        }

        /// <summary>
        /// Convenience method to determine if address is a broadcast address.
        /// </summary>
        /// <param name="address">Address to check</param>
        /// <returns>True if broadcast address, false otherwise.</returns>
        public static bool IsBroadcastAddress(byte address)
        {
            // 0 is the global broadcast address and 241-255 are group addresses.
            if (address == 0 || address >= 241 && address <= 255)
            {
                return true;
            }
            return false;
        }

        bool ProcessLayer2BroadcastEnable(byte address, byte tag, byte[] data)
        {
            if(data != null && data.Length != 0)
            {
                // The address is added without checking for duplicates, so enabling the same group
                // twice stores it twice.
                BroadcastAddresses.Add(data[0]);
                BroadcastEnabled = true;
                SendAckNak(address, tag);
                return true;
            }
            SendAckNak(address, tag, false);
            return false;
        }

        bool ProcessLayer2BroadcastDisable(byte address, byte tag, byte[] data)
        {
            if(data != null && data.Length != 0 && BroadcastAddresses.Contains(data[0]))
            {
                BroadcastAddresses.Remove(data[0]);
                // Broadcast reception stays on while any group remains enabled.
                BroadcastEnabled = BroadcastAddresses.Count > 0;
                SendAckNak(address, tag);
                return true;
            }
            SendAckNak(address, tag, false);
            return false;
        }

        /// <summary>
        /// Process the poll command type.
        /// Send appropriate ack/nak in response to poll command.
        /// </summary>
        /// <param name="address">Address of poll</param>
        /// <param name="tag">Tag of poll</param>
        /// <param name="data">Poll data</param>
        /// <returns>True if the layer 2 command was handled and acknowledged, false otherwise.</returns>
        bool ProcessLayer2PollCommands(byte address, byte tag, byte[] data)
        {
            //Expects Layer 2 command in data, can't process layer2 without it.
            if (data == null || data.Length < 1)
            {
                SendAckNak(address, tag);
                return false;
            }

            try
            {
                V1500PollEvent?.Invoke(this, new V1500CommandEventArgs
                {
                    Address = address,
                    Tag = tag,
                    Level1Command = V1500L1Command.Poll,
                    Data = data
                });

                // An unrecognised layer 2 value falls to the default case and is answered with a
                // nak.
                var layer2Command = (V1500L2Command)Enum.ToObject(typeof(V1500L2Command), data[0]);
                switch (layer2Command)
                {
                    case V1500L2Command.V15CMD_RUN_MSG:
                        // At least 21 bytes are needed: command, option, 17-byte name, run count
                        // and priority.
                        if (data.Length > 20)
                        {
                            var option = data[1];
                            // The empty trim array removes trailing white space, which strips the
                            // padding added by the sender.
                            var msg = Encoding.ASCII.GetString(data, 2, 17).TrimEnd(Array.Empty<char>());
                            var numRunTimes = data[19];
                            var priority = data[20];
                            RunCommandEvent?.Invoke(this, new V1500RunEventArgs
                            {
                                Address = address,
                                Tag = tag,
                                Option = option,
                                MessageName = msg,
                                NumRunTimes = numRunTimes,
                                Priority = priority
                            });

                            // The ack carries the command, error code 0 and 6 zero bytes, so the
                            // payload is 8 bytes in all.
                            SendAckResponse(address, tag, layer2Command, 0, new byte[6]);
                            return true;
                        }
                        break;

                    case V1500L2Command.V15CMD_STOP_MSG:
                        // At least 20 bytes are needed: command, option and the 17-byte name.
                        if (data.Length > 19)
                        {
                            var option = data[1];
                            var msg = Encoding.ASCII.GetString(data, 2, 17).TrimEnd(Array.Empty<char>());
                            StopCommandEvent?.Invoke(this, new V1500StopEventArgs
                            {
                                Address = address,
                                Tag = tag,
                                Option = option,
                                MessageName = msg
                            });

                            SendAckResponse(address, tag, layer2Command, 0, new byte[6]);
                            return true;
                        }
                        break;

                    case V1500L2Command.V15CMD_SET_DIMMING:
                        if (data.Length > 2)
                        {
                            var option = data[1];
                            var brightness = data[2];
                            DimmingCommandEvent?.Invoke(this, new V1500DimmingEventArgs
                            {
                                Address = address,
                                Tag = tag,
                                Option = option,
                                DimmingLevel = brightness
                            });

                            SendAckResponse(address, tag, layer2Command, 0, new byte[6]);
                            return true;
                        }
                        break;

                    case V1500L2Command.V15CMD_BLANK_SIGN:
                        if (data.Length > 1)
                        {
                            var option = data[1];
                            BlankCommandEvent?.Invoke(this, new V1500BlankEventArgs
                            {
                                Address = address,
                                Tag = tag,
                                Option = option
                            });

                            SendAckResponse(address, tag, layer2Command, 0, new byte[6]);
                            return true;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning(ex.ToString());
            }
            // Every case that is not fully handled, including short payloads and exceptions, ends
            // with a nak.
            SendAckNak(address, tag, false);
            return false;
        }

        /// <summary>
        /// Process the ack command type
        /// </summary>
        /// <param name="address">Address of ack</param>
        /// <param name="tag">Tag of ack</param>
        /// <param name="data">Ack data</param>
        /// <returns>True if nothing went wrong.</returns>
        bool ProcessLayer2AckCommands(byte address, byte tag, byte[] data)
        {
            //Expects Layer 2 command in data, can't process layer2 without it.
            if (data == null || data.Length < 1)
            {
                return false;
            }

            try
            {
                V1500AckEvent?.Invoke(this, new V1500CommandEventArgs
                {
                    Address = address,
                    Tag = tag,
                    Level1Command = V1500L1Command.Ack,
                    Data = data
                });

                var layer2Command = (V1500L2Command)Enum.ToObject(typeof(V1500L2Command), data[0]);
                switch (layer2Command)
                {
                    case V1500L2Command.V15CMD_RUN_MSG:
                        // Ack payloads are expected to be 8 bytes, so anything with 7 or fewer is
                        // rejected.
                        if (data.Length > (7))
                        {
                            byte errorCode = data[1];
                            return true;
                        }
                        break;

                    case V1500L2Command.V15CMD_STOP_MSG:
                        if (data.Length > (7))
                        {
                            byte errorCode = data[1];
                            return true;
                        }
                        break;

                    case V1500L2Command.V15CMD_SET_DIMMING:
                        if (data.Length > (7))
                        {
                            byte errorCode = data[1];
                            return true;
                        }
                        break;

                    case V1500L2Command.V15CMD_BLANK_SIGN:
                        if (data.Length > (7))
                        {
                            byte errorCode = data[1];
                            return true;
                        }
                        break;
                    default:
                        return false;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Backslash is used as the single separator. Example: "a/b/msg" gives the path "a\b" and
        /// leaves the name "msg"; a name with no separator gives an empty path.
        /// </summary>
        public static string GetPathAndName(ref string messageName)
        {
            messageName = messageName.Replace('/', '\\');

            int lastIndex = messageName.LastIndexOf('\\');
            string path = string.Empty;
            if (lastIndex != -1)
            {
                path = messageName.Substring(0, lastIndex);
                messageName = messageName.Substring(lastIndex + 1);
            }
            return path;
        }

        #region Serialization
        protected V1500Protocol(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // Field names must match those written in GetObjectData.
            DimmingLevel = (int)info.GetValue(nameof(DimmingLevel), typeof(int));
            Address = (byte)info.GetValue(nameof(Address), typeof(byte));
            BroadcastEnabled = (bool)info.GetValue(nameof(BroadcastEnabled), typeof(bool));
            BroadcastAddresses = (List<byte>)info.GetValue(nameof(BroadcastAddresses), typeof(List<byte>));
            TagCmd = (byte)info.GetValue(nameof(TagCmd), typeof(byte));
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            base.GetObjectData(info, context);
            info.AddValue(nameof(DimmingLevel), DimmingLevel);
            info.AddValue(nameof(Address), Address);
            info.AddValue(nameof(BroadcastEnabled), BroadcastEnabled);
            info.AddValue(nameof(BroadcastAddresses), BroadcastAddresses);
            info.AddValue(nameof(TagCmd), TagCmd);
        }
        #endregion

        #region IEquatable
        public override bool Equals(object obj)
        {
           if (obj is V1500Protocol protocol &&
                DimmingLevel== protocol.DimmingLevel &&
                Address == protocol.Address &&
                BroadcastEnabled == protocol.BroadcastEnabled &&
                BroadcastAddresses.Count.Equals(protocol.BroadcastAddresses.Count) &&
                TagCmd == protocol.TagCmd)
            {
                return base.Equals(obj);
            }
            return false;
        }

        public bool Equals(V1500Protocol other)
        {
            if (other != null && base.Equals(other) && 
                DimmingLevel == other.DimmingLevel &&
                Address == other.Address &&
                BroadcastEnabled == other.BroadcastEnabled &&
                BroadcastAddresses.Count.Equals(other.BroadcastAddresses.Count) &&
                TagCmd == other.TagCmd)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = 983282753;
                hashCode = hashCode * -1521134295 + base.GetHashCode();
                hashCode = hashCode * -1521134295 + DimmingLevel.GetHashCode();
                hashCode = hashCode * -1521134295 + Address.GetHashCode();
                hashCode = hashCode * -1521134295 + BroadcastEnabled.GetHashCode();
                hashCode = hashCode * -1521134295 + BroadcastAddresses.GetHashCode();
                hashCode = hashCode * -1521134295 + TagCmd.GetHashCode();
                return hashCode;
            }
        }

        public static bool operator ==(V1500Protocol left, V1500Protocol right)
        {
            return EqualityComparer<V1500Protocol>.Default.Equals(left, right);
        }

        public static bool operator !=(V1500Protocol left, V1500Protocol right)
        {
            return !(left == right);
        }
        #endregion
    }
}
