/*
 * Specializes the TCP client base so that Open always tears down any existing connection. A
 * connect timeout becomes a SocketException, which the base Open logs before closing and returning
 * false. SendData reconnects on demand when the socket is missing or disconnected.
 * SocketReceiveFrom is the receive loop the base Open starts: each completion queues the received
 * bytes, swaps in a fresh buffer and starts the next receive, until zero bytes or an exception
 * stops it.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;

namespace Privifen.CommLib
{
    [Serializable]
    public class TcpClientCommStream : TcpClientCommStreamBase
    {
        protected TcpClientCommStream() { }

        public TcpClientCommStream(int port, string address) : base(port, address) { }

        /// <summary>
        /// Returning false lets Open continue after closing, so every Open builds a new socket.
        /// </summary>
        protected override bool ShouldExitBecauseAlreadyOpened()
        {
            if (IsOpen()) Close();
            return false;
        }

        protected override bool ConnectionTimedOutOnOpenLogic(int timeoutMicroseconds)
        {
            // Throwing instead of returning routes the timeout into Open's SocketException catch,
            // which logs it, closes the socket and returns false.
            throw new SocketException((int)SocketError.TimedOut);
        }

        public override bool SendData(byte[] ertdBuffer)
        {
            try
            {
                // A missing or disconnected socket triggers Open before the send. If that Open
                // fails, tcpSocket is null and the Send throws, ending in the catch that reports
                // through OnError.
                if (tcpSocket != null)
                {
                    if (tcpSocket.Connected == false)
                    {
                        Open();
                    }
                }
                else
                {
                    Open();
                }


                tcpSocket.Send(ertdBuffer);
                base.SendData(ertdBuffer);

                return true;
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.ToString());
                OnError(ex.ToString(), SourceName);
            }

            return false;
        }

        protected override void SocketReceiveFrom(IAsyncResult ar)
        {
            if (ar == null) return;

            // AsyncState is the stream that started the receive; the base Open passes this.
            TcpClientCommStream state = ar.AsyncState as TcpClientCommStream;

            if (state == null) return;

            try
            {
                Socket connection = state.tcpSocket;
                // Error and state events fire only while the stream still counts as open, so a
                // receive that ends after Close leaves nothing but the trace line.
                if (connection == null || connection.Connected == false)
                {
                    string strError = string.Format("TCP socket was closed. Info={0}", state.ConnectionInfo);
                    if (state.IsOpen())
                    {
                        state.OnError(strError, state.SourceName);
                    }
                    Trace.TraceInformation(strError);
                    if (state.IsOpen())
                    {
                        state.OnStateChange(false, false, state.SourceName);
                    }
                    return;
                }

                EndPoint ep = connection.RemoteEndPoint;
                int bytesReceivedInBuffer = connection.EndReceiveFrom(ar, ref ep);

                // Zero bytes means the peer closed the connection, so the stream is closed instead
                // of starting another receive.
                if (bytesReceivedInBuffer > 0)
                {
                    state.QueueReceiveData(state._RxData, 0, bytesReceivedInBuffer, ep.ToString());
                    // A new array per receive keeps the bytes handed to QueueReceiveData from
                    // being overwritten by the next receive.
                    state._RxData = new byte[state.rxBufferSize];
                }
                else
                {
                    state.OnError("Problem with socket connection: " + connection.ToString(), state.SourceName);
                    state.Close();
                    return;
                }
                var _RxData = state._RxData;
                // Starting the next receive from inside the callback keeps exactly one receive
                // outstanding per connection.
                connection.BeginReceiveFrom(_RxData, 0, _RxData.Length, SocketFlags.None, ref ep, new AsyncCallback(SocketReceiveFrom), state);
            }
            catch (Exception e)
            {
                Trace.TraceError(e.ToString());
                if (state.IsOpen())
                {
                    state.OnError(e.ToString(), state.SourceName);
                    state.OnStateChange(false, false, state.SourceName);
                }
            }
        }

        public override bool Equals(object obj)
        {
            TcpClientCommStream c = obj as TcpClientCommStream;
            return c != null &&
                   base.Equals(c);
        }

        public override int GetHashCode()
        {
            return 624022166 + base.GetHashCode();
        }

        #region ISerializable Members

        protected TcpClientCommStream(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
    }
}
