/*
 * Builds RossTalk endpoints: Create asks a TransportStreamFactory for a transport stream that
 * matches the network options and wraps it in a private RossTalkEndpoint. The endpoint opens the
 * stream during construction, builds a RossTalkProtocol on it, and then forwards every event
 * subscription, Send call and property to that protocol. Event accessors and Send methods first
 * check that the endpoint is not disposed and otherwise throw ObjectDisposedException. Dispose
 * closes and disposes the stream and drops both references, so the endpoint cannot be reused and a
 * new one must come from Create.
 */
using System;

namespace Privifen.CommLib
{
    public sealed class RossTalkEndpointFactory : IRossTalkEndpointFactory
    {
        /// <summary>
        /// One transport factory serves each endpoint factory and is reused by every Create call;
        /// each call still yields its own stream and endpoint.
        /// </summary>
        private readonly TransportStreamFactory _transportStreamFactory = new TransportStreamFactory();

        public IRossTalkEndpoint Create(NetworkOptions networkOptions)
        {
            // The returned stream goes straight to the endpoint, which then owns it and closes it
            // on Dispose.
            var stream = _transportStreamFactory.Create(networkOptions);
            return new RossTalkEndpoint(stream);
        }

        /// <summary>
        /// Holds exactly one stream and one protocol from construction until Dispose; after Dispose
        /// both fields are null and _isDisposed is true.
        /// </summary>
        private sealed class RossTalkEndpoint : IRossTalkEndpoint
        {
            private CommStreamBase _stream;
            private RossTalkProtocol _rossTalkProtocol;
            private bool _isDisposed;

            internal RossTalkEndpoint(CommStreamBase stream)
            {
                _stream = stream;
                // Open runs before the protocol is built, so the protocol receives a stream that
                // is already open; if Open throws, the exception reaches Create's caller and no
                // endpoint is returned.
                _stream.Open();
                _rossTalkProtocol = new RossTalkProtocol(_stream);
            }

            /// <summary>
            /// Unlike the events and Send methods, these properties make no disposal check and read
            /// _rossTalkProtocol directly, which Dispose sets to null.
            /// </summary>
            public TimeSpan CleanupTimespan
            {
                get => _rossTalkProtocol.CleanupTimespan;
                set => _rossTalkProtocol.CleanupTimespan = value;
            }

            /// <summary>
            /// An explicit interface implementation, reachable only through an IProtocolBase
            /// reference. Setting it changes only the protocol's stream; _stream keeps the stream
            /// from construction, and that is the stream Dispose closes.
            /// </summary>
            CommStreamBase IProtocolBase.CommStream
            {
                get => _rossTalkProtocol.CommStream;
                set => _rossTalkProtocol.CommStream = value;
            }

            /// <summary>
            /// Read and written on the protocol itself; the endpoint keeps no copy, so the protocol
            /// sees a value set here at once.
            /// </summary>
            public int MaxDataSize
            {
                get => _rossTalkProtocol.MaxDataSize;
                set => _rossTalkProtocol.MaxDataSize = value;
            }

            /// <summary>
            /// The custom accessors store the handler on the protocol's event, not on this object,
            /// so the protocol raises it and decides the sender and arguments. Removing a handler
            /// after Dispose also throws ObjectDisposedException, so handlers must be removed
            /// before disposing.
            /// </summary>
            public event EventHandler<RossParamItemsArgs> EventClearAllFrameBuffers
            {
                add
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventClearAllFrameBuffers += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventClearAllFrameBuffers -= value;
                }
            }

            /// <summary>
            /// Unlike EventClearAllFrameBuffers above, handlers here receive
            /// RossClearFrameBuffersArgs.
            /// </summary>
            public event EventHandler<RossClearFrameBuffersArgs> EventClearFrameBufferNumber
            {
                add
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventClearFrameBufferNumber += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventClearFrameBufferNumber -= value;
                }
            }

            public event EventHandler<RossTakeidBufferLayerCmdArgs> EventCue
            {
                add
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventCue += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventCue -= value;
                }
            }

            public event EventHandler<RossCustomControlCmdArgs> EventCustomControl
            {
                add
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventCustomControl += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventCustomControl -= value;
                }
            }

            public event EventHandler<RossParamItemsArgs> EventDown
            {
                add
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventDown += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventDown -= value;
                }
            }

            public event EventHandler<RossParamItemsArgs> EventFadeToBlack
            {
                add
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventFadeToBlack += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventFadeToBlack -= value;
                }
            }

            public event EventHandler<RossParamItemsArgs> EventFocus
            {
                add
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventFocus += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventFocus -= value;
                }
            }

            public event EventHandler<RossGpiCmdArgs> EventGpi
            {
                add
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventGpi += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventGpi -= value;
                }
            }

            /// <summary>
            /// EventLoadset and EventSaveset share RossNameCmdArgs, but each is a separate event on
            /// the protocol, so a handler must be added to both to receive both.
            /// </summary>
            public event EventHandler<RossNameCmdArgs> EventLoadset
            {
                add
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventLoadset += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventLoadset -= value;
                }
            }

            public event EventHandler<RossParamItemsArgs> EventNext
            {
                add
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventNext += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventNext -= value;
                }
            }

            public event EventHandler<RossRawCmdArgs> EventRawCommand
            {
                add
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventRawCommand += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventRawCommand -= value;
                }
            }

            public event EventHandler<RossParamItemsArgs> EventRead
            {
                add
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventRead += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventRead -= value;
                }
            }

            public event EventHandler<RossParamItemsArgs> EventResume
            {
                add
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventResume += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventResume -= value;
                }
            }

            public event EventHandler<RossNameCmdArgs> EventSaveset
            {
                add
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventSaveset += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventSaveset -= value;
                }
            }

            public event EventHandler<RossParamItemsArgs> EventSeqI
            {
                add
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventSeqI += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventSeqI -= value;
                }
            }

            public event EventHandler<RossParamItemsArgs> EventSeqO
            {
                add
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventSeqO += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventSeqO -= value;
                }
            }

            public event EventHandler<RossParamItemsArgs> EventSwap
            {
                add
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventSwap += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventSwap -= value;
                }
            }

            public event EventHandler<RossParamItemsArgs> EventTake
            {
                add
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventTake += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventTake -= value;
                }
            }

            public event EventHandler<RossParamItemsArgs> EventUp
            {
                add
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventUp += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _rossTalkProtocol.EventUp -= value;
                }
            }

            /// <summary>
            /// Each Send method below runs the same two steps: AssertNotDisposed, then the protocol
            /// method with the same name and arguments, returning its bool unchanged. No argument
            /// is checked here, so range and null rules are those of RossTalkProtocol.
            /// </summary>
            public bool SendClearAllFrameBuffers()
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendClearAllFrameBuffers();
            }

            /// <summary>
            /// The one- and two-argument overloads map one-to-one onto protocol overloads, and the
            /// argument count fixes at compile time which one runs.
            /// </summary>
            public bool SendClearFrameBufferNumber(int buffer)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendClearFrameBufferNumber(buffer);
            }

            public bool SendClearFrameBufferNumber(int buffer, int layer)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendClearFrameBufferNumber(buffer, layer);
            }

            /// <summary>
            /// The name, and in the next overload the parameter string, pass through untouched; a
            /// null or empty string reaches the protocol as it is.
            /// </summary>
            public bool SendCommand(string cmdName)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendCommand(cmdName);
            }

            public bool SendCommand(string cmdName, string parameters)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendCommand(cmdName, parameters);
            }

            public bool SendCue(int takeId, int buffer, int layer)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendCue(takeId, buffer, layer);
            }

            public bool SendCustomControl(int bank, int control)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendCustomControl(bank, control);
            }

            public bool SendDown()
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendDown();
            }

            public bool SendFadeToBlack()
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendFadeToBlack();
            }

            public bool SendFocus(int takeId)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendFocus(takeId);
            }

            public bool SendGpi(int intput)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendGpi(intput);
            }

            public bool SendKeyAuto(int meNumber, int keyer)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendKeyAuto(meNumber, keyer);
            }

            public bool SendKeyCut(int meNumber, int keyer)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendKeyCut(meNumber, keyer);
            }

            public bool SendLoadset(string name)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendLoadset(name);
            }

            /// <summary>
            /// SendMEAuto and SendMECut take a source string plus a number, while SendMLEAuto and
            /// SendMLECut below take only the number; each forwards to its own protocol method.
            /// </summary>
            public bool SendMEAuto(string source, int number)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendMEAuto(source, number);
            }

            public bool SendMECut(string source, int number)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendMECut(source, number);
            }

            public bool SendMLECut(int meNumber)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendMLECut(meNumber);
            }

            public bool SendMLEAuto(int meNumber)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendMLEAuto(meNumber);
            }

            public bool SendMediaStore(int channel, int location, string mediaId)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendMediaStore(channel, location, mediaId);
            }

            public bool SendMnemonic(string source, string name)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendMnemonic(source, name);
            }

            public bool SendMultiViewerBoxSource(int multiViewer, int box, string source)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendMultiViewerBoxSource(multiViewer, box, source);
            }

            public bool SendNext()
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendNext();
            }

            public bool SendRead()
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendRead();
            }

            public bool SendResume(int buffer)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendResume(buffer);
            }

            /// <summary>
            /// As with SendClearFrameBufferNumber, the buffer-only and buffer-and-layer forms are
            /// separate protocol calls, not one call with a default layer.
            /// </summary>
            public bool SendResume(int buffer, int layer)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendResume(buffer, layer);
            }

            public bool SendSaveset(string name)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendSaveset(name);
            }

            public bool SendSeqI(int takeId, int layer)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendSeqI(takeId, layer);
            }

            public bool SendSeqO(int takeId)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendSeqO(takeId);
            }

            public bool SendSwap()
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendSwap();
            }

            /// <summary>
            /// SendSwap with no argument and SendSwap with a buffer are separate protocol
            /// overloads; this endpoint supplies no default buffer.
            /// </summary>
            public bool SendSwap(int buffer)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendSwap(buffer);
            }

            public bool SendTake(int takeId, int buffer, int layer)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendTake(takeId, buffer, layer);
            }

            public bool SendUp()
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendUp();
            }

            public bool SendXPT(int vidDest, int vidSource)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendXPT(vidDest, vidSource);
            }

            /// <summary>
            /// Passes the command string unchanged, like SendCommand; this endpoint adds no
            /// formatting of its own.
            /// </summary>
            public bool SendCustomCommand(string command)
            {
                AssertNotDisposed();
                return _rossTalkProtocol.SendCustomCommand(command);
            }

            /// <summary>
            /// Idempotent: a second call returns at once. Close runs before Dispose on the stream,
            /// and _isDisposed is set only after both, so if either throws the flag stays false and
            /// a later Dispose tries again. Handlers added through the events stay on the dropped
            /// protocol object.
            /// </summary>
            public void Dispose()
            {
                if (_isDisposed)
                    return;

                _stream.Close();
                _stream.Dispose();
                // Dropping the references lets the stream and protocol be collected once nothing
                // else holds them.
                _stream = null;
                _rossTalkProtocol = null;
                _isDisposed = true;
            }

            /// <summary>
            /// Called first in every event accessor and Send method; the exception names
            /// RossTalkEndpoint as the disposed object.
            /// </summary>
            private void AssertNotDisposed()
            {
                if (_isDisposed)
                    throw new ObjectDisposedException(nameof(RossTalkEndpoint));
            }
        }
    } //    END    RossTalkEndpointFactory
} //    END    Privifen.CommLib
