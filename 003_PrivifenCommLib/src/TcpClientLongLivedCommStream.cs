using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Privifen.CommLib
{
    /// <summary>
    /// This TCP stream connects to a device's TCP port specified. When then communication is sent the socket is kept open until it is disposed or closed explicitly.
    /// This will allow 1 client multiple connections to the same server.
    /// </summary>
    /// <seealso cref="Privifen.CommLib.TcpClientCommStreamBase" />
    [Serializable]
    public class TcpClientLongLivedCommStream : TcpClientCommStreamBase
    {
        /// <summary>
        /// Holds 0 or 1 rather than a bool so it can be set with Interlocked.Exchange; it is not
        /// serialized, so a deserialized stream always starts out not designated open.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private int isDesignatedOpen = default;

        /// <summary>
        /// Initializes a new instance of the <see cref="TcpClientLongLivedCommStream"/> class.
        /// </summary>
        protected TcpClientLongLivedCommStream()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TcpClientLongLivedCommStream"/> class.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <param name="address">The address.</param>
        public TcpClientLongLivedCommStream(int port, string address) : base(port, address)
        { }

        /// <summary>
        /// Gets a value indicating whether the <see cref="TcpClientLongLivedCommStream"/> is explicitly opened.
        /// </summary>
        /// <value>
        /// <c>true</c> if explicitly opened; otherwise, <c>false</c>.
        /// </value>
        public bool IsDesignatedOpen => !isDesignatedOpen.Equals(0);

        /// <summary>
        /// Should we just exit from the Open() because we have already opened before.
        /// </summary>
        /// <returns>True to exit the Open() this time.</returns>
        protected override bool ShouldExitBecauseAlreadyOpened()
        {
            // A second Open() while the stream is already designated open returns early, so it
            // does not start another connect attempt or receive loop.
            if (IsDesignatedOpen)
            {
                return true;
            }

            // The flag is raised before connecting, so ConnectLoop and Close() can see that the
            // user asked for the stream to be open.
            Interlocked.Exchange(ref isDesignatedOpen, 1);
            return false;
        }

        /// <summary>
        /// Follow the logic when the connection time out due to the Poll() of SelectWrite.
        /// </summary>
        /// <param name="timeoutMicroseconds">The timeout microseconds.</param>
        /// <returns>True to return value from the Open().</returns>
        protected override bool ConnectionTimedOutOnOpenLogic(int timeoutMicroseconds)
        {
            // Connecting can take some time so it continues on a separate task.
            Task.Run(() => ConnectLoop(timeoutMicroseconds));

            // Open() reports success even though the connection is still pending, and ConnectLoop
            // finishes it in the background.
            return true;
        }

        /// <summary>
        /// Polls until the socket becomes writable, which means connected, and waits 2000 ms
        /// between tries. It gives up only when Close() clears the designated-open flag, or
        /// restarts Open() when the socket reports an error.
        /// </summary>
        private void ConnectLoop(int timeoutMicroseconds)
        {
            try
            {
                // try to connect again while we still are IsDesignatedOpen.
                while (true)
                {
                    // The flag is checked before each poll, so a Close() made during a wait ends
                    // the loop without touching the socket again.
                    if (IsDesignatedOpen == false)
                    {
                        return;
                    }

                    OnTxActivity(SourceName);

                    // With SelectWrite, a true result means the pending connect has completed.
                    if (tcpSocket.Poll(timeoutMicroseconds, SelectMode.SelectWrite))
                    {
                        break;
                    }

                    // Reports the stream as open but not connected while the retries go on.
                    OnStateChange(true, false, SourceName);
                    Thread.Sleep(2000);

                    if (IsDesignatedOpen == false)
                    {
                        return;
                    }

                    OnTxActivity(SourceName);

                    // An error on the socket ends this attempt. Close() clears the flag, and the
                    // new Open() raises it again and starts over.
                    if (tcpSocket.Poll(timeoutMicroseconds, SelectMode.SelectError))
                    {
                        OnError("Error connecting to host.", SourceName);
                        Close();

                        // Restart the connection process.
                        Task.Factory.StartNew(Open);
                        return;
                    }
                }

                // The receive is started only after the connect succeeds and the socket is
                // switched back to blocking.
                tcpSocket.Blocking = true; // This will allow the asynchronous callback to be invoked.
                var ipEndPoint = (EndPoint)iepConnect;
                tcpSocket.BeginReceiveFrom(_RxData, 0, _RxData.Length, SocketFlags.None, ref ipEndPoint, SocketReceiveFrom, this);
                // The stream is reported as connected only once a receive is pending.
                OnStateChange(true, true, SourceName);
            }
            catch (Exception ex)
            {
                // Any failure in the loop closes the stream, which clears the flag, so nothing
                // retries after an exception.
                OnError(ex.Message, SourceName);
                System.Diagnostics.Trace.TraceError(ex.Message);
                Close();
            }
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public override bool Close()
        {
            // Close() takes the same lock as the restart in SocketReceiveFrom, so a user close
            // cannot interleave with a close-and-reopen.
            lock (userOpenCloseLock)
            {
                Interlocked.Exchange(ref isDesignatedOpen, 0);
                return base.Close();
            }
        }

        /// <summary>
        /// Sends the data.
        /// </summary>
        /// <param name="ertdBuffer">The ertd buffer.</param>
        /// <returns></returns>
        public override bool SendData(byte[] ertdBuffer)
        {
            try
            {
                // Sending needs a connected socket; in every other case the method reports an
                // error and returns false rather than throwing.
                if (tcpSocket == null || !tcpSocket.Connected)
                {
                    string msg = $"Failed to send data because the TCP Socket is {(tcpSocket == null ? "null" : "not connected.")}.";
                    System.Diagnostics.Trace.TraceError(msg);
                    OnError(msg, SourceName);
                    return false;
                }
                tcpSocket.Send(ertdBuffer);
                
                // The base call runs only after Send returns without throwing.
                base.SendData(ertdBuffer);
                return true;
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
                OnError(ex.Message, SourceName);
            }
            return false;
        }

        /// <summary>
        /// Handles the SendEndReceiveFrom callback.
        /// </summary>
        /// <param name="ar">The IAsyncResult</param>
        protected override void SocketReceiveFrom(IAsyncResult ar)
        {
            if (ar == null) { return; }

            // Get the client state.
            var state = ar.AsyncState as TcpClientLongLivedCommStream;
            if (state == null) { return; }

            try
            {
                Socket workSocket = state.tcpSocket;

                // Nothing is reported if the stream is already closed; otherwise the closing is
                // reported as an error and a state change.
                if (workSocket == null || !workSocket.Connected)
                {
                    string msg = $"TCP socket was closed. Info={state.ConnectionInfo}";

                    if (state.IsOpen())
                        state.OnError(msg, state.SourceName);

                    System.Diagnostics.Trace.TraceInformation(msg);

                    if (state.IsOpen())
                        state.OnStateChange(false, false, state.SourceName);

                    return;
                }

                EndPoint ipEndPoint = workSocket.RemoteEndPoint;
                int bytesRead = workSocket.EndReceiveFrom(ar, ref ipEndPoint);

                // A read of zero bytes means the remote end closed the connection, so the stream
                // is restarted under the open/close lock.
                if (bytesRead > 0)
                {
                    state.QueueReceiveData(state._RxData, 0, bytesRead, ipEndPoint.ToString());
                    // Each receive gets a fresh buffer, so data already queued is not overwritten
                    // by the next receive.
                    state._RxData = new byte[state.rxBufferSize]; // Forget old packet data.

                }
                else
                {
                    state.OnError("Restarting TCP Port due to a problem with socket connection: " + workSocket.ToString(), state.SourceName);
                    lock (state.userOpenCloseLock)
                    {
                        state.Close();
                        state.Open();
                    }
                    return;
                }

                // Listen for more data.
                byte[] buffer = state._RxData;
                // Each callback starts the next receive, so the loop continues only while data
                // keeps arriving.
                workSocket.BeginReceiveFrom(buffer, 0, buffer.Length, SocketFlags.None, ref ipEndPoint, SocketReceiveFrom, state);
            }
            catch (System.Exception ex)
            {
                state.OnError("Restarting TCP Port due to a problem with socket connection.", state.SourceName);
                System.Diagnostics.Trace.TraceError(ex.ToString());

                // Self heal.
                lock (state.userOpenCloseLock)
                {
                    // Any exception in the callback makes the stream close and reopen itself under
                    // the lock.
                    state.Close();
                    state.Open();
                }
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            TcpClientLongLivedCommStream other = obj as TcpClientLongLivedCommStream;
            return (other != null) && Equals((CommStreamBase)other);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Mixes a fixed type constant into the base hash, so the result differs from the base
            // class hash for the same endpoint.
            return 624022166 + base.GetHashCode();
        }

        /// <summary>
        /// Initializes the stream as a part of deserialization.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        protected TcpClientLongLivedCommStream(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
