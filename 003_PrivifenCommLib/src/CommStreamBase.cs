/*
 * Gives message streams their shared behavior: derived transports report opens, closes, received
 * bytes and errors through protected helpers, and this base turns them into events and a tracked
 * port state. Received bytes go from QueueReceiveData into a locked list. One thread-pool worker
 * per instance drains that list in order, AddRxData copies the bytes out of the caller's buffer,
 * and RxDataEvent plus activity events are raised only while IsOpen reports true. The base
 * SendData overloads transmit nothing; they check disposal and IsOpen, then raise transmit events
 * for overrides to build on. Equality, hashing and binary serialization all use the same four
 * configuration properties, and events and the receive queue stay out of serialized output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Privifen.CommLib
{
    /// <summary>
    /// Base type the Instrument, Concentrator, and others use this to send and receive messages.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(MockCommStream))]
    [XmlInclude(typeof(SerialCommStream))]
    [XmlInclude(typeof(UdpCommStream))]
    [XmlInclude(typeof(TcpHostCommStream))]
    [XmlInclude(typeof(TcpClientCommStream))]
    [XmlInclude(typeof(TcpClientLongLivedCommStream))]
    [XmlInclude(typeof(MulticastHostCommStream))]
    [XmlInclude(typeof(MulticastClientCommStream))]
    [XmlInclude(typeof(FileCommStream))]
    [XmlInclude(typeof(WebClientCommStream))]
    public abstract class CommStreamBase : ICommStream, IDisposable, ISerializable, IEquatable<CommStreamBase>
    {
        /// <summary>
        /// Set by Dispose and checked by both SendData overloads, which throw
        /// ObjectDisposedException once it is set.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// Passed as the source in the open, close and SendData(byte[]) events.
        /// </summary>
        public string SourceName { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to 65536 and is serialized and compared by Equals along with the other three
        /// configuration values.
        /// </summary>
        public uint MaxPacketSize { get; set; } = 65536;

        public string ConnectionInfoFormat { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public abstract bool IsOpen();

        /// <summary>
        /// Event backing fields are marked NonSerialized so subscribers are never written out with
        /// the stream.
        /// </summary>
        [field: NonSerialized]
        [field: XmlIgnore]
        public event EventHandler<CommDataEventArgs> RxDataEvent;

        [field: NonSerialized]
        [field: XmlIgnore]
        public event EventHandler<CommDataEventArgs> TxDataEvent;

        [field: NonSerialized]
        [field: XmlIgnore]
        public event EventHandler<CommStateEventArgs> StateChangeEvent;

        [field: NonSerialized]
        [field: XmlIgnore]
        public event EventHandler<CommActivityEventArgs> ActivityEvent;

        [field: NonSerialized]
        [field: XmlIgnore]
        public event EventHandler<CommErrorEventArgs> ErrorEvent;

        /// <summary>
        /// Receive activity alone, and transmit activity alone; ActivityEvent carries both.
        /// </summary>
        [field: NonSerialized]
        [field: XmlIgnore]
        public event EventHandler<CommActivityEventArgs> RxActivityEvent;

        [field: NonSerialized]
        [field: XmlIgnore]
        public event EventHandler<CommActivityEventArgs> TxActivityEvent;

        /// <summary>
        /// The port's state as a status light shows it, raised on every state change and error.
        /// </summary>
        [field: NonSerialized]
        [field: XmlIgnore]
        public event EventHandler<ErtdPortStateEventArgs> PortStateEvent;

        /// <summary>
        /// Changed only through OnPortState, so it reflects the last state change or error raised;
        /// it stays Idle until the first of these.
        /// </summary>
        [XmlIgnore]
        public ErtdPortState CurrentPortState { get; private set; } = ErtdPortState.Idle;

        /// <summary>
        /// Cleared on each state change and set to the message passed to OnError.
        /// </summary>
        [XmlIgnore]
        public string CurrentErrorMessage { get; private set; } = string.Empty;

        /// <summary>
        /// Derived streams that do not override this report the fixed placeholder text.
        /// </summary>
        public virtual string ConnectionInfo => "Not Implemented";

        /// <summary>
        /// Set while a worker drains rxDataList and reset by that worker when it finds the list
        /// empty. Both happen under the rxDataList lock, so a producer sees either a running worker
        /// that will reach its item or no worker and starts one. Dispose sets it to null, and
        /// QueueReceiveData creates a new one on the next call.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private ManualResetEvent rxThreadRunning = new ManualResetEvent(false);

        /// <summary>
        /// Pending receive items in arrival order; every access is made under a lock on this list.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private readonly List<ReceiveDataThreadArgs> rxDataList = new List<ReceiveDataThreadArgs>();

        protected CommStreamBase()
        {
        }

        /// <summary>
        /// Raises the open-and-connected state change, which sets the port state to Senders, and
        /// reports success.
        /// </summary>
        public virtual bool Open()
        {
            OnStateChange(true, SourceName);
            return true;
        }

        /// <summary>
        /// Raises the closed state change, which sets the port state to PortClosed.
        /// </summary>
        public virtual bool Close()
        {
            OnStateChange(false, SourceName);
            return true;
        }

        /// <summary>
        /// Only the array reference is queued here, so the caller must leave that range untouched
        /// until it is processed; the bytes are copied later on the worker thread in AddRxData.
        /// </summary>
        protected virtual void QueueReceiveData(byte[] dataBuffer, int start, int count, string source)
        {
            var rxThread = new ReceiveDataThreadArgs(this, dataBuffer, start, count, source, null);
            lock (rxDataList)
            {
                rxDataList.Add(rxThread);

                if (rxThreadRunning == null)
                {
                    rxThreadRunning = new ManualResetEvent(false);
                }

                // WaitOne with a zero timeout only tests whether the event is set, without
                // blocking.
                if (!rxThreadRunning.WaitOne(0, false))
                {
                    rxThreadRunning.Set();
                    // The stream itself is passed as state because ProcessRxList is static.
                    ThreadPool.QueueUserWorkItem(ProcessRxList, this);
                }
            }
        }

        /// <summary>
        /// Takes each item under the lock and hands it to the virtual ReceiveData outside the lock.
        /// While the event stays set, items from one stream are handled in order on one thread at a
        /// time.
        /// </summary>
        private static void ProcessRxList(object commBase)
        {
            if (commBase is not CommStreamBase commStreamBase)
            {
                return;
            }

            while (true)
            {
                ReceiveDataThreadArgs rxDataThread;
                lock (commStreamBase.rxDataList)
                {
                    if (commStreamBase.rxDataList.Count < 1)
                    {
                        var rxEvents = commStreamBase.rxThreadRunning;
                        // Null after Dispose, in which case there is nothing to reset.
                        if (rxEvents?.SafeWaitHandle != null)
                        {
                            // Reset inside the same lock the producer uses, so an item queued
                            // right after this sees the event clear and queues a new worker.
                            _ = rxEvents.Reset();
                        }

                        return;
                    }

                    // Taking from the front keeps first-in, first-out order.
                    rxDataThread = commStreamBase.rxDataList[0];
                    commStreamBase.rxDataList.RemoveAt(0);
                }

                // Runs outside the lock, so producers are not blocked while handlers run. An
                // exception thrown here is reported through the error event, and the worker moves
                // on to the next item.
                try
                {
                    commStreamBase.ReceiveData(rxDataThread.DataBuffer, rxDataThread.Start, rxDataThread.Count, rxDataThread.Source);
                }
                catch (Exception ex)
                {
                    try
                    {
                        commStreamBase.OnError(ex);
                    }
                    catch
                    {
                        // An error handler that throws must not end the worker either.
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the worker for each queued item; overrides can parse the bytes, and calling the
        /// base passes them to AddRxData. A null buffer throws, and the worker reports that through
        /// ErrorEvent.
        /// </summary>
        protected internal virtual void ReceiveData(byte[] dataBuffer, int start, int count, string source)
        {
            if (dataBuffer == null)
            {
                throw new ArgumentNullException(nameof(dataBuffer));
            }

            AddRxData(dataBuffer, start, count, source);
        }

        /// <summary>
        /// Compares the first length bytes of both arrays. If either array is shorter than length,
        /// the index exception is caught and the result is false. For example {1,2} and {1,2,3}
        /// give false with length 3 and true with length 2. A length of zero or less returns true
        /// without reading either array.
        /// </summary>
        public static bool BuffersEqual(byte[] buf1, byte[] buf2, int length)
        {
            if (buf1 == null)
            {
                throw new ArgumentNullException(nameof(buf1));
            }

            if (buf2 == null)
            {
                throw new ArgumentNullException(nameof(buf2));
            }

            try
            {
                for (var i = 0; i < length; i++)
                {
                    if (buf1[i] != buf2[i])
                    {
                        return false;
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The base raises TxActivityEvent, ActivityEvent and TxDataEvent with SourceName;
        /// transports override it to write the bytes. A closed stream returns false and raises no
        /// events.
        /// </summary>
        public virtual bool SendData(byte[] data)
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(nameof(CommStreamBase));
            }

            if (IsOpen() == false)
            {
                return false;
            }

            OnTxActivity(SourceName);
            OnTxDataEvent(data, SourceName);
            return true;
        }

        /// <summary>
        /// The activity events carry the destination, while TxDataEvent carries SourceName.
        /// </summary>
        public virtual bool SendData(byte[] data, string destination)
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(nameof(CommStreamBase));
            }

            if (IsOpen() == false)
            {
                return false;
            }

            OnTxActivity(destination);
            OnTxDataEvent(data, SourceName);
            return true;
        }

        /// <summary>
        /// Runs the synchronous overload on the thread pool, so an ObjectDisposedException surfaces
        /// when the task is awaited, not at this call.
        /// </summary>
        public virtual Task<bool> SendDataAsync(byte[] data)
        {
            return Task.Run(() => SendData(data));
        }

        public virtual Task<bool> SendDataAsync(byte[] data, string destination)
        {
            return Task.Run(() => SendData(data, destination));
        }

        /// <summary>
        /// Copies count bytes starting at start into a new array, so handlers hold their own data
        /// even if the caller reuses its buffer. For start 4 and count 3, bytes 4 to 6 become
        /// elements 0 to 2. An out-of-range start or count makes BlockCopy throw.
        /// </summary>
        protected virtual void AddRxData(byte[] dataBuffer, int start, int count, string source)
        {
            var newData = new byte[count];
            Buffer.BlockCopy(dataBuffer, start, newData, 0, count);
            OnRxData(newData, source);
        }

        /// <summary>
        /// Data arriving after the stream closes is dropped with no events. When reached through
        /// QueueReceiveData, handlers run on the receive worker.
        /// </summary>
        protected void OnRxData(byte[] data, string source)
        {
            if (IsOpen() == false)
            {
                return;
            }

            RxDataEvent?.Invoke(this, new CommDataEventArgs { Data = data, Source = source });
            OnRxActivity(source);
        }

        /// <summary>
        /// Set by OnStateChange together with each StateChangeEvent.
        /// </summary>
        protected bool IsConnected { get; private set; }

        /// <summary>
        /// Treats an open stream as connected, so this overload yields PortClosed or Senders, never
        /// Listening.
        /// </summary>
        protected void OnStateChange(bool isOpen, string source)
        {
            OnStateChange(isOpen, isOpen, source);
        }

        protected void OnStateChange(bool isOpen, bool isConnected, string source)
        {
            IsConnected = isConnected;
            StateChangeEvent?.Invoke(this, new CommStateEventArgs { Source = source, IsOpen = isOpen, IsConnected = isConnected });
            // Closed gives PortClosed whatever isConnected is, open and connected gives Senders,
            // and open but not connected gives Listening; the error message is cleared.
            OnPortState(!isOpen ? ErtdPortState.PortClosed : isConnected ? ErtdPortState.Senders : ErtdPortState.Listening, string.Empty);
        }

        /// <summary>
        /// ActivityEvent is raised before the direction-specific event, here and in OnTxActivity.
        /// </summary>
        protected void OnRxActivity(string source)
        {
            OnActivityEvent(source);
            RxActivityEvent?.Invoke(this, new CommActivityEventArgs { Source = source });
        }

        protected void OnTxActivity(string source)
        {
            OnActivityEvent(source);
            TxActivityEvent?.Invoke(this, new CommActivityEventArgs { Source = source });
        }

        protected void OnActivityEvent(string source)
        {
            ActivityEvent?.Invoke(this, new CommActivityEventArgs { Source = source });
        }

        protected void OnTxDataEvent(byte[] data, string source)
        {
            TxDataEvent?.Invoke(this, new CommDataEventArgs { Data = data, Source = source });
        }

        /// <summary>
        /// The time the send began is not carried by the event args.
        /// </summary>
        protected void OnTxDataEvent(byte[] data, string source, DateTimeOffset time)
        {
            OnTxDataEvent(data, source);
        }

        /// <summary>
        /// ErrorEvent subscribers run before the port state and message change, so they still see
        /// the previous CurrentPortState.
        /// </summary>
        protected void OnError(string message, string source, Exception error = null)
        {
            ErrorEvent?.Invoke(this, new CommErrorEventArgs { Source = source, Message = message, Error = error });
            // An error on an open stream failed a send or receive; on a closed one, the open.
            OnPortState(IsOpen() ? ErtdPortState.ErrorSending : ErtdPortState.ErrorConnecting, message);
        }

        /// <summary>
        /// Every port state change goes through here, which keeps CurrentPortState,
        /// CurrentErrorMessage and PortStateEvent in step.
        /// </summary>
        private void OnPortState(ErtdPortState state, string errorMessage)
        {
            CurrentPortState = state;
            CurrentErrorMessage = errorMessage;
            PortStateEvent?.Invoke(this, new ErtdPortStateEventArgs(state) { ErrorMessage = errorMessage });
        }

        /// <summary>
        /// Uses the exception's Message as the message and its Source property as the source.
        /// </summary>
        protected void OnError(Exception error)
        {
            OnError(error.Message, error.Source, error);
        }

        //CA1062: In externally visible method, validate parameter
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
        public virtual bool EndpointEquals(CommStreamBase commStream)
        {
            // The base matches endpoints by the same four configuration values as Equals.
            return Equals(commStream);
        }

        /// <summary>
        /// Any two CommStreamBase instances, including different derived types, are equal when
        /// SourceName, MaxPacketSize, ConnectionInfoFormat and Description all match. Runtime state
        /// such as open status is not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            var commStream = obj as CommStreamBase;
            if (commStream != null && SourceName == commStream.SourceName && MaxPacketSize == commStream.MaxPacketSize
                && ConnectionInfoFormat == commStream.ConnectionInfoFormat && Description == commStream.Description)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Same comparison as the object overload, without the type test.
        /// </summary>
        public bool Equals(CommStreamBase other)
        {
            if (other != null && SourceName == other.SourceName && MaxPacketSize == other.MaxPacketSize
                && ConnectionInfoFormat == other.ConnectionInfoFormat && Description == other.Description)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Combines the same four values that Equals compares, so equal instances hash alike; the
        /// default string comparer gives 0 for a null string.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -1795059353;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(SourceName);
            hashCode = hashCode * -1521134295 + MaxPacketSize.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ConnectionInfoFormat);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Description);
            return hashCode;
        }
        /// <summary>
        /// The default comparer handles nulls: two nulls are equal, one null is not, and otherwise
        /// it calls Equals(CommStreamBase).
        /// </summary>
        public static bool operator ==(CommStreamBase left, CommStreamBase right)
        {
            return EqualityComparer<CommStreamBase>.Default.Equals(left, right);
        }

        public static bool operator !=(CommStreamBase left, CommStreamBase right)
        {
            return !(left == right);
        }

        //CA1062: In externally visible method, validate parameter
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
        protected CommStreamBase(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // Reads the four values under the same names GetObjectData writes, so renaming one
            // side breaks the other. Field initializers still run in this constructor, so the
            // receive list and wait event start fresh, and no subscribers are restored.
            SourceName = (string)info.GetValue(nameof(SourceName), typeof(string));
            MaxPacketSize = (uint)info.GetValue(nameof(MaxPacketSize), typeof(uint));
            ConnectionInfoFormat = (string)info.GetValue(nameof(ConnectionInfoFormat), typeof(string));
            Description = (string)info.GetValue(nameof(Description), typeof(string));
        }

        [SuppressMessage("Critical Code Smell", "S3877: Exceptions should not be thrown from unexpected methods", Justification = "Provided ISerializable impliment")]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            info.AddValue(nameof(SourceName), SourceName);
            info.AddValue(nameof(MaxPacketSize), MaxPacketSize);
            info.AddValue(nameof(ConnectionInfoFormat), ConnectionInfoFormat);
            info.AddValue(nameof(Description), Description);
        }

        //CA1062: In externally visible method, validate parameter
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            // Forwards to the virtual method so derived overrides that add their own values take
            // part.
            GetObjectData(info, context);
        }

        //CA1063: Implement IDisposable Correctly
        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls do nothing. Only the wait event is released here; the stream is not
            // closed.
            if (isDisposed == false)
            {
                if (disposing)
                {
                    if (rxThreadRunning != null)
                    {
                        rxThreadRunning.Dispose();
                        rxThreadRunning = null;
                    }
                }

                isDisposed = true;
            }
        }

        //CA1063: Implement IDisposable Correctly
        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
        public void Dispose()
        {
            Dispose(true);
        }
    }

    /// <summary>
    /// Holds one queued receive: the stream, a reference to the caller's buffer, the range within
    /// it, the source, and a tag that QueueReceiveData passes as null.
    /// </summary>
    internal class ReceiveDataThreadArgs
    {
        private CommStreamBase commStreamBase;
        private byte[] ertdBuffer;
        private int start;
        private int count;
        private string source;
        private object tag;

        public CommStreamBase ErtdBase { get => commStreamBase; set => commStreamBase = value; }
        public byte[] DataBuffer { get => ertdBuffer; set => ertdBuffer = value; }
        public int Start { get => start; set => start = value; }
        public int Count { get => count; set => count = value; }
        public string Source { get => source; set => source = value; }
        public object Tag { get => tag; set => tag = value; }

        public ReceiveDataThreadArgs()
        {
        }

        public ReceiveDataThreadArgs(CommStreamBase commStream, byte[] ertdBuffer, int start, int count, string source, object tag)
        {
            commStreamBase = commStream;
            this.ertdBuffer = ertdBuffer;
            this.start = start;
            this.count = count;
            this.source = source;
            this.tag = tag;
        }

        /// <summary>
        /// Produces a diagnostic line such as Source='port' Buffer=1 2 3, with bytes written in
        /// decimal.
        /// </summary>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            _ = sb.AppendFormat("Source='{0}' Buffer=", source);
            _ = sb.Append(BufferToString(DataBuffer, Start, Count, 32));
            return sb.ToString();
        }

        //CA1062: In externally visible method, validate parameter
        [SuppressMessage("Microsoft.Minor.Code", "CA1062:Minor Code Smell - Review", Justification = "Function expects data to be valid")]
        private static string BufferToString(byte[] dataBuffer, int start, int count, int maxShowCount)
        {
            // countIndex counts bytes written, and the check runs after each append. With
            // maxShowCount 32, a range of 33 bytes or more shows 33 bytes and then "...", while a
            // range of 32 shows all its bytes with no marker.
            var countIndex = 0;
            var sb = new System.Text.StringBuilder();
            for (var i = start; i < start + count; i++)
            {
                _ = sb.Append(dataBuffer[i].ToString());
                _ = sb.Append(" ");
                countIndex++;
                if (countIndex > maxShowCount)
                {
                    _ = sb.Append("...");
                    break;
                }
            }

            // Trims the trailing space left after the last byte when no marker was added.
            return sb.ToString().TrimEnd(' ');
        }
    }
}
