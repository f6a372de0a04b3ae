namespace Privifen.CommLib
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml.Serialization;

    /// <summary>
    /// RossTalk protocol class.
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
    public class RossTalkProtocol : ProtocolBase, ISerializable, IRossTalkProtocol, IProtocolBase, IEquatable<RossTalkProtocol>
    {
        /// <summary>
        /// Occurs when a raw command is recieved.
        /// </summary>
        public event EventHandler<RossRawCmdArgs>? EventRawCommand;

        /// <summary>
        /// Occurs when a custom control command is recieved.
        /// </summary>
        public event EventHandler<RossCustomControlCmdArgs>? EventCustomControl;

        /// <summary>
        /// Occurs when a fade to black command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? EventFadeToBlack;

        /// <summary>
        /// Occurs when a gpi command is recieved.
        /// </summary>
        public event EventHandler<RossGpiCmdArgs>? EventGpi;

        /// <summary>
        /// Occurs when a loadset command is recieved.
        /// </summary>
        public event EventHandler<RossNameCmdArgs>? EventLoadset;

        /// <summary>
        /// Occurs when a saveset command is recieved.
        /// </summary>
        public event EventHandler<RossNameCmdArgs>? EventSaveset;

        /// <summary>
        /// Occurs when a keymode command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? KeyMode;

        /// <summary>
        /// Occurs when a clfb command is recieved.
        /// </summary>
        public event EventHandler<RossClearFrameBuffersArgs>? EventClearFrameBufferNumber;

        /// <summary>
        /// Occurs when a clra command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? EventClearAllFrameBuffers;

        /// <summary>
        /// Occurs when a cue command is recieved.
        /// </summary>
        public event EventHandler<RossTakeidBufferLayerCmdArgs>? EventCue;

        /// <summary>
        /// Occurs when a down command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? EventDown;

        /// <summary>
        /// Occurs when a focus command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? EventFocus;

        /// <summary>
        /// Occurs when a next command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? EventNext;

        /// <summary>
        /// Occurs when a read command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? EventRead;

        /// <summary>
        /// Occurs when a resume command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? EventResume;

        /// <summary>
        /// Occurs when a seqi command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? EventSeqI;

        /// <summary>
        /// Occurs when a seqo command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? EventSeqO;

        /// <summary>
        /// Occurs when a swap command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? EventSwap;

        /// <summary>
        /// Occurs when a take command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? EventTake;

        /// <summary>
        /// Occurs when a up command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? EventUp;

        /// <summary>
        /// Occurs when a auto command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? KeyAuto;

        /// <summary>
        /// Occurs when a cut command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? KeyCut;

        /// <summary>
        /// Occurs when a shaped command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? KeyShaped;

        /// <summary>
        /// Occurs when a auto command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? MEAuto;

        /// <summary>
        /// Occurs when a cut command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? MECut;

        /// <summary>
        /// Occurs when a auto command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? MLEAuto;

        /// <summary>
        /// Occurs when a cut command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? MLECut;

        /// <summary>
        /// Occurs when a mnem command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? MNEM;

        /// <summary>
        /// Occurs when a xpt command is recieved.
        /// </summary>
        public event EventHandler<RossParamItemsArgs>? XPT;

        /// <summary>
        /// Thread synchronization object for recive task processing.
        /// </summary>
        [NonSerialized]
        private readonly object rxLockObj = new();

        /// <summary>
        /// The encoding for the protocol
        /// </summary>
        [NonSerialized]
        private readonly Encoding encoding = Encoding.ASCII;

        /// <summary>
        /// Prevents a default instance of the <see cref="RossTalkProtocol" /> class from being created.
        /// </summary>
        private RossTalkProtocol()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RossTalkProtocol"/> class with the provided comm stream.
        /// </summary>
        /// <param name="stream">The comm Stream</param>
        public RossTalkProtocol(CommStreamBase stream)
            : base(stream)
        {
        }

        /// <summary>
        /// Responds to data received from the comm stream.
        /// </summary>
        /// <param name="sender">The event data sender</param>
        /// <param name="e">The event arguments that provide the rx data</param>
        protected override void CommStream_RxDataEvent(object? sender, CommDataEventArgs e)
        {
            this.AddRxData(e.Data, e.Source);
        }

        /// <summary>
        /// Adds recived data to the source rx data buffer.
        /// The underlying operations are thread synchronized.
        /// </summary>
        /// <param name="rxData">The recieved data</param>
        /// <param name="source">The data transmission source</param>
        private void AddRxData(byte[]? rxData, string source)
        {
            if (rxData == null)
            {
                return;
            }

            // Source is written once per received chunk and read back by every event raised for
            // it. If chunks from different sources interleave, a frame completed later can carry
            // the Source of whichever chunk arrived last, not of the sender whose bytes made up
            // the frame.
            this.Source = source;

            // Bytes are fed one at a time and the lock is taken per byte, not per chunk, so bytes
            // from concurrent chunks can interleave in the shared buffer.
            for (int i = 0; i < rxData.Length; i++)
            {
                this.AddRxData(rxData[i]);
            }
        }

        /// <summary>
        /// Adds recieved data to the RxDataSource buffer
        /// </summary>
        /// <param name="rxByte">the byte to add</param>
        private void AddRxData(byte rxByte)
        {
            // Any exception while buffering or dispatching is traced and swallowed, so one bad
            // frame or a throwing event handler never stops the receive path; the partial buffer
            // is left as it was at the point of failure.
            try
            {
                lock (this.rxLockObj)
                {
                    // SourceRxData is assumed to return the same list on each call; the per-byte
                    // framing relies on it persisting between calls.
                    List<byte> dataBuffer = this.SourceRxData;

                    // Framing rule: a frame ends only at a CR immediately followed by LF. A bare
                    // LF with no preceding CR discards everything buffered so far instead of
                    // dispatching it, so senders that end lines with LF alone produce no events.
                    if (rxByte == '\n')
                    {
                        if (dataBuffer.Count > 0 && dataBuffer[dataBuffer.Count - 1] == '\r')
                        {
                            // The LF is appended so the raw bytes handed to ProcessProtocol, and
                            // exposed as RossRawCmdArgs.Data, carry the full CR LF terminator.
                            dataBuffer.Add(rxByte);
                            byte[] protocolData = dataBuffer.ToArray();
                            // ProcessProtocol runs inside the lock, so every event handler
                            // executes while rxLockObj is held; a handler that blocks stalls all
                            // further byte intake, and a handler that sends and waits on a reply
                            // from this same receive path can deadlock.
                            this.ProcessProtocol(protocolData);
                        }

                        // Cleared on every LF, whether or not a frame was dispatched, so the next
                        // frame always starts from an empty buffer.
                        dataBuffer.Clear();
                    }
                    else
                    {
                        dataBuffer.Add(rxByte);
                    }

                    // Checked after every byte, including right after a clear. The +1 means the
                    // buffer is dropped once it holds maxDataSize - 1 bytes; for example, with
                    // maxDataSize 256 a line longer than 254 bytes before CR LF is cut off and
                    // never dispatched.
                    if ((dataBuffer.Count + 1) > this.maxDataSize)
                    {
                        // The warning reports the count before the clear on the next line empties
                        // the buffer.
                        Trace.TraceWarning($"Recieved data size from {this.Source} has grew to {dataBuffer.Count} bytes and has been cleared.");
                        dataBuffer.Clear();
                    }
                }
            }
            catch (Exception ee)
            {
                Trace.TraceError(ee.ToString());
            }
        }

        /// <summary>
        /// Processes a protocol from a byte array.
        /// </summary>
        /// <param name="protocolData">The protocol byte array</param>
        private void ProcessProtocol(byte[] protocolData)
        {
            try
            {
                // Decoded as ASCII, so any byte above 0x7F becomes '?'. Trailing CR, LF and spaces
                // are trimmed; leading whitespace is kept and ends up inside the command name.
                string resultString = this.encoding.GetString(protocolData).TrimEnd('\r', '\n', ' ');
                string command = resultString;
                string? parameters = null;
                // The command name ends at the first space. A line beginning with a space gives
                // index 0, which fails the > 0 test, so the whole line is treated as the command
                // with no parameters. Example: "XPT 1:2" gives command "XPT" and parameters "1:2".
                int paramStartIndex = resultString.IndexOf(' ');
                if (paramStartIndex > 0)
                {
                    command = resultString.Substring(0, paramStartIndex);
                    // Guards a trailing lone space, although the TrimEnd above already removes it,
                    // so parameters stays null rather than empty when nothing follows the name.
                    if (resultString.Length > paramStartIndex + 1)
                    {
                        parameters = resultString.Substring(paramStartIndex + 1);
                    }
                }

                // Raised for every complete frame, before the switch, so unknown commands still
                // reach listeners; the typed event for a known command always fires after this
                // one.
                this.EventRawCommand?.Invoke(this, new RossRawCmdArgs()
                {
                    Source = this.Source,
                    Data = protocolData,
                    CommandName = command,
                    Parameters = parameters,
                });

                // Matching is ordinal and case-sensitive; lower-case commands raise only
                // EventRawCommand. Commands with no case here, including MS and MVBOX, which this
                // class can send, also raise only the raw event.
                switch (command)
                {
                    case "CC":
                        {
                            this.OnCustomControl(parameters);
                        }

                        break;
                    case "FTB":
                        {
                            this.OnFadeToBlack(parameters);
                        }

                        break;
                    case "GPI":
                        {
                            this.OnGPI(parameters);
                        }

                        break;
                    case "KEYMODE":
                        {
                            this.OnKeyMode(parameters);
                        }

                        break;
                    case "LOADSET":
                        {
                            this.OnLoadset(parameters);
                        }

                        break;
                    case "SAVESET":
                        {
                            this.OnSaveSet(parameters);
                        }

                        break;
                    case "CLFB":
                        {
                            this.OnClearFrameBufferNumber(parameters);
                        }

                        break;
                    case "CLRA":
                        {
                            this.OnClearAllFrameBuffers(parameters);
                        }

                        break;
                    case "CUE":
                        {
                            this.OnCue(parameters);
                        }

                        break;
                    case "DOWN":
                        {
                            this.OnDown(parameters);
                        }

                        break;
                    case "FOCUS":
                        {
                            this.OnFocus(parameters);
                        }

                        break;
                    case "NEXT":
                        {
                            this.OnNext(parameters);
                        }

                        break;
                    case "READ":
                        {
                            this.OnRead(parameters);
                        }

                        break;
                    case "RESUME":
                        {
                            this.OnResume(parameters);
                        }

                        break;
                    case "SEQI":
                        {
                            this.OnSeqI(parameters);
                        }

                        break;
                    case "SEQO":
                        {
                            this.OnSeqO(parameters);
                        }

                        break;
                    case "SWAP":
                        {
                            this.OnSwap(parameters);
                        }

                        break;
                    case "TAKE":
                        {
                            this.OnTake(parameters);
                        }

                        break;
                    case "UP":
                        {
                            this.OnUp(parameters);
                        }

                        break;
                    case "KEYAUTO":
                        {
                            this.OnKeyAuto(parameters);
                        }

                        break;
                    case "KEYCUT":
                        {
                            this.OnKeyCut(parameters);
                        }

                        break;
                    case "KEYSHAPED":
                        {
                            this.OnKeyShaped(parameters);
                        }

                        break;
                    case "MEAUTO":
                        {
                            this.OnMEAuto(parameters);
                        }

                        break;
                    case "MECUT":
                        {
                            this.OnMECut(parameters);
                        }

                        break;
                    case "MLEAUTO":
                        {
                            this.OnMLEAuto(parameters);
                        }

                        break;
                    case "MLECUT":
                        {
                            this.OnMLECut(parameters);
                        }

                        break;
                    case "MNEM":
                        {
                            this.OnMNEM(parameters);
                        }

                        break;
                    case "XPT":
                        {
                            this.OnXPT(parameters);
                        }

                        break;
                }
            }
            catch (Exception ee)
            {
                // Parse failures inside the handlers, such as Convert.ToInt32 given non-numeric
                // text, land here. The raw event has already fired by then, but the typed event is
                // lost.
                Trace.TraceError(ee.ToString());
            }
        }

        /// <summary>
        /// Called when the custom control event is received
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnCustomControl(string? parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                // Expects "bank:control". Parts beyond the second are ignored, a single part
                // raises nothing, and a non-numeric part throws, which ProcessProtocol catches.
                string[] vars = parameters.Split(':');
                if (vars.Length > 1)
                {
                    this.EventCustomControl?.Invoke(this, new RossCustomControlCmdArgs()
                    {
                        Source = this.Source,
                        Bank = Convert.ToInt32(vars[0]),
                        CC = Convert.ToInt32(vars[1]),
                    });
                }
            }
        }

        /// <summary>
        /// Called when the Fade To Black event is received
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnFadeToBlack(string? parameters) => this.EventFadeToBlack?.Invoke(this, new RossParamItemsArgs()
        {
            Source = this.Source,
            Parameters = parameters?.Split(':'),
        });

        /// <summary>
        /// Called when the GPI event is received
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnGPI(string? parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                // The whole parameter string is parsed as a single integer, so "1:2" throws
                // instead of reading the first part.
                this.EventGpi?.Invoke(this, new RossGpiCmdArgs()
                {
                    Source = this.Source,
                    Index = Convert.ToInt32(parameters),
                });
            }
        }

        /// <summary>
        /// Called when the Loadset event is received
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnLoadset(string? parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                // The name is passed through unsplit, so colons and embedded spaces stay part of
                // it.
                this.EventLoadset?.Invoke(this, new RossNameCmdArgs()
                {
                    Source = this.Source,
                    Name = parameters,
                });
            }
        }

        /// <summary>
        /// Called when the Saveset event is received
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnSaveSet(string? parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                this.EventSaveset?.Invoke(this, new RossNameCmdArgs()
                {
                    Source = this.Source,
                    Name = parameters,
                });
            }
        }

        /// <summary>
        /// Called when the Clear Frame Buffer event is received
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnClearFrameBufferNumber(string? parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                // Accepts "number:layer" or "number" alone. When only the number is given, Layer
                // is left at its default in RossClearFrameBuffersArgs.
                string[] vars = parameters.Split(':');
                if (vars.Length > 1)
                {
                    this.EventClearFrameBufferNumber?.Invoke(this, new RossClearFrameBuffersArgs()
                    {
                        Source = this.Source,
                        Number = Convert.ToInt32(vars[0]),
                        Layer = Convert.ToInt32(vars[1]),
                    });
                }
                else if (vars.Length > 0)
                {
                    this.EventClearFrameBufferNumber?.Invoke(this, new RossClearFrameBuffersArgs()
                    {
                        Source = this.Source,
                        Number = Convert.ToInt32(vars[0]),
                    });
                }
            }
        }

        /// <summary>
        /// Called when the Clear All Frame Buffer event is received
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnClearAllFrameBuffers(string? parameters) => this.EventClearAllFrameBuffers?.Invoke(this, new RossParamItemsArgs()
        {
            Source = this.Source,
            Parameters = parameters?.Split(':'),
        });

        /// <summary>
        /// Called when the Cue event is received
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnCue(string? parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                string[] vars = parameters.Split(':');
                // All three fields, take id, buffer and layer, are required; shorter forms are
                // ignored without an event.
                if (vars.Length > 2)
                {
                    this.EventCue?.Invoke(this, new RossTakeidBufferLayerCmdArgs()
                    {
                        Source = this.Source,
                        TakeId = Convert.ToInt32(vars[0]),
                        Buffer = Convert.ToInt32(vars[1]),
                        Layer = Convert.ToInt32(vars[2]),
                    });
                }
            }
        }

        /// <summary>
        /// Called when the Down command is recieved
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnDown(string? parameters) => this.EventDown?.Invoke(this, new RossParamItemsArgs()
        {
            Source = this.Source,
            Parameters = parameters?.Split(':'),
        });

        /// <summary>
        /// Called when the Focus command is recieved
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnFocus(string? parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                // Unlike the expression-bodied handlers, FOCUS, RESUME, SEQI, SEQO and TAKE raise
                // nothing at all when parameters are absent, instead of raising with null
                // Parameters.
                this.EventFocus?.Invoke(this, new RossParamItemsArgs()
                {
                    Source = this.Source,
                    Parameters = parameters.Split(':'),
                });
            }
        }

        /// <summary>
        /// Called when the Next command is recieved
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnNext(string? parameters) => this.EventNext?.Invoke(this, new RossParamItemsArgs()
        {
            Source = this.Source,
            Parameters = parameters?.Split(':'),
        });

        /// <summary>
        /// Called when the Read command is recieved
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnRead(string? parameters) => this.EventRead?.Invoke(this, new RossParamItemsArgs()
        {
            Source = this.Source,
            Parameters = parameters?.Split(':'),
        });

        /// <summary>
        /// Called when the Resume command is recieved
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnResume(string? parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                this.EventResume?.Invoke(this, new RossParamItemsArgs()
                {
                    Source = this.Source,
                    Parameters = parameters.Split(':'),
                });
            }
        }

        /// <summary>
        /// Called when the SeqI command is received
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnSeqI(string? parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                this.EventSeqI?.Invoke(this, new RossParamItemsArgs()
                {
                    Source = this.Source,
                    Parameters = parameters.Split(':'),
                });
            }
        }

        /// <summary>
        /// Called when the SeqO command is received
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnSeqO(string? parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                this.EventSeqO?.Invoke(this, new RossParamItemsArgs()
                {
                    Source = this.Source,
                    Parameters = parameters.Split(':'),
                });
            }
        }

        /// <summary>
        /// Called when the Swap command is recieved
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnSwap(string? parameters) => this.EventSwap?.Invoke(this, new RossParamItemsArgs()
        {
            Source = this.Source,
            Parameters = parameters?.Split(':'),
        });

        /// <summary>
        /// Called when the Take command is recieved
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnTake(string? parameters)
        {
            if (!string.IsNullOrEmpty(parameters))
            {
                this.EventTake?.Invoke(this, new RossParamItemsArgs()
                {
                    Source = this.Source,
                    Parameters = parameters.Split(':'),
                });
            }
        }

        /// <summary>
        /// Called when the Up command is recieved
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnUp(string? parameters) => this.EventUp?.Invoke(this, new RossParamItemsArgs()
        {
            Source = this.Source,
            Parameters = parameters?.Split(':'),
        });

        /// <summary>
        /// Called when the KeyAuto command is recieved
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnKeyAuto(string? parameters) => this.KeyAuto?.Invoke(this, new RossParamItemsArgs()
        {
            Source = this.Source,
            Parameters = parameters?.Split(':'),
        });

        /// <summary>
        /// Called when the KeyCut command is recieved
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnKeyCut(string? parameters) => this.KeyCut?.Invoke(this, new RossParamItemsArgs()
        {
            Source = this.Source,
            Parameters = parameters?.Split(':'),
        });

        /// <summary>
        /// Called when the KeyMode command is recieved
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnKeyMode(string? parameters) => this.KeyMode?.Invoke(this, new RossParamItemsArgs()
        {
            Source = this.Source,
            Parameters = parameters?.Split(':'),
        });

        /// <summary>
        /// Called when the KeyShaped command is recieved
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnKeyShaped(string? parameters) => this.KeyShaped?.Invoke(this, new RossParamItemsArgs()
        {
            Source = this.Source,
            Parameters = parameters?.Split(':'),
        });

        /// <summary>
        /// Called when the MEAuto command is recieved
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnMEAuto(string? parameters) => this.MEAuto?.Invoke(this, new RossParamItemsArgs()
        {
            Source = this.Source,
            Parameters = parameters?.Split(':'),
        });

        /// <summary>
        /// Called when the MECut command is recieved
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnMECut(string? parameters) => this.MECut?.Invoke(this, new RossParamItemsArgs()
        {
            Source = this.Source,
            Parameters = parameters?.Split(':'),
        });

        /// <summary>
        /// Called when the MLEAuto command is recieved
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnMLEAuto(string? parameters) => this.MLEAuto?.Invoke(this, new RossParamItemsArgs()
        {
            Source = this.Source,
            Parameters = parameters?.Split(':'),
        });

        /// <summary>
        /// Called when the MLECut command is recieved
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnMLECut(string? parameters) => this.MLECut?.Invoke(this, new RossParamItemsArgs()
        {
            Source = this.Source,
            Parameters = parameters?.Split(':'),
        });

        /// <summary>
        /// Called when the MNEM command is recieved
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnMNEM(string? parameters) => this.MNEM?.Invoke(this, new RossParamItemsArgs()
        {
            Source = this.Source,
            Parameters = parameters?.Split(':'),
        });

        /// <summary>
        /// Called when the XPT command is recieved
        /// </summary>
        /// <param name="parameters">String containing the parameters</param>
        private void OnXPT(string? parameters) => this.XPT?.Invoke(this, new RossParamItemsArgs()
        {
            Source = this.Source,
            Parameters = parameters?.Split(':'),
        });

        /// <summary>
        /// Sends a RossTalk command.
        /// </summary>
        /// <param name="cmdName">The command name</param>
        /// <returns>True if the command was sent</returns>
        public bool SendCommand(string cmdName)
        {
            // Sending is refused through AssertCommStreamOpen before any bytes are built; the
            // null-forgiving operator below relies on it for CommStream.
            this.AssertCommStreamOpen();
            // Every outgoing frame ends in CR LF, the same terminator the receive side demands.
            // Nothing in cmdName is escaped, so a CR LF inside it splits the frame into several
            // commands.
            string msg = cmdName + "\r\n";
            // Non-ASCII characters in cmdName are sent as '?' because of the ASCII encoding.
            return this.CommStream!.SendData(this.encoding.GetBytes(msg));
        }

        /// <summary>
        /// Sends a RossTalk command.
        /// </summary>
        /// <param name="cmdName">The command name</param>
        /// <param name="parameters">The command parameters</param>
        /// <returns>True if the command was sent</returns>
        public bool SendCommand(string cmdName, string parameters)
        {
            this.AssertCommStreamOpen();
            // The separator is always added, so an empty parameters string yields "NAME \r\n" with
            // a trailing space.
            string msg = cmdName + " " + parameters + "\r\n";
            return this.CommStream!.SendData(this.encoding.GetBytes(msg));
        }

        /// <summary>
        /// Sends a RossTalk custom control cmd.
        /// </summary>
        /// <param name="bank">The custom control bank</param>
        /// <param name="control">The custom control</param>
        /// <returns>True if the cmd was sent</returns>
        public bool SendCustomControl(int bank, int control) => this.SendCommand("CC", $"{bank}:{control}");

        /// <summary>
        /// Sends a RossTalk fade to black cmd.
        /// </summary>
        /// <returns>True if the cmd was sent</returns>
        public bool SendFadeToBlack() => this.SendCommand("FTB");

        /// <summary>
        /// Sends a RossTalk GPI cmd.
        /// </summary>
        /// <param name="input">The GPI input number</param>
        /// <returns>True if the cmd was sent</returns>
        public bool SendGpi(int input) => this.SendCommand("GPI", input.ToString());

        /// <summary>
        /// Sends a RossTalk keyauto cmd.
        /// </summary>
        /// <param name="source">The source</param>
        /// <param name="meNumber">The ME number</param>
        /// <param name="keyer">The keyer number</param>
        /// <returns>True if the cmd was sent</returns>
        public bool SendKeyAuto(string source, int meNumber, int keyer) => this.SendCommand("KEYAUTO", $"{source}:{meNumber}:{keyer}");

        /// <summary>
        /// Sends a RossTalk keycut cmd.
        /// </summary>
        /// <param name="source">The source</param>
        /// <param name="meNumber">The ME number</param>
        /// <param name="keyer">The keyer number</param>
        /// <returns>True if the cmd was sent</returns>
        public bool SendKeyCut(string source, int meNumber, int keyer) => this.SendCommand("KEYCUT", $"{source}:{meNumber}:{keyer}");

        /// <summary>
        /// Sends a RossTalk keymode cmd.
        /// </summary>
        /// <param name="source">The source</param>
        /// <param name="meNumber">The ME number</param>
        /// <param name="keyer">The keyer number</param>
        /// <param name="mode">The mode</param>
        /// <returns>True if the cmd was sent</returns>
        public bool SendKeyMode(string source, int meNumber, int keyer, string mode) => this.SendCommand("KEYMODE", $"{source}:{meNumber}:{keyer}:{mode}");

        /// <summary>
        /// Sends a RossTalk loadset cmd.
        /// </summary>
        /// <param name="name">The name</param>
        /// <returns>True if the cmd was sent</returns>
        public bool SendLoadset(string name) => this.SendCommand("LOADSET", name);

        /// <summary>
        /// Sends a RossTalk mecut cmd.
        /// </summary>
        /// <param name="source">The source</param>
        /// <param name="meNumber">The ME number</param>
        /// <returns>True if the cmd was sent</returns>
        public bool SendMECut(string source, int meNumber) => this.SendCommand("MECUT", $"{source}:{meNumber}");

        /// <summary>
        /// Sends a RossTalk meauto cmd.
        /// </summary>
        /// <param name="source">The source</param>
        /// <param name="meNumber">The ME number</param>
        /// <returns>True if the cmd was sent</returns>
        public bool SendMEAuto(string source, int meNumber) => this.SendCommand("MEAUTO", $"{source}:{meNumber}");

        /// <summary>
        /// Sends a RossTalk mnemonic cmd.
        /// </summary>
        /// <param name="source">The source</param>
        /// <param name="name">The source name</param>
        /// <returns>True if the cmd was sent</returns>
        public bool SendMnemonic(string source, string name) => this.SendCommand("MNEM", source + ":" + name);

        /// <summary>
        /// Sends a RossTalk MediaStore cmd.
        /// </summary>
        /// <param name="channel">The media chanel</param>
        /// <param name="location">The media location</param>
        /// <param name="mediaId">The media id</param>
        /// <returns>True if the cmd was sent</returns>
        public bool SendMediaStore(int channel, int location, string mediaId) => this.SendCommand("MS", $"{channel}:{location}:{mediaId}");

        /// <summary>
        /// Sends a RossTalk multiviewer hot box swap cmd.
        /// </summary>
        /// <param name="multiViewer">The multiviewer number</param>
        /// <param name="box">The multiviewer hot box number</param>
        /// <param name="source">The source to assign to the hot box</param>
        /// <returns>True if the cmd was sent</returns>
        public bool SendMultiViewerBoxSource(int multiViewer, int box, string source) => this.SendCommand("MVBOX", $"{multiViewer}:{box}:{source}");

        /// <summary>
        /// Sends a RossTalk saveset cmd.
        /// </summary>
        /// <param name="name">The name</param>
        /// <returns>True if the cmd was sent</returns>
        public bool SendSaveset(string name) => this.SendCommand("SAVESET", name);

        /// <summary>
        /// Sends a RossTalk keyauto cmd.
        /// </summary>
        /// <param name="meNumber">The ME number</param>
        /// <param name="keyer">The keyer number</param>
        /// <returns>True if the cmd was sent</returns>
        public bool SendKeyAuto(int meNumber, int keyer) => this.SendCommand("KEYAUTO", $"{meNumber}:{keyer}");

        /// <summary>
        /// Sends a RossTalk keycut cmd.
        /// </summary>
        /// <param name="meNumber">The ME number</param>
        /// <param name="keyer">The keyer number</param>
        /// <returns>True if the cmd was sent</returns>
        public bool SendKeyCut(int meNumber, int keyer) => this.SendCommand("KEYCUT", $"{meNumber}:{keyer}");

        /// <summary>
        /// Sends a RossTalk mecut cmd.
        /// </summary>
        /// <param name="meNumber">The ME number</param>
        /// <returns>True if the cmd was sent</returns>
        public bool SendMECut(int meNumber) => this.SendCommand("MECUT", $"{meNumber}");

        /// <summary>
        /// Sends a RossTalk meauto cmd.
        /// </summary>
        /// <param name="meNumber">The ME number</param>
        /// <returns>True if the cmd was sent</returns>
        public bool SendMEAuto(int meNumber) => this.SendCommand("MEAUTO", $"{meNumber}");

        /// <summary>
        /// Sends a RossTalk MLEcut cmd.
        /// </summary>
        /// <param name="meNumber">The ME number</param>
        /// <returns>True if the cmd was sent</returns>
        public bool SendMLECut(int meNumber) => this.SendCommand("MLECUT", $"{meNumber}");

        /// <summary>
        /// Sends a RossTalk MLEauto cmd.
        /// </summary>
        /// <param name="meNumber">The ME number</param>
        /// <returns>True if the cmd was sent</returns>
        public bool SendMLEAuto(int meNumber) => this.SendCommand("MLEAUTO", $"{meNumber}");

        /// <summary>
        /// Sends a RossTalk XPT cmd.
        /// </summary>
        /// <param name="vidDest">The video destination</param>
        /// <param name="vidSource">The video source</param>
        /// <returns>True, if the cmd was sent</returns>
        public bool SendXPT(int vidDest, int vidSource) => this.SendCommand("XPT", $"{vidDest}:{vidSource}");

        /// <summary>
        /// Sends a RossTalk CLFB cmd.
        /// </summary>
        /// <param name="buffer">The buffer</param>
        /// <returns>True, if the cmd was sent</returns>
        public bool SendClearFrameBufferNumber(int buffer)
        {
            string s = $"{buffer}";
            return this.SendCommand("CLFB", s);
        }

        /// <summary>
        /// Sends a RossTalk CLFB cmd.
        /// </summary>
        /// <param name="buffer">The buffer</param>
        /// <param name="layer">The layer</param>
        /// <returns>True, if the cmd was sent</returns>
        public bool SendClearFrameBufferNumber(int buffer, int layer)
        {
            string s = $"{buffer}:{layer}";
            return this.SendCommand("CLFB", s);
        }

        /// <summary>
        /// Sends a RossTalk CLRA cmd.
        /// </summary>
        /// <returns>True, if the cmd was sent</returns>
        public bool SendClearAllFrameBuffers() => this.SendCommand("CLRA");

        /// <summary>
        /// Sends a RossTalk CUE cmd.
        /// </summary>
        /// <param name="takeId">The take id</param>
        /// <param name="buffer">The buffer</param>
        /// <param name="layer">The layer</param>
        /// <returns>True, if the cmd was sent</returns>
        public bool SendCue(int takeId, int buffer, int layer)
        {
            string s = $"{takeId}:{buffer}:{layer}";
            return this.SendCommand("CUE", s);
        }

        /// <summary>
        /// Sends a RossTalk DOWN cmd.
        /// </summary>
        /// <returns>True, if the cmd was sent</returns>
        public bool SendDown() => this.SendCommand("DOWN");

        /// <summary>
        /// Sends a RossTalk FOCUS cmd.
        /// </summary>
        /// <param name="takeId">The take id</param>
        /// <returns>True, if the cmd was sent</returns>
        public bool SendFocus(int takeId)
        {
            string s = $"{takeId}";
            return this.SendCommand("FOCUS", s);
        }

        /// <summary>
        /// Sends a RossTalk NEXT cmd.
        /// </summary>
        /// <returns>True, if the cmd was sent</returns>
        public bool SendNext() => this.SendCommand("NEXT");

        /// <summary>
        /// Sends a RossTalk READ cmd.
        /// </summary>
        /// <returns>True, if the cmd was sent</returns>
        public bool SendRead() => this.SendCommand("READ");

        /// <summary>
        /// Sends a RossTalk RESUME cmd.
        /// </summary>
        /// <param name="buffer">The buffer</param>
        /// <returns>True, if the cmd was sent</returns>
        public bool SendResume(int buffer)
        {
            string s = $"{buffer}";
            return this.SendCommand("RESUME", s);
        }

        /// <summary>
        /// Sends a RossTalk RESUME cmd.
        /// </summary>
        /// <param name="buffer">The buffer</param>
        /// <param name="layer">The layer</param>
        /// <returns>True, if the cmd was sent</returns>
        public bool SendResume(int buffer, int layer)
        {
            string s = $"{buffer}:{layer}";
            return this.SendCommand("RESUME", s);
        }

        /// <summary>
        /// Sends a RossTalk SEQI cmd.
        /// </summary>
        /// <param name="takeId">The take id</param>
        /// <param name="layer">The layer</param>
        /// <returns>True, if the cmd was sent</returns>
        public bool SendSeqI(int takeId, int layer)
        {
            string s = $"{takeId}:{layer}";
            return this.SendCommand("SEQI", s);
        }

        /// <summary>
        /// Sends a RossTalk SEQO cmd.
        /// </summary>
        /// <param name="takeId">The take id</param>
        /// <returns>True, if the cmd was sent</returns>
        public bool SendSeqO(int takeId)
        {
            string s = $"{takeId}";
            return this.SendCommand("SEQO", s);
        }

        /// <summary>
        /// Sends a RossTalk SWAP cmd.
        /// </summary>
        /// <returns>True, if the cmd was sent</returns>
        public bool SendSwap() => this.SendCommand("SWAP");

        /// <summary>
        /// Sends a RossTalk SWAP cmd.
        /// </summary>
        /// <param name="buffer">The buffer</param>
        /// <returns>True, if the cmd was sent</returns>
        public bool SendSwap(int buffer)
        {
            string s = $"{buffer}";
            return this.SendCommand("SWAP", s);
        }

        /// <summary>
        /// Sends a RossTalk TAKE cmd.
        /// </summary>
        /// <param name="takeId">The take id</param>
        /// <param name="buffer">The buffer</param>
        /// <param name="layer">The layer</param>
        /// <returns>True, if the cmd was sent</returns>
        public bool SendTake(int takeId, int buffer, int layer)
        {
            string s = $"{takeId}:{buffer}:{layer}";
            return this.SendCommand("TAKE", s);
        }

        /// <summary>
        /// Sends a RossTalk UP cmd.
        /// </summary>
        /// <returns>True, if the cmd was sent</returns>
        public bool SendUp() => this.SendCommand("UP");

        /// <summary>
        /// Sends a RossTalk custom command cmd.
        /// </summary>
        /// <param name="command">The command string</param>
        /// <returns>True, if the cmd was sent</returns>
        public bool SendCustomCommand(string? command)
        {
            if (command == null)
            {
                command = string.Empty;
            }

            // C#-style escapes in the input become real characters before sending. For example,
            // the text "A\tB" goes out with a real tab, and "\r\n" typed in the text adds a frame
            // break ahead of the terminator. A malformed escape makes Regex.Unescape throw, and
            // this method does not catch it. A null command sends a bare CR LF.
            return this.SendCommand(Regex.Unescape(command));
        }

        /// <inheritdoc/>
        public override bool Equals(object? obj)
        {
            // Equality adds nothing beyond the type check, so two instances compare equal exactly
            // when ProtocolBase considers them equal.
            if (obj is not RossTalkProtocol)
            {
                return false;
            }

            return base.Equals(obj);
        }

        /// <inheritdoc/>
        public bool Equals(RossTalkProtocol? other)
        {
            if (other != null && base.Equals(other))
            {
                return true;
            }

            return false;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            int hashCode = -1982468855;
            // Combines with the base hash so that GetHashCode stays consistent with Equals, which
            // also defers to the base class.
            hashCode = (hashCode * -1521134295) + base.GetHashCode();
            return hashCode;
        }

        /// <inheritdoc/>
        public static bool operator ==(RossTalkProtocol? left, RossTalkProtocol? right) => EqualityComparer<RossTalkProtocol>.Default.Equals(left, right);

        /// <inheritdoc/>
        public static bool operator !=(RossTalkProtocol? left, RossTalkProtocol? right) => !(left == right);

        /// <summary>
        /// Initializes a new instance of the <see cref="RossTalkProtocol"/> class with
        /// serialized data.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo" /> that holds the serialized object data.</param>
        /// <param name="context">The <see cref="StreamingContext" /> that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">Missing SerializationInfo argument.</exception>
        protected RossTalkProtocol(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                // The base constructor has already run by this point, so this check only matters
                // if the base class accepted a null info.
                throw new ArgumentNullException(nameof(info));
            }
        }

        /// <summary>
        /// Sets the <see cref="SerializationInfo"/> with the data needed to serialize this object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo" /> to populate with data.</param>
        /// <param name="context">The <see cref="StreamingContext" /> that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">Missing SerializationInfo argument.</exception>
        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // Nothing is serialized beyond the base state. The lock object and the encoding are
            // NonSerialized readonly fields with initializers, which do not run when the
            // serialization constructor is used, so they may be null on deserialized instances.
            base.GetObjectData(info, context);
        }
    }
}
