namespace Privifen.CommLib.Kstats
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Xml.Serialization;

    /// <summary>
    /// Kstats
    /// Basketball Statistics for Key Pads and PCs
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
    public class KstatsProtocol : ProtocolBase, ISerializable, IKstatsProtocol
    {
        /// <summary>
        /// Highest player index supported per team.
        /// </summary>
        private const int maxPlayerIndex = 12;

        /// <summary>
        /// Fixed length of name fields.
        /// </summary>
        private const int nameLength = 16;

#pragma warning disable CA1003

        /// <summary>
        /// Game clock event
        /// </summary>
        public event EventHandler<KstatCmdArgs> EventGameClock;

        /// <summary>
        /// Shot clock event
        /// </summary>
        public event EventHandler<KstatCmdArgs> EventShotClock;

        /// <summary>
        /// Scoreboard Power-On Start Data Reception
        /// </summary>
        public event EventHandler<KstatCmdArgs> EventScoreboardPowerOnStartDataReception;

        /// <summary>
        /// Score Reset
        /// </summary>
        public event EventHandler<KstatCmdArgs> EventScoreReset;

        /// <summary>
        /// Home team head coach
        /// </summary>
        public event EventHandler<KstatCmdArgs> EventHomeTeamHeadCoach;

        /// <summary>
        /// Visiting team head coach
        /// </summary>
        public event EventHandler<KstatCmdArgs> EventVisitingTeamHeadCoach;

        /// <summary>
        /// Home Player Name
        /// </summary>
        public event EventHandler<KstatPlayerNameArgs> EventHomePlayerName;

        /// <summary>
        /// Visiting Player Name
        /// </summary>
        public event EventHandler<KstatPlayerNameArgs> EventVisitingPlayerName;

        /// <summary>
        /// Home team name
        /// </summary>
        public event EventHandler<KstatCmdArgs> EventHomeTeamName;

        /// <summary>
        /// Visiting team name
        /// </summary>
        public event EventHandler<KstatCmdArgs> EventVisitingTeamName;

        /// <summary>
        /// Home Player Uniform Number
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventHomePlayerUniformNumber;

        /// <summary>
        /// Visiting Player Uniform Number
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerUniformNumber;

        /// <summary>
        /// Home team score ones digit
        /// </summary>
        public event EventHandler<KstatValueArgs> EventHomeTeamScoreOnesDigit;

        /// <summary>
        /// Home team score tens digit
        /// </summary>
        public event EventHandler<KstatValueArgs> EventHomeTeamScoreTensDigit;

        /// <summary>
        /// Home team score hundreds digit
        /// </summary>
        public event EventHandler<KstatValueArgs> EventHomeTeamScoreHundredsDigit;

        /// <summary>
        /// Visiting team score ones digit
        /// </summary>
        public event EventHandler<KstatValueArgs> EventVisitingTeamScoreOnesDigit;

        /// <summary>
        /// Visiting team score tens digit
        /// </summary>
        public event EventHandler<KstatValueArgs> EventVisitingTeamScoreTensDigit;

        /// <summary>
        /// Visiting team score hundreds digit
        /// </summary>
        public event EventHandler<KstatValueArgs> EventVisitingTeamScoreHundredsDigit;

        /// <summary>
        /// Period event
        /// </summary>
        public event EventHandler<KstatValueArgs> EventPeriod;

        /// <summary>
        /// Home team fouls event
        /// </summary>
        public event EventHandler<KstatValueArgs> EventHomeTeamFouls;

        /// <summary>
        /// Visiting team fouls event
        /// </summary>
        public event EventHandler<KstatValueArgs> EventVisitingTeamFouls;

        /// <summary>
        /// Home Player point event
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventHomePlayerPoints;

        /// <summary>
        /// Visiting Player point event
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerPoints;

        /// <summary>
        /// Home Player Fouls (Blinking/Temporary Indicator)
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventHomePlayerFoulsBlinkingTemporaryIndicator;

        /// <summary>
        /// Visiting Player Fouls (Blinking/Temporary Indicator)
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerFoulsBlinkingTemporaryIndicator;

        /// <summary>
        /// Home Player Fouls (Permanent)
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventHomePlayerFouls;

        /// <summary>
        /// Visiting Player Fouls (Permanent)
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerFouls;

        /// <summary>
        /// Home team timeouts taken
        /// </summary>
        public event EventHandler<KstatValueArgs> EventHomeTeamTimeoutsTaken;

        /// <summary>
        /// Visiting team timeouts taken
        /// </summary>
        public event EventHandler<KstatValueArgs> EventVisitingTeamTimeoutsTaken;

        /// <summary>
        /// Alternating possession event
        /// </summary>
        public event EventHandler<KstatPossessionArgs> EventAlternatingPossessionArrow;

        /// <summary>
        /// Home Player Field Goal Attempts
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventHomePlayerFieldGoalAttempts;

        /// <summary>
        /// Visiting Player Field Goal Attempts
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerFieldGoalAttempts;

        /// <summary>
        /// Home Player Field Goal Made
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventHomePlayerFieldGoalsMade;

        /// <summary>
        /// Visiting Player Field Goal Made
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerFieldGoalsMade;

        /// <summary>
        /// Home Player Free Throw Attempt
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventHomePlayerFreeThrowAttempts;

        /// <summary>
        /// Visiting Player Free Throw Attempt
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerFreeThrowAttempts;

        /// <summary>
        /// Home Player Free Throws Made
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventHomePlayerFreeThrowsMade;

        /// <summary>
        /// Visiting Player Free Throws Made
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerFreeThrowsMade;

        /// <summary>
        /// Home Player Offensive Rebounds
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventHomePlayerOffensiveRebounds;

        /// <summary>
        /// Visiting Player Offensive Rebounds
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerOffensiveRebounds;

        /// <summary>
        /// Home Player Defensive Rebounds
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventHomePlayerDefensiveRebounds;

        /// <summary>
        /// Visiting Player Defensive Rebounds
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerDefensiveRebounds;

        /// <summary>
        /// Home Team Offensive Rebounds
        /// </summary>
        public event EventHandler<KstatValueArgs> EventHomeTeamOffensiveRebounds;

        /// <summary>
        /// Visiting Team Offensive Rebounds
        /// </summary>
        public event EventHandler<KstatValueArgs> EventVisitingTeamOffensiveRebounds;

        /// <summary>
        /// Home Team Defensive Rebounds
        /// </summary>
        public event EventHandler<KstatValueArgs> EventHomeTeamDefensiveRebounds;

        /// <summary>
        /// Visiting Team Defensive Rebounds
        /// </summary>
        public event EventHandler<KstatValueArgs> EventVisitingTeamDefensiveRebounds;

        /// <summary>
        /// Home Player Turnovers
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventHomePlayerTurnovers;

        /// <summary>
        /// Visiting Player Turnovers
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerTurnovers;

        /// <summary>
        /// Home Team Turnovers
        /// </summary>
        public event EventHandler<KstatValueArgs> EventHomeTeamTurnovers;

        /// <summary>
        /// Visiting Team Turnovers
        /// </summary>
        public event EventHandler<KstatValueArgs> EventVisitingTeamTurnovers;

        /// <summary>
        /// Home Player Assists
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventHomePlayerAssists;

        /// <summary>
        /// Visiting Player Assists
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerAssists;

        /// <summary>
        /// Home Player Steals
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventHomePlayerSteals;

        /// <summary>
        /// Visiting Player Steals
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerSteals;

        /// <summary>
        /// Home Player Blocked Shots
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventHomePlayerBlockedShots;

        /// <summary>
        /// Visiting Player Blocked Shots
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerBlockedShots;

        /// <summary>
        /// Home Player Foul Drawn
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventHomePlayerFoulDrawn;

        /// <summary>
        /// Visiting Player Foul Drawn
        /// </summary>
        public event EventHandler<KstatPlayerValueArgs> EventVisitingPlayerFoulDrawn;
#pragma warning restore CA1003

        /// <summary>
        /// Guards the receive buffer.
        /// </summary>
        [NonSerialized]
        private readonly object rxLockObj = new object();

        /// <summary>
        /// Encoding used for text fields.
        /// </summary>
        [NonSerialized]
        private readonly Encoding encoding = Encoding.ASCII;

        /// <summary>
        /// Initializes a new instance of the <see cref="KstatsProtocol"/> class.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public KstatsProtocol(CommStreamBase stream)
            : base(stream)
        {
            // Every constructor sets the frame size limit itself, because each one goes through a
            // different base constructor. AddRxData discards a partial frame once it would reach
            // this many bytes.
            maxDataSize = 1024;
        }

        /// <summary>
        /// Constructor used for Activator.CreateInstance.
        /// </summary>
        protected KstatsProtocol()
        {
            // This is the same limit as the stream constructor, so an instance built through
            // Activator.CreateInstance frames data the same way.
            maxDataSize = 1024;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KstatsProtocol"/> class from serialized data.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Streaming context.</param>
        protected KstatsProtocol(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The deserializing constructor does not chain to the other constructors, so it needs
            // its own copy of the limit.
            maxDataSize = 1024;
        }

        /// <summary>
        /// Called each time new bytes are received.
        /// </summary>
        /// <param name="sender">Sender's information.</param>
        /// <param name="e">Event arguments that hold the value of the received data.</param>
        protected override void CommStream_RxDataEvent(object sender, CommDataEventArgs e)
        {
            AddRxData(e.Data, e.Source);
        }

        /// <summary>
        /// Feeds a received chunk into the framer one byte at a time. Frames can be split across
        /// chunks or packed several to a chunk, so the framer must not assume one chunk is one
        /// message.
        /// </summary>
        private void AddRxData(byte[] rxData, string source)
        {
            // A null chunk is dropped quietly and leaves the buffered partial frame as it is.
            if (rxData == null)
            {
                return;
            }

            // Source is set before any byte is buffered, so the overflow warning below names the
            // sender of this chunk.
            Source = source;
            for (int i = 0; i < rxData.Length; i++)
            {
                AddRxData(rxData[i]);
            }
        }

        /// <summary>
        /// This is a byte-level framer. A frame is 0x02, a code byte, a payload, then 0x03. Bytes
        /// that arrive outside a frame are discarded.
        /// </summary>
        private void AddRxData(byte rxByte)
        {
            // Exceptions are logged and not rethrown, so one bad byte cannot break the receive
            // event chain of the stream.
            try
            {
                // The lock covers every read and write of the buffer, including ProcessProtocol.
                // Events are therefore raised while the lock is held.
                lock (rxLockObj)
                {
                    List<byte> buffer = SourceRxData;
                    // 0x02 starts a new frame only when nothing is buffered or the previous frame
                    // ended with 0x03. Inside an open frame, 0x02 is kept as payload. This matters
                    // because BCD and code bytes can have that value.
                    if (rxByte == 0x02 && (buffer.Count == 0 || buffer.Last() == 0x03))
                    {
                        buffer.Clear();
                        buffer.Add(rxByte);
                    }
                    else if (rxByte == 0x03)
                    {
                        buffer.Add(rxByte);
                        byte[] message = buffer.ToArray();
                        // The buffer is cleared only when the frame is recognised. If it is not,
                        // the bytes stay and later bytes keep appending. This lets an 0x03 that
                        // was really payload, such as a BCD value of 03, be followed by the real
                        // terminator.
                        if (ProcessProtocol(message))
                        {
                            buffer.Clear();
                        }
                    }
                    else if (buffer.Count > 0)
                    {
                        // Bytes that arrive while no frame is open are dropped. This
                        // resynchronises the framer on the next 0x02.
                        buffer.Add(rxByte);
                    }

                    // The "+ 1" clears the buffer one byte before it reaches maxDataSize. With
                    // 1024, a partial frame is discarded at 1023 buffered bytes.
                    if (buffer.Count + 1 > maxDataSize)
                    {
                        Trace.TraceWarning(string.Format("Recieved data size from {1} has grew to {0} bytes and has been cleared.", buffer.Count, Source));
                        buffer.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }
        }

        /// <summary>
        /// Returns true only when the frame was recognised and handled. The false return tells
        /// AddRxData to keep buffering.
        /// </summary>
        private bool ProcessProtocol(byte[] protocolData)
        {
            try
            {
                // Four bytes is the smallest valid frame: start, code, one payload byte and end.
                // Anything shorter cannot carry the payload byte read at index 2.
                if (protocolData.Length < 4)
                {
                    return false;
                }

                // The code byte alone selects the handler. For the player codes its low nibble
                // also carries the player slot.
                byte code = protocolData[1];
                // The text drops the start byte, the code byte and the terminator. For a 5-byte
                // frame, that is 5 - 3 = 2 characters taken from index 2.
                string text = encoding.GetString(protocolData, 2, protocolData.Length - 3);
                switch (code)
                {
                    case 0x11:
                        return OnStringValue(code, text, EventGameClock);
                    case 0x13:
                        return OnStringValue(code, text, EventShotClock);
                    case 0xE1:
                        // The power-on frame always falls through to return false, so its bytes
                        // stay buffered until a later frame completes.
                        OnScoreboardPowerOnStartDataReception(text);
                        break;
                    case 0x23:
                        return OnHomeTeamHeadCoach(code, text);
                    case 0x33:
                        return OnVisitingTeamHeadCoach(code, text);
                    // These 12 codes map to players 1 to 12 through GetPlayerIndex. 0x24 gives 4 -
                    // 3 = 1, and 0x2F gives 15 - 3 = 12.
                    case 0x24: case 0x25: case 0x26: case 0x27: case 0x28: case 0x29:
                    case 0x2A: case 0x2B: case 0x2C: case 0x2D: case 0x2E: case 0x2F:
                        return OnPlayerString(code, text, EventHomePlayerName);
                    case 0x34: case 0x35: case 0x36: case 0x37: case 0x38: case 0x39:
                    case 0x3A: case 0x3B: case 0x3C: case 0x3D: case 0x3E: case 0x3F:
                        return OnPlayerString(code, text, EventVisitingPlayerName);
                    case 0x6A:
                        return OnStringValue(code, text, EventHomeTeamName);
                    case 0x6B:
                        return OnStringValue(code, text, EventVisitingTeamName);
                    // The home uniform codes 0x04 to 0x0F give players 1 to 12 in the same way.
                    // The payload is a single two-digit BCD byte.
                    case 0x04: case 0x05: case 0x06: case 0x07: case 0x08: case 0x09:
                    case 0x0A: case 0x0B: case 0x0C: case 0x0D: case 0x0E: case 0x0F:
                        return OnPlayerYZValue(code, protocolData[2], EventHomePlayerUniformNumber);
                    case 0x14: case 0x15: case 0x16: case 0x17: case 0x18: case 0x19:
                    case 0x1A: case 0x1B: case 0x1C: case 0x1D: case 0x1E: case 0x1F:
                        return OnPlayerYZValue(code, protocolData[2], EventVisitingPlayerUniformNumber);
                    // The team score arrives as three separate single-digit frames. Each handler
                    // reports one digit, not the total.
                    case 0xA4:
                        return On5NValue(code, protocolData[2], EventHomeTeamScoreOnesDigit);
                    case 0xA5:
                        return On5NValue(code, protocolData[2], EventHomeTeamScoreTensDigit);
                    case 0xA6:
                        return On5NValue(code, protocolData[2], EventHomeTeamScoreHundredsDigit);
                    case 0xA7:
                        return On5NValue(code, protocolData[2], EventVisitingTeamScoreOnesDigit);
                    case 0xA8:
                        return On5NValue(code, protocolData[2], EventVisitingTeamScoreTensDigit);
                    case 0xA9:
                        return On5NValue(code, protocolData[2], EventVisitingTeamScoreHundredsDigit);
                    case 0xAA:
                        return On5NValue(code, protocolData[2], EventPeriod);
                    case 0xAB:
                        return On5NValue(code, protocolData[2], EventHomeTeamFouls);
                    case 0xAC:
                        return On5NValue(code, protocolData[2], EventVisitingTeamFouls);
                    // Only the low nibble selects the player, so the points codes 0x84 to 0x8F use
                    // the same slot mapping as the name and uniform codes.
                    case 0x84: case 0x85: case 0x86: case 0x87: case 0x88: case 0x89:
                    case 0x8A: case 0x8B: case 0x8C: case 0x8D: case 0x8E: case 0x8F:
                        return OnPlayerYZValue(code, protocolData[2], EventHomePlayerPoints);
                    case 0x94: case 0x95: case 0x96: case 0x97: case 0x98: case 0x99:
                    case 0x9A: case 0x9B: case 0x9C: case 0x9D: case 0x9E: case 0x9F:
                        return OnPlayerYZValue(code, protocolData[2], EventVisitingPlayerPoints);
                    // The permanent fouls carry a single 0 to 15 value in the low nibble of the
                    // payload, not a two-digit BCD byte.
                    case 0xC4: case 0xC5: case 0xC6: case 0xC7: case 0xC8: case 0xC9:
                    case 0xCA: case 0xCB: case 0xCC: case 0xCD: case 0xCE: case 0xCF:
                        return OnPlayer5NValue(code, protocolData[2], EventHomePlayerFouls);
                    case 0xD4: case 0xD5: case 0xD6: case 0xD7: case 0xD8: case 0xD9:
                    case 0xDA: case 0xDB: case 0xDC: case 0xDD: case 0xDE: case 0xDF:
                        return OnPlayer5NValue(code, protocolData[2], EventVisitingPlayerFouls);
                    case 0x44: case 0x45: case 0x46: case 0x47: case 0x48: case 0x49:
                    case 0x4A: case 0x4B: case 0x4C: case 0x4D: case 0x4E: case 0x4F:
                        return OnPlayer5NValue(code, protocolData[2], EventHomePlayerFoulsBlinkingTemporaryIndicator);
                    case 0x54: case 0x55: case 0x56: case 0x57: case 0x58: case 0x59:
                    case 0x5A: case 0x5B: case 0x5C: case 0x5D: case 0x5E: case 0x5F:
                        return OnPlayer5NValue(code, protocolData[2], EventVisitingPlayerFoulsBlinkingTemporaryIndicator);
                    case 0xC0:
                        return On5NValue(code, protocolData[2], EventHomeTeamTimeoutsTaken);
                    case 0xD0:
                        return On5NValue(code, protocolData[2], EventVisitingTeamTimeoutsTaken);
                    case 0xE0:
                        return OnPossessionArrow(code, protocolData[2]);
                    case 0x7A:
                        // A stat frame needs a player/stat byte and a value byte, which makes 5
                        // bytes with the framing.
                        if (protocolData.Length < 5)
                        {
                            return false;
                        }

                        // The high nibble of byte 2 selects the statistic, and its low nibble is
                        // the player slot, which GetPlayerIndex reads. For example, 0x34 is free
                        // throw attempts for player 1. A high nibble that is not listed leaves the
                        // switch and returns false.
                        switch (protocolData[2] & 0xF0)
                        {
                            case 0x10:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventHomePlayerFieldGoalAttempts);
                            case 0x20:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventHomePlayerFieldGoalsMade);
                            case 0x30:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventHomePlayerFreeThrowAttempts);
                            case 0x40:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventHomePlayerFreeThrowsMade);
                            case 0x50:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventHomePlayerOffensiveRebounds);
                            case 0x60:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventHomePlayerDefensiveRebounds);
                            case 0x70:
                                // The team totals have no player, so the low nibble of byte 2 is
                                // ignored and only the BCD value is used.
                                return OnYZValue(code, protocolData[3], EventHomeTeamOffensiveRebounds);
                            case 0x80:
                                return OnYZValue(code, protocolData[3], EventHomeTeamDefensiveRebounds);
                            case 0x90:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventHomePlayerTurnovers);
                            case 0xA0:
                                return OnYZValue(code, protocolData[3], EventHomeTeamTurnovers);
                            case 0xB0:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventHomePlayerAssists);
                            case 0xC0:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventHomePlayerSteals);
                            case 0xD0:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventHomePlayerBlockedShots);
                            case 0xE0:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventHomePlayerFoulDrawn);
                        }

                        break;
                    case 0x7B:
                        // The visiting stat frame uses the same layout and length rule as the home
                        // frame 0x7A.
                        if (protocolData.Length < 5)
                        {
                            return false;
                        }

                        switch (protocolData[2] & 0xF0)
                        {
                            case 0x10:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventVisitingPlayerFieldGoalAttempts);
                            case 0x20:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventVisitingPlayerFieldGoalsMade);
                            case 0x30:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventVisitingPlayerFreeThrowAttempts);
                            case 0x40:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventVisitingPlayerFreeThrowsMade);
                            case 0x50:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventVisitingPlayerOffensiveRebounds);
                            case 0x60:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventVisitingPlayerDefensiveRebounds);
                            case 0x70:
                                return OnYZValue(code, protocolData[3], EventVisitingTeamOffensiveRebounds);
                            case 0x80:
                                return OnYZValue(code, protocolData[3], EventVisitingTeamDefensiveRebounds);
                            case 0x90:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventVisitingPlayerTurnovers);
                            case 0xA0:
                                return OnYZValue(code, protocolData[3], EventVisitingTeamTurnovers);
                            case 0xB0:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventVisitingPlayerAssists);
                            case 0xC0:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventVisitingPlayerSteals);
                            case 0xD0:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventVisitingPlayerBlockedShots);
                            case 0xE0:
                                return OnPlayerYZValue(code, protocolData[2], protocolData[3], EventVisitingPlayerFoulDrawn);
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// Fires only when the payload is exactly a carriage return, which matches what
        /// SendScoreboardPowerOnStartDataReception sends. Other payloads raise nothing.
        /// </summary>
        private void OnScoreboardPowerOnStartDataReception(string cmd)
        {
            if (cmd.Equals("\r"))
            {
                EventScoreboardPowerOnStartDataReception?.Invoke(this, new KstatCmdArgs { Code = 0xE1, Command = cmd });
            }
        }

        private bool OnHomeTeamHeadCoach(byte code, string name)
        {
            EventHomeTeamHeadCoach?.Invoke(this, new KstatCmdArgs { Code = code, Command = name });
            return true;
        }

        private bool OnVisitingTeamHeadCoach(byte code, string name)
        {
            // A visiting head coach frame whose entire payload is "U" (0x55) is treated as a score
            // reset and not as a coach name. SendScoreReset sends exactly this frame.
            if (name.Length == 1 && name.Equals("U"))
            {
                OnScoreReset(code, name);
                Trace.TraceInformation("Score Reset");
                return true;
            }

            EventVisitingTeamHeadCoach?.Invoke(this, new KstatCmdArgs { Code = code, Command = name });
            return true;
        }

        private void OnScoreReset(byte code, string cmd)
        {
            EventScoreReset?.Invoke(this, new KstatCmdArgs { Code = code, Command = cmd });
        }

        /// <summary>
        /// Maps the low nibble to a player number by subtracting 3. Nibbles 0x4 to 0xF give 1 to
        /// 12, and 0x0 to 0x3 give 0 or less, which callers reject.
        /// </summary>
        private static int GetPlayerIndex(byte code)
        {
            return (code & 0x0F) - 3;
        }

        private bool OnPlayerString(byte code, string name, EventHandler<KstatPlayerNameArgs> evt)
        {
            // Names shorter than the fixed 16 characters are rejected, which leaves the frame
            // buffered. Longer payloads are accepted unchanged.
            if (name.Length < nameLength)
            {
                return false;
            }

            int player = GetPlayerIndex(code);
            if (player < 1)
            {
                return false;
            }

            evt?.Invoke(this, new KstatPlayerNameArgs { Code = code, Name = name, Player = player });
            return true;
        }

        private bool OnStringValue(byte code, string name, EventHandler<KstatCmdArgs> evt)
        {
            evt?.Invoke(this, new KstatCmdArgs { Code = code, Command = name });
            return true;
        }

        /// <summary>
        /// Keeps only the low nibble, so the high nibble is not checked. For example, 0x57 gives 7,
        /// and 0x5F gives 15.
        /// </summary>
        private static int Get5NValue(byte bcd)
        {
            return bcd & 0x0F;
        }

        private bool On5NValue(byte code, byte bcd, EventHandler<KstatValueArgs> evt)
        {
            int value = Get5NValue(bcd);
            evt?.Invoke(this, new KstatValueArgs { Code = code, Value = value });
            return true;
        }

        private bool OnYZValue(byte code, byte YZ, EventHandler<KstatValueArgs> evt)
        {
            int value = BcdToInt(YZ);
            evt?.Invoke(this, new KstatValueArgs { Code = code, Value = value });
            return true;
        }

        /// <summary>
        /// Each nibble is read as one decimal digit, so 0x42 gives 4 * 10 + 2 = 42. A nibble above
        /// 9 is not rejected: 0x1A gives 10 + 10 = 20.
        /// </summary>
        private static int BcdToInt(byte bcd)
        {
            int result = (bcd >> 4) * 10;
            result += bcd & 0x0F;
            return result;
        }

        private bool OnPlayerYZValue(byte code, byte YZ, EventHandler<KstatPlayerValueArgs> evt)
        {
            int player = GetPlayerIndex(code);
            if (player < 1)
            {
                return false;
            }

            int value = BcdToInt(YZ);
            evt?.Invoke(this, new KstatPlayerValueArgs { Code = code, Player = player, Value = value });
            return true;
        }

        /// <summary>
        /// The player slot comes from the separate X byte and not from the code. Code stays the
        /// frame code, 0x7A or 0x7B, in the event args.
        /// </summary>
        private bool OnPlayerYZValue(byte code, byte X, byte YZ, EventHandler<KstatPlayerValueArgs> evt)
        {
            int player = GetPlayerIndex(X);
            if (player < 1)
            {
                return false;
            }

            int value = BcdToInt(YZ);
            evt?.Invoke(this, new KstatPlayerValueArgs { Code = code, Player = player, Value = value });
            return true;
        }

        private bool OnPlayer5NValue(byte code, byte bcd, EventHandler<KstatPlayerValueArgs> evt)
        {
            int player = GetPlayerIndex(code);
            if (player < 1)
            {
                return false;
            }

            int value = Get5NValue(bcd);
            evt?.Invoke(this, new KstatPlayerValueArgs { Code = code, Player = player, Value = value });
            return true;
        }

        /// <summary>
        /// Only 0x51, 0x52 and 0x53 are accepted. These match the bytes sent by
        /// SendAlternatingPossessionArrow.
        /// </summary>
        private bool OnPossessionArrow(byte code, byte cmd)
        {
            PossessionArrow arrow;
            if (cmd == 0x51)
            {
                arrow = PossessionArrow.HomeTeam;
            }
            else if (cmd == 0x52)
            {
                arrow = PossessionArrow.VisitingTeam;
            }
            else if (cmd == 0x53)
            {
                arrow = PossessionArrow.Off;
            }
            else
            {
                return false;
            }

            EventAlternatingPossessionArrow?.Invoke(this, new KstatPossessionArgs { Code = code, Value = arrow });
            return true;
        }

        /// <summary>
        /// The text is encoded as ASCII, and characters outside ASCII become the encoder's
        /// replacement byte. No length check is made here, so callers pad names to 16 characters.
        /// </summary>
        private bool SendCommand(byte code, string command)
        {
            byte[] data = encoding.GetBytes(command);
            List<byte> message = new List<byte> { 0x02, code };
            message.AddRange(data);
            message.Add(0x03);
            return CommStream.SendData(message.ToArray());
        }

        private bool SendCommand(byte code, byte value)
        {
            List<byte> message = new List<byte> { 0x02, code, value, 0x03 };
            return CommStream.SendData(message.ToArray());
        }

        private bool SendCommand(byte code, byte value1, byte value2)
        {
            List<byte> message = new List<byte> { 0x02, code, value1, value2, 0x03 };
            return CommStream.SendData(message.ToArray());
        }

        private bool Send5N(byte code, int value)
        {
            // 0 to 15 fits one nibble. The value is sent as 0x50 plus the digit, so 9 is sent as
            // 0x59.
            if (value > 15 || value < 0)
            {
                return false;
            }

            int digit = value & 0x0F;
            return SendCommand(code, (byte)(0x50 + digit));
        }

        private bool SendPlayer5N(byte baseCode, int player, int value)
        {
            if (player > maxPlayerIndex || player < 1)
            {
                return false;
            }

            if (value > 15 || value < 0)
            {
                return false;
            }

            // This is the inverse of GetPlayerIndex. With base 0xC0 and player 1, the code is 0xC0
            // + 1 + 3 = 0xC4.
            int code = baseCode + player + 3;
            int digit = value & 0x0F;
            return SendCommand((byte)code, (byte)(0x50 + digit));
        }

        private bool SendPlayerYZ(byte baseCode, int player, int value)
        {
            if (player > maxPlayerIndex || player < 1)
            {
                return false;
            }

            // The code is computed before the value check, but nothing is sent unless both checks
            // pass.
            int code = baseCode + player + 3;
            if (value > 99 || value < 0)
            {
                return false;
            }

            // This packs the value as two BCD digits, so 37 becomes 0x37, which BcdToInt reads
            // back as 37.
            byte bcd = (byte)((value / 10) << 4 | value % 10);
            return SendCommand((byte)code, bcd);
        }

        private bool SendPlayerYZ(byte code, byte baseCode, int player, int value)
        {
            if (player > maxPlayerIndex || player < 1)
            {
                return false;
            }

            // In a stat frame, the player slot goes in its own byte, base nibble plus player + 3.
            // For example, 0x10 with player 2 gives 0x15.
            int playerCode = baseCode + player + 3;
            if (value > 99 || value < 0)
            {
                return false;
            }

            byte bcd = (byte)((value / 10) << 4 | value % 10);
            return SendCommand(code, (byte)playerCode, bcd);
        }

        private bool SendYZ(byte code, byte baseCode, int value)
        {
            if (value > 99 || value < 0)
            {
                return false;
            }

            byte bcd = (byte)((value / 10) << 4 | value % 10);
            // The base code fills the player byte with a low nibble of 0, which the receiver
            // ignores for team totals.
            return SendCommand(code, baseCode, bcd);
        }

        /// <summary>
        /// Sends the game clock.
        /// </summary>
        public bool SendGameClock(string clock)
        {
            return SendCommand(0x11, clock);
        }

        /// <summary>
        /// Sends the shot clock.
        /// </summary>
        public bool SendShotClock(string clock)
        {
            return SendCommand(0x13, clock);
        }

        /// <summary>
        /// Sends the scoreboard power-on start data reception command.
        /// </summary>
        public bool SendScoreboardPowerOnStartDataReception()
        {
            // The payload is a single carriage return, which is the only payload
            // OnScoreboardPowerOnStartDataReception reacts to.
            return SendCommand(0xE1, 0x0D);
        }

        /// <summary>
        /// Sends the home team head coach.
        /// </summary>
        public bool SendHomeTeamHeadCoach(string coach)
        {
            // Padding to 16 characters makes the payload long enough for the receiver. Longer
            // names are sent as they are.
            return SendCommand(0x23, coach.PadRight(nameLength));
        }

        /// <summary>
        /// Sends the visiting team head coach.
        /// </summary>
        public bool SendVisitingTeamHeadCoach(string coach)
        {
            return SendCommand(0x33, coach.PadRight(nameLength));
        }

        /// <summary>
        /// Sends a home player name.
        /// </summary>
        public bool SendHomePlayerName(int index, string name)
        {
            // The index is added straight onto 0x23, so index 1 gives 0x24, which the receiver
            // maps back to player 1. The index is not range-checked here.
            return SendCommand((byte)(0x23 + index), name.PadRight(nameLength));
        }

        /// <summary>
        /// Sends a visiting player name.
        /// </summary>
        public bool SendVisitingPlayerName(int index, string name)
        {
            return SendCommand((byte)(0x33 + index), name.PadRight(nameLength));
        }

        /// <summary>
        /// Sends the home team name.
        /// </summary>
        public bool SendHomeTeamName(string team)
        {
            return SendCommand(0x6A, team.PadRight(nameLength));
        }

        /// <summary>
        /// Sends the visiting team name.
        /// </summary>
        public bool SendVisitingTeamName(string team)
        {
            return SendCommand(0x6B, team.PadRight(nameLength));
        }

        /// <summary>
        /// Sends a home player uniform number.
        /// </summary>
        public bool SendHomePlayerUniformNumber(int player, int value)
        {
            // Base 0x00 plus player + 3 gives the codes 0x04 to 0x0F for players 1 to 12.
            return SendPlayerYZ(0x00, player, value);
        }

        /// <summary>
        /// Sends a visiting player uniform number.
        /// </summary>
        public bool SendVisitingPlayerUniformNumber(int player, int value)
        {
            return SendPlayerYZ(0x10, player, value);
        }

        /// <summary>
        /// Sends the score reset command.
        /// </summary>
        public bool SendScoreReset()
        {
            // This is the visiting head coach code with the single byte "U". The receiver treats
            // that combination as a reset rather than a name.
            return SendCommand(0x33, 0x55);
        }

        /// <summary>
        /// Sends the home team score digit by digit.
        /// </summary>
        public bool SendHomeTeamScore(int value)
        {
            if (value > 999 || value < 0)
            {
                return false;
            }

            // The score is split into decimal digits, so 254 becomes 2 hundreds, 5 tens and 4
            // ones, with each digit sent in its own frame.
            int hundreds = value / 100;
            int tens = value % 100 / 10;
            int ones = value % 10;
            // The results of the three digit sends are not combined. The method returns true
            // whenever the range check passes.
            Send5N(0xA4, ones);
            Send5N(0xA5, tens);
            Send5N(0xA6, hundreds);
            return true;
        }

        /// <summary>
        /// Sends the visiting team score digit by digit.
        /// </summary>
        public bool SendVisitingTeamScore(int value)
        {
            if (value > 999 || value < 0)
            {
                return false;
            }

            // The visiting score is split the same way, using codes 0xA7 to 0xA9.
            int hundreds = value / 100;
            int tens = value % 100 / 10;
            int ones = value % 10;
            Send5N(0xA7, ones);
            Send5N(0xA8, tens);
            Send5N(0xA9, hundreds);
            return true;
        }

        /// <summary>
        /// Sends the period.
        /// </summary>
        public bool SendPeriod(int value)
        {
            return Send5N(0xAA, value);
        }

        /// <summary>
        /// Sends the home team fouls.
        /// </summary>
        public bool SendHomeTeamFoul(int value)
        {
            return Send5N(0xAB, value);
        }

        /// <summary>
        /// Sends the visiting team fouls.
        /// </summary>
        public bool SendVisitingTeamFoul(int value)
        {
            return Send5N(0xAC, value);
        }

        /// <summary>
        /// Sends a home player's points.
        /// </summary>
        public bool SendHomePlayerIndividualPoints(int player, int value)
        {
            return SendPlayerYZ(0x80, player, value);
        }

        /// <summary>
        /// Sends a visiting player's points.
        /// </summary>
        public bool SendVisitingPlayerIndividualPoints(int player, int value)
        {
            return SendPlayerYZ(0x90, player, value);
        }

        /// <summary>
        /// Sends a home player's permanent fouls.
        /// </summary>
        public bool SendHomePlayerFouls(int player, int value)
        {
            return SendPlayer5N(0xC0, player, value);
        }

        /// <summary>
        /// Sends a visiting player's permanent fouls.
        /// </summary>
        public bool SendVisitingPlayerFouls(int player, int value)
        {
            return SendPlayer5N(0xD0, player, value);
        }

        /// <summary>
        /// Sends a home player's fouls as a blinking/temporary indicator.
        /// </summary>
        public bool SendHomePlayerFouldsBlinkingTemporaryIndicator(int player, int value)
        {
            // Base 0x40 gives the codes 0x44 to 0x4F, which the receiver maps to the home blinking
            // fouls.
            return SendPlayer5N(0x40, player, value);
        }

        /// <summary>
        /// Sends a visiting player's fouls as a blinking/temporary indicator.
        /// </summary>
        public bool SendVisitingPlayerFoulsBlinkingTemporaryIndicator(int player, int value)
        {
            return SendPlayer5N(0x50, player, value);
        }

        /// <summary>
        /// Sends the home team timeouts taken.
        /// </summary>
        public bool SendHomeTeamTimeoutsTaken(int value)
        {
            return Send5N(0xC0, value);
        }

        /// <summary>
        /// Sends the visiting team timeouts taken.
        /// </summary>
        public bool SendVisitingTeamTimeoutsTaken(int value)
        {
            return Send5N(0xD0, value);
        }

        /// <summary>
        /// Sends the alternating possession arrow.
        /// </summary>
        public bool SendAlternatingPossessionArrow(PossessionArrow value)
        {
            // This mapping mirrors OnPossessionArrow. Enum values other than the three listed send
            // nothing and return false.
            byte cmd;
            if (value == PossessionArrow.HomeTeam)
            {
                cmd = 0x51;
            }
            else if (value == PossessionArrow.VisitingTeam)
            {
                cmd = 0x52;
            }
            else if (value == PossessionArrow.Off)
            {
                cmd = 0x53;
            }
            else
            {
                return false;
            }

            return SendCommand(0xE0, cmd);
        }

        /// <summary>
        /// Sends a home player's field goal attempts.
        /// </summary>
        public bool SendHomePlayerFieldGoalAttempts(int player, int value)
        {
            // 0x7A is the home stat frame, and the 0x10 nibble selects field goal attempts. The
            // same pattern applies to each stat below.
            return SendPlayerYZ(0x7A, 0x10, player, value);
        }

        /// <summary>
        /// Sends a visiting player's field goal attempts.
        /// </summary>
        public bool SendVisitingPlayerFieldGoalAttempts(int player, int value)
        {
            return SendPlayerYZ(0x7B, 0x10, player, value);
        }

        /// <summary>
        /// Sends a home player's field goals made.
        /// </summary>
        public bool SendHomePlayerFieldGoalsMade(int player, int value)
        {
            return SendPlayerYZ(0x7A, 0x20, player, value);
        }

        /// <summary>
        /// Sends a visiting player's field goals made.
        /// </summary>
        public bool SendVisitingPlayerFieldGoalsMade(int player, int value)
        {
            return SendPlayerYZ(0x7B, 0x20, player, value);
        }

        /// <summary>
        /// Sends a home player's free throw attempts.
        /// </summary>
        public bool SendHomePlayerFreeThrowAttempts(int player, int value)
        {
            return SendPlayerYZ(0x7A, 0x30, player, value);
        }

        /// <summary>
        /// Sends a visiting player's free throw attempts.
        /// </summary>
        public bool SendVisitingPlayerFreeThrowAttempts(int player, int value)
        {
            return SendPlayerYZ(0x7B, 0x30, player, value);
        }

        /// <summary>
        /// Sends a home player's free throws made.
        /// </summary>
        public bool SendHomePlayerFreeThrowsMade(int player, int value)
        {
            return SendPlayerYZ(0x7A, 0x40, player, value);
        }

        /// <summary>
        /// Sends a visiting player's free throws made.
        /// </summary>
        public bool SendVisitingPlayerFreeThrowsMade(int player, int value)
        {
            return SendPlayerYZ(0x7B, 0x40, player, value);
        }

        /// <summary>
        /// Sends a home player's offensive rebounds.
        /// </summary>
        public bool SendHomePlayerOffensiveRebounds(int player, int value)
        {
            return SendPlayerYZ(0x7A, 0x50, player, value);
        }

        /// <summary>
        /// Sends a visiting player's offensive rebounds.
        /// </summary>
        public bool SendVisitingPlayerOffensiveRebounds(int player, int value)
        {
            return SendPlayerYZ(0x7B, 0x50, player, value);
        }

        /// <summary>
        /// Sends a home player's defensive rebounds.
        /// </summary>
        public bool SendHomePlayerDefensiveRebounds(int player, int value)
        {
            return SendPlayerYZ(0x7A, 0x60, player, value);
        }

        /// <summary>
        /// Sends a visiting player's defensive rebounds.
        /// </summary>
        public bool SendVisitingPlayerDefensiveRebounds(int player, int value)
        {
            return SendPlayerYZ(0x7B, 0x60, player, value);
        }

        /// <summary>
        /// Sends the home team offensive rebounds.
        /// </summary>
        public bool SendHomeTeamOffensiveRebounds(int value)
        {
            // Team totals go in the same stat frames, with the player nibble left at 0.
            return SendYZ(0x7A, 0x70, value);
        }

        /// <summary>
        /// Sends the visiting team offensive rebounds.
        /// </summary>
        public bool SendVisitingTeamOffensiveRebounds(int value)
        {
            return SendYZ(0x7B, 0x70, value);
        }

        /// <summary>
        /// Sends the home team defensive rebounds.
        /// </summary>
        public bool SendHomeTeamDefensiveRebounds(int value)
        {
            return SendYZ(0x7A, 0x80, value);
        }

        /// <summary>
        /// Sends the visiting team defensive rebounds.
        /// </summary>
        public bool SendVisitingTeamDefensiveRebounds(int value)
        {
            return SendYZ(0x7B, 0x80, value);
        }

        /// <summary>
        /// Sends a home player's turnovers.
        /// </summary>
        public bool SendHomePlayerTurnovers(int player, int value)
        {
            return SendPlayerYZ(0x7A, 0x90, player, value);
        }

        /// <summary>
        /// Sends a visiting player's turnovers.
        /// </summary>
        public bool SendVisitingPlayerTurnovers(int player, int value)
        {
            return SendPlayerYZ(0x7B, 0x90, player, value);
        }

        /// <summary>
        /// Sends the home team turnovers.
        /// </summary>
        public bool SendHomeTeamTournovers(int value)
        {
            return SendYZ(0x7A, 0xA0, value);
        }

        /// <summary>
        /// Sends the visiting team turnovers.
        /// </summary>
        public bool SendVisitingTeamTurnovers(int value)
        {
            return SendYZ(0x7B, 0xA0, value);
        }

        /// <summary>
        /// Sends a home player's assists.
        /// </summary>
        public bool SendHomePlayerAssists(int player, int value)
        {
            return SendPlayerYZ(0x7A, 0xB0, player, value);
        }

        /// <summary>
        /// Sends a visiting player's assists.
        /// </summary>
        public bool SendVisitingPlayerAssists(int player, int value)
        {
            return SendPlayerYZ(0x7B, 0xB0, player, value);
        }

        /// <summary>
        /// Sends a home player's steals.
        /// </summary>
        public bool SendHomePlayerSteals(int player, int value)
        {
            return SendPlayerYZ(0x7A, 0xC0, player, value);
        }

        /// <summary>
        /// Sends a visiting player's steals.
        /// </summary>
        public bool SendVisitingPlayerSteals(int player, int value)
        {
            return SendPlayerYZ(0x7B, 0xC0, player, value);
        }

        /// <summary>
        /// Sends a home player's blocked shots.
        /// </summary>
        public bool SendHomePlayerBlockedShots(int player, int value)
        {
            return SendPlayerYZ(0x7A, 0xD0, player, value);
        }

        /// <summary>
        /// Sends a visiting player's blocked shots.
        /// </summary>
        public bool SendVisitingPlayerBlockedShots(int player, int value)
        {
            return SendPlayerYZ(0x7B, 0xD0, player, value);
        }

        /// <summary>
        /// Sends a home player's fouls drawn.
        /// </summary>
        public bool SendHomePlayerFoulDrawn(int player, int value)
        {
            return SendPlayerYZ(0x7A, 0xE0, player, value);
        }

        /// <summary>
        /// Sends a visiting player's fouls drawn.
        /// </summary>
        public bool SendVisitingPlayerFoulDrawn(int player, int value)
        {
            return SendPlayerYZ(0x7B, 0xE0, player, value);
        }
    }
}
