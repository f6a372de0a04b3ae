namespace Privifen.CommLib.OES {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Text;
    using System.Runtime.Serialization;

    /// <summary>
    /// OES protocol.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [SuppressMessage("ReSharper", "ArrangeMethodOrOperatorBody")]
    [SuppressMessage("ReSharper", "ArrangeAccessorOwnerBody")]
    [SuppressMessage("ReSharper", "CommentTypo")]
    [SuppressMessage("ReSharper", "StringLiteralTypo")]
    [SuppressMessage("ReSharper", "IdentifierTypo")]
    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    [SuppressMessage("ReSharper", "RedundantIfElseBlock")]
    [SuppressMessage("ReSharper", "LoopCanBeConvertedToQuery")]
    [SuppressMessage("ReSharper", "InlineOutVariableDeclaration")]
    [SuppressMessage("ReSharper", "InlineOutArgumentDeclaration")]
    [SuppressMessage("ReSharper", "RedundantAssignment")]
    [SuppressMessage("ReSharper", "UseNameofExpression")]
    [Serializable] // Include derived classes in serialization
    [System.Xml.Serialization.XmlInclude(typeof(CommStreamBase))]
    [System.Xml.Serialization.XmlInclude(typeof(MockCommStream))]
    [System.Xml.Serialization.XmlInclude(typeof(SerialCommStream))]
    [System.Xml.Serialization.XmlInclude(typeof(UdpCommStream))]
    [System.Xml.Serialization.XmlInclude(typeof(TcpHostCommStream))]
    [System.Xml.Serialization.XmlInclude(typeof(TcpClientCommStream))]
    [System.Xml.Serialization.XmlInclude(typeof(MulticastHostCommStream))]
    [System.Xml.Serialization.XmlInclude(typeof(MulticastClientCommStream))]
    [System.Xml.Serialization.XmlInclude(typeof(ProtocolBase))]
    public class OesProtocol : ProtocolBase, ISerializable, IOesProtocol {

        private const byte spaceAsByte = 32;

        /// <summary>
        /// Raw events handler.
        /// </summary>
        public event EventHandler<OesRawEventArgs> EventRawCommand;

        /// <summary>
        /// Raw event handler.
        /// </summary>
        public event EventHandler<OesDataEventArgs> EventRxData;

        /// <summary>
        /// Raw character buffer.
        /// </summary>
        [NonSerialized]
        private readonly List<byte> rxData = new List<byte>();

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public OesProtocol()
        {

        }

        /// <summary>
        /// Explicit constructor.
        /// </summary>
        /// <param name="stream">Communications stream.</param>
        public OesProtocol(CommStreamBase stream)
            : base(stream)
        {

        }

        #endregion

        /// <summary>
        /// Handler for the communications stream event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Data.</param>
        [SuppressMessage("ReSharper", "LocalVariableHidesMember")]
        protected override void CommStream_RxDataEvent(object sender, CommDataEventArgs e) {
            // Framing: 0x02 discards any partial packet and starts a new one, 0x0D closes and
            // dispatches it, and any other byte is kept only while a packet is open. Bytes that
            // arrive before the first 0x02 are dropped. A packet may span several receive events
            // because rxData persists between calls.
            foreach (byte c in e.Data) {
                if (c == 0x02) {
                    // Start new packet
                    this.rxData.Clear();
                    this.rxData.Add(c);
                } else if (c == 0x0D) {
                    // Process completed packet.
                    this.rxData.Add(c);
                    // The packet passed on includes both the 0x02 and the 0x0D, so every length
                    // check in ProcessData counts those two framing bytes.
                    this.ProcessData(this.rxData.ToArray());
                    // Clearing here means a stray 0x0D without a preceding 0x02 yields a one-byte
                    // packet; ProcessData then throws on the index-2 read, and its catch logs the
                    // error and returns false.
                    this.rxData.Clear();
                } else if (this.rxData.Count > 0) {
                    // active packet collection
                    this.rxData.Add(c);
                }
            }
        }

        /// <summary>
        /// Raises the event when a raw command has been received.
        /// </summary>
        /// <param name="data">Raw bytes.</param>
        /// <param name="packetType">Packet type.</param>
        private void OnEventRawCommand(byte[] data, string packetType) {
            this.EventRawCommand?.Invoke(this, new OesRawEventArgs { PacketType = packetType, Data = data });
        }

        /// <summary>
        /// Raises the event when data has been received.
        /// </summary>
        /// <param name="sportCode">Sport code.</param>
        /// <param name="packetType">String representation of the type of data.</param>
        /// <param name="data">String representation of the data.</param>
        /// <param name="offset">Packet offset for ERTD.</param>
        private void OnEventRxData(OesSportCode sportCode, string packetType, string data, uint offset = 0) {
            this.EventRxData?.Invoke(this, new OesDataEventArgs {
                SportCode = sportCode,
                PacketType = packetType,
                Data = data,
                ErtdOffset = offset,
            });
        }

        /// <summary>
        /// Process packet data.
        /// </summary>
        /// <param name="data">Raw data.</param>
        /// <returns>True - Processed successfully, otherwise false.</returns>
        [SuppressMessage("ReSharper", "FormatStringProblem")]
        private bool ProcessData(byte[] data) {
            string packetType = "";
            try {
                // Byte 2 is the mode character that selects the sport. Any packet shorter than 3
                // bytes throws here and is reported through Trace only.
                packetType = Encoding.ASCII.GetString(data, 2, 1);
                bool isOk = false;
                // The raw event fires for every framed packet of 3 or more bytes, before the
                // length checks, so subscribers also see packets that no sport decoder accepts.
                this.OnEventRawCommand(data, packetType);
                // Several sports share a mode character, so the total framed length (start through
                // 0x0D) tells them apart. For example, "t" with 23 bytes is basketball, 45 is
                // hockey and 25 is track. A packet with a matching mode but any other length is
                // ignored and returns false.
                switch (packetType) {
                    case "t": // Basketball, Hockey or Track
                        if (data.Length == 23) {
                            isOk = ProcessBasketball(data, packetType);
                        } else if (data.Length == 45) {
                            isOk = ProcessHockey(data, packetType);
                        } else if (data.Length == 25) {
                            isOk = this.ProcessTrack(data, packetType);
                        }
                        break;
                    case "f": // Football
                        if (data.Length == 25) {
                            isOk = ProcessFootball(data, packetType);
                        }
                        break;
                    case "l": // Lacrosse
                        if (data.Length == 47) {
                            isOk = ProcessLacrosse(data, packetType);
                        }
                        break;
                    case "s": // Soccer, Basketball Stats or Volleyball Stats
                        if (data.Length == 32) {
                            isOk = this.ProcessSoccer(data, packetType);
                        } else if (data.Length == 11) {
                            isOk = this.ProcessBasketballStats(data, packetType);
                        } else if (data.Length == 12) {
                            isOk = this.ProcessVolleyballStatus(data, packetType);
                        }
                        break;
                    case "v": // Volleyball
                        if (data.Length == 45) {
                            isOk = this.ProcessVolleyball(data, packetType);
                        }
                        break;
                    case "w": // Wrestling
                        if (data.Length == 49) {
                            isOk = this.ProcessWrestling(data, packetType);
                        }
                        break;
                    case "H": // Team Names
                    case "h":
                    case "G":
                    case "g":
                        // Team-name packets have no fixed length; ProcessTeamName enforces its own
                        // minimum.
                        isOk = ProcessTeamName(data, packetType);
                        break;
                }

                return isOk;
            } catch (Exception ex) {
                // Decoder exceptions, such as a short packet indexing past its end, are logged and
                // swallowed so one bad packet does not stop reception.
                Trace.TraceError(ex.ToString());
            }

            return false;
        }

        #region Raw Data to String Parse Functions

        [SuppressMessage("ReSharper", "FormatStringProblem")]
        private bool ProcessBasketball(byte[] data, string packetType) {
            // The basketball text is built as a fixed-width sequence: clock, period, scores, then
            // per-team timeout digits with a "p" marker, fouls, bonus/possession blocks, shot
            // clock and outputs. Consumers depend on these positions, so every branch must append
            // the same number of characters.
            StringBuilder buf = new StringBuilder();
            
            // index 0 = start
            // index 1 = space
            // index 2 = mode

            buf.Append(ParseClock(data));       // index 3  - 6
            buf.Append(ParsePeriod(data));      // index 7
            buf.Append(ParseScores(data));      // index 8  - 11
            // Bytes 12 and 13 carry a digit in the low 7 bits; the MSB flags a partial timeout,
            // which is shown as a trailing "p" (or a space to keep the width).
            buf.Append(MaskMSB_ConvSpace(data[12]));
            if (IsMsbSet(data[12])) {
                buf.Append("p");
            } else {
                buf.Append(" ");
            }
            buf.Append(MaskMSB_ConvSpace(data[13]));
            if (IsMsbSet(data[13])) {
                buf.Append("p");
            } else {
                buf.Append(" ");
            }
            // Fouls use the MSB as a tens digit of 1, so byte 14 with MSB set and low bits '2'
            // shows as "12".
            buf.Append(Parse2Digits(data[14]));
            buf.Append(Parse2Digits(data[15]));
            // Bytes 17 and 18 hold the possession/bonus/partial-timeout bit fields for home and
            // guest; index 16 is skipped.
            buf.Append(ParseBbBonusPossPTol(data[17]));
            buf.Append(ParseBbBonusPossPTol(data[18]));
            // Shot clock: the MSB of byte 19 or byte 20 places a decimal point between the two
            // digits. Both of those branches add 5 characters and the plain branch also adds 5, so
            // the field width stays fixed.
            buf.Append(MaskMSB_ConvSpace(data[19]));
            if (IsMsbSet(data[19])) {
                buf.Append(".");
                buf.Append(MaskMSB_ConvSpace(data[20]));
                buf.Append(new string(' ', 2));
            } else if (IsMsbSet(data[20])) {
                buf.Append(".");
                buf.Append(MaskMSB_ConvSpace(data[20]));
                buf.Append(new string(' ', 2));
            } else {
                buf.Append(MaskMSB_ConvSpace(data[20]));
                buf.Append(new string(' ', 3));
            }
            // Don't set 'shot clock' horn output.
            buf.Append(ParseOutputs(data, 21, true));

            // Debug-only trace. Its labels and indexes are not used for the emitted text.
            Debug.WriteLine(string.Format("BSKB clk:{0} period:{1} HomeS:{2} GuestS:{3} homeToL:{4} guestToL:{5} HomeBon:{6} GuestBon:{7} ShotClockTensDigit:{8} clockOnes:{9} Outputs:{10}",
               MaskMSB_ConvSpace(data[4]), MaskMSB_ConvSpace(data[7]), MaskMSB_ConvSpace(data[9]), MaskMSB_ConvSpace(data[11]),
               MaskMSB_ConvSpace(data[16]), MaskMSB_ConvSpace(data[17]), MaskMSB_ConvSpace(data[18]), MaskMSB_ConvSpace(data[19]),
               MaskMSB_ConvSpace(data[21]), MaskMSB_ConvSpace(data[20]), MaskMSB_ConvSpace(data[21])));

            // raise event
            OnEventRxData(OesSportCode.Basketball, packetType, buf.ToString());
            return true;
        }

        /// <summary>
        /// Bit Mask:
        /// b1 = POSSESSION
        /// b2 = BONUS
        /// b3 = PART TOL
        /// b4 | b5 = NA for Period = 0, ONE (01) for Period =1, TWO (11) for Periods >= 2
        /// </summary>
        /// <param name="data">Data to parse.</param>
        /// <returns>String formatted Data for external display.</returns>
        private static string ParseBbBonusPossPTol(byte data) {

            // The byte is '0' plus the bits 0x01, 0x02, 0x04 and 0x08 (MSB masked off), so
            // '0' to '?' carry every combination; anything else yields 12 spaces, the same width
            // as the parsed form (5 + 6 + 1).
            StringBuilder buf = new StringBuilder();
            int bitMask = (data & 0x7f) - '0';
            if (bitMask >= 0 && bitMask <= 0x0f) {
                // IsBitSet takes a mask, not a bit number: 1 tests 0x01 (possession) and 2 tests
                // 0x02 (bonus).
                if (IsBitSet(bitMask, 1)) {
                    buf.Append("*POSS");
                } else {
                    buf.Append(new string(' ', 5));
                }
                if (IsBitSet(bitMask, 2)) {
                    buf.Append("*BONUS");
                } else {
                    buf.Append(new string(' ', 6));
                }
                // Bits 0x04 and 0x08 form a two-bit count 0-3. Example: digit '9' (0x09) gives
                // "*POSS", six spaces, then "2".
                bitMask = bitMask & 0x0c;
                if (bitMask == 0x00) { 
                    buf.Append("0");
                } else if (bitMask == 0x04) {
                    buf.Append("1");
                } else if (bitMask == 0x08) {
                    buf.Append("2");
                } else { // 0x0c
                    buf.Append("3");
                }
            } else {
                buf.Append(new string(' ', 12));
            }
            return buf.ToString();
        }

        // Football text layout: clock, period, scores, two timeout digits, two 5-character
        // possession fields, down digit plus ordinal suffix, to-go, ball-on, 3 spaces, play clock.
        private bool ProcessFootball(byte[] data, string packetType) {

            StringBuilder buf = new StringBuilder();
            
            // index 0 = start
            // index 1 = space
            // index 2 = mode
            
            // index 3-6 = game clock (min:sec.tenths)
            
            // index 7 = period
            
            // index 8-9 and 10-11 = home and guest score
            
            // index 12-13 = turnover timeouts home and guest
            
            // index 14-15 = home and guest possession
                        
            // index 16 = Down
            
            // index 17-18 = ToGo
            
            // index 19-20 = Ball On
            
            // index 21-22 = Play Clock
            
            // index 23 = outputs

            buf.Append(ParseClock(data));        // index 3 and 4
            buf.Append(ParsePeriod(data));       // Index 7
            buf.Append(ParseScores(data));       // index 8-11
            buf.Append(MaskMSB_ConvSpace(data[12]));
            buf.Append(MaskMSB_ConvSpace(data[13]));
            // Possession is signalled by the exact byte 0xB8, not by a bit, so any other value
            // reads as no possession. FormatFootball writes the same value.
            buf.Append(ParseFbPos(data[14]));
            buf.Append(ParseFbPos(data[15]));

            // These could be processed as a block, but they are processed
            // individually to reuse code and keep the destination string
            // in the proper formatting.
            buf.Append(MaskMSB_ConvSpace(data[16]));
            // The down is written as a digit and then again as a 3-character ordinal ("st", "nd",
            // "rd", "th", or spaces); FmtDigitTxt repeats the digit, so "3" becomes "33rd". A
            // non-digit keeps the width with three spaces.
            string tmp = MaskMSB_ConvSpace(data[16]).ToString();
            int v;
            if (int.TryParse(tmp, out v)) {
                buf.Append(FmtDigitTxt(v));
            } else {
                buf.Append("   ");
            }
            // To-go and ball-on are copied as raw ASCII without MSB masking, so any flag bits in
            // those bytes pass through unchanged.
            buf.Append(ConvertString(data, 17, 2));
            buf.Append(ConvertString(data, 19, 2));
            buf.Append("   "); // Space Over BALL ON 3 digits
            buf.Append(ConvertString(data, 21, 2));
            
            OnEventRxData(OesSportCode.Football, packetType, buf.ToString());
            return true;
        }

        /// <summary>
        /// Determines of the value is HOSS indicating to use the magic sequence
        /// to turn on the possession indicator, or 'space' if not.
        /// </summary>
        /// <param name="data">Value to parse.</param>
        /// <returns>String representation of the value.</returns>
        [SuppressMessage("ReSharper", "FormatStringProblem")]
        private static string ParseFbPos(byte data) {
            // 0xB8 is the possession code that FormatFootball writes into bytes 14 and 15.
            if (data == 184) { // 0xb8
                // Show possession
                return "*POSS";
            } else {
                return new string(' ', 5);
            }
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private bool ProcessHockey(byte[] data, string packetType) {

            // The hockey and lacrosse decoders share one output layout. The shots-on-goal fields
            // are emitted only as blank padding (20, 20, 8, 8 spaces) so the penalty fields that
            // follow keep fixed positions in the text.
            StringBuilder buf = new StringBuilder();

            // index 0   = start
            // index 1   = space
            // index 2   = mode
            
            // index 3-4............Game Clock (min, sec)
            buf.Append(ParseClock(data));

            // index 7...............Period Number
            buf.Append(ParsePeriod(data));

            // index 8-9, 10-11...Home score and Guest scores
            buf.Append(ParseScores(data));

            // index 12-15..........home and guest Shot On Goal count
            buf.Append(new string(' ', 20));
            
            // index 12-15..........home and guest Shot On Goal count
            buf.Append(new string(' ', 20));

            // index 16-17...........home and guest Shot On Goal this period
            buf.Append(new string(' ', 8));

            // index 18-19 ...........home and guest Shot On Goal Shots
            buf.Append(new string(' ', 8));

            // index 19-20 ...........home Off Number
            buf.Append(ConvertString(data, 19, 2));

            // index 21-22 ...........home Off min
            buf.Append(ConvertString(data, 21, 2));

            // index 23-24 ...........home Off sec
            buf.Append(ConvertString(data, 23, 2));

            // Home Off timer
            buf.Append(ParsePenaltyTime(data, 25));

            // index 28-29  ...........home Def
            buf.Append(ConvertString(data, 28, 2));

            // Home Def timer
            buf.Append(ParsePenaltyTime(data, 30));
           
            // index 33-34 ...........guest off
            buf.Append(ConvertString(data, 33, 2));

            // Guest off Timer
            buf.Append(ParsePenaltyTime(data, 35));

            // index 38-39 ...........guest def
            buf.Append(ConvertString(data, 38, 2));

            // Guest Def Timer
            buf.Append(ParsePenaltyTime(data, 40));

            // index 44 outputs
            buf.Append(new string(' ', 5));
            // Hockey reads the outputs from byte 43 and suppresses the shot-clock horn, so that
            // character is always a space.
            buf.Append(ParseOutputs(data, 43, false));

            Debug.WriteLine(string.Format("HOCK clk:{0} period:{1} HomeS:{2} GuestS:{3} hSog:{4} gSog:{5} hSogPer:{6} gSogPer:{7} hVal:{8}, gVal:{9}, h1N:{10} h1M:{11} h1S:{12} h2N:{13} h2M:{14} h2S:{15} g1N:{16} g1M:{17} g1S:{18} g2N:{19} g2M:{20} g2S:{21} outputs:{22}",
               MaskMSB_ConvSpace(data[4]), MaskMSB_ConvSpace(data[7]),
               MaskMSB_ConvSpace(data[9]), MaskMSB_ConvSpace(data[11]),
               MaskMSB_ConvSpace(data[13]), MaskMSB_ConvSpace(data[14]),
               MaskMSB_ConvSpace(data[16]), MaskMSB_ConvSpace(data[17]),
               MaskMSB_ConvSpace(data[18]), MaskMSB_ConvSpace(data[19]),
               MaskMSB_ConvSpace(data[20]), MaskMSB_ConvSpace(data[21]),
               MaskMSB_ConvSpace(data[22]), MaskMSB_ConvSpace(data[23]),
               MaskMSB_ConvSpace(data[24]), MaskMSB_ConvSpace(data[25]),
               MaskMSB_ConvSpace(data[26]), MaskMSB_ConvSpace(data[27]),
               MaskMSB_ConvSpace(data[28]), MaskMSB_ConvSpace(data[29]),
               MaskMSB_ConvSpace(data[30]), MaskMSB_ConvSpace(data[31]),
               MaskMSB_ConvSpace(data[32]), MaskMSB_ConvSpace(data[33]),
               MaskMSB_ConvSpace(data[34]), MaskMSB_ConvSpace(data[35]),
               MaskMSB_ConvSpace(data[36]), MaskMSB_ConvSpace(data[37]),
               MaskMSB_ConvSpace(data[38]), MaskMSB_ConvSpace(data[39]),
               MaskMSB_ConvSpace(data[40]), MaskMSB_ConvSpace(data[41]),
               MaskMSB_ConvSpace(data[42]), MaskMSB_ConvSpace(data[43])));

            OnEventRxData(OesSportCode.Hockey, packetType, buf.ToString());
            return true;
        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private bool ProcessLacrosse(byte[] data, string packetType) {

            // Same layout as hockey. Only the outputs offset differs.
            StringBuilder buf = new StringBuilder();

            // index 0   = start
            // index 1   = space
            // index 2   = mode
            
            // index 3-4............Game Clock (min, sec)
            buf.Append(ParseClock(data));

            // index 7...............Period Number
            buf.Append(ParsePeriod(data));

            // index 8-9, 10-11...Home score and Guest scores
            buf.Append(ParseScores(data));

            // index 12-15..........home and guest Shot On Goal count
            buf.Append(new string(' ', 20));

            // index 12-15..........home and guest Shot On Goal count
            buf.Append(new string(' ', 20));

            // index 16-17...........home and guest Shot On Goal this period
            buf.Append(new string(' ', 8));

            // index 18-19 ...........home and guest Shot On Goal Shots
            buf.Append(new string(' ', 8));

            // index 19-20 ...........home Off Number
            buf.Append(ConvertString(data, 19, 2));

            // index 21-22 ...........home Off min
            buf.Append(ConvertString(data, 21, 2));

            // index 23-24 ...........home Off sec
            buf.Append(ConvertString(data, 23, 2));

            // Home Off timer
            buf.Append(ParsePenaltyTime(data, 25));

            // index 28-29  ...........home Def
            buf.Append(ConvertString(data, 28, 2));

            // Home Def timer
            buf.Append(ParsePenaltyTime(data, 30));

            // index 33-34 ...........Away off
            buf.Append(ConvertString(data, 33, 2));

            // Guest off Timer
            buf.Append(ParsePenaltyTime(data, 35));

            // index 38-39 ...........guest def
            buf.Append(ConvertString(data, 38, 2));

            // Guest Def Timer
            buf.Append(ParsePenaltyTime(data, 40));

            // index 44 outputs
            buf.Append(new string(' ', 5));
            // Lacrosse packets are 47 bytes, so byte 45 is the last one before the 0x0D
            // terminator.
            buf.Append(ParseOutputs(data, 45, false));

            Debug.WriteLine(string.Format("HOCK clk:{0} period:{1} HomeS:{2} GuestS:{3} hSog:{4} gSog:{5} hSogPer:{6} gSogPer:{7} hVal:{8}, gVal:{9}, h1N:{10} h1M:{11} h1S:{12} h2N:{13} h2M:{14} h2S:{15} g1N:{16} g1M:{17} g1S:{18} g2N:{19} g2M:{20} g2S:{21} outputs:{22}",
               MaskMSB_ConvSpace(data[4]), MaskMSB_ConvSpace(data[7]),
               MaskMSB_ConvSpace(data[9]), MaskMSB_ConvSpace(data[11]),
               MaskMSB_ConvSpace(data[13]), MaskMSB_ConvSpace(data[14]),
               MaskMSB_ConvSpace(data[16]), MaskMSB_ConvSpace(data[17]),
               MaskMSB_ConvSpace(data[18]), MaskMSB_ConvSpace(data[19]),
               MaskMSB_ConvSpace(data[20]), MaskMSB_ConvSpace(data[21]),
               MaskMSB_ConvSpace(data[22]), MaskMSB_ConvSpace(data[23]),
               MaskMSB_ConvSpace(data[24]), MaskMSB_ConvSpace(data[25]),
               MaskMSB_ConvSpace(data[26]), MaskMSB_ConvSpace(data[27]),
               MaskMSB_ConvSpace(data[28]), MaskMSB_ConvSpace(data[29]),
               MaskMSB_ConvSpace(data[30]), MaskMSB_ConvSpace(data[31]),
               MaskMSB_ConvSpace(data[32]), MaskMSB_ConvSpace(data[33]),
               MaskMSB_ConvSpace(data[34]), MaskMSB_ConvSpace(data[35]),
               MaskMSB_ConvSpace(data[36]), MaskMSB_ConvSpace(data[37]),
               MaskMSB_ConvSpace(data[38]), MaskMSB_ConvSpace(data[39]),
               MaskMSB_ConvSpace(data[40]), MaskMSB_ConvSpace(data[41]),
               MaskMSB_ConvSpace(data[42]), MaskMSB_ConvSpace(data[43])));

            OnEventRxData(OesSportCode.Lacrosse, packetType, buf.ToString());
            return true;

        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private bool ProcessSoccer(byte[] data, string packetType) {

            // Soccer statistics are copied as raw two-character ASCII pairs with no masking; only
            // the clock, period and scores use the flag-bit decoding.
            StringBuilder buf = new StringBuilder();

            // index 0   = start
            // index 1   = space
            // index 2   = mode
            
            // index 3-4............Game Clock (min, sec)
            buf.Append(ParseClock(data));

            // index 7...............Period Number
            buf.Append(ParsePeriod(data));

            // index 8-9, 10-11...Home and Away score
            buf.Append(ParseScores(data));

            // index 12-13...........home Shots on Goal
            buf.Append(ConvertString(data, 12, 2));

            // index 14-15...........home Saves
            buf.Append(ConvertString(data, 14, 2));

            // index 16-17...........home Corner Kicks
            buf.Append(ConvertString(data, 16, 2));

            // index 18-19...........home Penalties
            buf.Append(ConvertString(data, 18, 2));

            // index 20-21...........away Shots on Goal
            buf.Append(ConvertString(data, 20, 2));

            // index 22-23...........away Saves
            buf.Append(ConvertString(data, 22, 2));

            // index 24-25...........away Corner Kicks
            buf.Append(ConvertString(data, 24, 2));

            // index 26-27...........away Penalties
            buf.Append(ConvertString(data, 26, 2));

            // Debug trace only. The statistics are shown here as numeric byte values, not
            // characters.
            Debug.WriteLine(string.Format("SOCC: clk:{0} period:{1} HomeS:{2} GuestS:{3} hSog:{4} hSave:{5} hCnr:{6} hPen:{7} gSog:{8} gSave:{9} gCnr:{10} gPen:{11}",
               ConvertString(data, 4, 1), MaskMSB_ConvSpace(data[7]), MaskMSB_ConvSpace(data[9]), MaskMSB_ConvSpace(data[11]),
               data[12], data[14], data[16], data[18],
               data[20], data[22], data[24], data[26]));

            OnEventRxData(OesSportCode.Soccer, packetType, buf.ToString());
            return true;

        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private bool ProcessTrack(byte[] data, string packetType) {

            // Track formats its own clock because it has three two-digit groups (min, sec,
            // hundredths). A separator is written after each pair; the MSB of the pair's second
            // byte gives ":", the next group's MSB gives ".", and otherwise a space.
            StringBuilder buf = new StringBuilder();

            // index 0   = start
            // index 1   = space
            // index 2   = mode
            
            // index 3-4............Race Clock (min, sec)
            buf.Append(ParseClockStopped(data[3]));
            buf.Append(MaskConvertString(data, 3, 2));
            if (IsMsbSet(data[4])) {
                buf.Append(":");
            } else if (IsMsbSet(data[6])) {
                buf.Append(".");
            } else {
                buf.Append(" ");  // tenths not displayed
            }

            // For the second separator, FormatTrack always sets the MSB on byte 7, so a packet it
            // builds shows "." before the hundredths.
            buf.Append(MaskConvertString(data, 5, 2));
            if (IsMsbSet(data[6])) {
                buf.Append(":");
            } else if (IsMsbSet(data[7])) {
                buf.Append(".");
            } else {
                buf.Append(" ");  // tenths not displayed
            }

            // Byte 8 is read without masking; it is the second hundredths digit.
            buf.Append(MaskConvertString(data, 7, 2));

            // index 8-9, 10-11...Host and Guest score
            buf.Append(ParseScores(data, 9));
            
            // index 16..............Place Number
            buf.Append(" " + MaskMSB_ConvSpace(data[17]));

            // index 17-18...........Event Number
            buf.Append(MaskConvertString(data, 18, 2));

            // index 19-20...........Heat Number
            buf.Append(MaskConvertString(data, 20, 2));

            // index 22...........Lane Number
            buf.Append(" " + MaskMSB_ConvSpace(data[22]));

            // index 24..............outputs
            buf.Append(ParseOutputs(data, 23, false));

            Debug.WriteLine(string.Format("TRCK clk:{0} period:{1} ScrHome:{2} ScrGuest:{3} place:{4} evt:{5} heads:{6} lane:{7} outputs:{8}",
               MaskMSB_ConvSpace(data[4]), MaskMSB_ConvSpace(data[7]),
               MaskMSB_ConvSpace(data[9]), MaskMSB_ConvSpace(data[11]),
               MaskMSB_ConvSpace(data[17]), MaskMSB_ConvSpace(data[18]),
               MaskMSB_ConvSpace(data[20]), MaskMSB_ConvSpace(data[22]),
               MaskMSB_ConvSpace(data[23])));

            OnEventRxData(OesSportCode.Track, packetType, buf.ToString());
            return true;

        }
        
        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private bool ProcessVolleyball(byte[] data, string packetType) {

            // Volleyball text: clock, period, scores, two serve digits, two 6-character serve
            // markers, two set-won digits with leading spaces, then ten raw two-character set
            // scores and outputs.
            StringBuilder buf = new StringBuilder();

            // index 0   = start
            // index 1   = space
            // index 2   = mode
            
            // index 3-4............Game Clock (min, sec)
            buf.Append(ParseClock(data));

            // index 7...............Period Number
            buf.Append(ParsePeriod(data));

            // index 8-9, 10-11...Home and Guest score
            buf.Append(ParseScores(data));

            // index 12-13...........home and guest Serves
            buf.Append(MaskMSB_ConvSpace(data[12]));
            // Bytes 14-16 are not decoded here.
            buf.Append(MaskMSB_ConvSpace(data[13]));

            // index 17-18...........Serving indicator
            // Start as 'space', check for Bit1 (TowelBit[1]) in index 0. If set, add *SERVE
            // Don't Set *SIDEOUT for it ends up being a renamed *SERVE in the displays.
            string tmp = MaskMSB_ConvSpace(data[17]).ToString();
            // Only bit 0x01 of the masked digit is tested. A non-digit or a clear bit gives six
            // spaces, the width of "*SERVE".
            int v;
            if (int.TryParse(tmp, out v)) {
                if (IsBitSet(v, 1)) {
                    buf.Append("*SERVE");
                } else {
                    buf.Append("      ");
                }
            } else {
                buf.Append("      ");
            }
            tmp = MaskMSB_ConvSpace(data[18]).ToString();
            if (int.TryParse(tmp, out v)) {
                if (IsBitSet(v, 1)) {
                    buf.Append("*SERVE");
                } else {
                    buf.Append("      ");
                }
            } else {
                buf.Append("      ");
            }

            // index 19..............sets (home/guest)
            buf.Append(" " + MaskMSB_ConvSpace(data[19]));
            // Set-won counts are single digits prefixed with a space, giving two characters each.
            buf.Append(" " + MaskMSB_ConvSpace(data[20]));

            // index 21-30...........set points (home/guest)
            buf.Append(ConvertString(data, 21, 2));
            // The ten pairs are home sets 1-5 then guest sets 1-5, matching the order in
            // FormatVolleyball.
            buf.Append(ConvertString(data, 23, 2));
            buf.Append(ConvertString(data, 25, 2));
            buf.Append(ConvertString(data, 27, 2));
            buf.Append(ConvertString(data, 29, 2));
            buf.Append(ConvertString(data, 31, 2));
            buf.Append(ConvertString(data, 33, 2));
            buf.Append(ConvertString(data, 35, 2));
            buf.Append(ConvertString(data, 37, 2));
            buf.Append(ConvertString(data, 39, 2));

            // The outputs are read from byte 43, which is the last byte before 0x0D in a 45-byte
            // packet; bytes 41-42 are blank padding.
            buf.Append(ParseOutputs(data, 43, false));

            Debug.WriteLine(string.Format("VLYB clk:{0} period:{1} ScrHome:{2} ScrGuest:{3} HomeTol:{4} GuestTol:{5} serveHome:{6} serveGuest:{7} servePtHome:{8} setPtsHome:{9} outputs:{10}",
                  MaskMSB_ConvSpace(data[4]), MaskMSB_ConvSpace(data[7]),
                  MaskMSB_ConvSpace(data[9]), MaskMSB_ConvSpace(data[11]),
                  MaskMSB_ConvSpace(data[14]), MaskMSB_ConvSpace(data[15]),
                  MaskMSB_ConvSpace(data[17]), MaskMSB_ConvSpace(data[18]),
                  MaskMSB_ConvSpace(data[19]), MaskMSB_ConvSpace(data[21]),
                  MaskMSB_ConvSpace(data[43])));

            OnEventRxData(OesSportCode.Volleyball, packetType, buf.ToString());
            return true;

        }

        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private bool ProcessWrestling(byte[] data, string packetType) {

            // Wrestling text: clock, period, match scores, two 10-character advantage markers,
            // team scores, 3-digit match number, five 4-character timers, 10 spaces of padding,
            // outputs.
            StringBuilder buf = new StringBuilder();

            // index 0   = start
            // index 1   = space
            // index 2   = mode
            
            // index 3-4............Game Clock (min, sec)
            buf.Append(ParseClock(data));

            // index 7...............Period Number
            buf.Append(ParsePeriod(data));

            // index 8-9, 10-11...Home and Guest match score
            buf.Append(ParseScores(data));

            // index 17-18...........Advantage indicator
            // Start as 'space', check for Bit1 (TowelBit[1]) in index 17. If set, add *ADVANTAGE
            string tmp = MaskMSB_ConvSpace(data[17]).ToString();
            // Same single-bit test as the volleyball serve marker. The width is 10 characters to
            // match "*ADVANTAGE".
            int v;
            if (int.TryParse(tmp, out v)) {
                if (IsBitSet(v, 1)) {
                    buf.Append("*ADVANTAGE");
                } else {
                    buf.Append(new string(' ', 10));
                }
            } else {
                buf.Append(new string(' ', 10));
            }
            tmp = MaskMSB_ConvSpace(data[18]).ToString();
            if (int.TryParse(tmp, out v)) {
                if (IsBitSet(v, 1)) {
                    buf.Append("*ADVANTAGE");
                } else {
                    buf.Append(new string(' ', 10));
                }
            } else {
                buf.Append(new string(' ', 10));
            }

            // index 19-20...........Home Team Match Score
            buf.Append(ConvertString(data, 19, 2));

            // index 21-22...........Guest Team Match Score
            buf.Append(ConvertString(data, 21, 2));

            // index 23-25...........Match Number
            buf.Append(ConvertString(data, 23, 3));

            // index 26-28...........Home Team Adv time
            buf.Append(ParseWrestlingTime(data, 26));

            // index 29-31...........Guest Team Adv time
            buf.Append(ParseWrestlingTime(data, 29));

            // index 32-34...........Team Adv time (limit time)
            buf.Append(ParseWrestlingTime(data, 32));

            // index 35-37...........Home Team Injury time
            buf.Append(ParseWrestlingTime(data, 35));

            // index 38-40...........Guest Team Injury time
            buf.Append(ParseWrestlingTime(data, 38));

            // Padding keeps the outputs at a fixed position in the text.
            buf.Append(new string(' ', 5));
            buf.Append(new string(' ', 5));
            // The outputs byte is at 47, just before 0x0D in a 49-byte packet.
            buf.Append(ParseOutputs(data, 47,false));

            Debug.WriteLine(string.Format("WRES clk:{0} period:{1} HomeS:{2} GuestS:{3} value home:{4} value guest:{5} ptH:{6} ptG:{7} matchnum:{8} advTimeH:{9} advTimeG:{10} advLimit:{11} injH:{12} injG:{13}",
                  MaskMSB_ConvSpace(data[4]), MaskMSB_ConvSpace(data[7]),
                  MaskMSB_ConvSpace(data[9]), MaskMSB_ConvSpace(data[11]),
                  MaskMSB_ConvSpace(data[17]), MaskMSB_ConvSpace(data[18]),
                  ConvertString(data, 19, 2), ConvertString(data, 21, 2),
                  ConvertString(data, 23, 3), ConvertString(data, 26, 3),
                  ConvertString(data, 29, 3), ConvertString(data, 32, 3),
                  ConvertString(data, 35, 3), ConvertString(data, 38, 3)));

            OnEventRxData(OesSportCode.Wrestling, packetType, buf.ToString());
            return true;

        }

        /// <summary>
        /// Processes the basketball player statistics.
        /// </summary>
        /// <param name="data">Raw data.</param>
        /// <param name="packetType">Packet type.</param>
        /// <returns>True - Processed successfully, otherwise false.</returns>
        private bool ProcessBasketballStats(byte[] data, string packetType) {

            // Player statistics are not placed in a fixed layout. Instead an offset is computed to
            // tell subscribers where the 6-character field belongs.
            StringBuilder buf = new StringBuilder();

            // index 4...............Player position (1-5)
            string tmp = MaskMSB_ConvSpace(data[4]).ToString();
            uint pos;
            // Positions outside 1-5, or non-digits, reject the packet without raising any event.
            if (!uint.TryParse(tmp, out pos) || pos < 1 || pos > 5) {
                return false;
            }
            // Each player slot is 6 characters: number (2), space plus fouls (2), points (2).
            // Position 3 gives offset 12, before the team base is added.
            uint offset = (pos - 1) * 6;

            // index 5-6.............Player number
            buf.Append(ConvertString(data, 5, 2));

            // index 7...............Player fouls
            buf.Append(" " + ConvertString(data, 7, 1));

            // index 8-9.............Player points
            buf.Append(ConvertString(data, 8, 2));

            // index 3...............Team
            string team = MaskMSB_ConvSpace(data[3]).ToString();
            // The team letter adds a base of 200 for home or 300 for guest, case-insensitively.
            // Home position 3 therefore gives offset 212. Any other letter drops the packet.
            if (team.Equals("h", StringComparison.OrdinalIgnoreCase)) {
                offset += 200;
            } else if (team.Equals("g", StringComparison.OrdinalIgnoreCase)) {
                offset += 300;
            } else {
                return false;
            }

            OnEventRxData(OesSportCode.BasketballStats, packetType, buf.ToString(), offset);
            return true;
        }

        /// <summary>
        /// Processes the volleyball player statistics.
        /// </summary>
        /// <param name="data">Raw data.</param>
        /// <param name="packetType">Packet type.</param>
        /// <returns>True - Processed successfully, otherwise false.</returns>
        private bool ProcessVolleyballStatus(byte[] data, string packetType) {

            // Same scheme as basketball statistics, but it allows 6 positions and carries two
            // two-digit stats.
            StringBuilder buf = new StringBuilder();

            // index 4...............Player position (1-6)
            string tmp = MaskMSB_ConvSpace(data[4]).ToString();
            uint pos;
            if (!uint.TryParse(tmp, out pos) || pos < 1 || pos > 6) {
                return false;
            }
            // Position 6 gives 30; home adds 200 for 230, guest adds 300 for 330.
            uint offset = (pos - 1) * 6;

            // index 5-6.............Player number
            buf.Append(ConvertString(data, 5, 2));

            // index 7-8.............Player stat 1
            buf.Append(ConvertString(data, 7, 2));

            // index 9-10............Player stat 2
            buf.Append(ConvertString(data, 9, 2));

            // index 3...............Team
            string team = MaskMSB_ConvSpace(data[3]).ToString();
            if (team.Equals("h", StringComparison.OrdinalIgnoreCase)) {
                offset += 200;
            } else if (team.Equals("g", StringComparison.OrdinalIgnoreCase)) {
                offset += 300;
            } else {
                return false;
            }

            OnEventRxData(OesSportCode.VolleyballStats, packetType, buf.ToString(), offset);
            return true;
        }

        /// <summary>
        /// Processes a team name.
        /// </summary>
        /// <param name="data">Raw data.</param>
        /// <param name="packetType">Packet type.</param>
        /// <returns>True - Processed successfully, otherwise false.</returns>
        private bool ProcessTeamName(byte[] data, string packetType) {
            // A packet needs start, space, mode and 0x0D plus at least one name byte; anything
            // shorter is rejected.
            if (data.Length < 5) {
                return false;
            }

            // The name runs from byte 3 up to, but not including, the 0x0D. It is trimmed and
            // padded to at least 10 characters, but is not cut, so a longer name passes through
            // whole.
            string teamName = ConvertString(data, 3, data.Length - 4).Trim().PadRight(10);
            uint offset;
            // Lowercase and uppercase "h"/"g" map to the same slots. The offsets are 150 for home
            // and 175 for guest, below the statistics bases.
            if (packetType.Equals("h", StringComparison.OrdinalIgnoreCase)) {
                offset = 150;
            } else if (packetType.Equals("g", StringComparison.OrdinalIgnoreCase)) {
                offset = 175;
            } else {
                return false;
            }

            OnEventRxData(OesSportCode.TeamName, packetType, teamName, offset);
            return true;
        }

        /// <summary>
        /// Determines if all bits of the mask are set in the value.
        /// </summary>
        /// <param name="value">Value to test.</param>
        /// <param name="mask">Bit mask to test for.</param>
        /// <returns>True - the bits are set, otherwise false.</returns>
        private static bool IsBitSet(int value, int mask) {
            // Every bit in the mask must be set. A mask of 0 is always true.
            return (value & mask) == mask;
        }
        
        /// <summary>
        /// Format the digit into a string.
        /// </summary>
        /// <param name="number">Digit to format.</param>
        /// <returns>String representation.</returns>
        private static string FmtDigitTxt(int number) {
            // Returns three characters for 1-9. Zero and any other value give three spaces, so
            // callers get a fixed width.
            if (number == 1) {
                return string.Format("{0}st", number);
            } else if (number == 2) {
                return string.Format("{0}nd", number);
            } else if (number == 3) {
                return string.Format("{0}rd", number);
            } else if (number >= 4 && number <= 9) {
                return string.Format("{0}th", number);
            }

            return "   ";
        }

        #endregion 

        #region Individual Field Parsing Methods

        /// <summary>
        /// Parse the clock digits.
        /// </summary>
        /// <param name="data">Packet data.</param>
        /// <param name="offset">Offset to location in the data array.</param>
        /// <returns>String format of the clock.</returns>
        [SuppressMessage("ReSharper", "FormatStringProblem")]
        private static string ParseClock(byte[] data, int offset = 3)
        {
            // The clock layout is 4 bytes: two minute digits then two second digits. The MSB of
            // the first minute byte marks the clock stopped ("s"). The MSB of the second minute
            // byte selects ":", and the MSB of the second seconds byte selects "."; otherwise a
            // space is shown. The result is always 6 characters.
            int idxMin = offset;
            int idxSec = idxMin + 2;
            StringBuilder buf = new StringBuilder();
            buf.Append(ParseClockStopped(data[idxMin]));
            buf.Append(MaskConvertString(data, idxMin, 2));
            // Minutes take precedence over the tenths flag. Senders set it only when minutes ≥ 1
            // and blank the minute bytes otherwise.
            if (IsMsbSet(data[idxMin + 1]))
            {
                buf.Append(":");
            }
            else if (IsMsbSet(data[idxSec + 1]))
            {
                buf.Append(".");
            }
            else
            {
                buf.Append(" "); // tenths not displayed
            }

            buf.Append(MaskConvertString(data, idxSec, 2));
            return buf.ToString();
        }

        /// <summary>
        /// Parse the 'stopped' indicator.
        /// </summary>
        /// <param name="data">Packet data.</param>
        /// <returns>String representation of the 'stopped' indicator.</returns>
        private static string ParseClockStopped(byte data)
        {
            return IsMsbSet(data) ? "s" : " ";
        }

        /// <summary>
        /// Parse the period.
        /// </summary>
        /// <param name="data">Packet data.</param>
        /// <param name="offset">Offset to location in the data array.</param>
        /// <returns>String format of the period.</returns>
        [SuppressMessage("ReSharper", "FormatStringProblem")]
        private static string ParsePeriod(byte[] data, int offset = 7)
        {
            int idx7 = offset;
            StringBuilder buf = new StringBuilder();
            // The period digit is written followed by its 3-character ordinal, giving 4
            // characters; for example '2' becomes "22nd".
            buf.Append(MaskMSB_ConvSpace(data[idx7]));
            string tmp = MaskMSB_ConvSpace(data[idx7]).ToString();
            int v;
            if (int.TryParse(tmp, out v)) {
                buf.Append(FmtDigitTxt(v));
            } else {
                buf.Append("   ");
            }

            return buf.ToString();
        }
        
        /// <summary>
        /// Parse the score.
        /// </summary>
        /// <param name="data">Packet data.</param>
        /// <param name="offset">Offset to location in the data array.</param>
        /// <returns>String format of the score.</returns>
        private static string ParseScores(byte[] data, int offset = 8)
        {
            // A score is two digit bytes. The MSB of the first byte means 100 or more and is shown
            // as a leading "1", so each score is 3 characters. Example: 0x80|'2','5' shows as
            // "125".
            int idx8 = offset;
            int idx10 = idx8 + 2;
            StringBuilder buf = new StringBuilder();
            if (IsMsbSet(data[idx8]))
            {
                buf.Append("1");
            }
            else
            {
                buf.Append(" ");
            }

            buf.Append(MaskConvertString(data, idx8, 2));
            if (IsMsbSet(data[idx10]))
            {
                buf.Append("1");
            }
            else
            {
                buf.Append(" ");
            }

            buf.Append(MaskConvertString(data, idx10, 2));
            return buf.ToString();
        }

        /// <summary>
        /// Parse the penalty time of the specified data.
        /// </summary>
        /// <param name="data">Packet data.</param>
        /// <param name="offset">Offset to location in the data array.</param>
        /// <returns>String format of the penalty time.</returns>
        [SuppressMessage("ReSharper", "FormatStringProblem")]
        private string ParsePenaltyTime(byte[] data, int offset) {
            // The penalty timer is three bytes: a minute digit, then two second digits. ":" is
            // shown only when the minute byte decodes to a digit, so a blanked minute (0x20) shows
            // a space. The field is 5 characters.
            StringBuilder buf = new StringBuilder();
            buf.Append(" " + MaskMSB_ConvSpace(data[offset]));
            if (IsNumeric(data[offset])) {
                buf.Append(":");
            } else {
                buf.Append(" ");
            }

            // Seconds are MSB-masked here. ParseWrestlingTime copies them raw instead.
            buf.Append(MaskConvertString(data, offset + 1, 2));
            return buf.ToString();
        }

        /// <summary>
        /// Parse digits into a string representation for dysplay. 
        /// </summary>
        /// <param name="data">Packet data.</param>
        /// <param name="offset">Offset to location in the data array.</param>
        /// <returns>String format of the time.</returns>
        private static string ParseWrestlingTime(byte[] data, int offset) {
            StringBuilder buf = new StringBuilder();
            buf.Append(" " + MaskMSB_ConvSpace(data[offset]));
            if (IsNumeric(data[offset])) {
                buf.Append(":");
            } else {
                buf.Append(" ");
            }

            buf.Append(ConvertString(data, offset + 1, 2));
            return buf.ToString();
        }

        /// <summary>
        /// Parse the first digit.
        /// </summary>
        /// <param name="data">Packet data.</param>
        /// <returns>String format of the digit.</returns>
        private static string Parse2Digits(byte data)
        {
            // A foul count of 10-19 is carried as MSB plus one digit. The result is always 2
            // characters.
            StringBuilder buf = new StringBuilder();
            if (IsMsbSet(data))
            {
                buf.Append("1");
            }
            else
            {
                buf.Append(" ");
            }

            buf.Append(MaskMSB_ConvSpace(data));
            return buf.ToString();
        }

        /// <summary>
        /// Determines if the most significant bit is set.
        /// </summary>
        /// <param name="data">Packet data.</param>
        private static bool IsMsbSet(byte data)
        {
            return (data & 0x80) == 0x80;
        }

        /// <summary>
        /// Determines if the masked character is numeric.
        /// </summary>
        /// <param name="data">Packet data.</param>
        private static bool IsNumeric(byte data) {
            // True only for a single decimal digit after the MSB mask and substitution. A space or
            // letter gives false.
            string tmp = MaskMSB_ConvSpace(data).ToString();
            int v;
            if (int.TryParse(tmp, out v)) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Parse the sports outputs as a string-formatted binary representation.
        /// </summary>
        /// <param name="data">Packet data.</param>
        /// <param name="offset">Offset to location in the data array.</param>
        /// <param name="setShotClockHorn">Flag indicating if to set the Shot Clock horn.  Not that
        /// the Shot Clock bit still reports back even with this flag turned off.</param>
        /// <returns>String format outputs.</returns>
        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        private static string ParseOutputs(byte[] data, int offset, bool setShotClockHorn = true) {
            // Outputs are a digit whose bits mean 0x01 game horn, 0x02 shot-clock horn and 0x04
            // game clock zero; these are shown as "h", "h" and "z". This matches CreateOutput. The
            // result is always 3 characters.
            StringBuilder buf = new StringBuilder();
            string tmp = MaskMSB_ConvSpace(data[offset]).ToString();
            int v;
            if (int.TryParse(tmp, out v)) {
                if (IsBitSet(v, 1)) {
                    buf.Append("h");
                } else {
                    buf.Append(" ");
                }
                // When suppressed, the shot-clock bit is ignored and a space is written, even if
                // the bit is set.
                if (setShotClockHorn && IsBitSet(v, 2)) {
                    buf.Append("h");
                } else {
                    buf.Append(" ");
                }
                if (IsBitSet(v, 4)) {
                    buf.Append("z");
                } else {
                    buf.Append(" ");
                }
            } else {
                buf.Append(new string(' ', 3));
            }

            return buf.ToString();
        }

        #endregion

        #region Low-Level Methods

        /// <summary>
        /// Converts an array of bytes into a string representation.
        /// </summary>
        /// <param name="data">Raw Data.</param>
        /// <param name="offset">Index position in data.</param>
        /// <param name="length">Number of bytes to convert string pos.</param>
        /// <returns>String representation of the data.</returns>
        private static string ConvertString(byte[] data, int offset, int length) {
            return Encoding.ASCII.GetString(data, offset, length);

        }

        /// <summary>
        /// Converts an array of bytes into a string representation.
        /// </summary>
        /// <param name="data">Raw Data.</param>
        /// <param name="offset">Index position in data.</param>
        /// <param name="length">Number of bytes to convert string pos.</param>
        /// <returns>String representation of the data.</returns>
        private static string MaskConvertString(byte[] data, int offset, int length) {
            StringBuilder buf = new StringBuilder();
            for (int k = 0; k < length; k++) {
                buf.Append(MaskMSB_ConvSpace(data[offset + k]));
            }

            return buf.ToString();

        }

        /// <summary>
        /// Masks the MSB of a byte of data and converts the 0x3a to a 0x20 represeting space.
        /// </summary>
        /// <param name="d">Raw data.</param>
        /// <returns>String of Masked data.</returns>
        private static char MaskMSB_ConvSpace(byte d) {
            // Only the low 7 bits are used, so flag bits never change the character. The following
            // switch maps ':' to space and ';' through 'D' to digits 0-9; this also changes real
            // letters 'A' to 'D' to 6-9.
            char c = Encoding.ASCII.GetString(new[] { (byte)(d & 0x7f) })[0];
            switch (c) {
                case ':':
                    c = ' ';
                    break;
                case ';':
                    c = '0';
                    break;
                case '<':
                    c = '1';
                    break;
                case '=':
                    c = '2';
                    break;
                case '>':
                    c = '3';
                    break;
                case '?':
                    c = '4';
                    break;
                case '@':
                    c = '5';
                    break;
                case 'A':
                    c = '6';
                    break;
                case 'B':
                    c = '7';
                    break;
                case 'C':
                    c = '8';
                    break;
                case 'D':
                    c = '9';
                    break;
            }
            return c;
        }

        #endregion

        #region Data Send Methods

        /// <summary>
        /// Send the specified data.
        /// </summary>
        /// <param name="data">Formatted data bytes.</param>
        /// <returns>True - A valid communications stream exists and the data transmitted successfully,
        /// otherwise false.</returns>
        private bool SendData(byte[] data)
        {
            // The return value is whatever the stream reports. A null CommStream throws here.
            return this.CommStream.SendData(data);
        }

        /// <summary>
        /// Sends the specified data to a Basketball sign.
        /// </summary>
        /// <param name="clkStopped">Clock stopped indicator.</param>
        /// <param name="min">Clock minutes (0-99).</param>
        /// <param name="sec">Clock seconds (00-59).</param>
        /// <param name="period">Period (0-9).</param>
        /// <param name="hScore">Home score.</param>
        /// <param name="gScore">Guest Score.</param>
        /// <param name="hFullTo">Home full time-outs.</param>
        /// <param name="gFullTo">Guest full time-outs.</param>
        /// <param name="hParTo">Home Partial Timeout.</param>
        /// <param name="gParTo">Guest Partial Timeout.</param>
        /// <param name="hPartTo">Number of used Partial Timeouts for the home team MODULO 4 (0 to 3) for BONUS display.</param>
        /// <param name="gPartTo">Number of used Partial Timeouts for the guest team MODULO 4 (0 to 3) for BONUS display.</param>
        /// <param name="hFls">Home fouls.</param>
        /// <param name="gFls">Guest fouls.</param>
        /// <param name="hVal">Home VAL indicator (did not wrestle).</param>
        /// <param name="gVal">Guest VAL indicator (did not wrestle).</param>
        /// <param name="sClk">Shot clock (0-99).</param>
        /// <param name="sClkDiv10">Shot clock divided by 10 flag.</param>
        /// <param name="outFld"></param>
        /// <returns>True - Success, otherwise false.</returns>
        public bool SendBasketball(bool clkStopped, int min, int sec, int period, int hScore, int gScore,
                                   int hFullTo, int gFullTo, bool hParTo, bool gParTo, int hPartTo, int gPartTo,
                                   int hFls, int gFls, int hVal, int gVal, int sClk, bool sClkDiv10, int outFld)
        {
            byte[] buf = FormatBasketball(clkStopped, min, sec, period, hScore, gScore, hFullTo, gFullTo, hParTo,
                                          gParTo, hPartTo, gPartTo, hFls, gFls, hVal, gVal, sClk, sClkDiv10, outFld);
            return this.SendData(buf);
        }

        /// <summary>
        /// Formats the data for a basketball sign.
        /// </summary>
        /// <param name="clkStopped">Clock stopped indicator.</param>
        /// <param name="min">Clock minutes (0-99).</param>
        /// <param name="sec">Clock seconds (00-59).</param>
        /// <param name="period">Period (0-9).</param>
        /// <param name="hScore">Home score.</param>
        /// <param name="gScore">Guest Score.</param>
        /// <param name="hFullTo">Home full time-outs.</param>
        /// <param name="gFullTo">Guest full time-outs.</param>
        /// <param name="hParTo">Home Partial Timeout.</param>
        /// <param name="gParTo">Guest Partial Timeout.</param>
        /// <param name="hPartTo">Number of used Partial Timeouts for the home team MODULO 4 (0 to 3) for BONUS display.</param>
        /// <param name="gPartTo">Number of used Partial Timeouts for the guest team MODULO 4 (0 to 3) for BONUS display.</param>
        /// <param name="hFls">Home fouls.</param>
        /// <param name="gFls">Guest fouls.</param>
        /// <param name="hVal">Home VAL indicator (did not wrestle).</param>
        /// <param name="gVal">Guest VAL indicator (did not wrestle).</param>
        /// <param name="sClk">Shot clock (0-99).</param>
        /// <param name="sClkDiv10">Shot clock divided by 10 flag.</param>
        /// <param name="outFld"></param>
        /// <returns>Formatted data.</returns>
        private static byte[] FormatBasketball(bool clkStopped, int min, int sec, int period, int hScore, int gScore,
                                               int hFullTo, int gFullTo, bool hParTo, bool gParTo, int hPartTo,
                                               int gPartTo, int hFls, int gFls, int hVal, int gVal, int sClk,
                                               bool sClkDiv10, int outFld)
        {
            // Fields are written as ASCII with fixed widths, and each value is reduced by % 10 or
            // % 100 to fit. Width-2 fields are right-aligned with spaces; for example hScore 7
            // becomes " 7". A negative value would widen the field and shift every later index,
            // and so would outFld ≥ 10.
            string s = string.Format("\x02 t{0,2}{1:d2}{2}{3,2}{4,2}{5}{6}{7}{8} {9}{10}{11,2}{12}\r", min, sec,
                                     period % 10, hScore % 100, gScore % 100, hFullTo % 10, gFullTo % 10, hFls % 10,
                                     gFls % 10, hVal % 10, gVal % 10, sClk % 100, outFld);
            // Flag bits are ORed onto the ASCII bytes afterward. This relies on the formatted
            // string having exactly the expected positions.
            byte[] data = Encoding.ASCII.GetBytes(s);

            // Apply masks
            if (min < 1)
            {
                // Under one minute, both minute bytes are blanked, with no ":" flag, so seconds
                // show alone. The stopped flag is still applied to byte 3 afterward.
                data[3] = data[4] = 0x20;
            }
            else
            {
                data[4] |= 0x80;
            }

            if (clkStopped)
            {
                data[3] |= 0x80;
            }

            // Scores of 100-199 send the last two digits and flag the hundreds in the MSB.
            // Example: 125 sends "25" with bit 7 set on byte 8. Values of 200 or more still show
            // as 1xx.
            if (hScore > 99)
            {
                data[8] |= 0x80;
            }

            if (gScore > 99)
            {
                data[10] |= 0x80;
            }

            if (hParTo)
            {
                data[12] |= 0x80;
            }

            if (gParTo)
            {
                data[13] |= 0x80;
            }

            // Fouls of 10 or more set the tens flag, but only the ones digit is sent, so 10-19
            // decode correctly and 20 or more do not.
            if (hFls > 9)
            {
                data[14] |= 0x80;
            }

            if (gFls > 9)
            {
                data[15] |= 0x80;
            }

            // The partial-timeout count goes into bits 0x04 and 0x08 of the team-value digits,
            // which ParseBbBonusPossPTol reads back as 0-3. Example: hVal 3 with hPartTo 2 gives
            // '3'|0x08, which is ';' (0x3B), read back as "*POSS*BONUS2".
            data[17] |= (byte)((hPartTo % 4) << 2);
            data[18] |= (byte)((gPartTo % 4) << 2);

            if (sClkDiv10)
            {
                data[19] |= 0x80;
            }

            return data;
        }

        /// <summary>
        /// Sends the specified data to a Basketball sign.
        /// </summary>
        /// <param name="team">Player team.</param>
        /// <param name="plrPos">Player position (0-9).</param>
        /// <param name="plrNum">Player number (0-99).</param>
        /// <param name="plrFouls">Player fouls (0-9).</param>
        /// <param name="plrPoints">Player points (0-99).</param>
        /// <returns>True - Success, otherwise false.</returns>
        public bool SendBasketballStats(char team, int plrPos, int plrNum, int plrFouls, int plrPoints)
        {
            byte[] buf = FormatBasketballStats(team, plrPos, plrNum, plrFouls, plrPoints);
            return this.SendData(buf);
        }

        /// <summary>
        /// Formats the data for a Basketball sign.
        /// </summary>
        /// <param name="team">Player team.</param>
        /// <param name="plrPos">Player position (0-9).</param>
        /// <param name="plrNum">Player number (0-99).</param>
        /// <param name="plrFouls">Player fouls (0-9).</param>
        /// <param name="plrPoints">Player points (0-99).</param>
        /// <returns>Formatted data.</returns>
        private static byte[] FormatBasketballStats(char team, int plrPos, int plrNum, int plrFouls, int plrPoints)
        {
            // Stats packet: team letter, position digit, number (2), fouls (1), points (2); 11
            // bytes with framing, which ProcessData routes to basketball statistics.
            string s = string.Format("\x02 s{0}{1}{2,2}{3}{4,2}\r", team, plrPos % 10, plrNum % 100, plrFouls % 10,
                                     plrPoints % 100);
            byte[] data = Encoding.ASCII.GetBytes(s);
            return data;
        }

        /// <summary>
        /// Sends the specified data to a Football sign.
        /// </summary>
        /// <param name="clkStopped">Clock stopped indicator.</param>
        /// <param name="min">Clock minutes (0-99).</param>
        /// <param name="sec">Clock seconds (00-59).</param>
        /// <param name="period">Period (0-9).</param>
        /// <param name="hScore">Home score.</param>
        /// <param name="gScore">Guest Score.</param>
        /// <param name="hTol">Home turn overs.</param>
        /// <param name="gTol">Guest turn overs.</param>
        /// <param name="hPoss">Home possession indicator.</param>
        /// <param name="gPoss">Guest possession indicator.</param>
        /// <param name="down">Down (0-9).</param>
        /// <param name="togo">Yards to go.</param>
        /// <param name="ballOn">Ball on.</param>
        /// <param name="pClk">Play clock (0-99).</param>
        /// <param name="outFld"></param>
        /// <returns>True - Success, otherwise false.</returns>
        public bool SendFootball(bool clkStopped, int min, int sec, int period, int hScore, int gScore, int hTol,
                                 int gTol, bool hPoss, bool gPoss, int down, int togo, int ballOn, int pClk, int outFld)
        {
            byte[] buf = FormatFootball(clkStopped, min, sec, period, hScore, gScore, hTol, gTol, hPoss, gPoss, down,
                                        togo, ballOn, pClk, outFld);
            return this.SendData(buf);
        }

        /// <summary>
        /// Formats the data for a Football sign.
        /// </summary>
        /// <param name="clkStopped">Clock stopped indicator.</param>
        /// <param name="min">Clock minutes (0-99).</param>
        /// <param name="sec">Clock seconds (00-59).</param>
        /// <param name="period">Period (0-9).</param>
        /// <param name="hScore">Home score.</param>
        /// <param name="gScore">Guest Score.</param>
        /// <param name="hTol">Home turn overs.</param>
        /// <param name="gTol">Guest turn overs.</param>
        /// <param name="hPoss">Home possession indicator.</param>
        /// <param name="gPoss">Guest possession indicator.</param>
        /// <param name="down">Down (0-9).</param>
        /// <param name="togo">Yards to go.</param>
        /// <param name="ballOn">Ball on.</param>
        /// <param name="pClk">Play clock (0-99).</param>
        /// <param name="outFld"></param>
        /// <returns>Formatted data.</returns>
        private static byte[] FormatFootball(bool clkStopped, int min, int sec, int period, int hScore, int gScore,
                                             int hTol, int gTol, bool hPoss, bool gPoss, int down, int togo,
                                             int ballOn, int pClk, int outFld)
        {
            // The two spaces at indexes 14-15 are placeholders that the possession code
            // overwrites.
            string s = string.Format("\x02 f{0,2}{1:d2}{2}{3,2}{4,2}{5}{6}  {7}{8,2}{9,2}{10,2}{11}\r", min, sec,
                                     period % 10, hScore % 100, gScore % 100, hTol % 10, gTol % 10, down % 10, togo % 100,
                                     ballOn % 100, pClk % 100, outFld);

            byte[] data = Encoding.ASCII.GetBytes(s);

            // Apply masks
            if (min < 1)
            {
                data[3] = data[4] = 0x20;
            }
            else
            {
                data[4] |= 0x80;
            }
            if (clkStopped)
            {
                data[3] |= 0x80;
            }
            if (hScore > 99)
            {
                data[8] |= 0x80;
            }
            if (gScore > 99)
            {
                data[10] |= 0x80;
            }
            if (hPoss)
            {
                // Possession replaces the whole byte with 0xB8, the value ParseFbPos looks for.
                data[14] = 0xb8;
            }
            if (gPoss)
            {
                data[15] = 0xb8;
            }

            return data;
        }


        /// <summary>
        /// Sends the specified data to a Hockey sign.
        /// </summary>
        /// <param name="clkStopped">Clock stopped indicator.</param>
        /// <param name="min">Clock minutes (0-99).</param>
        /// <param name="sec">Clock seconds (00-59).</param>
        /// <param name="period">Period (0-9).</param>
        /// <param name="hScore">Home score.</param>
        /// <param name="gScore">Guest Score.</param>
        /// <param name="hSogPeriod">Home shots on goal this period.</param>
        /// <param name="gSogPeriod">Guest shots on goal this period.</param>
        /// <param name="hVal">Home VAL indicator (did not wrestle).</param>
        /// <param name="gVal">Guest VAL indicator (did not wrestle).</param>
        /// <param name="hSog">Home shots on goal.</param>
        /// <param name="gSog">Guest shots on goal.</param>
        /// <param name="h1Num">Home Player 1 number.</param>
        /// <param name="h1Min">Home Player 2 number.</param>
        /// <param name="h1Sec">Guest Player 1 number.</param>
        /// <param name="h2Num">Guest Player 2 number.</param>
        /// <param name="h2Min">Home Player 1 number.</param>
        /// <param name="h2Sec">Home Player 2 number.</param>
        /// <param name="g1Num">Guest Player 1 number.</param>        
        /// <param name="g1Min">Guest Player 2 number.</param>
        /// <param name="g1Sec">Home Player 1 number.</param>
        /// <param name="g2Num">Home Player 2 number.</param>
        /// <param name="g2Min">Guest Player 1 number.</param>
        /// <param name="g2Sec">Guest Player 2 number.</param>
        /// <param name="outFld"></param>
        /// <returns>True - Success, otherwise false.</returns>
        public bool SendHockey(bool clkStopped, int min, int sec, int period, int hScore, int gScore,
                               int hSogPeriod, int gSogPeriod, int hVal, int gVal, int hSog, int gSog, int h1Num,
                               int h1Min, int h1Sec, int h2Num, int h2Min, int h2Sec, int g1Num, int g1Min, int g1Sec, int g2Num, int g2Min, int g2Sec, int outFld)
        {
            // Hockey and Lacrosse have the same format.
            byte[] buf = FormatHockey(clkStopped, min, sec, period, hScore, gScore, hSogPeriod, gSogPeriod,
                                      hVal, gVal, hSog, gSog,
                                      h1Num, h1Min, h1Sec, h2Num, h2Min, h2Sec, g1Num, g1Min, g1Sec, g2Num, g2Min, g2Sec,
                                      outFld);
            return this.SendData(buf);
        }

        /// <summary>
        /// Formats the data for a Hockey sign.
        /// </summary>
        /// <param name="clkStopped">Clock stopped indicator.</param>
        /// <param name="min">Clock minutes (0-99).</param>
        /// <param name="sec">Clock seconds (00-59).</param>
        /// <param name="period">Period (0-9).</param>
        /// <param name="hScore">Home score.</param>
        /// <param name="gScore">Guest Score.</param>
        /// <param name="hSogPeriod">Home shots on goal this period.</param>
        /// <param name="gSogPeriod">Guest shots on goal this period.</param>
        /// <param name="hVal">Home VAL indicator (did not wrestle).</param>
        /// <param name="gVal">Guest VAL indicator (did not wrestle).</param>
        /// <param name="hSog">Home shots on goal.</param>
        /// <param name="gSog">Guest shots on goal.</param>
        /// <param name="h1Num">Home Player 1 number.</param>
        /// <param name="h1Min">Home Player 1 number.</param>
        /// <param name="h1Sec">Guest Player 1 number.</param>
        /// <param name="h2Num">Guest Player 2 number.</param>
        /// <param name="h2Min">Home Player 1 number.</param>
        /// <param name="h2Sec">Home Player 2 number.</param>
        /// <param name="g1Num">Guest Player 1 number.</param>        
        /// <param name="g1Min">Guest Player 2 number.</param>
        /// <param name="g1Sec">Home Player 1 number.</param>
        /// <param name="g2Num">Home Player 2 number.</param>
        /// <param name="g2Min">Guest Player 1 number.</param>
        /// <param name="g2Sec">Guest Player 2 number.</param>
        /// <param name="outFld"></param>
        /// <returns>Formatted data.</returns>
        /// <remarks>Use the same formatting for Lacrosse.</remarks>
        private static byte[] FormatHockey(bool clkStopped, int min, int sec, int period, int hScore, int gScore,
                                           int hSogPeriod, int gSogPeriod, 
                                           int hVal, int gVal, int hSog, int gSog,

                                           int h1Num, int h1Min, int h1Sec, int h2Num, int h2Min, int h2Sec, int g1Num,
                                           int g1Min, int g1Sec, int g2Num, int g2Min, int g2Sec, int outFld)
        {
            // Each penalty field is number (2), minute (1), seconds (2, zero-padded), starting at
            // bytes 23, 28, 33 and 38. These positions determine the minute bytes 25, 30, 35 and
            // 40 that are blanked below.
            string s =
                string.Format(
                    "\x02 t{0,2}{1:d2}{2}{3,2}{4,2}{5,2}{6,2} {7}{8}{9,2}{10,2}{11,2}{12}{13:d2}{14,2}{15}{16:d2}{17,2}{18}{19:d2}{20,2}{21}{22:d2}{23}\r",
                    min, sec, period % 10, hScore % 100, gScore % 100, hSogPeriod % 100, gSogPeriod % 100, hVal % 10,
                    gVal % 10, hSog % 100, gSog % 100, h1Num % 100, h1Min % 10, h1Sec % 100, h2Num % 100, h2Min % 10,
                    h2Sec % 100, g1Num % 100, g1Min % 10, g1Sec % 100, g2Num % 100, g2Min % 10, g2Sec % 100, outFld);
            byte[] data = Encoding.ASCII.GetBytes(s);

            // Apply masks for the clock minutes and tenths digits.
            // Seconds is after this and may also be 0x20
            if (min < 1)
            {
                data[3] = data[4] = 0x20;
            }
            else
            {
                data[4] |= 0x80;
            }

            // Indicate clock is running.
            if (clkStopped)
            {
                data[3] |= 0x80;
            }
            // Apply the 100s place indicator.
            if (hScore > 99)
            {
                data[8] |= 0x80;
            }
            if (gScore > 99)
            {
                data[10] |= 0x80;
            }

            // Clear the 0s for numbers if it is a 'new' penalty.
            if (h1Min == 0)
            {
                // A zero minute is blanked to a space so the decoder shows no ":" for that timer.
                data[25] = 0x20;
            }
            if (h2Min == 0)
            {
                data[30] = 0x20;
            }
            if (g1Min == 0)
            {
                data[35] = 0x20;
            }
            if (g2Min == 0)
            {
                data[40] = 0x20;
            }

            return data;
        }

        /// <summary>
        /// Sends the specified data to a Lacrosse sign.
        /// </summary>
        /// <param name="clkStopped">Clock stopped indicator.</param>
        /// <param name="min">Clock minutes (0-99).</param>
        /// <param name="sec">Clock seconds (00-59).</param>
        /// <param name="period">Period (0-9).</param>
        /// <param name="hScore">Home score.</param>
        /// <param name="gScore">Guest Score.</param>
        /// <param name="hSogPeriod">Home shots on goal this period.</param>
        /// <param name="gSogPeriod">Guest shots on goal this period.</param>
        /// <param name="hVal">Home VAL indicator (did not wrestle).</param>
        /// <param name="gVal">Guest VAL indicator (did not wrestle).</param>
        /// <param name="hSog">Home shots on goal.</param>
        /// <param name="gSog">Guest shots on goal.</param>
        /// <param name="h1Num">Home Player 1 number.</param>
        /// <param name="h1Min">Home Player 2 number.</param>
        /// <param name="h1Sec">Guest Player 1 number.</param>
        /// <param name="h2Num">Guest Player 2 number.</param>
        /// <param name="h2Min">Home Player 1 number.</param>
        /// <param name="h2Sec">Home Player 2 number.</param>
        /// <param name="g1Num">Guest Player 1 number.</param>        
        /// <param name="g1Min">Guest Player 2 number.</param>
        /// <param name="g1Sec">Home Player 1 number.</param>
        /// <param name="g2Num">Home Player 2 number.</param>
        /// <param name="g2Min">Guest Player 1 number.</param>
        /// <param name="g2Sec">Guest Player 2 number.</param>
        /// <param name="sClk">Shot clock seconds (0-99).</param>
        /// <param name="outFld"></param>
        /// <returns>True - Success, otherwise false.</returns>
        public bool SendLacrosse(bool clkStopped, int min, int sec, int period, int hScore, int gScore,
            int hSogPeriod, int gSogPeriod, int hVal, int gVal, int hSog, int gSog, int h1Num, int h1Min, int h1Sec,
            int h2Num, int h2Min, int h2Sec, int g1Num, int g1Min, int g1Sec,
            int g2Num, int g2Min, int g2Sec, int sClk, int outFld) 
        {
            // Hockey and Lacrosse have the same basic format.
            byte[] buf = FormatLacrosse(clkStopped, min, sec, period, hScore, gScore, hSogPeriod, gSogPeriod,
                                      hVal, gVal, hSog, gSog,
                                      h1Num, h1Min, h1Sec, h2Num, h2Min, h2Sec, g1Num, g1Min, g1Sec, g2Num, g2Min, g2Sec,
                                      sClk, outFld);
            return this.SendData(buf);
        }

        /// <summary>
        /// Formats the data for a Lacrosse sign.
        /// </summary>
        /// <param name="clkStopped">Clock stopped indicator.</param>
        /// <param name="min">Clock minutes (0-99).</param>
        /// <param name="sec">Clock seconds (00-59).</param>
        /// <param name="period">Period (0-9).</param>
        /// <param name="hScore">Home score.</param>
        /// <param name="gScore">Guest Score.</param>
        /// <param name="hSogPeriod">Home shots on goal this period.</param>
        /// <param name="gSogPeriod">Guest shots on goal this period.</param>
        /// <param name="hVal">Home VAL indicator (did not wrestle).</param>
        /// <param name="gVal">Guest VAL indicator (did not wrestle).</param>
        /// <param name="hSog">Home shots on goal.</param>
        /// <param name="gSog">Guest shots on goal.</param>
        /// <param name="h1Num">Home Player 1 number.</param>
        /// <param name="h1Min">Home Player 1 number.</param>
        /// <param name="h1Sec">Guest Player 1 number.</param>
        /// <param name="h2Num">Guest Player 2 number.</param>
        /// <param name="h2Min">Home Player 1 number.</param>
        /// <param name="h2Sec">Home Player 2 number.</param>
        /// <param name="g1Num">Guest Player 1 number.</param>        
        /// <param name="g1Min">Guest Player 2 number.</param>
        /// <param name="g1Sec">Home Player 1 number.</param>
        /// <param name="g2Num">Home Player 2 number.</param>
        /// <param name="g2Min">Guest Player 1 number.</param>
        /// <param name="g2Sec">Guest Player 2 number.</param>
        /// <param name="sClk">Shot clock seconds (0-99).</param>
        /// <param name="outFld"></param>
        /// <returns>Formatted data.</returns>
        private static byte[] FormatLacrosse(bool clkStopped, int min, int sec, int period, int hScore, int gScore,
                                           int hSogPeriod, int gSogPeriod, 
                                           int hVal, int gVal, int hSog, int gSog,

                                           int h1Num, int h1Min, int h1Sec, int h2Num, int h2Min, int h2Sec, int g1Num,
                                           int g1Min, int g1Sec, int g2Num, int g2Min, int g2Sec, int sClk, int outFld)
        {
            // Same layout as hockey, except mode "l", a zero-padded h1Num, and a two-digit shot
            // clock before the outputs, which lengthens the packet to 47 bytes.
            string s =
                string.Format(
                    "\x02 l{0,2}{1:d2}{2}{3,2}{4,2}{5,2}{6,2} {7}{8}{9,2}{10,2}{11:d2}{12}{13:d2}{14,2}{15}{16:d2}{17,2}{18}{19:d2}{20,2}{21}{22:d2}{23,2}{24}\r",
                     min, sec, period % 10, hScore % 100, gScore % 100, hSogPeriod % 100, gSogPeriod % 100, 
                     hVal % 10, gVal % 10, hSog % 100, gSog % 100, 
                     h1Num % 100, h1Min % 10, h1Sec % 100, h2Num % 100, h2Min % 10, h2Sec % 100, 
                     g1Num % 100, g1Min % 10, g1Sec % 100, g2Num % 100, g2Min % 10, g2Sec % 100, 
                     sClk % 100, outFld);
            byte[] data = Encoding.ASCII.GetBytes(s);

            // Apply masks for the clock minutes and tenths digits.
            // Seconds is after this and may also be 0x20
            if (min < 1)
            {
                data[3] = data[4] = 0x20;
            }
            else
            {
                data[4] |= 0x80;
            }

            // Indicate clock is running.
            if (clkStopped)
            {
                data[3] |= 0x80;
            }
            // Apply the 100s place indicator.
            if (hScore > 99)
            {
                data[8] |= 0x80;
            }
            if (gScore > 99)
            {
                data[10] |= 0x80;
            }

            // Clear the 0s for numbers if it is a 'new' penalty.
            if (h1Min == 0)
            {
                data[25] = 0x20;
            }
            if (h2Min == 0)
            {
                data[30] = 0x20;
            }
            if (g1Min == 0)
            {
                data[35] = 0x20;
            }
            if (g2Min == 0)
            {
                data[40] = 0x20;
            }

            return data;
        }

        /// <summary>
        /// Sends the specified data to a Soccer sign.
        /// </summary>
        /// <param name="clkStopped">Clock stopped indicator.</param>
        /// <param name="min">Clock minutes (0-99).</param>
        /// <param name="sec">Clock seconds (00-59).</param>
        /// <param name="period">Period (0-9).</param>
        /// <param name="hScore">Home score.</param>
        /// <param name="gScore">Guest Score.</param>
        /// <param name="hSog">Home shots on goal.</param>
        /// <param name="hSave">Home saves.</param>
        /// <param name="hCnrK">Home corner kicks.</param>
        /// <param name="hPen">Home penalties.</param>
        /// <param name="gSog">Guest shots on goal.</param>
        /// <param name="gSave">Guest saves.</param>
        /// <param name="gCnrK">Guest corner kicks.</param>
        /// <param name="gPen">Guest penalties.</param>
        /// <returns>True - Success, otherwise false.</returns>
        public bool SendSoccer(bool clkStopped, int min, int sec, int period, int hScore, int gScore, int hSog,
                               int hSave, int hCnrK, int hPen, int gSog, int gSave, int gCnrK, int gPen)
        {
            byte[] buf = FormatSoccer(clkStopped, min, sec, period, hScore, gScore, hSog, hSave, hCnrK, hPen, gSog, gSave,
                                      gCnrK, gPen);
            return this.SendData(buf);
        }

        /// <summary>
        /// Formats the data for a soccer sign.
        /// </summary>
        /// <param name="clkStopped">Clock stopped indicator.</param>
        /// <param name="min">Clock minutes (0-99).</param>
        /// <param name="sec">Clock seconds (00-59).</param>
        /// <param name="period">Period (0-9).</param>
        /// <param name="hScore">Home score.</param>
        /// <param name="gScore">Guest Score.</param>
        /// <param name="hSog">Home shots on goal.</param>
        /// <param name="hSave">Home saves.</param>
        /// <param name="hCnrK">Home corner kicks.</param>
        /// <param name="hPen">Home penalties.</param>
        /// <param name="gSog">Guest shots on goal.</param>
        /// <param name="gSave">Guest saves.</param>
        /// <param name="gCnrK">Guest corner kicks.</param>
        /// <param name="gPen">Guest penalties.</param>
        /// <returns>Formatted data.</returns>
        private static byte[] FormatSoccer(bool clkStopped, int min, int sec, int period, int hScore, int gScore,
                                           int hSog, int hSave, int hCnrK, int hPen, int gSog, int gSave, int gCnrK,
                                           int gPen)
        {
            // Three trailing spaces pad the packet to the 32-byte length that ProcessData
            // recognises as soccer.
            string s =
                string.Format("\x02 s{0,2}{1:d2}{2}{3,2}{4,2}{5,2}{6,2}{7,2}{8,2}{9,2}{10,2}{11,2}{12,2}   \r", min,
                              sec, period % 10, hScore % 100, gScore % 100, hSog % 100, hSave % 100, hCnrK % 100,
                              hPen % 100, gSog % 100, gSave % 100, gCnrK % 100, gPen % 100);
            byte[] data = Encoding.ASCII.GetBytes(s);

            // Apply masks for the clock minutes and tenths digits.
            // Seconds is after this and may also be 0x20
            if (min < 1)
            {
                data[3] = data[4] = 0x20;
            }
            else
            {
                data[4] |= 0x80;
            }

            // Indicate clock is running.
            if (clkStopped)
            {
                data[3] |= 0x80;
            }

            // Apply the 100s place indicator.
            if (hScore > 99)
            {
                data[8] |= 0x80;
            }
            if (gScore > 99)
            {
                data[10] |= 0x80;
            }

            return data;
        }

        /// <summary>
        /// Sends the specified data to a Track sign.
        /// </summary>
        /// <remarks>Works for Track and Swimming</remarks>
        /// <param name="clkStopped">Clock stopped indicator.</param>
        /// <param name="min">Clock minutes (0-99).</param>
        /// <param name="sec">Clock seconds (00-59).</param>
        /// <param name="hund">Clock hundredths (0-99).</param>
        /// <param name="hScore">Home score.</param>
        /// <param name="gScore">Guest Score.</param>
        /// <param name="place">Place (0-9).</param>
        /// <param name="evt">Event.</param>
        /// <param name="heat">Heat.</param>
        /// <param name="lane">Lane (0-9).</param>
        /// <param name="outFld"></param>
        /// <returns>True - Success, otherwise false.</returns>
        public bool SendTrack(bool clkStopped, int min, int sec, int hund, int hScore, int gScore, int place, int evt,
                              int heat, int lane, int outFld)
        {
            byte[] buf = FormatTrack(clkStopped, min, sec, hund, hScore, gScore, place, evt, heat, lane, outFld);
            return this.SendData(buf);
        }

        /// <summary>
        /// Formats the data for a Track sign.
        /// </summary>
        /// <param name="clkStopped">Clock stopped indicator.</param>
        /// <param name="min">Clock minutes (0-99).</param>
        /// <param name="sec">Clock seconds (00-59).</param>
        /// <param name="hund">Clock hundredths (0-99).</param>
        /// <param name="hScore">Home score.</param>
        /// <param name="gScore">Guest Score.</param>
        /// <param name="place">Place (0-9).</param>
        /// <param name="evt">Event.</param>
        /// <param name="heat">Heat.</param>
        /// <param name="lane">Lane (0-9).</param>
        /// <param name="outFld"></param>
        /// <returns>Formatted data.</returns>
        private static byte[] FormatTrack(bool clkStopped, int min, int sec, int hund, int hScore, int gScore, int place,
                                          int evt, int heat, int lane, int outFld)
        {
            // Hundredths take the period slot, so scores move to bytes 9-12; the four spaces pad
            // bytes 13-16.
            string s = string.Format("\x02 t{0,2}{1:d2}{2:d2}{3,2}{4,2}    {5}{6,2}{7,2}{8}{9}\r", min, sec, hund,
                                     hScore % 100, gScore % 100, place % 10, evt % 100, heat % 100, lane % 10, outFld);
            byte[] data = Encoding.ASCII.GetBytes(s);

            // Apply masks
            if (min < 1)
            {
                data[3] = data[4] = 0x20;
            }
            else
            {
                data[4] |= 0x80;
            }

            // Set for the Track mode.
            data[7] |= 0x80;            

            if (clkStopped)
            {
                data[3] |= 0x80;
            }

            if (hScore > 99)
            {
                // Hundreds flags are on bytes 9 and 11 here, because of the shifted score
                // position.
                data[9] |= 0x80;
            }

            if (gScore > 99)
            {
                data[11] |= 0x80;
            }
            return data;
        }

        /// <summary>
        /// Sends the specified data to a Volleyball sign.
        /// </summary>
        /// <param name="clkStopped">Clock stopped indicator.</param>
        /// <param name="min">Clock minutes (0-99).</param>
        /// <param name="sec">Clock seconds (00-59).</param>
        /// <param name="period">Period (0-9).</param>
        /// <param name="hScore">Home score.</param>
        /// <param name="gScore">Guest Score.</param>
        /// <param name="hTol">Home timeouts.</param>
        /// <param name="gTol">Guest timeouts.</param>
        /// <param name="hVal">Home VAL indicator (did not wrestle).</param>
        /// <param name="gVal">Guest VAL indicator (did not wrestle).</param>
        /// <param name="hWon">Home number of sets won.</param>
        /// <param name="gWon">Guest number of sets won.</param>
        /// <param name="h1Scr">Home score for set 1.</param>
        /// <param name="h2Scr">Home score for set 2.</param>
        /// <param name="h3Scr">Home score for set 3.</param>
        /// <param name="h4Scr">Home score for set 4.</param>
        /// <param name="h5Scr">Home score for set 5.</param>
        /// <param name="g1Scr">Guest score for set 1.</param>
        /// <param name="g2Scr">Guest score for set 2.</param>
        /// <param name="g3Scr">Guest score for set 3.</param>
        /// <param name="g4Scr">Guest score for set 4.</param>
        /// <param name="g5Scr">Guest score for set 5.</param>
        /// <param name="outFld"></param>
        /// <returns>True - Success, otherwise false.</returns>
        public bool SendVolleyball(bool clkStopped, int min, int sec, int period,
                                   int hScore, int gScore, int hTol, int gTol, int hVal, int gVal,
                                   int hWon, int gWon, int h1Scr, int h2Scr, int h3Scr, int h4Scr, int h5Scr,
                                   int g1Scr, int g2Scr, int g3Scr, int g4Scr, int g5Scr, int outFld)
        {
            byte[] buf = FormatVolleyball(clkStopped, min, sec, period, hScore, gScore, hTol, gTol, hVal, gVal, hWon,
                                          gWon, h1Scr, h2Scr, h3Scr, h4Scr, h5Scr, g1Scr, g2Scr, g3Scr, g4Scr, g5Scr,
                                          outFld);
            return this.SendData(buf);
        }

        /// <summary>
        /// Formats the data for a Volleyball sign.
        /// </summary>
        /// <param name="clkStopped">Clock stopped indicator.</param>
        /// <param name="min">Clock minutes (0-99).</param>
        /// <param name="sec">Clock seconds (00-59).</param>
        /// <param name="period">Period (0-9).</param>
        /// <param name="hScore">Home score.</param>
        /// <param name="gScore">Guest Score.</param>
        /// <param name="hTol">Home timeouts.</param>
        /// <param name="gTol">Guest timeouts.</param>
        /// <param name="hVal">Home VAL indicator (did not wrestle).</param>
        /// <param name="gVal">Guest VAL indicator (did not wrestle).</param>
        /// <param name="hWon">Home number of sets won.</param>
        /// <param name="gWon">Guest number of sets won.</param>
        /// <param name="h1Scr">Home score for set 1.</param>
        /// <param name="h2Scr">Home score for set 2.</param>
        /// <param name="h3Scr">Home score for set 3.</param>
        /// <param name="h4Scr">Home score for set 4.</param>
        /// <param name="h5Scr">Home score for set 5.</param>
        /// <param name="g1Scr">Guest score for set 1.</param>
        /// <param name="g2Scr">Guest score for set 2.</param>
        /// <param name="g3Scr">Guest score for set 3.</param>
        /// <param name="g4Scr">Guest score for set 4.</param>
        /// <param name="g5Scr">Guest score for set 5.</param>
        /// <param name="outFld"></param>
        /// <returns>Formatted data.</returns>
        private static byte[] FormatVolleyball(bool clkStopped, int min, int sec, int period,
                                               int hScore, int gScore, int hTol, int gTol, int hVal, int gVal,
                                               int hWon, int gWon, int h1Scr, int h2Scr, int h3Scr, int h4Scr, int h5Scr,
                                               int g1Scr, int g2Scr, int g3Scr, int g4Scr, int g5Scr, int outFld)
        {
            // Serve markers and set counts use single digits. A 45-byte packet results when every
            // value fits its width.
            string s =
                string.Format(
                    "\x02 v{0,2}{1:d2}{2}{3,2}{4,2}{5}{6}   {7}{8}{9}{10}{11,2}{12,2}{13,2}{14,2}{15,2}{16,2}{17,2}{18,2}{19,2}{20,2}  {21}\r",
                    min, sec, period % 10, hScore % 100, gScore % 100, hTol % 10, gTol % 10, hVal % 10, gVal % 10,
                    hWon % 10, gWon % 10, h1Scr % 100, h2Scr % 100, h3Scr % 100, h4Scr % 100, h5Scr % 100, g1Scr % 100,
                    g2Scr % 100, g3Scr % 100, g4Scr % 100, g5Scr % 100, outFld);
            byte[] data = Encoding.ASCII.GetBytes(s);

            // Apply masks
            if (min < 1)
            {
                data[3] = data[4] = 0x20;
            }
            else
            {
                data[4] |= 0x80;
            }

            if (clkStopped)
            {
                data[3] |= 0x80;
            }

            if (hScore > 99)
            {
                data[8] |= 0x80;
            }

            if (gScore > 99)
            {
                data[10] |= 0x80;
            }

            return data;
        }

        /// <summary>
        /// Sends the specified data to a Volleyball sign.
        /// </summary>
        /// <param name="team">Player team.</param>
        /// <param name="plrPos">Player position (0-9).</param>
        /// <param name="plrNum">Player number (0-99).</param>
        /// <param name="plrSt1">Player Stat 1 (0-99).</param>
        /// <param name="pltSt2">Player Stat 2(0-99).</param>
        /// <returns>True - Success, otherwise false.</returns>
        public bool SendVolleyballStats(char team, int plrPos, int plrNum, int plrSt1, int pltSt2)
        {
            byte[] buf = FormatVolleyballStats(team, plrPos, plrNum, plrSt1, pltSt2);
            return this.SendData(buf);
        }

        /// <summary>
        /// Formats the data for a Volleyball sign.
        /// </summary>
        /// <param name="team">Player team.</param>
        /// <param name="plrPos">Player position (0-9).</param>
        /// <param name="plrNum">Player number (0-99).</param>
        /// <param name="plrSt1">Player Stat 1 (0-99).</param>
        /// <param name="pltSt2">Player Stat 2(0-99).</param>
        /// <returns>Formatted data.</returns>
        private static byte[] FormatVolleyballStats(char team, int plrPos, int plrNum, int plrSt1, int pltSt2)
        {
            string s = string.Format("\x02 s{0}{1}{2,2}{3,2}{4,2}\r", team, plrPos % 10, plrNum % 100, plrSt1 % 100,
                                     pltSt2 % 100);
            byte[] data = Encoding.ASCII.GetBytes(s);
            return data;
        }

        /// <summary>
        /// Sends the specified data to a Wrestling sign.
        /// </summary>
        /// <param name="clkStopped">Clock stopped indicator.</param>
        /// <param name="min">Clock minutes (0-99).</param>
        /// <param name="sec">Clock seconds (00-59).</param>
        /// <param name="period">Period (0-9).</param>
        /// <param name="hMatchScore">Home match score (0-99).</param>
        /// <param name="gMatchScore">Guest match score (0-99).</param>
        /// <param name="hVal">Home VAL indicator (did not wrestle).</param>
        /// <param name="gVal">Guest VAL indicator (did not wrestle).</param>
        /// <param name="hTeamScore">Home team score (0-999).</param>
        /// <param name="gTeamScore">Guest team score (0-999).</param>
        /// <param name="matchNumber">Match number (0-99).</param>
        /// <param name="hAdvTime">Home advantage time (00:00-60:00).</param>
        /// <param name="gAdvTime">Guest advantage time (00:00-60:00).</param>
        /// <param name="tAdvTime">Team advantage time (00:00-60:00).</param>
        /// <param name="hInjTime">Home injury time (00:00-60:00).</param>
        /// <param name="gInjTime">Guest injury time (00:00-60:00).</param>
        /// <param name="outFld"></param>
        /// <returns>True - Success, otherwise false.</returns>
        public bool SendWrestling(bool clkStopped, int min, int sec, int period, int hMatchScore, int gMatchScore,
                                  int hVal, int gVal, int hTeamScore, int gTeamScore, int matchNumber,
                                  TimeSpan hAdvTime, TimeSpan gAdvTime, TimeSpan tAdvTime, TimeSpan hInjTime,
                                  TimeSpan gInjTime, int outFld)
        {
            byte[] buf = FormatWrestling(clkStopped, min, sec, period, hMatchScore, gMatchScore, hVal, gVal, 
                                         hTeamScore, gTeamScore, matchNumber,
                                         hAdvTime, gAdvTime, tAdvTime, hInjTime, gInjTime, outFld);
            return this.SendData(buf);
        }

        /// <summary>
        /// Formats the data for a Wrestling sign.
        /// </summary>
        /// <param name="clkStopped">Clock stopped indicator.</param>
        /// <param name="min">Clock minutes (0-99).</param>
        /// <param name="sec">Clock seconds (00-59).</param>
        /// <param name="period">Period (0-9).</param>
        /// <param name="hMatchScore">Home match score (0-99).</param>
        /// <param name="gMatchScore">Guest match score (0-99).</param>
        /// <param name="hVal">Home VAL indicator (did not wrestle).</param>
        /// <param name="gVal">Guest VAL indicator (did not wrestle).</param>
        /// <param name="hTeamScore">Home team score (0-999).</param>
        /// <param name="gTeamScore">Guest team score (0-999).</param>
        /// <param name="matchNumber">Match number (0-99).</param>
        /// <param name="hAdvTime">Home advantage time (00:00-60:00).</param>
        /// <param name="gAdvTime">Guest advantage time (00:00-60:00).</param>
        /// <param name="tAdvTime">Team advantage time (00:00-60:00).</param>
        /// <param name="hInjTime">Home injury time (00:00-60:00).</param>
        /// <param name="gInjTime">Guest injury time (00:00-60:00).</param>
        /// <param name="outFld"></param>
        /// <returns>Formatted data.</returns>
        private static byte[] FormatWrestling(bool clkStopped, int min, int sec, int period, int hMatchScore,
                                              int gMatchScore, int hVal, int gVal, int hTeamScore, int gTeamScore,
                                              int matchNumber,
                                              TimeSpan hAdvTime, TimeSpan gAdvTime, TimeSpan tAdvTime, TimeSpan hInjTime,
                                              TimeSpan gInjTime, int outFld)
        {
            // Team scores are reduced % 100 into width 2, and the match number % 1000 into width
            // 3. Each FWT result must be exactly 3 characters to keep the later indexes fixed.
            string s =
                string.Format(
                    "\x02 w{0,2}{1:d2}{2}{3,2}{4,2}     {5}{6}{7,2}{8,2}{9,3}{10}{11}{12}{13}{14}      {15}\r",
                    min, sec, period % 10, hMatchScore % 100, gMatchScore % 100, hVal % 10, gVal % 10, 
                    hTeamScore % 100, gTeamScore % 100, matchNumber % 1000, FWT(hAdvTime), FWT(gAdvTime), FWT(tAdvTime),
                                     FWT(hInjTime), FWT(gInjTime), outFld);
            byte[] data = Encoding.ASCII.GetBytes(s);

            // Apply masks
            if (min < 1)
            {
                data[3] = data[4] = 0x20;
            }
            else
            {
                data[4] |= 0x80;
            }

            if (clkStopped)
            {
                data[3] |= 0x80;
            }

            if (hMatchScore > 99)
            {
                data[8] |= 0x80;
            }

            if (gMatchScore > 99)
            {
                data[10] |= 0x80;
            }

            return data;
        }

        /// <summary>
        /// Calculates teh required wrestling time.
        /// </summary>
        /// <remarks>Stops at 60-seconds since the sign output does not have an
        /// encoding above 59-seconds.  Wrestling time limits are 45-seconds.</remarks>
        /// <param name="ts">Time.</param>
        /// <returns>String representing the timer value.</returns>
        public static string FWT(TimeSpan ts) {
            // Under 60 s: a space then the two-digit seconds, for example 45 s gives " 45". From
            // 60 s: minutes digit plus seconds, for example 1:30 gives "130". At 10 minutes or
            // more the "m" format still gives one digit of the minutes component, so 10:05 becomes
            // "005".
            if (ts.TotalSeconds < 60) {
                return " " + ts.ToString(@"ss");
            } else {
                return ts.ToString(@"mss");
            }
        }

        /// <summary>
        /// Sends the specified data to a Team.
        /// </summary>
        /// <param name="team">Player team.</param>
        /// <param name="teamName">Team Name (max 10 characters).</param>
        /// <returns>True - Success, otherwise false.</returns>
        public bool SendTeam(char team, string teamName)
        {
            byte[] buf = FormatTeam(team, teamName);
            return this.SendData(buf);
        }

        /// <summary>
        /// Formats the data for a Team.
        /// </summary>
        /// <param name="team">Player team.</param>
        /// <param name="teamName">Team Name (max 10 characters).</param>
        /// <returns>Formatted data.</returns>
        private static byte[] FormatTeam(char team, string teamName)
        {
            // The name is cut to 10 characters but not padded. The packet length therefore varies,
            // which ProcessTeamName accepts.
            if (teamName.Length > 10)
            {
                teamName = teamName.Substring(0, 10);
            }
            // The team character becomes the mode byte itself, so only "h"/"g"/"H"/"G" are decoded
            // as team names on receipt.
            string s = string.Format("\x02 {0}{1}\r", team, teamName);
            byte[] data = Encoding.ASCII.GetBytes(s);
            return data;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Creates the output bit-flags.
        /// </summary>
        /// <param name="isGameClockHorn">Game clock horn.</param>
        /// <param name="isShotClockHorn">Shot clock horn.</param>
        /// <param name="isGameClockZero">Game clock displays zero.</param>
        /// <returns>Output value.</returns>
        public static int CreateOutput(bool isGameClockHorn, bool isShotClockHorn, bool isGameClockZero)
        {
            // The bits match what ParseOutputs tests: 0x01 game horn, 0x02 shot-clock horn, 0x04
            // clock zero. The result is 0-7, so it is always a single digit in the format strings.
            int value = 0;
            if (isGameClockHorn)
            {
                value = value | 0x01;
            }

            if (isShotClockHorn)
            {
                value = value | 0x02;
            }

            if (isGameClockZero)
            {
                value = value | 0x04;
            }

            return value;
        }

        #endregion

    }
}
