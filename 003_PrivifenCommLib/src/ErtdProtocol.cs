using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Globalization;

namespace Privifen.CommLib
{
    /// <summary>
    /// The ERTD Protocol as stated in the May 2004 standard.  Default is non-backward
    /// compatible.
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
    public class ErtdProtocol : ProtocolBase, ISerializable, IErtdProtocol, IProtocolBase, IEquatable<ErtdProtocol>
    {
        #region "Members"

        /// <summary>
        /// Guards frame building and the label step in ErtdTransport.
        /// </summary>
        [NonSerialized]
        private readonly object txLockObj = new Object();

        /// <summary>
        /// Used for outgoing headers and plain data, and for decoding text fields on receive. The
        /// constructors replace this initializer with a single-byte code page.
        /// </summary>
        [NonSerialized]
        private Encoding encoding = Encoding.Default;
        /// <summary>
        /// Gets or sets the encoding. (Null byte forbidden when using Unicode, UTF7, or UTF32)
        /// </summary>
        /// <value>The encoding.</value>
        [XmlIgnore]
        public Encoding Encoding
        {
            get { return encoding; }
            set { encoding = value; }
        }

        /// <summary>
        /// Sent as byte 1 of every frame.
        /// </summary>
        private char txCmdLable = '0';
        /// <summary>
        /// Gets or sets the TX command lable. (0-9 are legal values)
        /// </summary>
        /// <value>The TX command lable.</value>
        public Char TxCommandLabel
        {
            get { return (txCmdLable); }
            set
            {
                // Values outside '0'–'9' are ignored without error and the label stays as it was.
                // '0' turns off label stepping in ErtdTransport.
                if (value >= '0' && value <= '9')
                {
                    txCmdLable = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to set packet length.
        /// </summary>
        /// <value><c>true</c> if [set packet length]; otherwise, <c>false</c>.</value>
        public Boolean SetPacketLength { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [ignore packet length].
        /// </summary>
        /// <value><c>true</c> if [ignore packet length]; otherwise, <c>false</c>.</value>
        public Boolean CheckPacketLength { get; set; } = true;


        /// <summary>
        /// Gets or sets a value indicating whether [use UTF8] encoding.
        /// </summary>
        /// <value><c>true</c> if [use UTF8]; otherwise, <c>false</c>.</value>
        public Boolean UseUTF8 { get; set; }

        #region <aes/des key/iv>
        /// <summary>
        /// The current keys encrypt outgoing data and decrypt packets whose key version is not in
        /// the table.
        /// </summary>
        [XmlIgnore]
        private byte[] currentAESEncryptionKey = Encoding.ASCII.GetBytes("NotTheEncryptKey").Take(16).ToArray();
        /// <summary>
        /// Replaced by a random IV in every public constructor and before each encrypted send.
        /// </summary>
        [NonSerialized]
        private byte[] AESEncryptionIV = { 65, 66, 67, 68, 69, 70, 71, 72, 73, 74, 75, 76, 77, 78, 79, 80 };
        /// <summary>
        /// Sent as two digits, so it stays within 0–99.
        /// </summary>
        private int currentAESKeyVersion = 0;
        [NonSerialized]
        private readonly Dictionary<int, byte[]> AESKeyTable = new Dictionary<int, byte[]>();

        [XmlIgnore]
        private byte[] currentDESEncryptionKey = Encoding.ASCII.GetBytes("NotTheEncryptKey").Take(8).ToArray();
        [NonSerialized]
        private byte[] DESEncryptionIV = { 65, 66, 67, 68, 69, 70, 71, 72 };
        private int currentDESKeyVersion = 0;
        [NonSerialized]
        private readonly Dictionary<int, byte[]> DESKeyTable = new Dictionary<int, byte[]>();
        #endregion <aes/des key/iv>

        /// <summary>
        /// Guards the receive buffers, Source and the last-command fields, and stays held while
        /// handlers run.
        /// </summary>
        [NonSerialized]
        private readonly object rxLockObj = new Object();
        /// <summary>
        /// The last received command and label, set by ProcessProtocol and copied into every
        /// event's args. They are meaningful only while rxLockObj is held.
        /// </summary>
        [NonSerialized]
        private ErtdCmd _ErtdCmd = ErtdCmd.ErtdCmdNull;
        [NonSerialized]
        private int rxCommandId;

        /// <summary>
        /// Expected total length per source, taken from each packet's length field; absent or 0
        /// means none is known.
        /// </summary>
        [NonSerialized]
        private readonly Dictionary<String, Int32> _packetLengthDictionary = new Dictionary<String, Int32>();

        protected Int32 GetSourceRxDataPacketLength(String source)
        {
            if (!_packetLengthDictionary.TryGetValue(source, out Int32 length))
            {
                return 0;
            }

            return length;
        }

        protected void SetSourceRxDataPacketLength(String source, Int32 value)
        {
            _packetLengthDictionary[source] = value;
        }

        #region Events
	/// <summary>
	/// Occurs when [event raw command] raised.
	/// </summary>
        public event EventHandler<ErtdRawCmdArgs> EventRawCommand;       
        /// <summary>
        /// Occurs when [event blank sign]. Uses ErtdBlankArgs.
        /// </summary>
        public event EventHandler<ErtdBlankArgs> EventBlankSign;
	/// <summary>
	/// Occurs when [event dimming] raised.
	/// </summary>
        public event EventHandler<ErtdDimmingArgs> EventDimming;
	/// <summary>
	/// Occurs when [event play file]. Uses ErtdPlayFileArgs.
	/// </summary>        
        public event EventHandler<ErtdPlayFileArgs> EventPlayFile;
	/// <summary>
	/// Occurs when [event selected frame]. Uses ErtdFrameArgs.
	/// </summary>
        public event EventHandler<ErtdFrameArgs> EventSelectedFrame;
	/// <summary>
	/// Occurs when [event real time data]. Uses ErtdDataArgs.
	/// </summary>
	public event EventHandler<ErtdDataArgs> EventRealTimeData;

	/// <summary>
	/// Occurs when [event capture sequence]. Uses ErtdCaptureRTDArgs.
	/// </summary>
        public event EventHandler<ErtdCaptureRTDArgs> EventCaptureSequence;
	/// <summary>
	/// Occurs when [event play schedule]. Uses ErtdFileSpecArgs.
	/// </summary>
        public event EventHandler<ErtdFileSpecArgs> EventPlaySchedule;
	/// <summary>
	/// Occurs when [event end schedule]. Uses ErtdSignArgs.
	/// </summary>
        public event EventHandler<ErtdSignArgs> EventEndSchedule;
	/// <summary>
	/// Occurs when [event blank data]. Uses ErtdBlankRtdDataArgs.
	/// </summary>
        public event EventHandler<ErtdBlankRtdDataArgs> EventBlankData;
       
        /// <summary>
        /// Occurs when [event window open]. Uses ErtdWindowArgs.
        /// </summary>
        public event EventHandler<ErtdWindowArgs> EventWindowOpen;

        /// <summary>
        /// Occurs when [event pause sign]. Uses ErtdSignArgs.
        /// </summary>
        public event EventHandler<ErtdSignArgs> EventPauseSign;

        /// <summary>
        /// Occurs when [event resume sign]. Uses ErtdSignArgs
        /// </summary>
        public event EventHandler<ErtdSignArgs> EventResumeSign;

        /// <summary>
        /// Occurs when [event loop queue]. Uses ErtdSignArgs.
        /// </summary>
        public event EventHandler<ErtdSignArgs> EventLoopQueue;
        /// <summary>
        /// Occurs when [event unloop queue]. Uses ErtdSignArgs.
        /// </summary>
        public event EventHandler<ErtdSignArgs> EventUnloopQueue;

	/// <summary>
	/// Occurs when [event queue sequence]. Uses ErtdQueueFileArgs.
	/// </summary>
        public event EventHandler<ErtdQueueFileArgs> EventQueueFile;
        /// <summary>
        /// Occurs when [event queue window]. Uses ErtdQueueWindowArgs.
        /// </summary>
        public event EventHandler<ErtdQueueWindowArgs> EventQueueWindow;

        /// <summary>
        /// Occurs when [event queue next]. Uses ErtdSignArgs.
        /// </summary>
        public event EventHandler<ErtdSignArgs> EventQueueNext;
        /// <summary>
        /// Occurs when [event queue clear]. Uses ErtdSignArgs.
        /// </summary>
        public event EventHandler<ErtdSignArgs> EventQueueClear;

        /// <summary>
        /// Occurs when [event timecode]. Uses ErtdTimecodeArgs.
        /// </summary>
        public event EventHandler<ErtdTimecodeArgs> EventTimecode;
        /// <summary>
        /// Occurs when [event tab sep data]. Uses ErtdDataArgs.
        /// </summary>
        public event EventHandler<ErtdDataArgs> EventTabSepData;

        /// <summary>
        /// Occurs when [event request servers]. Uses ErtdRequestServersArgs.
        /// </summary>
        public event EventHandler<ErtdRequestServersArgs> EventRequestServers;
        /// <summary>
        /// Occurs when [event list servers]. Uses ErtdListServersArgs.
        /// </summary>
        public event EventHandler<ErtdListServersArgs> EventListServers;

        /// <summary>
        /// Occurs when [event request files]. Uses ErtdRequestFilesArgs.
        /// </summary>
        public event EventHandler<ErtdRequestFilesArgs> EventRequestFiles;
        /// <summary>
        /// Occurs when [event list files]. Uses ErtdListFilesArgs.
        /// </summary>
        public event EventHandler<ErtdListFilesArgs> EventListFiles;

        /// <summary>
        /// Occurs when [event request queue]. Uses ErtdSignArgs.
        /// </summary>
        public event EventHandler<ErtdSignArgs> EventRequestQueue;
        /// <summary>
        /// Occurs when [event list queue]. Uses ErtdListQueueArgs.
        /// </summary>
        public event EventHandler<ErtdListQueueArgs> EventListQueue;

        /// <summary>
        /// Occurs when [event sync request]. Uses ErtdSyncRequestArgs.
        /// </summary>
        public event EventHandler<ErtdSyncRequestArgs> EventSyncRequest;

        /// <summary>
        /// Occurs when [event int request stats]. Uses ERTDIntRequestStatsArgs.
        /// </summary>
        public event EventHandler<ERTDIntRequestStatsArgs> EventIntRequestStats;

        /// <summary>
        /// Occurs when [event int request config]. Uses ERTDIntRequestConfigArgs.
        /// </summary>
        public event EventHandler<ERTDIntRequestConfigArgs> EventIntRequestConfig;

        /// <summary>
        /// Occurs when [event int config data]. Uses ERTDIntConfigDataArgs.
        /// </summary>
        public event EventHandler<ERTDIntConfigDataArgs> EventIntConfigData;

        /// <summary>
        /// Occurs when [event int list data]. Uses ERTDIntListDataArgs.
        /// </summary>
        public event EventHandler<ERTDIntListDataArgs> EventIntListData;

        /// <summary>
        /// Occurs when [event error number]. Uses ErtdErrorArgs.
        /// </summary>
        public event EventHandler<ErtdErrorArgs> EventErrorNumber;
        #endregion Events

        #endregion Members

        #region Constructor/Destructor

	/// <summary>
	/// Initializes a new instance of the <see cref="ErtdProtocol"/> class.
	/// </summary>
	/// <remarks>
	/// This constructor is required for serialization use only.
	/// Application code should use <see cref="ErtdProtocol(CommStreamBase)"/> to
	/// ensure the stream is required.
	/// </remarks>
	protected ErtdProtocol()
    {
            // Each instance gets its own random IVs and the single-byte default encoding. The
            // serialization constructor does neither.
            GenRandomDESEncryptionIV();
            GenRandomAESEncryptionIV();
            GetDefaultEncoding();
    }

	/// <summary>
	/// Initializes a new instance of the <see cref="ErtdProtocol"/> class.
	/// </summary>
	/// <param name="stream">The stream to use for communications.</param>
	public ErtdProtocol(CommStreamBase stream) : base(stream)
	{
            // Same setup as the parameterless constructor.
            GenRandomDESEncryptionIV();
            GenRandomAESEncryptionIV();
            GetDefaultEncoding();
        }

       
        #endregion Constructor/Destructor

        #region Functions

        /// <summary>
        /// Prefers the Windows-1252 code page. Where GetEncoding(1252) throws, as on runtimes
        /// without that code page registered, it falls back to ISO-8859-1 (28591). Both are
        /// single-byte, so header character positions equal byte positions. This replaces the
        /// Encoding.Default initializer.
        /// </summary>
        private void GetDefaultEncoding()
        {
            try
            {
                Encoding = Encoding.GetEncoding(1252);
            }
            catch
            {
                Encoding = Encoding.GetEncoding(28591);
            }
        }


        /// <summary>
        /// Handles the RxDataEvent event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Privifen.CommLib.CommDataEventArgs"/> instance containing the event data.</param>
        protected override void CommStream_RxDataEvent(object sender, CommDataEventArgs e)
        {
            AddRxData(e.Data, e.Source);
        }        

        /// <summary>
        /// Also resets the expected length, so a new buffer under the same source name does not
        /// inherit a stale one.
        /// </summary>
        protected override void RemoveSourcePacketBuffer(String sourceName)
        {
            base.RemoveSourcePacketBuffer(sourceName);
            SetSourceRxDataPacketLength(sourceName, 0);
        }

        /// <summary>
        /// Wraps a command in the transport frame: 0x16, the label digit, seven length bytes, the
        /// command bytes, two hex checksum digits and 0x17. Index 2 is always '0'; indices 3–8 hold
        /// the six-digit command length or zeros. The frame is the command length plus 12. Example:
        /// a 20-byte command gives a 32-byte frame with the checksum at 29–30 and 0x17 at 31.
        /// Returns null if building the frame throws.
        /// </summary>
        private byte[] ErtdTransport(byte[] Command)
        {
            try
            {
                // SOH(1) + nn(1) + LLLLLL(6) + STX(1) + Message + ETX(1) + JJ(1) + EOT(1)
                int txCommandLength = 12 + Command.Length;
                byte[] txBytes = new byte[txCommandLength];

                // Building the frame and stepping the label are atomic, so two threads never take
                // the same label. The send itself happens after the lock is released.
                lock (txLockObj)
                {
                    txBytes[0] = 0x16; //Start of Header

                    // Convert.ToByte on a char gives its character code, so label '3' goes out as
                    // the byte for the digit 3 and is read back as one ASCII digit.
                    txBytes[1] = Convert.ToByte(txCmdLable);

                    //Fill the Length Field with '0's.
                    for (int i = 0; i < 7; i++)
                        txBytes[2 + i] = 0x30;

                    // Without SetPacketLength the length field stays all '0'. The receiver then
                    // gets 0 from GetPacketLength and frames on the first 0x17. Only with the
                    // length set does the receiver keep embedded 0x16 and 0x17 bytes as data.
                    if (SetPacketLength)
                    {
                        //Fill the Packet length bytes.
                        byte[] length = Encoding.ASCII.GetBytes(String.Format("{0,6:d6}", Command.Length));
                        // The six digits overwrite indices 3–8, leaving index 2 as '0'.
                        Buffer.BlockCopy(length, 0, txBytes, 3, 6);
                    }

                    //Fill in the command data.
                    Buffer.BlockCopy(Command, 0, txBytes, 9, Command.Length);

                    // Calculate the check sum.
                    byte chkSum = 0;
                    // Sums label, length field and command (indices 1 through 8 + command length)
                    // into a byte, so the sum wraps modulo 256.
                    for (int i = 1; i < (Command.Length + 9); i++)
                    {
                        chkSum = (byte)(chkSum + txBytes[i]);
                    }

                    // Two uppercase hex digits in the invariant culture. Example: a running total
                    // of 0x1A3 leaves byte 0xA3, which is sent as "A3".
                    String strChkSum = String.Format(CultureInfo.InvariantCulture, "{0,2:X2}", chkSum);
                    txBytes[9 + Command.Length + 0] = Convert.ToByte(strChkSum[0]);
                    txBytes[9 + Command.Length + 1] = Convert.ToByte(strChkSum[1]);
                    // 23 is 0x17, the byte the receiver takes as the end of a packet.
                    txBytes[9 + Command.Length + 2] = 23;

                    // Label '0' never steps, so every frame carries '0'. Any other label steps
                    // once per frame and wraps from '9' to '1', never back to '0': '8', '9', '1',
                    // '2'.
                    if (txCmdLable != '0')
                        ++txCmdLable;
                    if (txCmdLable > '9')
                        txCmdLable = '1';

                    return txBytes;
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("ErtdTransport Error='" + e.ToString() + "'.");
            }

            return null;
        } // ErtdTransport

        /// <summary>
        /// Builds SOH, the three-digit command id, the header and then 0x04, all through Encoding.
        /// With the single-byte default code page, each character is one byte. That is what lets
        /// the receive side read fields at fixed byte offsets: command id at 10–12, header from 13.
        /// </summary>
        private Boolean ErtdSendCmd(ErtdCmd cmdId, String header)
        {
            AssertCommStreamOpen();
            if (CommStream != null)
            {
                //SOH(1) + DDD(3) + HEADER + ETX(1)
                String str = String.Format(CultureInfo.InvariantCulture, "{0,1}{1,3:d3}{2}{3,1}",
                    (Char)0x01, (Int32)cmdId, header, (Char)0x04);

                // Characters the encoding cannot represent do not survive this step. Text that may
                // hold them goes through NeedsUnicode and the Unicode or UTF-8 senders instead.
                Byte[] cmdBytes = Encoding.GetBytes(str);
                Byte[] buffer = ErtdTransport(cmdBytes);

                return CommStream.SendData(buffer);
            }
            return false;
        } //ErtdSendCmd

        /// <summary>
        /// The 0x02 marks where data begins, and FindStartOfData finds it by scanning forward from
        /// the header. A 0x02 inside the header would therefore be taken as the data start. Data
        /// may contain 0x04, because FindEndOfData scans backward from the end.
        /// </summary>
        private Boolean ErtdSendCmd(ErtdCmd cmdId, String header, String data)
        {
            AssertCommStreamOpen();
            if (CommStream != null)
            {
                //SOH(1) + DDD(3) + HEADER + STX(1) + DATA + ETX(1)
                String str = String.Format(CultureInfo.InvariantCulture, "{0,1}{1,3:d3}{2}{3,1}{4}{5,1}",
                    (Char)0x01, (Int32)cmdId, header, (Char)0x02, data, (Char)0x04);

                Byte[] cmdBytes = Encoding.GetBytes(str);
                Byte[] buffer = ErtdTransport(cmdBytes);

                return CommStream.SendData(buffer);
            }
            return false;
        } //ErtdSendCmd

        /// <summary>
        /// The header goes out as ASCII and only the data as UTF-16 little-endian, so the receiver
        /// still reads header fields at fixed offsets.
        /// </summary>
        private Boolean ErtdSendUnicodeCmd(ErtdCmd cmdId, String header, String data)
        {
            AssertCommStreamOpen();
            if (CommStream != null)
            {
                // Create packet for unicode data.
                SetPacketLength = true;
                // SetPacketLength has just been set true and stays set for every later frame from
                // this instance. UTF-16 text puts 0x00 and other low bytes, possibly 0x16 or 0x17,
                // into the payload, and only an announced length keeps the receiver from ending or
                // restarting on them. The capacity allows two bytes per character plus 6 for SOH,
                // three id digits, 0x02 and 0x04.
                List<Byte> ushortData = new List<Byte>((data.Length * 2) + header.Length + 6);

                // Fill in the header.
                Byte[] head = Encoding.ASCII.GetBytes(String.Format(CultureInfo.InvariantCulture, "{0,1}{1,3:d3}", (Char)0x01, (Int32)cmdId));
                ushortData.AddRange(head);

                // Fill in the rest of the header.
                Byte[] cmdHeader = Encoding.ASCII.GetBytes(header);
                ushortData.AddRange(cmdHeader);

                ushortData.Add(0x02);

                // Fill in the data.
                Byte[] message = Encoding.Unicode.GetBytes(data);
                ushortData.AddRange(message);

                ushortData.Add(0x04);

                // Now send the data.
                Byte[] buffer = ErtdTransport(ushortData.ToArray());
                return CommStream.SendData(buffer);
            }
            return false;
        }

        /// <summary>
        /// UTF-8 variant. Unlike the UTF-16 sender it leaves SetPacketLength as it is. The capacity
        /// is only an estimate, and the list grows when a character needs more than two bytes.
        /// </summary>
        private Boolean ErtdSendUtf8Cmd(ErtdCmd cmdId, String header, String data)
        {
            AssertCommStreamOpen();
            if (CommStream != null)
            {
                // Create packet for unicode data.
                List<Byte> utf8Data = new List<Byte>((data.Length * 2) + header.Length + 6);

                // Fill in the header.
                Byte[] head = Encoding.ASCII.GetBytes(String.Format(CultureInfo.InvariantCulture, "{0,1}{1,3:d3}", (Char)0x01, (Int32)cmdId));
                utf8Data.AddRange(head);

                // Fill in the rest of the header.
                Byte[] cmdHeader = Encoding.ASCII.GetBytes(header);
                utf8Data.AddRange(cmdHeader);

                utf8Data.Add(0x02);

                // Fill in the data.
                Byte[] message = Encoding.UTF8.GetBytes(data);
                utf8Data.AddRange(message);

                utf8Data.Add(0x04);

                // Now send the data.
                Byte[] buffer = ErtdTransport(utf8Data.ToArray());
                return CommStream.SendData(buffer);
            }
            return false;
        }
        /// <summary>
        /// Layout: header, two-digit key version, 8 IV characters, 0x02, Base64 of the encrypted
        /// UTF-8 text, then 0x04. The IV and Base64 characters are plain ASCII, so they never
        /// contain the 0x02 or 0x04 markers or the framing bytes. Returns false without sending
        /// when the current key is not 8, 16 or 24 bytes.
        /// </summary>
        private Boolean ErtdSendDESEncryptedCmd(ErtdCmd cmdId, String header, String data)
        {
            AssertCommStreamOpen();
            if (CommStream != null)
            {
                // Create packet for unicode data.
                List<Byte> ecryptedDataPacket = new List<Byte>((data.Length * 2) + header.Length + 6);

                // Fill in the header.
                Byte[] head = Encoding.ASCII.GetBytes(String.Format(CultureInfo.InvariantCulture, "{0,1}{1,3:d3}", (Char)0x01, (Int32)cmdId));
                ecryptedDataPacket.AddRange(head);

                // Fill in the rest of the header.
                Byte[] cmdHeader = Encoding.ASCII.GetBytes(header);
                ecryptedDataPacket.AddRange(cmdHeader);

                // The IV consists of Base64 characters, so ASCII text carries it byte for byte,
                // and the receiver copies those same bytes back as the IV.
                String ivString = Encoding.ASCII.GetString(DESEncryptionIV);
                // Fill in the IV.
                Byte[] initialVector = Encoding.ASCII.GetBytes(String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,8}", currentDESKeyVersion, ivString));

                // For the data command the version sits at 20–21 and the IV at 22–29, so the
                // receiver finds the 0x02 at 30.
                ecryptedDataPacket.AddRange(initialVector);

                ecryptedDataPacket.Add(0x02);

                // Encrypted data the data.
                Byte[] message = Encoding.UTF8.GetBytes(data);

                Byte[] encryptedData;
                // 8-byte keys use single DES and 16- or 24-byte keys use triple DES; decryption
                // applies the same split.
                if (currentDESEncryptionKey.Length == 8)
                {
                    encryptedData = Encryption.DESEncrypt(message, currentDESEncryptionKey, DESEncryptionIV);
                }
                else if (currentDESEncryptionKey.Length == 16 || currentDESEncryptionKey.Length == 24)
                {
                    encryptedData = Encryption.TrippleDESEncrypt(message, currentDESEncryptionKey, DESEncryptionIV);
                }
                else
                {
                    return false;
                }
                
                String base64Str = Convert.ToBase64String(encryptedData);
                Byte[] base64Bytes = Encoding.ASCII.GetBytes(base64Str);
                ecryptedDataPacket.AddRange(base64Bytes);

                ecryptedDataPacket.Add(0x04);

                // Now send the data.
                Byte[] buffer = ErtdTransport(ecryptedDataPacket.ToArray());
                return CommStream.SendData(buffer);
            }
            return false;
        }

        /// <summary>
        /// Same layout as the DES sender with a 16-character IV. For the data command the IV sits
        /// at 22–37 and the 0x02 at 38. Key length is checked when the key is set (16, 24 or 32
        /// bytes), not here.
        /// </summary>
        private Boolean ErtdSendAESEncryptedCmd(ErtdCmd cmdId, String header, String data)
        {
            AssertCommStreamOpen();
            if (CommStream != null)
            {
                // Create packet for unicode data.
                List<Byte> ecryptedDataPacket = new List<Byte>((data.Length * 2) + header.Length + 6);

                // Fill in the header.
                Byte[] head = Encoding.ASCII.GetBytes(String.Format(CultureInfo.InvariantCulture, "{0,1}{1,3:d3}", (Char)0x01, (Int32)cmdId));
                ecryptedDataPacket.AddRange(head);

                // Fill in the rest of the header.
                Byte[] cmdHeader = Encoding.ASCII.GetBytes(header);
                ecryptedDataPacket.AddRange(cmdHeader);

                String ivString = Encoding.ASCII.GetString(AESEncryptionIV);
                // Fill in the IV.
                Byte[] initialVector = Encoding.ASCII.GetBytes(String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,16}", currentAESKeyVersion, ivString));

                ecryptedDataPacket.AddRange(initialVector);

                ecryptedDataPacket.Add(0x02);

                // Encrypted data the data.
                Byte[] message = Encoding.UTF8.GetBytes(data);

                Byte[] encryptedData = Encryption.AESEncrypt(message, currentAESEncryptionKey, AESEncryptionIV);
                String base64Str = Convert.ToBase64String(encryptedData);
                Byte[] base64Bytes = Encoding.ASCII.GetBytes(base64Str);
                ecryptedDataPacket.AddRange(base64Bytes);

                ecryptedDataPacket.Add(0x04);

                // Now send the data.
                Byte[] buffer = ErtdTransport(ecryptedDataPacket.ToArray());
                return CommStream.SendData(buffer);
            }
            return false;
        }

        /// <summary>
        /// Each IV byte is one of the 64 Base64 characters, not a full random byte. The 8 random
        /// bytes encode to 12 characters and the first 8 are kept. Text form lets the IV travel in
        /// the ASCII header.
        /// </summary>
        public void GenRandomDESEncryptionIV()
        {
            Byte[] rndBytes = Encryption.GenerateRandomNumber(8);
            DESEncryptionIV = Encoding.ASCII.GetBytes(Convert.ToBase64String(rndBytes)).Take(8).ToArray();
        }

        /// <summary>
        /// 16 random bytes encode to 24 Base64 characters, and the first 16 become the IV.
        /// </summary>
        public void GenRandomAESEncryptionIV()
        {
            Byte[] rndBytes = Encryption.GenerateRandomNumber(16);
            AESEncryptionIV = Encoding.ASCII.GetBytes(Convert.ToBase64String(rndBytes)).Take(16).ToArray();
        }

        /// <summary>
        /// The sign is written as two digits (5 becomes "05") and read back at 13–14.
        /// </summary>
        private Boolean ERTDSendSignCmd(ErtdCmd Cmd, UInt32 sign)
        {
            //AA
            String header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}", sign);
            return ErtdSendCmd(Cmd, header);
        } //ERTDSendSignCmd());

        /// <summary>
        /// Either name needing Unicode sends both through the Unicode path.
        /// </summary>
        private Boolean NeedsUnicode(String library, String fileName)
        {
            if (NeedsUnicode(fileName))
                return true;
            if (NeedsUnicode(library))
                return true;
            return false;
        }

        /// <summary>
        /// Side effect: a Unicode or UTF-8 Encoding always selects the Unicode path and sets
        /// UseUTF8 to match, which later sends read. For any other encoding, text needs Unicode
        /// when encoding and decoding it does not return the same string, i.e. some character has
        /// no code in that encoding.
        /// </summary>
        private Boolean NeedsUnicode(String data)
        {
            if (Encoding.Equals(Encoding.Unicode))
            {
                UseUTF8 = false;
                return true;
            }
            else if (Encoding.Equals(Encoding.UTF8))
            {
                UseUTF8 = true;
                return true;
            }
            Byte[] bytes = Encoding.GetBytes(data);
            if (!data.Equals(Encoding.GetString(bytes)))
                return true;
            return false;
        }

        /// <summary>
        /// ERTDs the blank (Sign Blank)
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <returns></returns>
        public Boolean ERTDBlank(UInt32 sign)
        {
            return (ERTDSendSignCmd(ErtdCmd.ErtdCmdBlank, sign));
        }
        /// <summary>
        /// ERTDs the blank (playDefault).
        /// </summary>
        /// <param name="sign">The sign.</param>
        /// <param name="playDefault">if set to <c>true</c> [play default].</param>
        /// <returns></returns>
        public Boolean ERTDBlank(UInt32 sign, Boolean playDefault)
        {
            //AA + B
            String header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,1:d1}", sign, Convert.ToInt32(playDefault));
            // Convert.ToInt32 on a bool gives 1 or 0, which ProcessBlank reads back at 15.
            return (ErtdSendCmd(ErtdCmd.ErtdCmdBlank, header));

        }

        /// <summary>
        /// ERTDs the dimming (Sign Dimming Control)
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <param name="dimmingControl">The dimming control.</param>
        /// <returns></returns>
        public Boolean ERTDDimming(UInt32 sign, DimmingMode dimmingControl)
        {
            // Manual mode needs a value, and only the overload with options can send one.
            if (dimmingControl == DimmingMode.Manual)
            {
                throw new InvalidOperationException("Cannot set manual mode without value option.");
            }

            //AA + BB for non-manual mode
            String header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,2:d2}", sign, (Int32)dimmingControl);
            return (ErtdSendCmd(ErtdCmd.ErtdCmdDim, header));
        }

        /// <summary>
        /// ERTDs the dimming (Sign Dimming Control)
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <param name="dimmingControl">The dimming control.</param>
        /// <param name="options">Additional values based on requested dimming mode.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">options</exception>
        public Boolean ERTDDimming(UInt32 sign, DimmingMode dimmingControl, DimmingOptions options)
        {
            if (options == null)
            {
                throw new ArgumentNullException("options");
            }

            // Signed offsets use "000;-00". Zero and positive values get three digits and
            // negatives get a minus sign and two digits, so 5 becomes "005" and -5 becomes "-05".
            // Values from -99 to 999 stay three characters, which is what ProcessDimming reads
            // back.
            String header;
            if (dimmingControl == DimmingMode.Manual)
            {
                //AA + BB + CCC for manual mode
                if ((options.DimValue == null) || (!options.DimValue.HasValue))
                {
                    throw new InvalidOperationException("Cannot set manual mode without value option.");
                }
                // Sign is at 13–14, mode at 15–16 and the value at 17–19.
                header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,2:d2}{2,3:d3}", sign, (Int32)dimmingControl, options.DimValue.Value);
            }
            // Photcell mode
            else if (dimmingControl == DimmingMode.PhotocellDirect && (options.PhotocellOffset != null) && options.PhotocellOffset.HasValue &&
                (options.MinValue != null) && options.MinValue.HasValue && (options.MaxValue != null) && options.MaxValue.HasValue)
            {
                //AA + BB + XCCC + CCC + CCC for PhotoCell
                header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,2:d2}{2}{3,3:d3}{4,3:d3}",
                    sign, (Int32)dimmingControl, options.PhotocellOffset.Value.ToString("000;-00", CultureInfo.InvariantCulture), 
                    options.MinValue.Value, options.MaxValue.Value);
            }
            else if (dimmingControl == DimmingMode.PhotocellDirect && (options.PhotocellOffset != null) && options.PhotocellOffset.HasValue)
            {
                //for PhotocellDirect, use the default photocell offset settings
                header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,2:d2}{2}",
                    sign, (Int32)dimmingControl, options.PhotocellOffset.Value.ToString("000;-00", CultureInfo.InvariantCulture));
            }
            else if (dimmingControl == DimmingMode.Scheduled && (options.MinValue != null) && options.MinValue.HasValue &&
                (options.MaxValue != null) && options.MaxValue.HasValue)
            {
                //AA + BB + CCC + CCC for Scheduled
                header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,2:d2}{2,3:d3}{3,3:d3}",
                    sign, (Int32)dimmingControl, options.MinValue.Value, options.MaxValue.Value);
            }
            else if (dimmingControl == DimmingMode.Astronomical && (options.MinValue != null) && options.MinValue.HasValue &&
                (options.MaxValue != null) && options.MaxValue.HasValue && (options.SunriseOffset != null) && options.SunriseOffset.HasValue &&
                (options.SunsetOffset != null) && options.SunsetOffset.HasValue)
            {
                //AA + BB + CCC + CCC + XCCC + XCCC for astronomical
                header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,2:d2}{2,3:d3}{3,3:d3}{4}{5}",
                    sign, (Int32)dimmingControl, options.MinValue.Value, options.MaxValue.Value, options.SunriseOffset.Value.ToString("000;-00", CultureInfo.InvariantCulture), 
                    options.SunsetOffset.Value.ToString("000;-00", CultureInfo.InvariantCulture));
            }
            else if (dimmingControl == DimmingMode.Astronomical && (options.MinValue != null) && options.MinValue.HasValue &&
                (options.MaxValue != null) && options.MaxValue.HasValue)
            {
                // Astronomical without both offsets sends only the limits.
                header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,2:d2}{2,3:d3}{3,3:d3}",
                    sign, (Int32)dimmingControl, options.MinValue.Value, options.MaxValue.Value);
            }
            else
            {
                // Any mode whose required options are missing falls back to sign and mode only.
                // This includes Scheduled without both limits, and PhotocellDirect without an
                // offset even when limits are given.
                header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,2:d2}", sign, (Int32)dimmingControl);
            }

            return ErtdSendCmd(ErtdCmd.ErtdCmdDim, header);
        }// end ERTDDimming()

        /// <summary>
        /// ERTDs the start sequence (Play File)
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <param name="displayMode">The display mode.</param>
        /// <param name="numberOfTimes">The number of times.</param>
        /// <param name="drive">Valid values: '0'-'9' and 'A'-'Z' and '\0' 
        /// for imbedded library\file specifications</param>
        /// <param name="library">The library.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public Boolean ERTDStartSequence(UInt32 sign, DisplayMode displayMode, Int32 numberOfTimes, Char drive, String library, String fileName, DateTime? playTime = null)
        {
            if (library == null)
            {
                throw new ArgumentNullException("library");
            }
            if (String.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("fileName is null or empty.");
            }

            // NeedsUnicode may change UseUTF8, which decides below between the UTF-8 and UTF-16
            // commands.
            Boolean needsUnicode = NeedsUnicode(library, fileName);
            // Three layouts. Text needing Unicode, a name over 32 characters, or a play time goes
            // as tab-separated data. Names over 8 use 32-wide fixed fields; otherwise 8-wide
            // fields are used.
            if (needsUnicode || library.Length > 32 || fileName.Length > 32 || playTime != null)
            {
                String header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,1:d}{2,5:d5}", sign, displayMode, numberOfTimes);

                String data;
                if (playTime != null)
                {
                    // Time parts are not zero-padded: 09:05:03.007 goes out as "9:5:3.7". A '\0'
                    // drive still takes one character. Names must not contain tabs, because tabs
                    // separate the fields.
                    data = String.Format("{0,1}\t{1}\t{2}\t{3}:{4}:{5}.{6}", drive, library, fileName, playTime.Value.Hour, playTime.Value.Minute, playTime.Value.Second, playTime.Value.Millisecond);
                }
                else
                {
                    data = String.Format("{0,1}\t{1}\t{2}", drive, library, fileName);
                }

                if (UseUTF8)
                    return ErtdSendUtf8Cmd(ErtdCmd.ErtdCmdStartUtf8Sequence, header, data);

                return ErtdSendUnicodeCmd(ErtdCmd.ErtdCmdStartUnicodeSequence, header, data);
            }

            //AA + B + CCCCC + D + EEEEEEEE + FFFFFFFF
            if (library.Length > 8 || fileName.Length > 8)
            {
                // A string argument ignores the ":s32" format text. Alignment -32 pads on the
                // right to 32 but never shortens, so receive offsets hold only for names of at
                // most 32 characters. Longer names took the Unicode branch above.
                String header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,1:d}{2,5:d5}{3,1}{4,-32:s32}{5,-32:s32}",
                    sign, displayMode, numberOfTimes, drive, library, fileName);

                return (ErtdSendCmd(ErtdCmd.ErtdCmdStartLongSequence, header));
            }

            //AA + B + CCCCC + D + EEEEEEEE + FFFFFFFF
            String shortHeader = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,1:d}{2,5:d5}{3,1}{4,-8:s8}{5,-8:s8}",
                sign, displayMode, numberOfTimes, drive, library, fileName);

            // The 8-wide header is 25 characters, so the receiver finds the library at 22–29 and
            // the file name at 30–37.
            return (ErtdSendCmd(ErtdCmd.ErtdCmdStartSequence, shortHeader));
        }// end ERTDStartSequence

        /// <summary>
        /// The header is the sign without padding (5 becomes "5", 12 stays "12") followed by
        /// key=value pairs, each ending in a tab. Pairs follow Dictionary enumeration order, which
        /// is not defined. cmdParams must not be null.
        /// </summary>
        public Boolean FormatV7DiagnosticCommand(UInt32 sign, Dictionary<String, String> cmdParams)
        {
            //nnaaXXX=YYY[<tab>XXX=YYY<tab>XXX=YYY...]
            StringBuilder shadowCmd = new StringBuilder();

            //keysValPairs
            foreach (KeyValuePair<String, String> kvp in cmdParams)
            {
                shadowCmd.AppendFormat("{0}={1}\t", kvp.Key, kvp.Value);
            }
            String header = String.Format(CultureInfo.InvariantCulture, "{0}{1}", sign, shadowCmd.ToString());
            return ErtdSendCmd(ErtdCmd.ErtdCmdV7Diagnostics, header);
        }

        /// <summary>
        /// ERTDs the capture sequence (Capture Real-Time Data).
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <param name="sourceFile">The source file.</param>
        /// <param name="destinationFile">The destination file.</param>
        /// <param name="deleteExistingDestinationFile">if set to <c>true</c> [delete existing destination file].</param>
        /// <returns></returns>
        /// 
        public Boolean ERTDCaptureSequence(UInt32 sign, ErtdCaptureFileSpec sourceFile, ErtdCaptureFileSpec destinationFile, Boolean deleteExistingDestinationFile)
        {
            if (sourceFile == null)
            {
                throw new ArgumentNullException("sourceFile");
            }
            if (destinationFile == null)
            {
                throw new ArgumentNullException("destinationFile");
            }
            // Names over 32 are rejected because the fixed fields cannot hold them.
            if (sourceFile.Library.Length > 32 || sourceFile.Filename.Length > 32 || 
                destinationFile.Library.Length > 32 || destinationFile.Filename.Length > 32)
            {
                throw new ArgumentException("Library or Filename is longer than 32 characters.");
            }

            // The long layout is used when any of the four names exceeds 8. The source drive is at
            // 15, followed by library, file name and a four-digit frame; the destination follows
            // in the same form, then a 1 or 0 delete flag. The flag lands at 57 with 8-wide fields
            // and at 153 with 32-wide fields.
            if (sourceFile.Library.Length > 8 || sourceFile.Filename.Length > 8 ||
                destinationFile.Library.Length > 8 || destinationFile.Filename.Length > 8)
            {
                String longHeader = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,1}{2,-32:s32}{3,-32:s32}{4,4:d4}{5,1}{6,-32:s32}{7,-32:s32}{8,4:d4}{9}",
                    sign, sourceFile.DriveLetter, sourceFile.Library, sourceFile.Filename, sourceFile.FrameNumber, destinationFile.DriveLetter, destinationFile.Library,
                    destinationFile.Filename, destinationFile.FrameNumber, deleteExistingDestinationFile ? 1 : 0);
                return ErtdSendCmd(ErtdCmd.ErtdCmdCaptureLongRTD, longHeader);
            }

            String header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,1}{2,-8:s8}{3,-8:s8}{4,4:d4}{5,1}{6,-8:s8}{7,-8:s8}{8,4:d4}{9}",
                sign, sourceFile.DriveLetter, sourceFile.Library, sourceFile.Filename, sourceFile.FrameNumber, destinationFile.DriveLetter, destinationFile.Library,
                destinationFile.Filename, destinationFile.FrameNumber, deleteExistingDestinationFile ? 1 : 0);
            return ErtdSendCmd(ErtdCmd.ErtdCmdCaptureRTD, header);
        }//end ERTDCaptureSequence()

        /// <summary>
        /// ERTDs the open window (Windowing Control).
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <param name="window">The window.</param>
        /// <param name="windowCommand">The window command.</param>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <returns></returns>
        public Boolean ERTDOpenWindow(UInt32 sign, UInt32 window, ErtdWindowCmds windowCommand, Int32 row, Int32 column)
        {
            //AA + BB + C + DDDDDD + EEEEEE
            String header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,2:d2}{2,1}{3,6:d6}{4,6:d6}",
                sign, window, Convert.ToChar(windowCommand, CultureInfo.InvariantCulture), row, column);
            // Convert.ToChar on the enum sends its underlying value as one character, which
            // ProcessWindowOpen casts back. Row and column take six digits each; a negative value
            // takes seven ("-000005") and shifts the column.
            return ErtdSendCmd(ErtdCmd.ErtdCmdOpenCloseWindow, header);
        }// end ERTDOpenWindow()

        /// <summary>
        /// ERTDs the queue window (Queue Windowing Control LAST).
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <param name="window">The window.</param>
        /// <param name="windowCommand">The window command.</param>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <returns></returns>
        public Boolean ERTDQueueWindow(UInt32 sign, UInt32 window, ErtdWindowCmds windowCommand, Int32 row, Int32 column)
        {
            //AA + BB + C + DDDDDD + EEEEEE
            String header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,2:d2}{2,1}{3,6:d6}{4,6:d6}",
                sign, window, Convert.ToChar(windowCommand, CultureInfo.InvariantCulture), row, column);
            return ErtdSendCmd(ErtdCmd.ErtdCmdQueueOpenCloseWndLast, header);
        }// end ERTDQueueWindow()

        /// <summary>
        /// ERTDs the select frame (Select Frame).
        /// Sets the specified signs that are in the SINGLE_STEP display mode to the desired frame number.
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <param name="frameNumber">The frame number.</param>
        /// <returns></returns>
        public Boolean ERTDSelectFrame(UInt32 sign, Int32 frameNumber)
        {
            //AA + CCCC
            String header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,4:d4}", sign, frameNumber);
            // The frame number takes four digits at 15–18.
            return ErtdSendCmd(ErtdCmd.ErtdCmdSelectFrame, header);
        }// end ERTDSelectFrame()

        /// <summary>
        /// ERTDs the send data (Send Data).
        /// </summary>
        /// <param name="destination">The destination.</param>
        /// <param name="mode">The mode.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public Boolean ERTDSendData(BufferDestination destination, UpdateMode mode, UInt32 offset, String data)
        {
            // The offset is sent as five digits, so 99999 is the largest value that fits.
            if (offset > 99999)
            {
                throw new ArgumentOutOfRangeException("offset", "Offset must be less than 100000");
            }

            // NeedsUnicode may set UseUTF8 here, which picks between the UTF-8 and UTF-16 senders.
            if (NeedsUnicode(data))
            {
                if (UseUTF8)
                    return ERTDSendUtf8Data(destination, mode, offset, data);

                return ERTDSendUnicodeData(destination, mode, offset, data);
            }
            // The method group resolves to the three-argument ErtdSendCmd, the only overload
            // matching the Func signature.
            return SendMultipacketData(destination, mode, offset, data, this.ErtdSendCmd, ErtdCmd.ErtdCmdSendData, CommStream.MaxPacketSize);
        }

        /// <summary>
        /// Splits data by character count and reserves 25 characters per packet. That matches 12
        /// for the transport frame, 4 for SOH and the command id, 7 for the destination, mode and
        /// offset header, and 2 for 0x02 and 0x04. maxPacketSize must exceed 25, since the
        /// subtraction is unsigned. Example: maxPacketSize 1024 gives 999 characters per packet, so
        /// 2500 characters go out at offsets 0, 999 and 1998, the last with 502 characters.
        /// </summary>
        private Boolean SendMultipacketData(BufferDestination destination, UpdateMode mode, UInt32 offset, String data, Func<ErtdCmd, String ,String, Boolean> ertdSendTypeCmd, ErtdCmd cmd, UInt32 maxPacketSize)
        {
            //AA + B + CCCCC + DDD...
            UInt32 payloadSize = maxPacketSize - (8 + 5 + 9 + 3);
            if (data.Length > payloadSize)
            {
                // Large data needs to be broken into packets.
                UInt32 bufferIndex = 0;
                while (bufferIndex < data.Length)
                {
                    if (data.Length - bufferIndex > payloadSize)
                    {
                        String message = data.Substring((Int32)bufferIndex, (Int32)payloadSize);

                        // Since the display update mode would not make any sense if repeated on multiple packets, 
                        // we update it only once after the final packet, and disable it for all the preceding ones
                        //For instance, double-writing causes problems with the Win7 control
                        String header = String.Format(CultureInfo.InvariantCulture, "{0,1:d}{1,1:d}{2,5:d5}", destination, UpdateMode.DontUpdateDisplays, offset + bufferIndex);
                        // The send result of each earlier packet is discarded; only the final
                        // packet's result is returned.
                        ertdSendTypeCmd(cmd, header, message);
                    }
                    else
                    {
                        String message = data.Substring((Int32)bufferIndex);
                        // Each packet's offset is the start offset plus the characters already
                        // sent. It must stay within 99999 to fit the five-digit field.
                        String header = String.Format(CultureInfo.InvariantCulture, "{0,1:d}{1,1:d}{2,5:d5}", destination, mode, offset + bufferIndex);
                        return ertdSendTypeCmd(cmd, header, message);
                    }

                    bufferIndex = bufferIndex + payloadSize;
                }
            }
            else
            {
                // Single packet
                String header = String.Format(CultureInfo.InvariantCulture, "{0,1:d}{1,1:d}{2,5:d5}", destination, mode, offset);
                return ertdSendTypeCmd(cmd, header, data);
            }
            return false;
        }

        /// <summary>
        /// ERTDs the send unicode data (Send Unicode Data).
        /// </summary>
        /// <param name="destination">The destination.</param>
        /// <param name="mode">The mode.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public Boolean ERTDSendUnicodeData(BufferDestination destination, UpdateMode mode, UInt32 offset, String data)
        {
            if (offset > 99999)
            {
                throw new ArgumentOutOfRangeException("offset", "Offset must be less than 100000");
            }
            if (UseUTF8)
            {
                // With UseUTF8 set, this sends the UTF-8 command with the same halved budget.
                return SendMultipacketData(destination, mode, offset, data, ErtdSendUtf8Cmd, ErtdCmd.ErtdCmdSendUtf8Data, CommStream.MaxPacketSize / 2); 
            }
            // Halves the packet size because UTF-16 takes two bytes per character while the split
            // counts characters. Example: MaxPacketSize 1024 gives 512, then 487 characters or 974
            // data bytes per packet.
            return SendMultipacketData(destination, mode, offset, data, ErtdSendUnicodeCmd, ErtdCmd.ErtdCmdSendUnicodeData, CommStream.MaxPacketSize / 2);
        }

        /// <summary>
        /// ERTDs the send utf8 data (Send UTF8 Data).
        /// </summary>
        /// <param name="destination">The destination.</param>
        /// <param name="mode">The mode.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public Boolean ERTDSendUtf8Data(BufferDestination destination, UpdateMode mode, UInt32 offset, String data)
        {
            if (offset > 99999)
            {
                throw new ArgumentOutOfRangeException("offset", "Offset must be less than 100000");
            }
            return SendMultipacketData(destination, mode, offset, data, ErtdSendUtf8Cmd, ErtdCmd.ErtdCmdSendUtf8Data, CommStream.MaxPacketSize / 2); 
        }

        /// <summary>
        /// Encrypts the json text with and send.
        /// </summary>
        /// <param name="destination">The destination.</param>
        /// <param name="mode">The mode.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="data">The data.</param>
        public Boolean ERTDSendDESEncryptedData(BufferDestination destination, UpdateMode mode, UInt32 offset, String data)
        {
            if (offset > 99999)
            {
                throw new ArgumentOutOfRangeException("offset", "Offset must be less than 100000");
            }
            // One fresh IV per call, shared by every packet of the call.
            GenRandomDESEncryptionIV();
            //-10 is for protocol headers for DD EE, for some reason maxpacket.
            return SendMultipacketData(destination, mode, offset, data, ErtdSendDESEncryptedCmd, ErtdCmd.ErtdCmdSendDataDESEncrypted, GetMaxDESPacketSize());
        }

        public Boolean ERTDSendAESEncryptedData(BufferDestination destination, UpdateMode mode, UInt32 offset, String data)
        {
            if (offset > 99999)
            {
                throw new ArgumentOutOfRangeException("offset", "Offset must be less than 100000");
            }
            GenRandomAESEncryptionIV();
            return SendMultipacketData(destination, mode, offset, data, ErtdSendAESEncryptedCmd, ErtdCmd.ErtdCmdSendDataAESEncrypted, GetMaxAESPacketSize());
        }
      
        /// <summary>
        /// Halves the packet size and keeps 3/4 of that, because Base64 turns every 3 bytes into 4
        /// characters. It then reserves 10 for the two-digit key version and the 8-character IV.
        /// Example: 1024 gives 512, then 384, then 374, leaving 349 characters per packet after
        /// SendMultipacketData's 25.
        /// </summary>
        private UInt32 GetMaxDESPacketSize()
        {
            return CommStream.MaxPacketSize / 2 * 3 / 4 - 10;
        }

        /// <summary>
        /// Same as DES but reserves 18 for the version and the 16-character IV. Example: 1024 gives
        /// 366, then 341 characters per packet.
        /// </summary>
        private UInt32 GetMaxAESPacketSize()
        {
            return CommStream.MaxPacketSize / 2 * 3 / 4 - 18;
        }

        /// <summary>
        /// Send the current timecode to a sign.
        /// </summary>
        /// <param name="framerate"></param>
        /// <param name="timecode"></param>
        /// <returns></returns>
        public Boolean ERTDSendTimecode(FrameRate framerate, String timecode)
        {
            //CC
            String header = String.Format(CultureInfo.InvariantCulture, "{0}", Convert.ToInt32(framerate).ToString("D2"));
            return ErtdSendUtf8Cmd(ErtdCmd.ErtdCmdTimecode, header, timecode);
        }

        /// <summary>
        /// ERTDs the start schedule (Play File List).
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <param name="drive">Valid values: '0'-'9' and 'A'-'Z' to specify a drive letter or
        /// '\0' if library\file specifications are used.</param>
        /// <param name="library">The library.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public Boolean ERTDStartSchedule(UInt32 sign, Char drive, String library, String fileName)
        {
            if (library == null)
            {
                throw new ArgumentNullException("library");
            }
            if (String.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("fileName is null or empty.");
            }
            Boolean needsUnicode = NeedsUnicode(library, fileName);
            if (needsUnicode || library.Length > 32 || fileName.Length > 32)
            {
                String header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}", sign);
                // Same tab-separated data as ERTDStartSequence, without mode or count; the header
                // is just the two-digit sign.
                String data = String.Format("{0,1}\t{1}\t{2}", drive, library, fileName);
                if (UseUTF8)
                    return ErtdSendUtf8Cmd(ErtdCmd.ErtdCmdStartUtf8Schedule, header, data);

                return ErtdSendUnicodeCmd(ErtdCmd.ErtdCmdStartUnicodeSchedule, header, data);
            }

            //AA + CCCCC + DDDDDDDD + EEEEEEEE
            if (library.Length > 8 || fileName.Length > 8)
            {
                // No mode or count here: sign, then drive at 15, then the names from 16.
                String header =
                    String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,1}{2,-32:s32}{3,-32:s32}", sign, drive, library, fileName);

                return (ErtdSendCmd(ErtdCmd.ErtdCmdStartLongSchedule, header));
            }
            else
            {
                String header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,1}{2,-8:s8}{3,-8:s8}", sign, drive, library, fileName);

                return (ErtdSendCmd(ErtdCmd.ErtdCmdStartSchedule, header));
            }
        }// end ERTDStartSchedule

        /// <summary>
        /// ERTDs the end schedule (End Schedule). Do not use when playing a scedule and sending sequences with playtime values
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <returns></returns>
        public Boolean ERTDEndSchedule(UInt32 sign)
        {
            return (ERTDSendSignCmd(ErtdCmd.ErtdCmdEndSchedule, sign));
        } //ERTDEndSchedule()

        /// <summary>
        /// ERTDs the blank data. Use to create multiple blank entries that users can then send data too.
        /// </summary>
        /// <param name="destination">The destination.</param>
        /// <param name="mode">The mode.</param>
        /// <param name="blankInfo">The blank info.</param>
        /// <returns></returns>
        public Boolean ERTDBlankData(BufferDestination destination, UpdateMode mode, ErtdBlankData[] blankInfo)
        {
            if (blankInfo == null)
            {
                throw new ArgumentNullException("blankInfo");
            }

            // Always 102 characters: destination and mode digits, then ten offset/length pairs of
            // five digits each.
            StringBuilder blankDataInfo = new StringBuilder(102);
            blankDataInfo.AppendFormat(CultureInfo.InvariantCulture, "{0,1:d}{1,1:d}", destination, mode);

            foreach (ErtdBlankData entry in blankInfo)
            {
                if (entry == null)
                {
                    blankDataInfo.AppendFormat(CultureInfo.InvariantCulture, "{0,5:d5}{1,5:d5}", 0, 0);
                }
                else
                {
                    blankDataInfo.AppendFormat(CultureInfo.InvariantCulture, "{0,5:d5}{1,5:d5}", entry.Offset, entry.Length);
                }

                // Entries beyond the tenth are dropped. A null entry goes out as a zero pair and
                // counts as one of the ten.
                if (blankDataInfo.Length >= 102)
                {
                    break;
                }
            }

            // Pads with zero pairs. Example: three entries give 32 characters, so seven pairs are
            // added.
            while (blankDataInfo.Length < 102)
            {
                blankDataInfo.AppendFormat(CultureInfo.InvariantCulture, "{0,5:d5}{1,5:d5}", 0, 0);
            }

            return ErtdSendCmd(ErtdCmd.ErtdCmdBlankRTDData, blankDataInfo.ToString());
        }// end ERTDBlankData()

        /// <summary>
        /// Ertds the queue sequence.
        /// </summary>
        /// <param name="cmd">The CMD.</param>
        /// <param name="sign">The sign.</param>
        /// <param name="displayMode">The display mode.</param>
        /// <param name="count">The count.</param>
        /// <param name="drive">The drive.</param>
        /// <param name="library">The library.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="numberOfRuntimes">The number of times to run this frame before moving on to the next frame in the queue. WARNING: If Loop Queue mode is enabled,
        /// the system will repeat the last frame in a loop queue indefinitly.</param>
        /// <returns>
        ///   <c>true</c> if XXXX, <c>false</c> otherwise
        /// </returns>
        /// <exception cref="System.ArgumentException">File name is longer than 32 characters.</exception>
        private Boolean ErtdQueueSequence(ErtdCmd cmd, UInt32 sign, DisplayMode displayMode,
                UInt32 count, Char drive, String library, String fileName, UInt32? numberOfRuntimes = null)
        {
            // Library and file name must be non-null; the public callers check. Queue commands
            // always use 32-wide fields, which ProcessQueueSequence reads at 22 and 54.
            if (library.Length > 32 || fileName.Length > 32)
            {
                throw new ArgumentException("File name is longer than 32 characters.");
            }

            //AA + B + CCCCC + D + EEEEEEEE + FFFFFFFF
            String header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,1:d}{2,5:d5}{3,1}{4,-32:s32}{5,-32:s32}",
                sign, displayMode, count, drive, library, fileName);

            if (numberOfRuntimes != null)
            {
                // Clamped to 99999 so the five-digit run count never widens the header. It is
                // appended only when given, and the receiver reads it at 86.
                if (numberOfRuntimes.Value > 99999)
                {
                    numberOfRuntimes = 99999u;
                }
                header += String.Format(CultureInfo.InvariantCulture, "{0,5:d5}", numberOfRuntimes.Value);
            }

            return (ErtdSendCmd(cmd, header));
        }

        private Boolean ErtdQueueUnicodeSequence(ErtdCmd cmd, UInt32 sign, DisplayMode displayMode,
                UInt32 count, Char drive, String library, String fileName, UInt32? numberOfRuntimes = null)
        {
            //AA + B + CCCCC
            String header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,1:d}{2,5:d5}",
                sign, displayMode, count);

            if (numberOfRuntimes != null)
            {
                if (numberOfRuntimes.Value > 99999)
                {
                    numberOfRuntimes = 99999u;
                }
                header += String.Format(CultureInfo.InvariantCulture, "{0,5:d5}", numberOfRuntimes.Value);
            }

            //D + E + F
            String data = String.Format("{0,1}\t{1}\t{2}", drive, library, fileName);

            // Call Unicode Send.
            return (ErtdSendUnicodeCmd(ErtdCmd.ErtdCmdQueueUnicodeSequence, header, data));
        }

        /// <summary>
        /// ERTDs the queue sequence first (Queue Sequence FIRST).
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <param name="displayMode">The display mode.</param>
        /// <param name="count">The count.</param>
        /// <param name="drive">The drive.</param>
        /// <param name="library">The library.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="numberOfRuntimes">The number of times to run this frame before moving on to the next frame in the queue. WARNING: If Loop Queue mode is enabled,
        /// the system will repeat the last frame in a loop queue indefinitly.</param>
        /// <returns>
        ///   <c>true</c> if XXXX, <c>false</c> otherwise
        /// </returns>
        /// <exception cref="System.ArgumentNullException">library
        /// or
        /// fileName</exception>
        /// <exception cref="System.ArgumentException">fileName is null or empty.</exception>
        public Boolean ERTDQueueSequenceFirst(UInt32 sign, DisplayMode displayMode, UInt32 count, Char drive, String library, String fileName, UInt32? numberOfRuntimes = null)
        {
            if (library == null)
            {
                throw new ArgumentNullException("library");
            }
            if (String.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("fileName is null or empty.");
            }

            return ErtdQueueSequence(ErtdCmd.ErtdCmdQueueSequenceFirst, sign, displayMode, count, drive, library, fileName, numberOfRuntimes);
        }// end ERTDQueueSequenceFirst()

        /// <summary>
        /// ERTDs the queue sequence last (Queue Sequence LAST).
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <param name="displayMode">The display mode.</param>
        /// <param name="count">The count.</param>
        /// <param name="drive">The drive.</param>
        /// <param name="library">The library.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="numberOfRuntimes">The number of times to run this frame before moving on to the next frame in the queue. WARNING: If Loop Queue mode is enabled,
        /// the system will repeat the last frame in a loop queue indefinitly.</param>
        /// <returns>
        ///   <c>true</c> if XXXX, <c>false</c> otherwise
        /// </returns>
        /// <exception cref="System.ArgumentNullException">library
        /// or
        /// fileName</exception>
        /// <exception cref="System.ArgumentException">fileName is null or empty.</exception>
        public Boolean ERTDQueueSequenceLast(UInt32 sign, DisplayMode displayMode, UInt32 count, Char drive, String library, String fileName, UInt32? numberOfRuntimes = null)
        {
            if (library == null)
            {
                throw new ArgumentNullException("library");
            }
            if (String.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("fileName is null or empty.");
            }

            return ErtdQueueSequence(ErtdCmd.ErtdCmdQueueSequenceLast, sign, displayMode, count, drive, library, fileName, numberOfRuntimes);
        }// end ERTDQueueSequenceLast()

        /// <summary>
        /// ERTDs the queue next (Step Queue).
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <returns></returns>
        public Boolean ERTDQueueNext(UInt32 sign)
        {
            return (ERTDSendSignCmd(ErtdCmd.ErtdCmdQueueNext, sign));
        }//end ERTDQueueNext()

        /// <summary>
        /// ERTDs the clear queue (Clear Queue).
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <returns></returns>
        public Boolean ERTDClearQueue(UInt32 sign)
        {
            return (ERTDSendSignCmd(ErtdCmd.ErtdCmdClearQueue, sign));
        }//end ERTDClearQueue()

        /// <summary>
        /// ERTDs the pause (Pause Scrolling).
        /// </summary>
        /// <param name="sign">Number (1-32)</param>
        /// <returns></returns>
        public Boolean ERTDPause(UInt32 sign)
        {
            return (ERTDSendSignCmd(ErtdCmd.ErtdCmdPause, sign));
        }// end ERTDPause()

        /// <summary>
        /// ERTDs the resume (Resume Scrolling).
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <returns></returns>
        public Boolean ERTDResume(UInt32 sign)
        {
            return (ERTDSendSignCmd(ErtdCmd.ErtdCmdResume, sign));
        }// end ERTDResume()

        /// <summary>
        /// ERTDs the loop queue (Loop Queue).
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <returns></returns>
        public Boolean ERTDLoopQueue(UInt32 sign)
        {
            return (ERTDSendSignCmd(ErtdCmd.ErtdCmdLoopQueue, sign));
        }// end ERTDLoopQueue()

        /// <summary>
        /// ERTDs the un loop queue (UnLoop Queue).
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <returns></returns>
        public Boolean ERTDUnLoopQueue(UInt32 sign)
        {
            return (ERTDSendSignCmd(ErtdCmd.ErtdCmdUnLoopQueue, sign));
        }// end ERTDUnLoopQueue() 

        /// <summary>
        /// Ertds the send tab sep data.
        /// </summary>
        /// <param name="destination">The destination.</param>
        /// <param name="mode">The mode.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public Boolean ERTDSendTabSepData(BufferDestination destination, UpdateMode mode, Int32 offset, String data)
        {
            // Same header as send-data. ProcessTabSepData reads the data at fixed index 21, right
            // after the 0x02 at 20.
            String header = String.Format(CultureInfo.InvariantCulture, "{0,1:d}{1,1:d}{2,5:d5}", destination, mode, offset);
            return (ErtdSendCmd(ErtdCmd.ErtdCmdTSDData, header, data));
        }// end ERTDSendTabSepData()

        /// <summary>
        /// Ertds the request servers.
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <param name="requestType">Type of the request. Valid types are:
        /// <list type="bullet"><item><description>1 List Players</description></item>
        /// <item><description>5 List Priorities</description></item>
        /// <item><description>6 List Playlist</description></item>
        /// <item><description>20 List PATCHPLUS Servers</description></item>
        /// <item><description>21 List Serial Servers</description></item>
        /// <item><description>22 List Player Queues</description></item></list></param>
        /// <returns></returns>
        public Boolean ERTDRequestServers(UInt32 sign, ServerMode requestType)
        {
            //AA + BB
            String header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,2:d2}", sign, (Int32)requestType);
            // The request type takes two digits at 15–16.
            return (ErtdSendCmd(ErtdCmd.ErtdCmdRequestServers, header));
        }// end ERTDRequestServers()

        /// <summary>
        /// Ertds the send servers.
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <param name="requestType">Type of the request. Valid types are:
        /// <list type="bullet"><item><description>1 List Players</description></item>
        /// <item><description>5 List Priorities</description></item>
        /// <item><description>6 List Playlist</description></item>
        /// <item><description>20 List PATCHPLUS Servers</description></item>
        /// <item><description>21 List Serial Servers</description></item>
        /// <item><description>22 List Player Queues</description></item></list></param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public Boolean ERTDSendServers(UInt32 sign, ServerMode requestType, String data)
        {
            //AA + BB
            String header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,2:d2}", sign, (Int32)requestType);
            return (ErtdSendCmd(ErtdCmd.ErtdCmdListServers, header, data));
        }// end ERTDSendServers()

        /// <summary>
        /// Ertds the request files.
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <param name="requestType">Type of the request. Valid values are:
        /// <list type="bullet"><item><description>2 List Frames</description></item>
        /// <item><description>3 List Libraries</description></item>
        /// <item><description>4 List Sequences</description></item>
        /// <item><description>5 List Priorities</description></item>
        /// <item><description>6 List Playlist</description></item>
        /// <item><description>10 List Specific File or Library</description></item>
        /// <item><description>11 List Imbedded File or Library</description></item></list></param>
        /// <param name="server">The server.</param>
        /// <param name="library">The library.</param>
        /// <param name="extension">The extension.</param>
        /// <returns></returns>
        public Boolean ERTDRequestFiles(UInt32 sign, FileListMode requestType, String server, String library, String extension)
        {
            //AA + BB + CCC...CCC + DDDDDDDD + EEE
            String header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,2:d2}{2,-32:s32}{3,-32:s32}{4,-3:s3}", 
                sign, (Int32)requestType, server, library, extension);
            // Server and library take 32 characters each and the extension 3; the receiver reads
            // them at 17, 49 and 81. A longer value widens its field and shifts the ones after it.
            return (ErtdSendCmd(ErtdCmd.ErtdCmdRequestFiles, header));
        }// end ERTDRequestFiles()

        /// <summary>
        /// Ertds the list files.
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <param name="requestType">Type of the request. Valid values are:
        /// <list type="bullet"><item><description>2 List Frames</description></item>
        /// <item><description>3 List Libraries</description></item>
        /// <item><description>4 List Sequences</description></item>
        /// <item><description>5 List Priorities</description></item>
        /// <item><description>6 List Playlist</description></item>
        /// <item><description>10 List Specific File or Library</description></item>
        /// <item><description>11 List Imbedded File or Library</description></item></list></param>
        /// <param name="server">The server.</param>
        /// <param name="library">The library.</param>
        /// <param name="extension">The extension.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public Boolean ERTDListFiles(UInt32 sign, FileListMode requestType, String server, String library, String extension, String data)
        {
            //AA + BB + CCC...CCC + DDDDDDDD + EEE
            String header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,2:d2}{2,-32:s32}{3,-32:s32}{4,-3:s3}",
                sign, (Int32)requestType, server, library, extension);
            return (ErtdSendCmd(ErtdCmd.ErtdCmdListFiles, header, data));
        }// end ERTDListFiles()

        /// <summary>
        /// Ertds the request queue.
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <returns></returns>
        public Boolean ERTDRequestQueue(UInt32 sign)
        {
            //AA
            return (ERTDSendSignCmd(ErtdCmd.ErtdCmdRequestQueue, sign));
        }// end ERTDRequestQueue()

        /// <summary>
        /// Ertds the list queue.
        /// </summary>
        /// <param name="sign">Sign Number (1-32)</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public Boolean ERTDListQueue(UInt32 sign, String data)
        {
            String header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}", sign);
            return (ErtdSendCmd(ErtdCmd.ErtdCmdListQueue, header, data));
        }// end ERTDListQueue()                       

        /// <summary>
        /// Ertds the sync request.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="frame">The frame.</param>
        /// <returns></returns>
        public Boolean ERTDSyncRequest(UInt32 group, UInt32 frame)
        {
            // Group takes two digits and frame five; there is no sign field.
            String header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,5:d5}", group, frame);
            return (ErtdSendCmd(ErtdCmd.ErtdCmdSyncRequest, header));
        }// end ERTDSyncRequest()

        /// <summary>
        /// Ertds the interface request stats.
        /// </summary>
        /// <param name="interfaceName">Name of the interface.</param>
        /// <param name="formatName">Name of the format.</param>
        /// <param name="requestPlay">if set to <c>true</c> [request play].</param>
        /// <param name="requestPlayFile">The request play file.</param>
        /// <param name="rtdOffset">The RTD offset.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public Boolean ERTDInterfaceRequestStats(String interfaceName, String formatName, Boolean appendFormat, UInt32 rtdOffset, String data,
            Boolean requestPlay, RequestPlayFile requestPlayFile)
        {
            if (String.IsNullOrEmpty(interfaceName))
            {
                throw new ArgumentException("Error: The parameter interfaceName is null or empty.");
            }
            if (String.IsNullOrEmpty(formatName))
            {
                throw new ArgumentException("Error: The parameter formatName is null or empty.");
            }
            if (requestPlayFile == null)
            {
                throw new ArgumentNullException("requestPlayFile");
            }
            // The 32-character limits match the fixed fields.
            if (interfaceName.Length > 32)
            {
                throw new ArgumentException("Error: The parameter interfaceName is too long.");
            }
            if (formatName.Length > 32)
            {
                throw new ArgumentException("Error: The parameter formatName is too long.");
            }
            if (requestPlay)
            {
                if (requestPlayFile == null)
                {
                    throw new ArgumentException("Error: requestPlayFile parameter is null when requestPlay is true.");
                }
                if (requestPlayFile.Library == null)
                {
                    throw new ArgumentException("Error: The parameter requestPlayFile.Library is null.");
                }
                if (requestPlayFile.Filename == null)
                {
                    throw new ArgumentException("Error: The parameter requestPlayFile.Filename is null.");
                }
                if (requestPlayFile.Library.Length > 32)
                {
                    throw new ArgumentException("Error: The parameter requestPlayFile.Library is too long.");
                }
                if (requestPlayFile.Filename.Length > 32)
                {
                    throw new ArgumentException("Error: The parameter requestPlayFile.Filename is too long.");
                }
            }

            String playFile;
            if (requestPlay)
            {
                // The play-file block is 77 characters (2+1+5+1+32+32+4). When no play is
                // requested, 77 spaces hold its place so the fields after it keep their offsets.
                playFile = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}{1,1}{2,5:d5}{3,1}{4,-32:s32}{5,-32:s32}{6,4:d4}",
                    requestPlayFile.SignNumber, (Int32)requestPlayFile.DisplayMode, requestPlayFile.TimesToDisplay, requestPlayFile.DriveLetter,
                    requestPlayFile.Library, requestPlayFile.Filename, requestPlayFile.FrameNumber);
            }
            else
            {
                playFile = String.Format(CultureInfo.InvariantCulture, "{0,-77:s77}", " ");
            }

            // After the block come a five-digit offset, the interface and format names (32 each),
            // the append flag and eight spaces. The receiver reads the flag at 159 and data from
            // 169, after the 0x02 at 168.
            String header = String.Format(CultureInfo.InvariantCulture, "{0}{1,5:d5}{2,-32:s32}{3,-32:s32}{4,1}        ",
                //ERTDIntRequestStats
                playFile, rtdOffset, interfaceName, formatName, appendFormat ? 1 : 0);

            return ErtdSendCmd(ErtdCmd.ErtdCmdIntRequestStats, header, data);
        }// end ERTDInterfaceRequestStats()

        /// <summary>
        /// Ertds the interface request config.
        /// </summary>
        /// <param name="interfaceName">Name of the interface.</param>
        /// <returns></returns>
        public Boolean ERTDInterfaceRequestConfig(String interfaceName)
        {
            // The name is padded to 32 and followed by eight spaces; ProcessIntRequestConfig reads
            // it at 13–44.
            String header = String.Format(CultureInfo.InvariantCulture, "{0,-32:s32}        ", interfaceName);
            return ErtdSendCmd(ErtdCmd.ErtdCmdIntRequestConfig, header);
        }// end ERTDInterfaceRequestConfig()

        /// <summary>
        /// Ertds the interface config data.
        /// </summary>
        /// <param name="interfaceName">Name of the interface.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public Boolean ERTDInterfaceConfigData(String interfaceName, String data)
        {
            // Same 40-character header, so the 0x02 lands at 53, where ProcessIntConfigData starts
            // its search.
            String header = String.Format(CultureInfo.InvariantCulture, "{0,-32:s32}        ", interfaceName);
            return ErtdSendCmd(ErtdCmd.ErtdCmdIntConfigData, header, data);
        }// end ERTDInterfaceConfigData()

        /// <summary>
        /// Ertds the interface list data.
        /// </summary>
        /// <param name="interfaceName">Name of the interface.</param>
        /// <param name="teamName">Name of the team.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public Boolean ERTDInterfaceListData(String interfaceName, String teamName, String data)
        {
            // 72 header characters at 13–84, so the 0x02 lands at 85.
            String header = String.Format(CultureInfo.InvariantCulture, "{0,-32:s32}{1,-32:s32}        ", interfaceName, teamName);
            return ErtdSendCmd(ErtdCmd.ErtdCmdIntListData, header, data);
        }// end ERTDInterfaceListData()

        /// <summary>
        /// Ertds the send response.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <returns></returns>
        public Boolean ERTDSendResponce(ErrorCode errorCode)
        {
            // The code takes two digits at 13–14.
            String header = String.Format(CultureInfo.InvariantCulture, "{0,2:d2}", (Int32)errorCode);
            return (ErtdSendCmd(ErtdCmd.ErtdCmdErrorResponce, header));
        }// end ERTDSendResponce()

        /// <summary>
        /// Adds the RX data.
        /// </summary>
        /// <param name="rxData">The rx data.</param>
        private void AddRxData(Byte[] rxData, String source)
        {
            // A null chunk is ignored.
            if (rxData == null)
            {
                return;
            }

            // The outer lock keeps Source fixed for the whole chunk. The per-byte overload and
            // every event read Source, so another thread's data must not switch it mid-chunk.
            // Monitor locks are reentrant, so the inner lock on the same object does not deadlock.
            lock (rxLockObj)
            {
                // Source is shared instance state set per delivered chunk; events raised for this
                // data report it.
                Source = source;
                for (int i = 0; i < rxData.Length; i++)
                {
                    AddRxData(rxData[i]);
                }
            }
        }

        /// <summary>
        /// Adds the RX data.
        /// </summary>
        /// <param name="rxByte">The rx byte.</param>
        private void AddRxData(Byte rxByte)
        {
            try
            {
                lock (rxLockObj)
                {
                    // Packet buffer and expected length are kept per source, so interleaved data
                    // from several sources is assembled separately.
                    String source = Source;
                    List<Byte> rxDataStream = GetSourceRxData(source);
                    var packetLength = GetSourceRxDataPacketLength(source);

                    // A start byte (0x16) begins a new packet only when the buffer is empty or
                    // already holds at least the announced packet length. Once the length field
                    // has been read, a 0x16 inside the payload is kept as data and does not
                    // restart the packet. With length 0 (none announced, or CheckPacketLength
                    // off), every 0x16 restarts the buffer.
                    if (rxByte == 0x16 && ((rxDataStream.Count >= packetLength) || (rxDataStream.Count == 0)))
                    {
                        rxDataStream.Clear();
                        SetSourceRxDataPacketLength(source, 0);
                        rxDataStream.Add(rxByte);
                    }
                    else if (rxByte == 0x17 && rxDataStream.Count >= packetLength && rxDataStream.Count != 0)
                    {
                        rxDataStream.Add(rxByte);
                        Byte[] rxData = rxDataStream.ToArray();
                        // 12 bytes is the bare frame: start byte, label, seven length-field bytes,
                        // two checksum digits and the end byte.
                        if (rxData.Length >= 12)
                        {
                            UInt32 chkCalc = 0;
                            // Sums indices 1 through Length-4, the same span ErtdTransport sums:
                            // label, length field and command. The start byte, both checksum
                            // digits and the end byte are left out.
                            for (int i = 1; i < rxData.Length - 3; i++)
                            {
                                chkCalc += rxData[i];
                            }

                            // The checksum is the two hex digits just before the end byte.
                            String chkString = Encoding.ASCII.GetString(rxData, rxData.Length - 3, 2);
                            Int32 chkSum = SafeConvert.ToInt32(chkString, NumberStyles.HexNumber);

                            //We are casting from a UInt32 to an 8bit value.  We need to make certain we filter out
                            //only the 8 LSBs or conversion error could cause a mis-compare.
                            //This is a safety check in the case of 255, which is within 8 bits.
                            if (chkSum == (Int32)(chkCalc & 0xff))
                            {
                                // ProcessProtocol, and through it every event handler, runs on
                                // this thread while rxLockObj is held. A handler that blocks
                                // stalls reception for every source of this instance. The buffer
                                // is not cleared here; the next start byte clears it, because the
                                // count is then at or past the announced length.
                                ProcessProtocol(rxData);
                            }
                        }
                    }
                    else if (rxDataStream.Count > 0)
                    {
                        // Bytes that arrive before any start byte are dropped. After a start byte
                        // everything is appended, including bytes that follow a processed packet's
                        // end byte, until the next start byte clears the buffer.
                        rxDataStream.Add(rxByte);
                    }                   

                    // After the ninth byte (indices 0–8) the six-digit length field at 3–8 is
                    // complete, so the expected length is read once per packet.
                    if (rxDataStream.Count == 9)
                    {
                        SetSourceRxDataPacketLength(source, GetPacketLength(rxDataStream.ToArray()));
                    }

                    // Bounds each source's buffer to maxDataSize. On overflow the partial packet
                    // is discarded and the expected length is reset, so the next 0x16 starts
                    // cleanly.
                    if ((rxDataStream.Count + 1) > maxDataSize)
                    {
                        Trace.TraceWarning(String.Format("Received data size from {0} has grew to {1} bytes and has been cleared.",Source, rxDataStream.Count));
                        rxDataStream.Clear();
                        SetSourceRxDataPacketLength(source, 0);
                    }
                }
            }
            catch(Exception e)
            {
                // Exceptions from parsing or from handlers are logged and swallowed per byte, so
                // the caller's loop goes on with the remaining bytes.
                Trace.TraceError(e.ToString());
            }
        }

        /// <summary>
        /// Receive layout: 0 start byte, 1 label digit, 2–8 length field, 9 SOH, 10–12 command id,
        /// header from 13. The last four bytes are 0x04, two checksum digits and the end byte.
        /// Example: a sign-only command is 19 bytes with the sign at 13–14.
        /// </summary>
        private ErrorCode ProcessProtocol(Byte[] rxData)
        {
            ErrorCode ret = ErrorCode.None;
            try
            {
                // At least the command id at 10–12 must be present.
                if (rxData.Length < 13)
                {
                    return ErrorCode.None;
                }

                // Convert id param to Int32
                String indexStr = Encoding.ASCII.GetString(rxData, 1, 1);
                // The label digit reaches handlers as CommandID.
                rxCommandId = SafeConvert.ToInt32(indexStr);

                // Ids outside the enum still cast. With no matching case, ret stays None and only
                // the raw event fires.
                _ErtdCmd = (ErtdCmd)GetUInt(rxData, 10, 3);

                // Need to pass RAW Command
                TriggerRawCommandEvent(rxData);

                // The raw event has already fired by now for every packet that passed the
                // checksum, including unknown ids and packets later rejected as too short.
                switch (_ErtdCmd)
                {
                    case ErtdCmd.ErtdCmdBlank:
                        ret = ProcessBlank(rxData);
                        break;

                    case ErtdCmd.ErtdCmdDim:
                        ret = ProcessDimming(rxData);
                        break;

                    case ErtdCmd.ErtdCmdStartSequence:
                        ret = ProcessPlaySequence(rxData, 8);
                        break;

                    case ErtdCmd.ErtdCmdStartLongSequence:
                        ret = ProcessPlaySequence(rxData, 32);
                        break;

                    case ErtdCmd.ErtdCmdStartUnicodeSequence:
                        ret = ProcessPlayUnicodeSequence(rxData);
                        break;

                    case ErtdCmd.ErtdCmdStartUtf8Sequence:
                        ret = ProcessPlayUtf8Sequence(rxData);
                        break;

                    case ErtdCmd.ErtdCmdSelectFrame:
                        ret = ProcessSelectedFrame(rxData);
                        break;

                    case ErtdCmd.ErtdCmdSendData:
                        ret = ProcessData(rxData);
                        break;

                    case ErtdCmd.ErtdCmdSendUnicodeData:
                        ret = ProcessUnicodeData(rxData);
                        break;

                    case ErtdCmd.ErtdCmdSendUtf8Data:
                        ret = ProcessUtf8Data(rxData);
                        break;

                    case ErtdCmd.ErtdCmdCaptureRTD:
                        ret = ProcessCaptureSequence(rxData, 8);
                        break;

                    case ErtdCmd.ErtdCmdCaptureLongRTD:
                        ret = ProcessCaptureSequence(rxData, 32);
                        break;

                    case ErtdCmd.ErtdCmdStartSchedule:
                        ret = ProcessPlaySchedule(rxData, 8);
                        break;

                    case ErtdCmd.ErtdCmdStartLongSchedule:
                        ret = ProcessPlaySchedule(rxData, 32);
                        break;

                    case ErtdCmd.ErtdCmdEndSchedule:
                        ret = ProcessEndSchedule(rxData);
                        break;

                    case ErtdCmd.ErtdCmdBlankRTDData:
                        ret = ProcessBlankData(rxData);
                        break;

                    case ErtdCmd.ErtdCmdOpenCloseWindow:
                        ret = ProcessWindowOpen(rxData);
                        break;

                    case ErtdCmd.ErtdCmdPause:
                        ret = ProcessPauseSign(rxData);
                        break;

                    case ErtdCmd.ErtdCmdResume:
                        ret = ProcessResumeSign(rxData);
                        break;

                    case ErtdCmd.ErtdCmdLoopQueue:
                        ret = ProcessLoopQueue(rxData);
                        break;

                    case ErtdCmd.ErtdCmdUnLoopQueue:
                        ret = ProcessUnloopQueue(rxData);
                        break;

                    case ErtdCmd.ErtdCmdQueueSequenceLast:
                        ret = ProcessQueueSequence(rxData);
                        break;

                    case ErtdCmd.ErtdCmdQueueOpenCloseWndLast:
                        ret = ProcessQueueWindow(rxData);
                        break;

                    case ErtdCmd.ErtdCmdQueueNext:
                        ret = ProcessQueueNext(rxData);
                        break;

                    case ErtdCmd.ErtdCmdClearQueue:
                        ret = ProcessQueueClear(rxData);
                        break;

                    case ErtdCmd.ErtdCmdQueueSequenceFirst:
                        ret = ProcessQueueSequence(rxData);
                        break;

                    case ErtdCmd.ErtdCmdQueueOpenCloseWndFirst:
                        ret = ProcessQueueWindow(rxData);
                        break;

                    case ErtdCmd.ErtdCmdTimecode:
                        ret = ProcessTimecode(rxData);
                        break;

                    case ErtdCmd.ErtdCmdTSDData:
                        ret = ProcessTabSepData(rxData);
                        break;

                    case ErtdCmd.ErtdCmdRequestServers:
                        ret = ProcessRequestServers(rxData);
                        break;

                    case ErtdCmd.ErtdCmdListServers:
                        ret = ProcessListServers(rxData);
                        break;

                    case ErtdCmd.ErtdCmdRequestFiles:
                        ret = ProcessRequestFiles(rxData);
                        break;

                    case ErtdCmd.ErtdCmdListFiles:
                        ret = ProcessListFiles(rxData);
                        break;

                    case ErtdCmd.ErtdCmdRequestQueue:
                        ret = ProcessRequestQueue(rxData);
                        break;

                    case ErtdCmd.ErtdCmdListQueue:
                        ret = ProcessListQueue(rxData);
                        break;

                    case ErtdCmd.ErtdCmdSendDataDESEncrypted:
                        ret = ProcessDESEncryptedData(rxData);
                        break;

                    case ErtdCmd.ErtdCmdSendDataAESEncrypted:
                        ret = ProcessAESEncryptedData(rxData);
                        break;

                    case ErtdCmd.ErtdCmdSyncRequest:
                        ret = ProcessSyncRequest(rxData);
                        break;

                    case ErtdCmd.ErtdCmdIntRequestStats:
                        ret = ProcessIntRequestStats(rxData);
                        break;

                    case ErtdCmd.ErtdCmdIntRequestConfig:
                        ret = ProcessIntRequestConfig(rxData);
                        break;

                    case ErtdCmd.ErtdCmdIntConfigData:
                        ret = ProcessIntConfigData(rxData);
                        break;

                    case ErtdCmd.ErtdCmdIntListData:
                        ret = ProcessIntListData(rxData);
                        break;

                    case ErtdCmd.ErtdCmdErrorResponce:
                        ret = ProcessErrorNumber(rxData);
                        break;
                }// end switch
            }
            catch (Exception e)
            {
                // A failure inside a handler is logged by message only, and the result stays None.
                Trace.TraceError(e.Message);
            }//end try-catch

            return ret;
        } // end ProcessProtocol()

        /// <summary>
        /// Triggers the raw command event.
        /// </summary>
        /// <param name="rxData">The rx data.</param>
        private void TriggerRawCommandEvent(Byte[] rxData)
        {
            // Handler exceptions are caught so a failing raw handler does not stop the specific
            // event.
            try
            {
                ErtdRawCmdArgs args = new ErtdRawCmdArgs();

                args.Source = Source;
                args.CommandID = rxCommandId;
                args.ErtdCmd = _ErtdCmd;
                args.Data = rxData;
                OnRawCommand(args);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Processes the blank.
        /// </summary>
        /// <param name="RxData">The rx data.</param>
        /// <returns></returns>
        private ErrorCode ProcessBlank(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 18)
            {
                return ErrorCode.InvalidCommand;
            }

            ErtdBlankArgs args = new ErtdBlankArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;
            args.SignNumber = GetSignNumber(RxData);
            // An optional play-default digit follows the sign at 15.
            if (RxData.Length > 18)
            {
                args.PlayDefault = Convert.ToBoolean(GetUInt(RxData, 15, 1));
            }
            OnBlankCommand(args);
            return ret;
        } // end ProcessBlank()

        /// <summary>
        /// Processes the dimming.
        /// </summary>
        /// <param name="RxData">The rx data.</param>
        /// <returns></returns>
        private ErrorCode ProcessDimming(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 21)
            {
                return ErrorCode.InvalidCommand;
            }

            ErtdDimmingArgs args = new ErtdDimmingArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);
            // Offsets mirror ERTDDimming: mode at 15–16, then three-character fields from 17.
            // Optional fields are read only when the packet reaches them; missing ones stay unset.
            args.DimmingMode = (DimmingMode)GetUInt(RxData, 15, 2);
            if (args.DimmingMode == DimmingMode.Manual)
            {
                if (RxData.Length < 23)
                {
                    return ErrorCode.InvalidCommand;
                }
                args.Options.DimValue = Convert.ToByte(GetUInt(RxData, 17, 3));
            }
            else if (args.DimmingMode == DimmingMode.PhotocellDirect && RxData.Length >= 23)
            {
                // Signed three-character field as written by "000;-00", e.g. "-05" becomes -5.
                args.Options.PhotocellOffset = Convert.ToInt16(GetInt(RxData, 17, 3));
                if (RxData.Length >= 29)
                {
                    args.Options.MinValue = (Byte)GetUInt(RxData, 20, 3);
                    args.Options.MaxValue = (Byte)GetUInt(RxData, 23, 3);
                }
            }
            else if (args.DimmingMode == DimmingMode.Scheduled && RxData.Length >= 26)
            {
                args.Options.MinValue = (Byte)GetUInt(RxData, 17, 3);
                args.Options.MaxValue = (Byte)GetUInt(RxData, 20, 3);
            }
            else if (args.DimmingMode == DimmingMode.Astronomical && RxData.Length >= 26)
            {
                args.Options.MinValue = (Byte)GetUInt(RxData, 17, 3);
                args.Options.MaxValue = (Byte)GetUInt(RxData, 20, 3);
                if (RxData.Length >= 32)
                {
                    args.Options.SunriseOffset = Convert.ToInt16(GetInt(RxData, 23, 3));
                    args.Options.SunsetOffset = Convert.ToInt16(GetInt(RxData, 26, 3));
                }
            }

            OnDimmingCommand(args);
            return ret;
        } // end ProcessDimming()

        /// <summary>
        /// Processes the play sequence.
        /// </summary>
        /// <param name="RxData">The rx data.</param>
        /// <param name="Length">The length.</param>
        /// <returns></returns>
        private ErrorCode ProcessPlaySequence(Byte[] RxData, Int32 Length)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 25 + (Length * 2))
            {
                return ErrorCode.InvalidCommand;
            }

            ErtdPlayFileArgs args = new ErtdPlayFileArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);
            // Mode is at 15, count at 16–20 and drive at 21. The library is at 22 and the file
            // name at 22+Length, where Length is 8 or 32. Trim removes the space padding.
            args.Mode = ConvertToDisplayMode(RxData[15]);
            args.Count = GetUInt(RxData, 16, 5);
            // The drive letter is upper-cased with the current culture.
            args.DriveLetter = Convert.ToChar(Encoding.GetString(RxData, 21, 1).ToUpper(CultureInfo.CurrentCulture).Substring(0, 1), CultureInfo.CurrentCulture);
            args.Library = Encoding.GetString(RxData, 22, Length).Trim();
            args.Filename = Encoding.GetString(RxData, 22 + Length, Length).Trim();

            OnPlayFileCommand(args);

            return ret;
        } // end ProcessPlaySequence()

        /// <summary>
        /// Any byte other than '1' or '2', including '0', maps to Continuous.
        /// </summary>
        private static DisplayMode ConvertToDisplayMode(Byte modeByte)
        {
            switch (Convert.ToChar(modeByte))
            {
                case '1':
                    return DisplayMode.SingleStep;
                case '2':
                    return DisplayMode.SelectedFrame;
                default:
                    return DisplayMode.Continuous;
            }
        }

        /// <summary>
        /// Processes the play unicode sequence.
        /// </summary>
        /// <param name="RxData">The rx data.</param>
        /// <returns></returns>
        private ErrorCode ProcessPlayUnicodeSequence(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 25)
            {
                return ErrorCode.InvalidCommand;
            }

            ErtdPlayFileArgs args = new ErtdPlayFileArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);
            args.Mode = ConvertToDisplayMode(RxData[15]);
            args.Count = GetUInt(RxData, 16, 5);

            // Sign, mode and count occupy 13–20, and the 0x02 sits at 21.
            String fileInfo = GetUnicodeData(RxData, 21);
            var splitFileInfo = fileInfo.Split('\t');
            if (splitFileInfo.Length < 3)
            {
                return ErrorCode.InvalidCommand;
            }

            // An empty first field throws here; ProcessProtocol logs it and no event is raised.
            // Only three fields are read, so a fourth play-time field is ignored.
            args.DriveLetter = splitFileInfo[0][0];
            args.Library = splitFileInfo[1];
            args.Filename = splitFileInfo[2];
            OnPlayFileCommand(args);

            return ret;
        }// end ProcessPlayUnicodeSequence()

        /// <summary>
        /// Processes the play UTF8 sequence.
        /// </summary>
        /// <param name="RxData">The rx data.</param>
        /// <returns></returns>
        private ErrorCode ProcessPlayUtf8Sequence(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 25)
            {
                return ErrorCode.InvalidCommand;
            }

            ErtdPlayFileArgs args = new ErtdPlayFileArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);
            args.Mode = ConvertToDisplayMode(RxData[15]);
            args.Count = GetUInt(RxData, 16, 5);

            String fileInfo = GetUtf8Data(RxData, 21);
            var splitFileInfo = fileInfo.Split('\t');
            if (splitFileInfo.Length < 3)
            {
                return ErrorCode.InvalidCommand;
            }

            args.DriveLetter = splitFileInfo[0][0];
            args.Library = splitFileInfo[1];
            args.Filename = splitFileInfo[2];
            OnPlayFileCommand(args);

            return ret;
        }

        private ErrorCode ProcessSelectedFrame(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 22)
            {
                return ErrorCode.InvalidCommand;
            }

            ErtdFrameArgs args = new ErtdFrameArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);
            // The frame number takes four digits at 15–18.
            args.FrameNumber = GetUInt(RxData, 15, 4);

            OnSelectFrameCommand(args);
            return ret;
        }

        private ErrorCode ProcessData(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 24)
            {
                return ErrorCode.InvalidCommand;
            }

            ErtdDataArgs args = new ErtdDataArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.Dest = ConverToBufferDestination(RxData[13]);
            args.Mode = ConvertToUpdateMode(RxData[14]);
            args.Offset = GetUInt(RxData, 15, 5);
            // The search starts at 20, where the 0x02 sits for this header, and the data ends at
            // the last 0x04; it is decoded with Encoding.
            args.Data = GetAsciiData(RxData, 20);

            OnUpdateDataCommand(args);
            return ret;
        }

        /// <summary>
        /// Anything other than '1' or '2' becomes DisplayBuffer.
        /// </summary>
        private static BufferDestination ConverToBufferDestination(Byte destByte)
        {
            Char destChar = Convert.ToChar(destByte);
            switch (destChar)
            {
                case '1':
                    return BufferDestination.CaptureBuffer;
                case '2':
                    return BufferDestination.BothBuffers;
                default:
                    return BufferDestination.DisplayBuffer;
            }
        }

        /// <summary>
        /// Converts to updatemode.
        /// </summary>
        /// <param name="modeByte">The mode byte.</param>
        /// <returns></returns>
        private UpdateMode ConvertToUpdateMode(Byte modeByte)
        {
            // Only '0' means don't update; any other byte updates.
            Char modeChar = Convert.ToChar(modeByte);
            if (modeChar == '0')
            {
                return UpdateMode.DontUpdateDisplays;
            }
            return UpdateMode.UpdateDisplays;
        }

        private ErrorCode ProcessUnicodeData(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 24)
            {
                return ErrorCode.InvalidCommand;
            }

            ErtdDataArgs args = new ErtdDataArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.Dest = ConverToBufferDestination(RxData[13]);
            args.Mode = ConvertToUpdateMode(RxData[14]);
            args.Offset = GetUInt(RxData, 15, 5);
            args.Data = GetUnicodeData(RxData, 20);

            OnUpdateDataCommand(args);
            return ret;
        }// end ProcessUnicodeData()

        /// <summary>
        /// Processes the utf8 data.
        /// </summary>
        /// <param name="RxData">The rx data.</param>
        /// <returns></returns>
        private ErrorCode ProcessUtf8Data(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 24)
            {
                return ErrorCode.InvalidCommand;
            }
            ErtdDataArgs args = new ErtdDataArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.Dest = ConverToBufferDestination(RxData[13]);
            args.Mode = ConvertToUpdateMode(RxData[14]);
            args.Offset = GetUInt(RxData, 15, 5);
            args.Data = GetUtf8Data(RxData, 20);

            OnUpdateDataCommand(args);
            return ret;
        }

        private ErrorCode ProcessCaptureSequence(Byte[] RxData, Int32 Length)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 29 + (Length * 4))
            {
                return ErrorCode.InvalidCommand;
            }

            ErtdCaptureRTDArgs args = new ErtdCaptureRTDArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);

            args.SourceFile.DriveLetter = Convert.ToChar(Encoding.GetString(RxData, 15, 1).ToUpper(CultureInfo.CurrentCulture).Substring(0, 1), CultureInfo.CurrentCulture);
            args.SourceFile.Library = Encoding.GetString(RxData, 16, Length).Trim();
            args.SourceFile.Filename = Encoding.GetString(RxData, 16 + Length, Length).Trim();
            args.SourceFile.FrameNumber = GetUInt(RxData, 16 + (Length * 2), 4);

            // The destination block starts after the source drive, both names and the frame: 20 +
            // 2*Length, i.e. 36 or 84.
            Int32 destOffset = 16 + (Length * 2) + 4;

            args.DestinationFile.DriveLetter = Convert.ToChar(Encoding.GetString(RxData, destOffset, 1).ToUpper(CultureInfo.CurrentCulture).Substring(0, 1), CultureInfo.CurrentCulture);
            args.DestinationFile.Library = Encoding.GetString(RxData, destOffset + 1, Length).Trim();
            args.DestinationFile.Filename = Encoding.GetString(RxData, destOffset + 1 + Length, Length).Trim();
            args.DestinationFile.FrameNumber = GetUInt(RxData, destOffset + 1 + (Length * 2), 4);

            // The delete flag sits at 25 + 4*Length.
            destOffset += 1 + Length * 2 + 4;
            args.DeleteExistingDestinationSequence = SafeConvert.ToBool(Encoding.GetString(RxData, destOffset, 1));

            OnCaptureCommand(args);
            return ret;
        }

        private ErrorCode ProcessPlaySchedule(Byte[] RxData, Int32 Length)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 18 + Length * 2)
            {
                return ErrorCode.InvalidCommand;
            }
            ErtdFileSpecArgs args = new ErtdFileSpecArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);
            // Schedule commands carry no mode or count: drive at 15, names from 16.
            args.DriveLetter = Convert.ToChar(Encoding.GetString(RxData, 15, 1).ToUpper(CultureInfo.CurrentCulture).Substring(0, 1), CultureInfo.CurrentCulture);
            args.Library = Encoding.GetString(RxData, 16, Length).Trim();
            args.Filename = Encoding.GetString(RxData, 16 + Length, Length).Trim();

            OnPlayScheduleCommand(args);
            return ret;
        }

        private ErrorCode ProcessEndSchedule(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 18)
            {
                return ErrorCode.InvalidCommand;
            }

            ErtdSignArgs args = new ErtdSignArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);

            OnEndScheduleCommand(args);
            return ret;
        }

        private ErrorCode ProcessBlankData(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 29)
            {
                return ErrorCode.InvalidCommand;
            }
            ErtdBlankRtdDataArgs args = new ErtdBlankRtdDataArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.Dest = ConverToBufferDestination(RxData[13]);
            args.Mode = ConvertToUpdateMode(RxData[14]);

            // Reads up to ten pairs from 15 and stops when a whole pair would reach the 0x04 at
            // Length-4.
            for (Int32 i = 15, count = 0; count < 10 && i + 10 <= (RxData.Length - 4); i = i + 10, count++)
            {
                args.BlankData[count] = new ErtdBlankData();
                args.BlankData[count].Offset = GetUInt(RxData, i, 5);
                args.BlankData[count].Length = GetUInt(RxData, i + 5, 5);
            }

            OnBlankDataCommand(args);
            return ret;
        }

        private ErrorCode ProcessWindowOpen(Byte[] RxData)
        {

            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 30)
            {
                return ErrorCode.InvalidCommand;
            }

            ErtdWindowArgs args = new ErtdWindowArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);
            args.WindowNumber = GetUInt(RxData, 15, 2);
            // The single command character is cast back to the enum. Row (18–23) and column
            // (24–29) are read only when the packet reaches them.
            args.Command = (ErtdWindowCmds)Convert.ToChar(this.Encoding.GetString(RxData, 17, 1).ToUpper(CultureInfo.InvariantCulture).Substring(0, 1), CultureInfo.InvariantCulture);
            if (RxData.Length > 27)
            {
                args.Row = GetInt(RxData, 18, 6);
                if (RxData.Length > 33)
                {
                    args.Column = GetInt(RxData, 24, 6);
                }
            }
            OnWindowOpenCommand(args);
            return ret;
        }

        private ErrorCode ProcessPauseSign(Byte[] RxData)
        {

            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 18)
            {
                return ErrorCode.InvalidCommand;
            }
            ErtdSignArgs args = new ErtdSignArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);
            OnPauseSignCommand(args);
            return ret;
        }

        private ErrorCode ProcessResumeSign(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 18)
            {
                return ErrorCode.InvalidCommand;
            }
            ErtdSignArgs args = new ErtdSignArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);
            OnResumeSignCommand(args);
            return ret;
        }

        private ErrorCode ProcessLoopQueue(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 18)
            {
                return ErrorCode.InvalidCommand;
            }
            ErtdSignArgs args = new ErtdSignArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);
            OnLoopQueueCommand(args);
            return ret;
        }

        private ErrorCode ProcessUnloopQueue(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 18)
            {
                return ErrorCode.InvalidCommand;
            }
            ErtdSignArgs args = new ErtdSignArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);
            OnUnloopQueueCommand(args);
            return ret;
        }

        private ErrorCode ProcessQueueSequence(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 89)
            {
                return ErrorCode.InvalidCommand;
            }

            ErtdQueueFileArgs args = new ErtdQueueFileArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);
            args.Mode = ConvertToDisplayMode(RxData[15]);
            args.Count = GetUInt(RxData, 16, 5);

            args.DriveLetter = Convert.ToChar(Encoding.GetString(RxData, 21, 1).ToUpper(CultureInfo.CurrentCulture).Substring(0, 1), CultureInfo.CurrentCulture);
            args.Library = Encoding.GetString(RxData, 22, 32).Trim();
            args.Filename = Encoding.GetString(RxData, 54, 32).Trim();

            Int32 extraRunTimeIndex = 22 + 32 + 32; // 86
            if (RxData.Length >= extraRunTimeIndex + 5 + 3) // number + "\x2\x4"
            {
                // Optional run count after the two 32-wide names.
                args.NumRunTimes = GetUInt(RxData, extraRunTimeIndex, 5);
            }

            OnQueueFileCommand(args);
            return ret;
        }

        private ErrorCode ProcessQueueWindow(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 21)
            {
                return ErrorCode.InvalidCommand;
            }
            ErtdQueueWindowArgs args = new ErtdQueueWindowArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);
            args.WindowNumber = GetUInt(RxData, 15, 2);
            args.Command = (ErtdWindowCmds)Convert.ToChar(this.Encoding.GetString(RxData, 17, 1).ToUpper(CultureInfo.InvariantCulture).Substring(0, 1), CultureInfo.InvariantCulture);
            if (RxData.Length > 27)
            {
                args.Row = GetInt(RxData, 18, 6);
                if (RxData.Length > 33)
                {
                    args.Column = GetInt(RxData, 24, 6);
                }
            }
            OnQueueWindowCommand(args);
            return ret;
        }

        private ErrorCode ProcessQueueNext(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 19)
            {
                return ErrorCode.InvalidCommand;
            }
            ErtdSignArgs args = new ErtdSignArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);
            OnQueueNextCommand(args);
            return ret;
        }

        private ErrorCode ProcessQueueClear(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 19)
            {
                return ErrorCode.InvalidCommand;
            }
            ErtdSignArgs args = new ErtdSignArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);
            OnQueueClearCommand(args);
            return ret;
        }

        private ErrorCode ProcessTimecode(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 19)
            {
                return ErrorCode.InvalidCommand;
            }
            ErtdTimecodeArgs args = new ErtdTimecodeArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            // Rate at 13–14, then UTF-8 text after the 0x02.
            args.FrameRate = (FrameRate)GetUInt(RxData, 13, 2);
            args.Timecode = GetUtf8Data(RxData, 15);

            OnTimecodeCommand(args);
            return ret;
        }

        private ErrorCode ProcessTabSepData(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 24)
            {
                return ErrorCode.InvalidCommand;
            }
            ErtdDataArgs args = new ErtdDataArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.Dest = ConverToBufferDestination(RxData[13]);
            args.Mode = ConvertToUpdateMode(RxData[14]);
            args.Offset = GetUInt(RxData, 15, 5);
            // A fixed slice instead of a marker search. It starts after the 0x02 at 20 and ends
            // before the 0x04 at Length-4, so the count is Length-25.
            args.Data = Encoding.GetString(RxData, 21, RxData.Length - 25);

            OnUpdateTabSepDataCommand(args);
            return ret;
        }

        private ErrorCode ProcessRequestServers(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 21)
            {
                return ErrorCode.InvalidCommand;
            }
            ErtdRequestServersArgs args = new ErtdRequestServersArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);
            args.RequestType = (ServerMode)GetInt(RxData, 15, 2);

            OnRequestServersCommand(args);
            return ret;
        }

        private ErrorCode ProcessListServers(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 22)
            {
                return ErrorCode.InvalidCommand;
            }
            ErtdListServersArgs args = new ErtdListServersArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);
            args.RequestType = (ServerMode)GetInt(RxData, 15, 2);
            // Sign at 13–14, type at 15–16, 0x02 at 17; the data runs up to Length-4, which is
            // Length-22 bytes.
            args.RawData = Encoding.GetString(RxData, 18, RxData.Length - 22);

            OnListServersCommand(args);
            return ret;
        }

        private ErrorCode ProcessRequestFiles(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 88)
            {
                return ErrorCode.InvalidCommand;
            }
            ErtdRequestFilesArgs args = new ErtdRequestFilesArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);
            args.RequestType = (FileListMode)GetInt(RxData, 15, 2);
            // Fields at 17, 49 and 81, as written by ERTDRequestFiles.
            args.Server = Encoding.GetString(RxData, 17, 32).Trim();
            args.Library = Encoding.GetString(RxData, 49, 32).Trim();
            args.Extention = Encoding.GetString(RxData, 81, 3).Trim();

            OnRequestFilesCommand(args);
            return ret;
        }

        private ErrorCode ProcessListFiles(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 89)
            {
                return ErrorCode.InvalidCommand;
            }
            ErtdListFilesArgs args = new ErtdListFilesArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);
            args.RequestType = (FileListMode)GetInt(RxData, 15, 2);
            args.Server = Encoding.GetString(RxData, 17, 32).Trim();
            args.Library = Encoding.GetString(RxData, 49, 32).Trim();
            args.Extention = Encoding.GetString(RxData, 81, 3).Trim();
            // The fixed fields end at 83 and the 0x02 sits at 84, leaving Length-89 data bytes.
            args.RawData = Encoding.GetString(RxData, 85, RxData.Length - 89);

            OnListFilesCommand(args);
            return ret;
        }

        private ErrorCode ProcessRequestQueue(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 19)
            {
                return ErrorCode.InvalidCommand;
            }
            ErtdSignArgs args = new ErtdSignArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);

            OnRequestQueueCommand(args);
            return ret;
        }

        private ErrorCode ProcessListQueue(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 20)
            {
                return ErrorCode.InvalidCommand;
            }
            ErtdListQueueArgs args = new ErtdListQueueArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.SignNumber = GetSignNumber(RxData);
            args.RawData = GetAsciiData(RxData, 15);

            OnListQueueCommand(args);
            return ret;
        }

        private ErrorCode ProcessSyncRequest(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 20)
            {
                return ErrorCode.InvalidCommand;
            }
            ErtdSyncRequestArgs args = new ErtdSyncRequestArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            // No sign in this command: group at 13–14, frame at 15–19.
            args.SyncGroup = GetUInt(RxData, 13, 2);
            args.SyncFrame = GetUInt(RxData, 15, 5);
            OnSyncRequestCommand(args);
            return ret;
        }

        private ErrorCode ProcessDESEncryptedData(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 24)
            {
                return ErrorCode.InvalidCommand;
            }

            ErtdDataArgs args = new ErtdDataArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.Dest = ConverToBufferDestination(RxData[13]);
            args.Mode = ConvertToUpdateMode(RxData[14]);
            args.Offset = GetUInt(RxData, 15, 5);
            // Data is null when the chosen key is not 8, 16 or 24 bytes.
            args.Data = GetDESEncryptedData(RxData, 20);
            Int32 keyVer = GetInt(RxData, 20, 2);

            OnUpdateDataCommand(args);
            return ret;
        }

        private ErrorCode ProcessAESEncryptedData(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 24)
            {
                return ErrorCode.InvalidCommand;
            }

            ErtdDataArgs args = new ErtdDataArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.Dest = ConverToBufferDestination(RxData[13]);
            args.Mode = ConvertToUpdateMode(RxData[14]);
            args.Offset = GetUInt(RxData, 15, 5);
            args.Data = GetAESEncryptedData(RxData, 20);
            Int32 keyVer = GetInt(RxData, 20, 2);

            OnUpdateDataCommand(args);
            return ret;
        }

        private ErrorCode ProcessIntRequestStats(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 173)
            {
                return ErrorCode.InvalidCommand;
            }
            ERTDIntRequestStatsArgs args = new ERTDIntRequestStatsArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            // The play-file block at 13–89 mirrors ERTDInterfaceRequestStats.
            args.RequestPlayFile.SignNumber = GetUInt(RxData, 13, 2);
            args.RequestPlayFile.DisplayMode = (DisplayMode)SafeConvert.ToInt32(Encoding.GetString(RxData, 15, 1), 0);
            args.RequestPlayFile.TimesToDisplay = GetUInt(RxData, 16, 5);
            args.RequestPlayFile.DriveLetter = Encoding.GetString(RxData, 21, 1)[0];
            args.RequestPlayFile.Library = Encoding.GetString(RxData, 22, 32).Trim();
            args.RequestPlayFile.Filename = Encoding.GetString(RxData, 54, 32).Trim();
            args.RequestPlayFile.FrameNumber = GetUInt(RxData, 86, 4);

            args.RTDOffset = GetUInt(RxData, 90, 5);
            args.InterfaceName = Encoding.GetString(RxData, 95, 32).Trim();
            args.FormatName = Encoding.GetString(RxData, 127, 32).Trim();
            args.AppendFormat = SafeConvert.ToBool(Encoding.GetString(RxData, 159, 1), false);
            // Data runs from 169, after the 0x02 at 168, up to the 0x04 at Length-4.
            args.Data = Encoding.GetString(RxData, 169, RxData.Length - 173);

            OnIntRequestStatsCommand(args);
            return ret;
        }

        private ErrorCode ProcessIntRequestConfig(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 57)
            {
                return ErrorCode.InvalidCommand;
            }
            ERTDIntRequestConfigArgs args = new ERTDIntRequestConfigArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            // The name sits at 13–44.
            args.InterfaceName = Encoding.GetString(RxData, 13, 32).Trim();
            OnIntRequestConfigCommand(args);
            return ret;
        }

        private ErrorCode ProcessIntConfigData(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 58)
            {
                return ErrorCode.InvalidCommand;
            }
            ERTDIntConfigDataArgs args = new ERTDIntConfigDataArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.InterfaceName = Encoding.GetString(RxData, 13, 32).Trim();
            args.Data = GetAsciiData(RxData, 53);

            OnIntConfigDataCommand(args);
            return ret;
        }

        private ErrorCode ProcessIntListData(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 90)
            {
                return ErrorCode.InvalidCommand;
            }
            ERTDIntListDataArgs args = new ERTDIntListDataArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            args.InterfaceName = Encoding.GetString(RxData, 13, 32).Trim();
            // The team name sits at 45–76, and the data follows the 0x02 at 85.
            args.TeamName = Encoding.GetString(RxData, 45, 32).Trim();
            args.Data = GetAsciiData(RxData, 85);

            // Take care of filling in the specific data records.
            args.DataItems = ERTDListDataFactory.CreateDataRecords(args.Data);

            OnIntListDataCommand(args);
            return ret;
        }

        private ErrorCode ProcessErrorNumber(Byte[] RxData)
        {
            const ErrorCode ret = ErrorCode.OK;
            if (RxData.Length < 19)
            {
                return ErrorCode.InvalidCommand;
            }
            ErtdErrorArgs args = new ErtdErrorArgs();

            args.Source = Source;
            args.CommandID = rxCommandId;
            args.ErtdCmd = _ErtdCmd;

            // The code takes two digits at 13–14.
            args.ErrorCode = (ErrorCode)GetUInt(RxData, 13, 2);
            OnErrorCommand(args);
            return ret;
        }

        // Delegate virtual methods.
        /// <summary>
        /// Called when [raw command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdRawCmdArgs" /> instance containing the event data.</param>
        protected virtual void OnRawCommand(ErtdRawCmdArgs e)
        {
            // ?.Invoke reads the event once, so a subscriber leaving between the check and the
            // call cannot cause a null reference.
            EventRawCommand?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [blank command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdBlankArgs" /> instance containing the event data.</param>
        protected virtual void OnBlankCommand(ErtdBlankArgs e)
        {
            EventBlankSign?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [dimming command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdDimmingArgs" /> instance containing the event data.</param>
        protected virtual void OnDimmingCommand(ErtdDimmingArgs e)
        {
            EventDimming?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [play file command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdPlayFileArgs" /> instance containing the event data.</param>
        protected virtual void OnPlayFileCommand(ErtdPlayFileArgs e)
        {
            EventPlayFile?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [select frame command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdFrameArgs" /> instance containing the event data.</param>
        protected virtual void OnSelectFrameCommand(ErtdFrameArgs e)
        {
            EventSelectedFrame?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [update data command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdDataArgs" /> instance containing the event data.</param>
        protected virtual void OnUpdateDataCommand(ErtdDataArgs e)
        {
            EventRealTimeData?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [capture command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdCaptureRTDArgs" /> instance containing the event data.</param>
        protected virtual void OnCaptureCommand(ErtdCaptureRTDArgs e)
        {
            EventCaptureSequence?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [play schedule command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdFileSpecArgs" /> instance containing the event data.</param>
        protected virtual void OnPlayScheduleCommand(ErtdFileSpecArgs e)
        {
            EventPlaySchedule?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [end schedule command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdSignArgs" /> instance containing the event data.</param>
        protected virtual void OnEndScheduleCommand(ErtdSignArgs e)
        {
            EventEndSchedule?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [blank data command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdBlankRtdDataArgs" /> instance containing the event data.</param>
        protected virtual void OnBlankDataCommand(ErtdBlankRtdDataArgs e)
        {
            EventBlankData?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [window open command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdWindowArgs" /> instance containing the event data.</param>
        protected virtual void OnWindowOpenCommand(ErtdWindowArgs e)
        {
            EventWindowOpen?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [pause sign command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdSignArgs" /> instance containing the event data.</param>
        protected virtual void OnPauseSignCommand(ErtdSignArgs e)
        {
            EventPauseSign?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [resume sign command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdSignArgs" /> instance containing the event data.</param>
        protected virtual void OnResumeSignCommand(ErtdSignArgs e)
        {
            EventResumeSign?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [loop queue command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdSignArgs" /> instance containing the event data.</param>
        protected virtual void OnLoopQueueCommand(ErtdSignArgs e)
        {
            EventLoopQueue?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [unloop queue command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdSignArgs" /> instance containing the event data.</param>
        protected virtual void OnUnloopQueueCommand(ErtdSignArgs e)
        {
            EventUnloopQueue?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [queue file command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdQueueFileArgs" /> instance containing the event data.</param>
        protected virtual void OnQueueFileCommand(ErtdQueueFileArgs e)
        {
            EventQueueFile?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [queue window command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdQueueWindowArgs" /> instance containing the event data.</param>
        protected virtual void OnQueueWindowCommand(ErtdQueueWindowArgs e)
        {
            EventQueueWindow?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [queue next command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdSignArgs" /> instance containing the event data.</param>
        protected virtual void OnQueueNextCommand(ErtdSignArgs e)
        {
            EventQueueNext?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [queue clear command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdSignArgs" /> instance containing the event data.</param>
        protected virtual void OnQueueClearCommand(ErtdSignArgs e)
        {
            EventQueueClear?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [update tab sep data command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdDataArgs" /> instance containing the event data.</param>
        protected virtual void OnUpdateTabSepDataCommand(ErtdDataArgs e)
        {
            EventTabSepData?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [timecode command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdTimecodeArgs" /> instance containing the event data.</param>
        protected virtual void OnTimecodeCommand(ErtdTimecodeArgs e)
        {
            EventTimecode?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [request servers command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdRequestServersArgs" /> instance containing the event data.</param>
        protected virtual void OnRequestServersCommand(ErtdRequestServersArgs e)
        {
            EventRequestServers?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [list servers command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdListServersArgs" /> instance containing the event data.</param>
        protected virtual void OnListServersCommand(ErtdListServersArgs e)
        {
            EventListServers?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [request files command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdRequestFilesArgs" /> instance containing the event data.</param>
        protected virtual void OnRequestFilesCommand(ErtdRequestFilesArgs e)
        {
            EventRequestFiles?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [list files command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdListFilesArgs" /> instance containing the event data.</param>
        protected virtual void OnListFilesCommand(ErtdListFilesArgs e)
        {
            EventListFiles?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [request queue command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdSignArgs" /> instance containing the event data.</param>
        protected virtual void OnRequestQueueCommand(ErtdSignArgs e)
        {
            EventRequestQueue?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [list queue command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdListQueueArgs" /> instance containing the event data.</param>
        protected virtual void OnListQueueCommand(ErtdListQueueArgs e)
        {
            EventListQueue?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [sync request command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdSyncRequestArgs" /> instance containing the event data.</param>
        protected virtual void OnSyncRequestCommand(ErtdSyncRequestArgs e)
        {
            EventSyncRequest?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [int request stats command].
        /// </summary>
        /// <param name="e">The <see cref="ERTDIntRequestStatsArgs" /> instance containing the event data.</param>
        protected virtual void OnIntRequestStatsCommand(ERTDIntRequestStatsArgs e)
        {
            EventIntRequestStats?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [int request config command].
        /// </summary>
        /// <param name="e">The <see cref="ERTDIntRequestConfigArgs" /> instance containing the event data.</param>
        protected virtual void OnIntRequestConfigCommand(ERTDIntRequestConfigArgs e)
        {
            EventIntRequestConfig?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [int config data command].
        /// </summary>
        /// <param name="e">The <see cref="ERTDIntConfigDataArgs" /> instance containing the event data.</param>
        protected virtual void OnIntConfigDataCommand(ERTDIntConfigDataArgs e)
        {
            EventIntConfigData?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [int list data command].
        /// </summary>
        /// <param name="e">The <see cref="ERTDIntListDataArgs" /> instance containing the event data.</param>
        protected virtual void OnIntListDataCommand(ERTDIntListDataArgs e)
        {
            EventIntListData?.Invoke(this, e);
        }
        /// <summary>
        /// Called when [error command].
        /// </summary>
        /// <param name="e">The <see cref="ErtdErrorArgs" /> instance containing the event data.</param>
        protected virtual void OnErrorCommand(ErtdErrorArgs e)
        {
            EventErrorNumber?.Invoke(this, e);
        }

	/// <summary>
	/// Gets the u int.
	/// </summary>
	/// <param name="rxData">The rx data.</param>
	/// <param name="offset">The offset.</param>
	/// <param name="length">The length.</param>
	/// <returns></returns>
	protected static UInt32 GetUInt(Byte[] rxData, Int32 offset, Int32 length)
        {
            // Numeric fields are read as ASCII whatever Encoding is; digits have the same bytes in
            // every encoding used here.
            String val = Encoding.ASCII.GetString(rxData, offset, length);
            return (SafeConvert.ToUInt32(val));
        }
	/// <summary>
	/// Gets the int.
	/// </summary>
	/// <param name="rxData">The rx data.</param>
	/// <param name="offset">The offset.</param>
	/// <param name="length">The length.</param>
	/// <returns></returns>
	protected static Int32 GetInt(Byte[] rxData, Int32 offset, Int32 length)
        {
            String val = Encoding.ASCII.GetString(rxData, offset, length);
            return (SafeConvert.ToInt32(val));
        }

        /// <summary>
        /// Gets the length of the packet.
        /// </summary>
        /// <param name="rxData">The rx data.</param>
        /// <returns></returns>
        private Int32 GetPacketLength(Byte[] rxData)
        {
            // With checking off the length is always 0, so framing ends at the first 0x17.
            if (!CheckPacketLength)
            {
                return 0;
            }
            // TrimStart with an empty array trims white space, so a space-padded field still
            // parses.
            String length = (Encoding.ASCII.GetString(rxData, 3, 6)).TrimStart(new char[] { });
            Int32 ret = SafeConvert.ToInt32(length);
            // Add 9 to account for HEADER(1) + N(1) + LLLLLL(6) + STX(1).
            if (ret > 0)
            {
                // Zero stays zero, meaning no length was announced. Example: "000120" gives 120,
                // then 129, the index of the first checksum digit.
                ret = ret + 9;
            }
            // A length at or above maxDataSize counts as none, so a huge field cannot keep the
            // receiver waiting.
            if (ret >= maxDataSize)
            {
                ret = 0;
            }// end if
            return ret;
        }// end GetPacketLength()

        /// <summary>
        /// Gets the sign number.
        /// </summary>
        /// <param name="rxData">The rx data.</param>
        /// <returns></returns>
        private static UInt32 GetSignNumber(Byte[] rxData)
        {
            return GetUInt(rxData, 13, 2);
        }

        /// <summary>
        /// Gets the unicode data.
        /// </summary>
        /// <param name="RxData">The rx data.</param>
        /// <param name="initStart">The init start.</param>
        /// <returns></returns>
        private static String GetUnicodeData(Byte[] RxData, Int32 initStart)
        {
            var start = FindStartOfData(RxData, initStart);
            var end = FindEndOfData(RxData, start);
            String returnValue = System.Text.Encoding.Unicode.GetString(RxData, start, end - start);
            return returnValue;
        }// end GetUnicodeData()

        /// <summary>
        /// Gets the utf8 data.
        /// </summary>
        /// <param name="RxData">The rx data.</param>
        /// <param name="initStart">The init start.</param>
        /// <returns></returns>
        private static String GetUtf8Data(Byte[] RxData, Int32 initStart)
        {
            var start = FindStartOfData(RxData, initStart);
            var end = FindEndOfData(RxData, start);
            String returnValue = System.Text.Encoding.UTF8.GetString(RxData, start, end - start);
            return returnValue;
        }

        private String GetDESEncryptedData(Byte[] RxData, Int32 initStart)
        {
            Int32 start = FindStartOfData(RxData, initStart);
            Int32 keyVersion = 0;
            Byte[] tDESEncryptionIV = new byte[8];
            // A start past 30 means the packet carries the key version at 20–21 and the IV at
            // 22–29, with the 0x02 at 30. Otherwise version 0 and this instance's own IV are used.
            // Only the data-command layout puts them there.
            if (start > 30)
            {
                keyVersion = Convert.ToInt32(Encoding.GetString(RxData, 20, 2));
                Buffer.BlockCopy(RxData, 22, tDESEncryptionIV, 0, 8);
            }
            else
            {
                Buffer.BlockCopy(DESEncryptionIV, 0, tDESEncryptionIV, 0, 8);
            }

            Int32 end = FindEndOfData(RxData, start);
            Int32 length = end - start;

            Byte[] rawBytes = new byte[length];
            Buffer.BlockCopy(RxData, start, rawBytes, 0, length);
            String targetStr = System.Text.Encoding.ASCII.GetString(rawBytes);
            // The Base64 text is ASCII, so its byte count equals its character count.
            Byte[] decodeBytes = Convert.FromBase64CharArray(targetStr.ToArray(), 0, length);

            Byte[] usedKey;
            // A version missing from the table falls back to the current transmit key.
            if (DESKeyTable.ContainsKey(keyVersion))
            {
                usedKey = DESKeyTable[keyVersion];
            }
            else
            {
                usedKey = currentDESEncryptionKey;
            }

            Byte[] decryptedBytes;
            // Same length split as sending; any other key length gives null.
            if (usedKey.Length == 8)
            {
                decryptedBytes = Encryption.DESDecrypt(decodeBytes, usedKey, tDESEncryptionIV);
            }
            else if (usedKey.Length == 16 || usedKey.Length == 24)
            {
                decryptedBytes = Encryption.TrippleDESDecrypt(decodeBytes, usedKey, tDESEncryptionIV);
            }
            else
            {
                return null;
            }

            return System.Text.Encoding.UTF8.GetString(decryptedBytes);
        }

        private String GetAESEncryptedData(Byte[] RxData, Int32 initStart)
        {
            Int32 start = FindStartOfData(RxData, initStart);
            Int32 keyVersion = 0;
            // This local AESEncryptionIV shadows the field; the fallback copies
            // this.AESEncryptionIV.
            Byte[] AESEncryptionIV = new byte[16];
            // A start past 38 means version at 20–21, IV at 22–37 and the 0x02 at 38.
            if (start > 38)
            {
                keyVersion = Convert.ToInt32(Encoding.GetString(RxData, 20, 2));
                Buffer.BlockCopy(RxData, 22, AESEncryptionIV, 0, 16);
            }
            else
            {
                Buffer.BlockCopy(this.AESEncryptionIV, 0, AESEncryptionIV, 0, 16);
            }

            Int32 end = FindEndOfData(RxData, start);
            Int32 length = end - start;

            Byte[] rawBytes = new byte[length];
            Buffer.BlockCopy(RxData, start, rawBytes, 0, length);
            String targetStr = System.Text.Encoding.ASCII.GetString(rawBytes);
            Byte[] decodeBytes = Convert.FromBase64CharArray(targetStr.ToArray(), 0, length);

            Byte[] usedKey;
            if (AESKeyTable.ContainsKey(keyVersion))
            {
                usedKey = AESKeyTable[keyVersion];
            }
            else
            {
                usedKey = currentAESEncryptionKey;
            }

            Byte[] decryptedBytes = Encryption.AESDecrypt(decodeBytes, usedKey, AESEncryptionIV);
            return System.Text.Encoding.UTF8.GetString(decryptedBytes);
        }

        /// <summary>
        /// Sets current encryption key and version.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <param name="key">The key.</param>
        public Boolean SetCurrentDESTxKey(Int32 version, Byte[] key)
        {
            // The version must fit the two-digit field. Key lengths are 8 for DES or 16/24 for
            // triple DES. The array is stored by reference, so later changes by the caller alter
            // the key in use.
            if (version >= 0 && version <= 99)
            {
                if (key.Length == 8 || key.Length == 16 || key.Length == 24)
                {
                    currentDESKeyVersion = version;
                    currentDESEncryptionKey = key;
                    return true;
                }
            }
            return false;
        }

        public Boolean SetCurrentAESTxKey(Int32 version, Byte[] key)
        {
            if (version >= 0 && version <= 99)
            {
                // 16, 24 or 32 bytes, i.e. AES-128, -192 or -256.
                if (key.Length == 16 || key.Length == 24 || key.Length == 32)
                {
                    currentAESKeyVersion = version;
                    currentAESEncryptionKey = key;
                    return true;
                }
            }
            return false;
        }

        public Boolean AddDESVersionedKey(Int32 version, Byte[] key)
        {
            // Versions are add-only: an existing version is never replaced and the call returns
            // false. These keys serve only decryption, looked up by the version in a received
            // packet.
            if (version >= 0 && version <= 99 && !DESKeyTable.ContainsKey(version))
            {
                if (key.Length == 8 || key.Length == 16 || key.Length == 24)
                {
                    DESKeyTable.Add(version, key);
                    return true;
                }
            }
            return false;
        }

        public Boolean AddAESVersionedKey(Int32 version, Byte[] key)
        {
            // Same add-only rule for AES keys.
            if (version >= 0 && version <= 99 && !AESKeyTable.ContainsKey(version))
            {
                if (key.Length == 16 || key.Length == 24 || key.Length == 32)
                {
                    AESKeyTable.Add(version, key);
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Gets the ASCII data.
        /// </summary>
        /// <param name="RxData">The rx data.</param>
        /// <param name="initStart">The init start.</param>
        /// <returns></returns>
        private String GetAsciiData(Byte[] RxData, Int32 initStart)
        {
            var start = FindStartOfData(RxData, initStart);
            var end = FindEndOfData(RxData, start);
            String returnValue = Encoding.GetString(RxData, start, end - start);
            return returnValue;
        }// end GetTextData()

        /// <summary>
        /// Finds the start of data.
        /// </summary>
        /// <param name="RxData">The rx data.</param>
        /// <returns></returns>
        public static Int32 FindStartOfData(Byte[] RxData, Int32 initialStart = 12)
        {
            // Returns the index after the first 0x02 at or after initialStart. Without one it
            // returns Length-3, and FindEndOfData then yields an empty range.
            Int32 i = initialStart;
            // Find start of the data.
            while (i < (RxData.Length - 3))
            {
                if (RxData[i] == 0x02)
                {
                    i++;
                    break;
                }
                else
                {
                    i++;
                }
            }// end while
            return i;
        }// end FindStartOfData()

        /// <summary>
        /// Finds the end of data.
        /// </summary>
        /// <param name="RxData">The rx data.</param>
        /// <param name="startOffset">The start offset.</param>
        /// <returns></returns>
        public static Int32 FindEndOfData(Byte[] RxData, Int32 startOffset)
        {
            // Scans backward, so the last 0x04 ends the data and earlier 0x04 bytes stay in it.
            // The result is an exclusive end; with no 0x04 after startOffset, it returns
            // startOffset and the data is empty.
            var i = RxData.Length - 1;
            // Find start of the data index.
            while (i > startOffset)
            {
                if (RxData[i] == 0x04)
                {
                    break;
                }
                else
                {
                    i--;
                }
            }// end while
            return i;
        }// end FindEndOfData()

        /// <summary>
        /// Compares base state plus the settable options only; keys, IVs, handlers and receive
        /// buffers take no part. Equals(ErtdProtocol) and GetHashCode use the same fields.
        /// </summary>
        public override bool Equals(object obj)
        {
            ErtdProtocol other = obj as ErtdProtocol;
            if (other == null)
            {
                return false;
            }

            if (this.TxCommandLabel != other.TxCommandLabel)
            {
                return false;
            }
            if (this.SetPacketLength != other.SetPacketLength)
            {
                return false;
            }
            if (this.UseUTF8 != other.UseUTF8)
            {
                return false;
            }
            if (this.CheckPacketLength != other.CheckPacketLength)
            {
                return false;
            }
            if (!Object.Equals(this.Encoding, other.Encoding))
            {
                return false;
            }
            return base.Equals(obj);
        }

        public bool Equals(ErtdProtocol other)
        {
            return other != null &&
                   base.Equals(other) &&
                   EqualityComparer<Encoding>.Default.Equals(Encoding, other.Encoding) &&
                   TxCommandLabel == other.TxCommandLabel &&
                   SetPacketLength == other.SetPacketLength &&
                   UseUTF8 == other.UseUTF8 &&
                   CheckPacketLength == other.CheckPacketLength;
        }

        /// <summary>
        /// All hashed fields are mutable, so the hash changes with the settings. An instance must
        /// not change while a hash-based collection holds it.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = 382985017;
            hashCode = hashCode * -1521134295 + base.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<Encoding>.Default.GetHashCode(Encoding);
            hashCode = hashCode * -1521134295 + TxCommandLabel.GetHashCode();
            hashCode = hashCode * -1521134295 + SetPacketLength.GetHashCode();
            hashCode = hashCode * -1521134295 + UseUTF8.GetHashCode();
            hashCode = hashCode * -1521134295 + CheckPacketLength.GetHashCode();
            return hashCode;
        }

        public static bool operator ==(ErtdProtocol left, ErtdProtocol right)
        {
            // Goes through IEquatable Equals: two nulls compare equal, and one null compares
            // unequal.
            return EqualityComparer<ErtdProtocol>.Default.Equals(left, right);
        }

        public static bool operator !=(ErtdProtocol left, ErtdProtocol right)
        {
            return !(left == right);
        }

        #endregion Functions

        #region ISerializable Implementation

	/// <summary>
	/// Initializes a new instance of the <see cref="ErtdProtocol"/> class from
	/// a serialized source.
	/// Used when restoring an object from a serialized state.
	/// </summary>
	/// <param name="info">The serialization Info.</param>
	/// <param name="context">The streaming context.</param>
	/// <exception cref="System.ArgumentNullException">info</exception>
	protected ErtdProtocol(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Only the label and three flags are restored on top of the base. This constructor
            // does not generate IVs or call GetDefaultEncoding, so Encoding stays
            // Encoding.Default, IVs and keys keep their initializer values, and the key tables
            // start empty.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // Writes the field directly, bypassing the '0'–'9' check in TxCommandLabel.
            txCmdLable = (Char)info.GetValue("TxCommandLabel", typeof(Char));
            SetPacketLength = (Boolean)info.GetValue("SetPacketLength", typeof(Boolean));
            UseUTF8 = (Boolean)info.GetValue("UseUTF8", typeof(Boolean));
            CheckPacketLength = (Boolean)info.GetValue("CheckPacketLength", typeof(Boolean));
        }

	/// <summary>
	/// Serializes information about this instance.
	/// </summary>
	/// <param name="info">The serialization Information.</param>
	/// <param name="context">The Streaming context.</param>
	/// <exception cref="System.ArgumentNullException">info</exception>
	protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            base.GetObjectData(info, context);

            // These names must match the ones the serialization constructor reads.
            info.AddValue("TxCommandLabel", txCmdLable);
            info.AddValue("SetPacketLength", SetPacketLength);
            info.AddValue("UseUTF8", UseUTF8);
            info.AddValue("CheckPacketLength", CheckPacketLength);
        }

        #endregion // ISerializable Implementation
    }//end class ErtdProtocol
} // end namespace
