using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
#if !NETCF
using System.Xml.Serialization;
using System.Runtime.Serialization;
#endif

namespace Privifen.CommLib
{
#if !NETCF
    [Serializable()]
    [XmlInclude(typeof(CommStreamBase)), XmlInclude(typeof(MockCommStream)),
    XmlInclude(typeof(SerialCommStream)), XmlInclude(typeof(UdpCommStream)),
    XmlInclude(typeof(TcpHostCommStream)), XmlInclude(typeof(TcpClientCommStream)),
    XmlInclude(typeof(MulticastHostCommStream)), XmlInclude(typeof(MulticastClientCommStream)), XmlInclude(typeof(ProtocolBase))]
#endif
    public class SrtdProtocol : ProtocolBase, ISrtdProtocol, IDisposable
    {
#region RtdProtocol Fields
        [NonSerialized]
        private readonly object rxLockObj = new object();
        [NonSerialized]
        private readonly System.Text.Encoding encoding = System.Text.Encoding.ASCII;
        [NonSerialized]
        private uint lastRxSelectedFrame = 0;
        [NonSerialized]
        private byte lastRxBrightness = 0;
        [NonSerialized]
        private byte lastRxFrameChangedFlag = 32;
        [NonSerialized]
        private System.Threading.Timer _timer;

        [NonSerialized]
        private readonly object txLockObj = new object();
        private uint lastTxSelectedFrame = 0;
        private byte lastTxBrightness = 50;
        private byte lastTxFrameChangedFlag = 48;

        public event System.EventHandler<ErtdRawCmdArgs> EventRawCommand;
        public event System.EventHandler<ErtdDimmingArgs> EventDimming;
        public event System.EventHandler<ErtdFrameArgs> EventSelectedFrame;
        public event System.EventHandler<ErtdDataArgs> EventRealTimeData;
        #endregion

        /// <summary>
        /// Get or set the receive timeout for this protocol.  The timeout is the 
        /// maximum time between bytes received.  If the timeout is exceeded, 
        /// the data that has been received is processed as a packet and then cleared.
        /// This is only useful in SRTD and RTD protocols that do not send ending characters.
        /// The default is 100ms.
        /// </summary>
        public int Timeout { get; set; } = 100;

        /// <summary>
        /// Get/set the last frame number that was sent via a transmit command.  
        /// This applies to frame commands only.  Most LED signs will not return 
        /// a current selected frame number, so this property is used to determine 
        /// the selected frame without querying the sign.
        /// </summary>
        [XmlIgnore]
        public uint LastTxSelectedFrame { 
            get { return this.lastTxSelectedFrame; }
            set { this.lastTxSelectedFrame = value; }
        }
        /// <summary>
        /// Get/set the last brightness setting that was sent via a transmit command.  
        /// This property is used to determine the selected brightness without querying the sign.
        /// 1->31 = Dim, 48->120 = Bright
        /// </summary>
        [XmlIgnore]
        public byte LastTxBrightness
        {
            get { return this.lastTxBrightness; }
            set { this.lastTxBrightness = value; }
        }
        /// <summary>
        /// Get/set the frame changed flag for transmit commands.
        /// </summary>
        [XmlIgnore]
        public byte LastTxFrameChangedFlag {
            get
            {
                return this.lastTxFrameChangedFlag;
            }
            set
            {
                if (value < 48 || value > 57)
                {
                    this.lastTxFrameChangedFlag = 48;
                }
                else
                {
                    this.lastTxFrameChangedFlag = value;
                }
            }
        }
    #region Constructors
#if !NETCF
        protected SrtdProtocol()
        {
            _timer = new System.Threading.Timer(new System.Threading.TimerCallback(MyTimerCallback), this, Timeout, 0);
        }
#endif
        public SrtdProtocol(CommStreamBase comm)
            : base(comm)
        {
            _timer = new System.Threading.Timer(new System.Threading.TimerCallback(MyTimerCallback), this, Timeout, 0);
            
        }
        private static void MyTimerCallback(object state)
        {
            var ertd = (SrtdProtocol)state;
            lock (ertd.rxLockObj)
            {
                ertd.ProcessProtocol(ertd.SourceRxData.ToArray());
                ertd.SourceRxData.Clear();
            }
        }
#endregion
#region Rx
        protected override void CommStream_RxDataEvent(object sender, Privifen.CommLib.CommDataEventArgs e)
        {
            foreach (byte b in e.Data)
            {
                AddRxData(b, e.Source);
            }
        }
        private void AddRxData(byte rxByte, string source)
        {
            try
            {
                lock (rxLockObj)
                {
                    this.Source = source;
                    List<byte> sourceRxData = this.GetSourceRxData(this.Source);
                    if (sourceRxData.Count > 7)
                    {
                        _timer.Change(Timeout, 0);
                    }
                    if (rxByte == 0x0d)         //CR
                    {
                        if (sourceRxData.Count > 7)
                        {
                            byte[] data = sourceRxData.ToArray();
                            ProcessProtocol(data);
                        }
                        sourceRxData.Clear();
                        sourceRxData.Add(rxByte);
                    }
                    else if (rxByte == 0x04)    //EOT
                    {
                        if (sourceRxData.Count > 7)
                        {
                            byte[] data = sourceRxData.ToArray();
                            ProcessProtocol(data);
                        }
                        sourceRxData.Clear();
                    }
                    else if (sourceRxData.Count > 0)
                    {
                        sourceRxData.Add(rxByte);
                    }
                }
            }
            catch (Exception x)
            {
                System.Diagnostics.Trace.TraceError(x.Message);
            }
        }

        private bool ProcessProtocol(byte[] data)
        {
            if (data.Length < 8)
            {
                return false;
            }
            try
            {
                ErtdRawCmdArgs rawArgs = new ErtdRawCmdArgs() { Source = this.Source, Data = data };
                this.OnRawCommand(rawArgs);

                byte commandID = data[1];
                UInt32 frameNum = Convert.ToUInt32(Encoding.ASCII.GetString(data, 2, 2), System.Globalization.CultureInfo.InvariantCulture);
                string frameStr = Encoding.ASCII.GetString(data, 5, 1);
                UInt32 preFrameNum;
                if (UInt32.TryParse(frameStr, out preFrameNum))
                {
                    frameNum += (UInt32)(preFrameNum * 100);
                }

                byte brightness = data[4];
                if (data.Length > 8)
                {
                    ErtdDataArgs dataArgs = new ErtdDataArgs()
                    {
                        Source = this.Source, CommandID = Convert.ToInt32(commandID.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture), Dest = BufferDestination.DisplayBuffer,
                        Mode = UpdateMode.UpdateDisplays, Offset = 0, Data = this.encoding.GetString(data, 8, data.Length - 8)
                    };
                    OnUpdateDataCommand(dataArgs);
                }
                if (this.lastRxBrightness != brightness)
                {
                    ErtdDimmingArgs dimmingArgs = new ErtdDimmingArgs() { Source = this.Source, CommandID = Convert.ToInt32(commandID.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture), SignNumber=0 };
                    if (brightness == '2')  //Manual Bright
                    {
                        dimmingArgs.DimmingMode = DimmingMode.ManualBright;
                    }
                    else if (brightness == '3')
                    {
                        dimmingArgs.DimmingMode = DimmingMode.ManualDim;
                    }
                    this.OnDimmingCommand(dimmingArgs);
                    this.lastRxBrightness = brightness;
                }
                if (this.lastRxSelectedFrame != frameNum)
                {
                    ErtdFrameArgs frameArgs = new ErtdFrameArgs() { Source = this.Source, CommandID = Convert.ToInt32(commandID.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture), SignNumber = 0, FrameNumber = frameNum };
                    this.lastRxSelectedFrame = frameNum;
                    this.OnSelectFrameCommand(frameArgs);
                }
                this.lastRxFrameChangedFlag = commandID;
                _timer.Change(UInt32.MaxValue, 0);

                return true;
            }
            catch (Exception x)
            {
                System.Diagnostics.Trace.TraceError(x.ToString());
            }
            return false;
        }

        protected virtual void OnRawCommand(ErtdRawCmdArgs args)
        {
            if (EventRawCommand != null)
            {
                this.EventRawCommand(this, args);
            }
        }

        private void OnUpdateDataCommand(ErtdDataArgs args)
        {
            if (EventRealTimeData != null)
            {
                EventRealTimeData(this, args);
            }
        }

        private void OnDimmingCommand(ErtdDimmingArgs args)
        {
            if (this.EventDimming != null)
            {
                EventDimming(this, args);
            }
        }

        private void OnSelectFrameCommand(ErtdFrameArgs args)
        {
            if (EventSelectedFrame != null)
            {
                EventSelectedFrame(this, args);
            }
        }
#endregion
#region Tx
        private byte[] FormatPacket(uint frame, byte dimming, string data = "")
        {
            lock (txLockObj)
            {
                List<byte> commandBytes = new List<byte>();

                //ERTD does not have a minimum, so do not use column offset here
                string rtd = String.Format(System.Globalization.CultureInfo.InvariantCulture, "\r{0}{1,2:d2}{2}{3}  ", Convert.ToChar(this.lastTxFrameChangedFlag), (frame % 100), Convert.ToChar(dimming), frame / 100);
                commandBytes.AddRange(System.Text.Encoding.ASCII.GetBytes(rtd));
                commandBytes.AddRange(this.encoding.GetBytes(data));
                commandBytes.Add(0x04);

                //Increment the framechange flag
                this.lastTxFrameChangedFlag++;
                //Wrap the framechange flag
                if (this.lastTxFrameChangedFlag > 57)
                {
                    this.lastTxFrameChangedFlag = 48;
                }
                this.lastTxSelectedFrame = frame;
                this.lastTxBrightness = dimming;

                return commandBytes.ToArray();
            }
        }

        /// <summary>
        /// Transmit real-time data and formats the specified data to the selected frame using the specified dimming mode.  Non-dimming modes will be ignored.
        /// </summary>
        /// <param name="frame">The frame to write to.</param>
        /// <param name="dimmingMode">The dimming mode to use, Manual Bright and Manual Dim are the only valid options</param>
        /// <param name="data">The data to sent.</param>
        /// <returns>True if the data was sent successfully, false otherwise.</returns>
        public bool SendFrameDimmingData(uint frame, DimmingMode dimmingMode, string data)
        {
            if (frame > 999)
            {
                throw new System.ArgumentException("Frame number exceeds 999.");
            }
            if (dimmingMode != DimmingMode.ManualBright && dimmingMode != DimmingMode.ManualDim)
            {
                throw new System.ArgumentException("Dimming mode is not valid.");
            }
            lock (this.txLockObj)
            {
                byte brightness = 0;
                if (dimmingMode == DimmingMode.ManualBright)
                {
                    brightness = 0x32;
                }
                else if (dimmingMode == DimmingMode.ManualDim)
                {
                    brightness = 0x33;
                }
                else
                {
                    return false;
                }
                byte[] packet = FormatPacket(frame, brightness, data);
                return this.CommStream.SendData(packet);
            }
        }
        /// <summary>
        /// Set the dimming mode to Bright or Dim
        /// </summary>
        /// <param name="dimmingMode"></param>
        /// <returns></returns>
        public bool SendDimming(DimmingMode dimmingMode)
        {
            if (dimmingMode != DimmingMode.ManualBright && dimmingMode != DimmingMode.ManualDim)
            {
                throw new System.ArgumentException("Dimming mode is not valid.");
            }
            lock (this.txLockObj)
            {
                byte brightness = 0;
                if (dimmingMode == DimmingMode.ManualBright)
                {
                    brightness = 0x32;
                }
                else if (dimmingMode == DimmingMode.ManualDim)
                {
                    brightness = 0x33;
                }
                else
                {
                    return false;
                }
                byte[] packet = FormatPacket(this.lastTxSelectedFrame, brightness);
                return this.CommStream.SendData(packet);
            }
        }
        /// <summary>
        /// Transmit real-time data and formats the specified data to the selected frame using the default dimming mode.
        /// </summary>
        /// <param name="data">The data to send as a string.</param>
        /// <returns>True if the data was sent successfully, false otherwise.</returns>
        public bool SendData(string data)
        {
            lock (this.txLockObj)
            {
                byte[] packet = FormatPacket(this.lastTxSelectedFrame, this.lastTxBrightness, data);
                return this.CommStream.SendData(packet);
            }
        }
        /// <summary>
        /// Transmits select data command to the communications stream.
        /// </summary>
        /// <param name="data">The data to send as a string.</param>
        /// <returns>True if the data was sent successfully, false otherwise.</returns>
        public bool SendSendData(string data)
        {
            return SendData(data);
        }
        /// <summary>
        /// Transmits a select frame command to the communications stream.  
        /// This will update the display with the contents of the specified frame.
        /// </summary>
        /// <param name="frameNumber">The 0 based frame number to make current.</param>
        /// <returns>True if the data was sent successfully, false otherwise.</returns>
        public bool SendSelectFrame(UInt32 frameNumber)
        {
            lock (this.txLockObj)
            {
                byte[] packet = FormatPacket(frameNumber, this.lastTxBrightness);
                return this.CommStream.SendData(packet);
            }
        }
        #endregion
        #region IEquatable
        /// <summary>
        /// Compares two RtdProtocol objects.
        /// </summary>
        /// <param name="obj">An object of type RtdProtocol to compare</param>
        /// <returns>True if the values are equal.</returns>
        public override bool Equals(object obj)
        {
            SrtdProtocol proto = obj as SrtdProtocol;
            if (proto == null)
            {
                return false;
            }
            if (this.Timeout != proto.Timeout)
            {
                return false;
            }
            if (this.lastRxBrightness != proto.lastRxBrightness)
            {
                return false;
            }
            if (this.lastRxFrameChangedFlag != proto.lastRxFrameChangedFlag)
            {
                return false;
            }
            if (this.lastRxSelectedFrame != proto.lastRxSelectedFrame)
            {
                return false;
            }
            if (this.lastTxSelectedFrame != proto.lastTxSelectedFrame)
            {
                return false;
            }
            if (this.lastTxBrightness != proto.lastTxBrightness)
            {
                return false;
            }
            if (this.lastTxFrameChangedFlag != proto.lastTxFrameChangedFlag)
            {
                return false;
            }
            return base.Equals(obj);
        }
        /// <summary>
        /// Gets the hash code for this object based on its member variables.
        /// </summary>
        /// <returns>A System.Int32 hash code for this object.</returns>
        public override int GetHashCode()
        {
            int hashCode = base.GetHashCode();
            hashCode ^= this.Timeout.GetHashCode();
            hashCode ^= this.lastRxBrightness.GetHashCode();
            hashCode ^= this.lastRxFrameChangedFlag.GetHashCode();
            hashCode ^= this.lastRxSelectedFrame.GetHashCode();
            hashCode ^= this.lastTxSelectedFrame.GetHashCode();
            hashCode ^= this.lastTxBrightness.GetHashCode();
            hashCode ^= this.lastTxFrameChangedFlag.GetHashCode();
            return hashCode;
        }
        #endregion
        #region Serialization
#if !NETCF
        protected SrtdProtocol(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            this.Timeout = (int)info.GetValue("Timeout", typeof(int));
            _timer = new System.Threading.Timer(new System.Threading.TimerCallback(MyTimerCallback), this, Timeout, 0);
        }
        /// <summary>
        /// Gets the object data to serialize.
        /// </summary>
        /// <param name="info">serialization info</param>
        /// <param name="context">streaming context</param>
        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            base.GetObjectData(info, context);
            info.AddValue("Timeout", this.Timeout);
        }
#endif
#endregion
        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if(disposing)
                {
                    if (_timer != null)
                    {
                        _timer.Dispose();
                        _timer = null;
                    }
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
