/*
 * Wraps a transport stream and the PBus protocol object built on it, exposing that protocol
 * through the endpoint interface. The constructor opens the stream before handing it to the
 * protocol, so the protocol always starts with an open stream. Every property, event accessor and
 * command method first checks the disposed flag and then forwards unchanged to the protocol
 * instance. Dispose closes and releases the stream and drops both references. After that, any
 * member other than Dispose throws ObjectDisposedException.
 */
using System;

namespace Privifen.CommLib.PBus
{
    public partial class PBusEndpointFactory
    {
        private sealed class PBusEndpoint : IPBusEndpoint
        {
            /// <summary>
            /// The endpoint takes ownership of the stream and is the one that closes it in Dispose.
            /// If Open throws, the constructor throws before a protocol exists, and this object
            /// never disposes the stream.
            /// </summary>
            public PBusEndpoint(CommStreamBase stream)
            {
                _stream = stream;
                _stream.Open();
                _pbusProtocol = new PBusProtocol(_stream);
            }

            /// <summary>
            /// No copy of the address is kept here, so reads and writes go straight to the
            /// protocol's own value.
            /// </summary>
            public int Address
            {
                get
                {
                    AssertNotDisposed();
                    return _pbusProtocol.Address;
                }
                set
                {
                    AssertNotDisposed();
                    _pbusProtocol.Address = value;
                }
            }

            public string DeviceId
            {
                get
                {
                    AssertNotDisposed();
                    return _pbusProtocol.DeviceId;
                }
                set
                {
                    AssertNotDisposed();
                    _pbusProtocol.DeviceId = value;
                }
            }

            /// <summary>
            /// Handlers are attached to the protocol object itself, so they are raised by the
            /// protocol and not by this endpoint. Because removal also checks the disposed flag,
            /// unsubscribing after Dispose throws, so handlers should be detached first.
            /// </summary>
            public event EventHandler<PBusRegArgs> LearnEvent
            {
                add
                {
                    AssertNotDisposed();
                    _pbusProtocol.LearnEvent += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _pbusProtocol.LearnEvent -= value;
                }
            }

            public event EventHandler<PBusQueryArgs> QueryEvent
            {
                add
                {
                    AssertNotDisposed();
                    _pbusProtocol.QueryEvent += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _pbusProtocol.QueryEvent -= value;
                }
            }

            public event EventHandler<PBusReadArgs> ReadEvent
            {
                add
                {
                    AssertNotDisposed();
                    _pbusProtocol.ReadEvent += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _pbusProtocol.ReadEvent -= value;
                }
            }

            public event EventHandler<PBusRegArgs> RecallEvent
            {
                add
                {
                    AssertNotDisposed();
                    _pbusProtocol.RecallEvent += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _pbusProtocol.RecallEvent -= value;
                }
            }

            public event EventHandler<PBusTriggerArgs> TriggerEvent
            {
                add
                {
                    AssertNotDisposed();
                    _pbusProtocol.TriggerEvent += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _pbusProtocol.TriggerEvent -= value;
                }
            }

            public event EventHandler<PBusWriteArgs> WriteEvent
            {
                add
                {
                    AssertNotDisposed();
                    _pbusProtocol.WriteEvent += value;
                }
                remove
                {
                    AssertNotDisposed();
                    _pbusProtocol.WriteEvent -= value;
                }
            }

            /// <summary>
            /// The boolean result is the protocol's return value, passed back unchanged. The same
            /// holds for every command method below.
            /// </summary>
            public bool Learn(int addressMask, int registry)
            {
                AssertNotDisposed();
                return _pbusProtocol.Learn(addressMask, registry);
            }

            public bool Query(int address)
            {
                AssertNotDisposed();
                return _pbusProtocol.Query(address);
            }

            public bool QueryResponse(string id)
            {
                AssertNotDisposed();
                return _pbusProtocol.QueryResponse(id);
            }

            public bool Read(int address, int registry)
            {
                AssertNotDisposed();
                return _pbusProtocol.Read(address, registry);
            }

            public bool ReadResponce(int address, int registry, string writeData)
            {
                AssertNotDisposed();
                return _pbusProtocol.ReadResponce(address, registry, writeData);
            }

            public bool Recall(int addressMask, int registry)
            {
                AssertNotDisposed();
                return _pbusProtocol.Recall(addressMask, registry);
            }

            public bool Trigger(int addressMask, int function)
            {
                AssertNotDisposed();
                return _pbusProtocol.Trigger(addressMask, function);
            }

            public bool Write(int address, int registry)
            {
                AssertNotDisposed();
                return _pbusProtocol.Write(address, registry);
            }

            /// <summary>
            /// Repeated calls return early once the flag is set. The stream is closed before it is
            /// disposed. Setting both fields to null lets the stream and protocol be collected
            /// while callers still hold the endpoint. The flag is set only after Close and Dispose
            /// both complete, so if either throws, a later Dispose runs the cleanup again.
            /// </summary>
            public void Dispose()
            {
                if (_isDisposed)
                {
                    return;
                }

                _stream.Close();
                _stream.Dispose();
                _stream = null;

                _pbusProtocol = null;
                _isDisposed = true;
            }

            /// <summary>
            /// This check is the first step of every forwarding member, so a disposed endpoint
            /// fails with ObjectDisposedException rather than a NullReferenceException on the
            /// nulled protocol field.
            /// </summary>
            private void AssertNotDisposed()
            {
                if (_isDisposed)
                {
                    throw new ObjectDisposedException("PBusEndpoint");
                }
            }

            private CommStreamBase _stream;
            private PBusProtocol _pbusProtocol;
            /// <summary>
            /// The flag starts as false and is set to true only in Dispose, and nothing resets it.
            /// </summary>
            private Boolean _isDisposed;
        }
    }
}
