using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Privifen.CommLib
{
    /// PBus Communication Protocol implementation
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
    public class PBusProtocol : ProtocolBase, ISerializable, IPBusProtocol, IEquatable<PBusProtocol>
    {

        #region Public Members

        /// <summary>
        /// Valid range is 0 to 23; any other value makes every address and mask comparison fail.
        /// </summary>
        public int Address { get; set; }
     
        public event EventHandler<PBusRegArgs> LearnEvent;
        public event EventHandler<PBusRegArgs> RecallEvent;
        public event EventHandler<PBusTriggerArgs> TriggerEvent;
        public event EventHandler<PBusQueryArgs> QueryEvent;
        public event EventHandler<PBusReadArgs> ReadEvent;
        public event EventHandler<PBusWriteArgs> WriteEvent;

        protected PBusProtocol()
        {
            // Longest frame that is buffered; at 32 bytes a partial frame is dropped.
            MaxDataSize = 32;
        }

        public PBusProtocol(CommStreamBase comm) : base(comm)
        {
            MaxDataSize = 32;
        }

        /// <summary>
        /// Exposing for testing purpose, this is not a generic programming model for a Protocol Class!
        /// </summary>
        [XmlIgnore]
        public string LastCommand { get; set; } = string.Empty;

        public string DeviceId { get; set; } = "Privifen";

        #endregion

        #region CommsStreamBase Event Overrides
        /// <summary>
        /// Used together with lastTxData to filter our own echo on a shared bus.
        /// </summary>
        [NonSerialized]
        private DateTime lastTxDataTime = DateTime.MinValue;

        protected override void CommStream_RxDataEvent(object sender, CommDataEventArgs e)
        {
            foreach (byte data in e.Data)
            {
                AddRxData(data, e.Source);
            }
        }
        #endregion

        #region Private Data and Methods

        [NonSerialized]
        readonly object rxLockObj = new object();
        [NonSerialized]
        readonly object txLockObj = new object();
        [NonSerialized]
        readonly Dictionary<int,string> registerStates = new Dictionary<int, string>();
        [NonSerialized]
        private byte[] lastTxData;

        /// <summary>
        /// Frames run from a command letter up to CR (0x0D); bytes before a valid start letter are
        /// discarded.
        /// </summary>
        private void AddRxData(byte rxData, string source)
        {

            //This function is called as each new data byte arrives, it is important that it be run quickly. 
            try
            {
                lock (rxLockObj)
                {
                    //Source is the address of the host sending the data.
                    Source = source;

                    // Each source keeps its own buffer, so interleaved senders do not mix their
                    // frames.
                    List<byte> cmdBuffer = GetSourceRxData(Source);

                    //If at anytime a CR (Carriage Return 13) is received we have a complete command, and must parse this set of data.
                    if (rxData == 0x0D)
                    {
                        cmdBuffer.Add(rxData);
                        byte[] cmdBufferAry = cmdBuffer.ToArray();

                        //Reject any packets that he device sends itself, these have a fast response of <~66ms
                        if ((DateTime.Now - lastTxDataTime).TotalMilliseconds < 67 &&
                            lastTxData != null &&
                            cmdBufferAry.SequenceEqual(lastTxData))
                        {
                            // Cleared so that only one echo of a sent frame is suppressed.
                            lastTxData = null;
                            return;
                        }

                        try
                        {
                            //Parse the packet for command match
                            switch (cmdBufferAry[0])
                            {
                                case (byte)PBusCommands.Learn:
                                    LearnRxCommand(cmdBufferAry);
                                    break;
                                case (byte)PBusCommands.Recall:
                                    RecallRxCommand(cmdBufferAry);
                                    break;
                                case (byte)PBusCommands.Trigger:
                                    TriggerRxCommand(cmdBufferAry);
                                    break;
                                case (byte)PBusCommands.Query:
                                    QueryRxCommand(cmdBufferAry);
                                    break;
                                case (byte)PBusCommands.Read:
                                    ReadRxCommand(cmdBufferAry);
                                    break;
                                case (byte)PBusCommands.Write:
                                    WriteRxCommand(cmdBufferAry);
                                    break;
                                case (byte)PBusCommands.Memory_Read:                                 
                                case (byte)PBusCommands.Memory_Write:
                                case (byte)PBusCommands.Store_Point_Displays:
                                case (byte)PBusCommands.Restore_Point_Displays:
                                default:
                                    // Memory and display-point commands are buffered but ignored.
                                    break;
                            }

                        }
                        catch (Exception ex)
                        {
                            // A frame that does not parse is traced and dropped, so the bytes after
                            // it are still read.
                            Trace.TraceError(ex.ToString());
                        }
                        finally
                        {
                            //Always reset+start the buffer so that command processing cannot affect the next buffer.
                            cmdBuffer.Clear();
                        }
                    }
                    else if ((cmdBuffer.Count > 0))
                    {
                        // Frames that grow to MaxDataSize without a CR are dropped, which also
                        // bounds the memory used per source.
                        cmdBuffer.Add(rxData);

                        //; don't allow borked packets (memory access)
                        if (cmdBuffer.Count >= MaxDataSize)
                        {
                            cmdBuffer.Clear();
                        }
                    }
                    else
                    {
                        //Command buffer is zero length and we have recieved a start char.
                        switch (rxData)
                        {
                            case (byte)PBusCommands.Learn:
                            case (byte)PBusCommands.Recall:
                            case (byte)PBusCommands.Trigger:
                            case (byte)PBusCommands.Query:
                            case (byte)PBusCommands.Read:
                            case (byte)PBusCommands.Write:
                                // Only these six letters may start a frame.
                                cmdBuffer.Clear();              //don't trust that we get proper cleanup
                                cmdBuffer.Add(rxData);
                                break;
                            default:
                                cmdBuffer.Clear();                  //don't trust cleanup
                                break;
                        }
                    }
                }
            }
            catch (ArgumentException)
            {
                // Parsing errors are traced where they happen; any other ArgumentException reaches
                // the caller, and anything else is only traced.
                throw;
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }
        }

        /// <summary>
        /// Exact match against a 2-digit address from a frame.
        /// </summary>
        private bool CompareAddress(int address)
        {
            if (Address > 23 || Address < 0)
            {
                return false;
            }
            return address == Address;
        }

        private bool CompareAddressMask(int addressMask)
        {
            if (Address > 23 || Address < 0)
            {
                return false;
            }
            // Bit n of the 24-bit mask selects address n; for example Address 3 matches mask
            // 0x000008.
            var addressCompareMask = (1 << Address);
            return (addressMask & addressCompareMask) != 0;
        }

        #endregion

        public string GetState(int reg)
        {
            // 4096 is 0x1000, so valid registers are exactly the 3-hex-digit values.
            if (reg < 0 || reg >= 4096)
            {
                throw new ArgumentOutOfRangeException($"value of '{ reg }' is out of range", nameof(reg));
            }

            // A register never written reads as empty rather than throwing.
            var value = string.Empty;

            if (registerStates.ContainsKey(reg))
            {
                value = registerStates[reg];
            }

            return value;

        }

        public void SetState(int reg, string state)
        {
            if (reg < 0 || reg >= 4096)
            {
                throw new ArgumentOutOfRangeException($"value of '{ reg }' is out of range", nameof(reg));
            }
            else if (state == null)
            {
                throw new ArgumentNullException("state is null");
            }
            else if (state.Length > 16)
            {
                throw new ArgumentOutOfRangeException($"value of '{ state }' is out of range", nameof(state));
            }


            registerStates[reg] = state;
        }

        /// <summary>
        /// Frame: L, 6 hex mask, 3 hex register, CR, which is 11 bytes; the Length &gt; 10 check
        /// ensures the substrings exist. Nothing is parsed when no handler is attached.
        /// </summary>
        private void LearnRxCommand(byte[] data)
        {
            if (LearnEvent != null)
            {
                if (data.Length > 10)
                {
                    var addressMask = Convert.ToInt32(Encoding.ASCII.GetString(data, 1, 6), 16);
                    var registry = Convert.ToInt32(Encoding.ASCII.GetString(data, 7, 3), 16);

                    if (!CompareAddressMask(addressMask))
                    {
                        return;
                    }

                    var state = GetState(registry);

                    LearnEvent?.Invoke(this, new PBusRegArgs { AddressMask = addressMask, Registry = registry, State = state });
                }
            }
        }

        /// <summary>
        /// Parses even without subscribers, because the recalled state is kept for later Trigger
        /// events.
        /// </summary>
        private void RecallRxCommand(byte[] data)
        {
            if (data.Length > 10)
            {
                var addressMask = Convert.ToInt32(Encoding.ASCII.GetString(data, 1, 6), 16);
                var registry = Convert.ToInt32(Encoding.ASCII.GetString(data, 7, 3), 16);

                if (!CompareAddressMask(addressMask))
                {
                    return;
                }

                // Kept here so a following Trigger can report the last recalled state.
                recalledState = GetState(registry);

                //recall trigger
                RecallEvent?.Invoke(this, new PBusRegArgs { AddressMask = addressMask, Registry = registry, State = recalledState });
            }
        }

        [NonSerialized]
        private string recalledState = string.Empty;
        /// <summary>
        /// Frame: T, 6 hex mask, 1 hex function, CR, which is 9 bytes.
        /// </summary>
        private void TriggerRxCommand(byte[] data)
        {
            if (TriggerEvent != null)
            {
                if (data.Length > 8)
                {
                    var addressMask = Convert.ToInt32(Encoding.ASCII.GetString(data, 1, 6), 16);
                    var function = Convert.ToInt32(Encoding.ASCII.GetString(data, 7, 1), 16);

                    //recall commands to launch trigger events
                    if (!CompareAddressMask(addressMask))
                    {
                        return;
                    }

                    TriggerEvent?.Invoke(this, new PBusTriggerArgs { AddressMask = addressMask, Function = function, State = recalledState });
                }
            }
        }

        /// <summary>
        /// A 4-byte frame with a hex 2-character id is a query by address; longer frames are
        /// announcements carrying a device id.
        /// </summary>
        private void QueryRxCommand(byte[] data)
        {

            // Announce Command ( Q <ID> CR ) v.s.  Query Command ( Q <2-digit address> CR ) 
            if (data.Length < 4) { return; }

            // This is safe because Length >= 4; a non-hex id fails TryParse and is handled as an
            // announcement only when longer.
            var idRx = Encoding.ASCII.GetString(data, 1, 2);

            if (QueryEvent != null)
            {
                if (data.Length == 4 && int.TryParse(idRx,
                                           System.Globalization.NumberStyles.AllowHexSpecifier,
                                           CultureInfo.InvariantCulture, out int addressRx))
                {
                    //If the address doesn't match here we are done.
                    if (!this.CompareAddress(addressRx))
                    {
                        return;
                    }

                    //only fire the event if the address matches.
                    QueryEvent?.Invoke(this, new PBusQueryArgs { Address = addressRx });
                }
                else if (data.Length > 4)
                {
                    // Takes everything between Q and the trailing CR.
                    var id = Encoding.ASCII.GetString(data, 1, data.Length - 2);
                    QueryEvent?.Invoke(this, new PBusQueryArgs { DeviceId = id });
                }
            }
            else
            {
                //see if somebody has assigned the local address on a multi-drop network
                if (data.Length == 4 && int.TryParse(idRx,
                                           System.Globalization.NumberStyles.AllowHexSpecifier,
                                           CultureInfo.InvariantCulture, out int addressRx))
                {
                    //If the address doesn't match here we are done.
                    if (!this.CompareAddress(addressRx))
                    {
                        return;
                    }

                    // Announce Command ( Q <ID> CR ) v.s.  Query Command ( Q <2-digit address> CR ) 
                    // Communicate ID back from QUERIED device (note that this is uni-directional on a multi-drop)
                    QueryResponse(DeviceId);
                }
            }
        }

        /// <summary>
        /// Frame: S, 2 hex address, 3 hex register, CR, which is 7 bytes.
        /// </summary>
        private void ReadRxCommand(byte[] data)
        {
            if (data.Length > 6)
            {
                var addressRx = Convert.ToInt32(Encoding.ASCII.GetString(data, 1, 2), 16);
                var registryRx = Convert.ToInt32(Encoding.ASCII.GetString(data, 3, 3), 16);
                
                if (!CompareAddress(addressRx))
                {
                    return;
                }

                var stateRx = GetState(registryRx);

                // Data Request ( S <2-digit address> <3-digit register> CR ) v.s.  Data Provider ( W <2-digit address> <3-digit register> <data> CR ) 
                if (ReadEvent != null)
                {
                    ReadEvent?.Invoke(this, new PBusWriteArgs { Address = addressRx, Registry = registryRx, Data = stateRx });
                }
                else
                {
                    // Respond to the full READ command with writing the string value of this registry
                    this.ReadResponce(addressRx, registryRx, stateRx);
                }
            }
        }

        /// <summary>
        /// Frame: W, 2 hex address, 3 hex register, data, CR; the data runs from offset 6 up to the
        /// CR. A data field over 16 characters makes SetState throw.
        /// </summary>
        private void WriteRxCommand(byte[] data)
        {
            if (data.Length > 7)
            {
                var addressRx = Convert.ToInt32(Encoding.ASCII.GetString(data, 1, 2), 16);
                var registryRx = Convert.ToInt32(Encoding.ASCII.GetString(data, 3, 3), 16);
                var stateRx = Encoding.ASCII.GetString(data, 6, data.Length - 7);

                if (!CompareAddress(addressRx))
                {
                    return;
                }

                // Set the local value of this state
                this.SetState(registryRx, stateRx);

                //Fire the event, regardless of the consumer because the data is set.
                WriteEvent?.Invoke(this, new PBusWriteArgs { Address = addressRx, Registry = registryRx, Data = stateRx });
            }
        }

        private bool SendCommand(byte[] cmdData)
        {
            AssertCommStreamOpen();

            lock (txLockObj)
            {
                // This records what was sent just before sending, so the receive path can
                // recognise the echo that comes back.
                lastTxDataTime = DateTime.Now;
                lastTxData = cmdData;
                return CommStream.SendData(cmdData);
            }
        }

        /// <summary>
        /// Send a learn command
        /// </summary>
        /// <param name="addressMask">Bit position masked device ids</param>
        /// <param name="registry">range 0 to 4095 IE. 000-FFF</param>
        public bool Learn(int addressMask, int registry)
        {
            // Example: mask 0x000009, register 0x1A gives "L00000901A\r".
            LastCommand = string.Format(CultureInfo.InvariantCulture, "L{0,6:X6}{1,3:X3}\x0d", addressMask, registry);
            var cmdData = Encoding.ASCII.GetBytes(LastCommand);

            return SendCommand(cmdData);
        }

        /// <summary>
        /// Recall Command (R ‹6-digit hex address mask› ‹3-digit hex register› CR)
        /// </summary>
        /// <param name="addressMask">Range of 000000 to FFFFFF</param>
        /// <param name="registry">Processor register 000 to FFF</param>
        /// <returns></returns>
        public bool Recall(int addressMask, int registry)
        {
            LastCommand = string.Format(CultureInfo.InvariantCulture, "R{0,6:X6}{1,3:X3}\x0d", addressMask, registry);
            var cmdData = Encoding.ASCII.GetBytes(LastCommand);

            return SendCommand(cmdData);
        }
        
        /// <summary>
        /// Trigger ("T" <6-digit hex message mask> <1-digit hex function> CR) 
        /// Triggering units are daisy chained as trigger(T) output to triger(T) input.  
        /// </summary>
        /// <param name="addressMask">Bit position masked device ids</param> 
        /// <param name="function">Function 0 to 15</param>
        public bool Trigger(int addressMask, int function)
        {
            // The function field is a single hex digit.
            if (function < 0 || function > 15)
            {
                throw new ArgumentOutOfRangeException($"function value of '{ function }' is out of range", nameof(function));
            }

            LastCommand = string.Format("T{0,6:X6}{1,1:X1}\x0d", addressMask, function);
            var cmdData = Encoding.ASCII.GetBytes(LastCommand);

            return SendCommand(cmdData);
        }

        /// <summary>
        /// Query Command (Q <2-digit address> CR) 
        /// </summary>
        /// <param name="address">'Device' in command list</param>
        public bool Query(int address)
        {

            // Announce Command ( Q <ID> CR ) v.s.  Query Command ( Q <2-digit address> CR ) 
            LastCommand = string.Format(CultureInfo.InvariantCulture, "Q{0,2:X2}\x0d", address);
            var cmdData = Encoding.ASCII.GetBytes(LastCommand);

            return SendCommand(cmdData);
        }

        /// <summary>
        /// Announce Command ( Q <ID> CR ) v.s.  Query Command ( Q <2-digit address> CR ) 
        /// Communicate ID back from QUERIED device (note that this is uni-directional on a multi-drop)
        /// </summary>
        /// <param name="id">Device control capable of responding to general queries</param>
        public bool QueryResponse(string id)
        {
            // Announce Command ( Q <ID> CR ) v.s.  Query Command ( Q <2-digit address> CR ) 
            // Communicate ID back from QUERIED device (note that this is uni-directional on a multi-drop)
            if (id.Length > 16)
            {
                throw new ArgumentOutOfRangeException($"id of '{ id }' is too long", nameof(id));
            }
            // The id must not itself be 2 hex characters, or receivers would parse it as a query
            // by address.
            LastCommand = "Q" + id + "\x0d";
            var cmdData = Encoding.ASCII.GetBytes(LastCommand);

            return SendCommand(cmdData);
        }

        /// <summary>
        /// Data Request ( S <2-digit address> <3-digit register> CR ) v.s.  Data Provider ( W <2-digit address> <3-digit register> <data> CR ) 
        /// Exhange control data for state synchronization on boot
        /// </summary>
        /// <param name="address">Device address</param>
        /// <param name="registry">Register address, 000 to FFF</param>
        public bool Read(int address, int registry)
        {
            //Format ex  "S15004\x0d"
            LastCommand = string.Format("S{0,2:X2}{1,3:X3}\x0d", address, registry);
            var cmdData = Encoding.ASCII.GetBytes(LastCommand);

            return SendCommand(cmdData);
        }

        /// <summary>
        /// Data Request ( S <2-digit address> <3-digit register> CR ) v.s.  Data Provider ( W <2-digit address> <3-digit register> <data> CR ) 
        /// Exhange control data for state synchronization on boot
        /// </summary>
        /// <param name="address">Device address</param>
        /// <param name="registry">Register address 000 to FFF</param>
        /// <param name="writeData">The state to provide, an ascii string of at most 16 characters IE '124.6' or 'HELLOWORLD' </param>
        public bool ReadResponce(int address, int registry, string writeData)
        {
            // Longer data would be refused by SetState on the receiving side.
            if (writeData.Length > 16)
            {
                throw new ArgumentOutOfRangeException(String.Format("writeData is too long."), nameof(writeData));
            }
            LastCommand = string.Format("W{0,2:X2}{1,3:X3}{2}\x0d", address, registry, writeData);
            var cmdData = Encoding.ASCII.GetBytes(LastCommand);

            return SendCommand(cmdData);
        }

        /// <summary>
        /// Send a write command without data (W <2-digit address> <3-digit register> CR)
        /// </summary>
        /// <param name="address"></param>
        /// <param name="registry"></param>
        public bool Write(int address, int registry)
        {
            LastCommand = string.Format("W{0,2:X2}{1,3:X3}\x0d", address, registry);
            var cmdData = Encoding.ASCII.GetBytes(LastCommand);

            return SendCommand(cmdData);
        }
        #region Equality & Hash & Operators
        public override bool Equals(object obj)
        {
            var p = obj as PBusProtocol;

            if (p == null)
            {
                return false;
            }

            //Objects are a non equal type
            if (!this.Address.Equals(p.Address))
            {
                return false;
            }

            if (!Equals(this.DeviceId, p.DeviceId))
            {
                return false;
            }
    
            return base.Equals(obj);
        }

        public bool Equals(PBusProtocol other)
        {
            return other != null &&
                base.Equals((ProtocolBase)other) &&
                Address == other.Address &&
                DeviceId == other.DeviceId;
        }

        public override int GetHashCode()
        {
            var hashCode = -1791544439;
            hashCode = hashCode * -1521134295 + base.GetHashCode();
            hashCode = hashCode * -1521134295 + Address.GetHashCode();
            // Throws if DeviceId is null.
            hashCode = hashCode * -1521134295 + DeviceId.GetHashCode();
            return hashCode;
        }

        public static bool operator ==(PBusProtocol left, PBusProtocol right)
        {
            return EqualityComparer<PBusProtocol>.Default.Equals(left, right);
        }

        public static bool operator !=(PBusProtocol left, PBusProtocol right)
        {
            return !(left == right);
        }
        #endregion

        #region Serializable
        protected PBusProtocol(SerializationInfo info, StreamingContext context)
          :base(info, context)
        {

            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }


            // Field names must match those written in GetObjectData.
            Address = (int)info.GetValue("Address", typeof(int));
            DeviceId = (string)info.GetValue("DeviceId", typeof(string));
        }

        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            base.GetObjectData(info, context);

            info.AddValue("Address", Address);
            info.AddValue("DeviceId", DeviceId);
        }
        #endregion 
    }
}
