using System.Collections.Generic;
using System.Text;
using System.Threading;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Privifen.CommLib.ClosedCaptioning
{
    /// <summary>
    /// Builds received ASCII caption bytes into at most NumberOfLines lines of about LineSize
    /// characters. Words are committed on a space, a carriage return or the word timeout. The line
    /// timeout scrolls the top line off when input pauses. The XmlInclude list lets XmlSerializer
    /// handle the derived stream types.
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

    public class ClosedCaptioningProtocol : ProtocolBase, ISerializable, IDisposable, IEquatable<ClosedCaptioningProtocol>, IClosedCaptioningProtocol
    {
        #region Events
        /// <summary>
        /// Raised when the protocol receives a character stream with no decoding applied.
        /// </summary>
        public event EventHandler<CcRawEventArgs> EventRawCommand;
        /// <summary>
        /// Still raised, with the same lines, alongside EventOutputData.
        /// </summary>
        [Obsolete("Use EventOutputData")]
        public event EventHandler<CcRxDataEventArgs> EventRxData;
        /// <summary>
        /// Raised when the protocol has finished processing a command and has output data to pass along to listeners.
        /// </summary>
        public event EventHandler<CcRxDataEventArgs> EventOutputData;
        /// <summary>
        /// Raised when the protocol anticipates that processing will soon generate output data.
        /// </summary>
        public event EventHandler<EventArgs> EventCaptioningStarting;

        /// <summary>
        /// Raised when this protocol's message buffers are cleared.
        /// </summary>
        public event EventHandler<EventArgs> EventCaptioningEmpty;
        #endregion Events

        #region Public Properties
        /// <summary>
        /// Idle times in milliseconds. After LineTimeoutMS without input the top line scrolls off.
        /// After WordTimeoutMS a partial word is committed.
        /// </summary>
        public int LineTimeoutMS { get; set; } = 5000;
        public int WordTimeoutMS { get; set; } = 333;

        /// <summary>
        /// Once currentLine reaches NumberOfLines, the oldest line is dropped to make room.
        /// </summary>
        public int NumberOfLines { get; set; } = 2;
        public int LineSize { get; set; } = 30;

        public bool PadLinesWithSpaces { get; set; }
        #endregion Public Properties

        #region Private Properties
        /// <summary>
        /// When true, a received space is not added to the word before it is committed.
        /// </summary>
        private bool TextAtEndLine { get; set; }
        #endregion Private Properties

        #region Private (nonserialized) Fields
        /// <summary>
        /// Always holds at least currentLine + 1 entries. Entry currentLine is the line being
        /// filled; earlier entries are complete.
        /// </summary>
        [NonSerialized]
        private readonly List<StringBuilder> LineData = new List<StringBuilder>();

        [NonSerialized]
        private readonly StringBuilder currentWord = new StringBuilder();

        [NonSerialized]
        private string lastSource = string.Empty;

        [NonSerialized]
        private int currentLine = 0;

        /// <summary>
        /// Both timers are one-shot (period 0) and are re-armed explicitly. Their callbacks run on
        /// thread-pool threads.
        /// </summary>
        [NonSerialized]
        private Timer lineTimer;

        [NonSerialized]
        private Timer wordTimer;


        #endregion Private (nonserialized) Fields

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ClosedCaptioningProtocol"/> class.
        /// </summary>
        protected ClosedCaptioningProtocol()
        {
            InitReceive();
        }

        public ClosedCaptioningProtocol(CommStreamBase comm) : base(comm)
        {
            InitReceive();
        }

        /// <summary>
        /// The line timer starts counting at once with the timeout in effect now. The word timer
        /// waits for the first data. The first line buffer is added so LineData[0] exists.
        /// Every constructor runs this, the serialization ones included.
        /// </summary>
        private void InitReceive()
        {
            lineTimer = new Timer(LineTimerCallback, this, LineTimeoutMS, 0);
            wordTimer = new Timer(WordTimerCallback, this, Timeout.Infinite, 0);
            LineData.Add(new StringBuilder());
        }
        #endregion Constructors

        #region Private Methods
        /// <summary>
        /// Commits a pending word without a trailing space, then restarts the line timer so the
        /// text stays up for a full line timeout.
        /// </summary>
        private void WordTimerCallback(object state)
        {
            lock (LineData)
            {
                if (currentWord.Length > 0)
                {
                    CheckLineSizeNewLine();
                    LineData[currentLine].Append(currentWord);
                    currentWord.Clear();
                    OnEventSendData("timer");
                    lineTimer?.Change(LineTimeoutMS, 0);
                }
            }
        }

        /// <summary>
        /// Drops the top line and publishes the rest. The timer is re-armed while lines remain, so
        /// each timeout removes one more line. For example, with two lines shown and no input, one
        /// goes at 5 s and the other at 10 s; then the empty event is raised and the timer stays
        /// idle until data arrives.
        /// </summary>
        private void LineTimerCallback(object state)
        {
            lock (LineData)
            {
                ShiftArrayUp();
                int numLines = OnEventSendData(lastSource);

                if (numLines > 0)
                {
                    lineTimer?.Change(LineTimeoutMS, 0);
                }
                else
                {
                    if (currentWord.Length == 0 && currentLine == 0 && LineData[0].Length == 0)
                    {
                        OnEventCaptioningEmpty();
                    }
                }
            }
        }
        
        /// <summary>
        /// Encoded as ASCII, so characters outside that range are sent as '?'.
        /// </summary>
        public bool SendData(string data)
        {
            return CommStream.SendData(Encoding.ASCII.GetBytes(data));
        }

        protected override void CommStream_RxDataEvent(object sender, CommDataEventArgs e)
        {
            // The timers' callbacks run on pool threads; this lock keeps them and the receive
            // path off the buffers at the same time, and Dispose takes it too.
            lock (LineData)
            {
                // Any new characters will restart the WordTimer and LineTimer
                lineTimer?.Change(LineTimeoutMS, 0);
                // Both timers restart before parsing, so any input delays both the scroll and the word
                // commit.
                wordTimer?.Change(WordTimeoutMS, 0);

                // Remembered so a line-timer scroll reports where the latest data came from.
                lastSource = e.Source;

                OnEventRawCommand(e.Source, e.Data);

                foreach (byte inbyte in e.Data)
                {
                    // Each byte becomes the char with the same code. There is no multibyte decoding.
                    char nextChar = Convert.ToChar(inbyte);
                    //Switch on received data character.
                    // 0xD	CR     move to next line
                    // ' '    Add space to current word
                    // 0xC    clear all buffers
                    // else   add character to current word 
                    if (nextChar == 0x0D) // Carriage return (0xD)
                    {
                        // A carriage return commits the word, ends the line even if it is short, and
                        // publishes.
                        CheckLineSizeNewLine();
                        LineData[currentLine].Append(currentWord);
                        currentWord.Clear();
                        AdvanceLine();
                        OnEventSendData(e.Source);
                    }
                    else if (nextChar == '\n' || nextChar == '\b')
                    {

                    }
                    else if (nextChar == ' ')
                    {
                        // The size check runs before the space is added, so a line can reach LineSize
                        // + 1. For example, 26 characters plus "word" is 30 and fits, and the space
                        // makes it 31.
                        CheckLineSizeNewLine();
                        if (!TextAtEndLine)
                        {
                            currentWord.Append(' ');
                        }
                        LineData[currentLine].Append(currentWord);
                        currentWord.Clear();
                        OnEventSendData(e.Source);
                    }
                    else if (nextChar == 0x0C) // Clear all (0xC)
                    {
                        // Publishes an empty list so listeners can blank their display.
                        ClearAllBuffers();
                        OnEventSendData(e.Source);
                    }
                    else
                    {
                        //Send an event notification if we receive the first data after an idle period.
                        if (currentWord.Length == 0 && currentLine == 0 && LineData[0].Length == 0)
                        {
                            OnEventCaptioningStarting();
                        }
                        // A word has no length limit. A word longer than LineSize still lands whole on
                        // one line.
                        currentWord.Append(nextChar);  // Anything non-special gets put into cur word
                    }
                }
            }
        }

        /// <summary>
        /// Empties every line but keeps the list length.
        /// </summary>
        private void ClearAllBuffers()
        {
            currentWord.Clear();
            currentLine = 0;
            foreach (StringBuilder sb in LineData)
            {
                sb.Clear();
            }
        }

        /// <summary>
        /// With padding on, a 12-character line and LineSize 30 get 18 spaces. The list then grows
        /// so LineData[currentLine] is valid. currentLine may equal NumberOfLines here, until the
        /// next size check scrolls.
        /// </summary>
        private void AdvanceLine()
        {
            // Pad unfilled line with spaces
            int remainspaces = LineSize - LineData[currentLine].Length;
            if (remainspaces > 0 && PadLinesWithSpaces)
            {
                LineData[currentLine].Append(' ', remainspaces);
            }

            currentLine++; // Move to next line buffer.

            while (LineData.Count <= currentLine)
            {
                LineData.Add(new StringBuilder());
            }
        }

        /// <summary>
        /// Removes the oldest line, keeps the list long enough for currentLine, and moves the index
        /// up with the text.
        /// </summary>
        private void ShiftArrayUp()
        {
            LineData.RemoveAt(0);

            while (LineData.Count <= currentLine)
            {
                LineData.Add(new StringBuilder());
            }

            if (currentLine > 0)
            {
                currentLine--;
            }
        }

        /// <summary>
        /// Wraps before the word is committed. With LineSize 30, a 28-character line plus a
        /// 5-character word is 33, so the word starts the next line. Reaching NumberOfLines then
        /// scrolls the top line off.
        /// </summary>
        private void CheckLineSizeNewLine()
        {
            int buflen = LineData[currentLine].Length + currentWord.Length;

            if (buflen > LineSize) // word doesn't fit within line limit
            {
                AdvanceLine(); // Move to next line buffer.
            }

            if (currentLine >= NumberOfLines)  // Do we exceed line buffer array?
            {
                ShiftArrayUp();   // Move all rxBuffer lines up by one to making room for new lines.
            }
        }

        /// <summary>
        /// Publishes only the non-empty lines from 0 to currentLine, and each event gets its own
        /// array. The returned count tells the line timer whether text remains.
        /// </summary>
        private int OnEventSendData(string source)
        {
            List<string> lines = new List<string>();

            for (int i = 0; i <= currentLine; i++)
            {
                if (LineData[i].Length != 0)
                {
                    lines.Add(LineData[i].ToString());
                }
            }

            EventRxData?.Invoke(this, new CcRxDataEventArgs
            {
                Source = source,
                Lines = lines.ToArray()
            });

            EventOutputData?.Invoke(this, new CcRxDataEventArgs
            {
                Source = source,
                Lines = lines.ToArray()
            });

            return lines.Count;
        }

        private void OnEventRawCommand(string source, byte[] data)
        {
            EventRawCommand?.Invoke(this, new CcRawEventArgs
            {
                Source = source,
                Data = data
            });
        }

        private void OnEventCaptioningStarting()
        {
            EventCaptioningStarting?.Invoke(this, new EventArgs());
        }

        private void OnEventCaptioningEmpty()
        {
            EventCaptioningEmpty?.Invoke(this, new EventArgs());
        }
        #endregion Private Methods

        #region IDisposable Members
        /// <summary>
        /// Only the timers are released. The buffers are left as they are.
        /// </summary>
        [NonSerialized]
        private bool _disposedValue;

        /// <summary>
        /// Dispose(bool disposing) executes in two distinct scenarios.
        /// If disposing equals true, the method has been called directly
        /// or indirectly by a user's code, including from within a 'using' clause.
        /// Managed and unmanaged resources can be disposed.
        /// If disposing equals false, the method has been called by the
        /// runtime from inside the finalizer and you should not reference
        /// other objects in your cleanup code.
        /// Only unmanaged resources should be disposed.  The garbage-collector
        /// will handle cleaning up managed resources.
        /// </summary>
        /// <param name="disposing">
        /// A boolean indicating whether this method is being called from
        /// user code [true] or from the garbage-collector's finalizer [false]
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposedValue)
            {
                if (disposing)
                {
                    lock (LineData)
                    {
                        // Managed, disposable resources go here:
                        if (lineTimer != null)
                        {
                            lineTimer.Dispose();
                            lineTimer = null;
                        }
                        if (wordTimer != null)
                        {
                            wordTimer.Dispose();
                            wordTimer = null;
                        }
                    }
                }
                // Local unmanaged resources go here:
            }
            this._disposedValue = true;
        }

        /// <summary>
        /// Releases all managed and unmanaged resources used by this instance.
        /// </summary>
        /// <remarks>This method has nothing to do with garbage-collection - it is for
        /// aggressive/immediate release of managed disposable ressource which
        /// implement the IDispose interface.
        /// Managed and unmanaged resources can be released.
        /// The garbage-collector's finalizer queue remains unchanged,
        /// the garbage-collector will still call the finalizer to release unmanaged
        /// resources when this instance is collected.
        /// Summary:
        ///    1.) The garbage-collector does not call the instance finalizer.
        ///    2.) Dispose(true) is called, disposing is true.
        ///    3.) The Dispose(bool disposing) method will call a 'Dispose' method on any
        ///        references managed using the 'using' clause.
        ///    4.) SupressFinalize is called preventing the finalization of this instance.
        /// </remarks>
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion IDispose Methods

        #region Serialization
        /// <summary>
        /// Initializes a new instance of the <see cref="ClosedCaptioningProtocol"/> class from serialized data.
        /// </summary>
        /// <param name="info">
        /// The <see cref="SerializationInfo"/> object containing the information required to serialize the ClosedCaptioningProtocol.
        /// </param>
        /// <param name="context">
        /// The <see cref="StreamingContext"/> structure containing the source and destination of the serialized stream associated with the ClosedCaptioningProtocol.
        /// </param>
        protected ClosedCaptioningProtocol(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            if (info == null)
            {
                throw new System.ArgumentNullException(nameof(info));
            }

            LineTimeoutMS = (int)info.GetValue("LineTimeoutMS", typeof(int));
            WordTimeoutMS = (int)info.GetValue("WordTimeoutMS", typeof(int));
            NumberOfLines = (int)info.GetValue("NumberOfLines", typeof(int));
            LineSize = (int)info.GetValue("LineSize", typeof(int));
            PadLinesWithSpaces = (bool)info.GetValue("PadLinesWithSpaces", typeof(bool));
            TextAtEndLine = (bool)info.GetValue("TextAtEndLine", typeof(bool));
            InitReceive();
        }
        /// <summary>
        /// Populates a System.Runtime.Serialization.SerializationInfo with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">
        /// The <see cref="SerializationInfo"/> to populate with data.
        /// </param>
        /// <param name="context">
        /// The destination (see <see cref="StreamingContext"/>) for this serialization.
        /// </param>
        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new System.ArgumentNullException(nameof(info));
            }

            base.GetObjectData(info, context);

            info.AddValue("LineTimeoutMS", LineTimeoutMS);
            info.AddValue("WordTimeoutMS", WordTimeoutMS);
            info.AddValue("NumberOfLines", NumberOfLines);
            info.AddValue("LineSize", LineSize);
            info.AddValue("PadLinesWithSpaces", PadLinesWithSpaces);
            info.AddValue("TextAtEndLine", TextAtEndLine);
        }
        #endregion Serialization

        #region Object Overrides
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">
        /// The object to compare with the current object.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the specified object is equal to the current
        /// object; otherwise, <see langword="false"/>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Compares settings and base state only. Buffered text and timers don't count.
            return obj is ClosedCaptioningProtocol protocol &&
                   LineTimeoutMS == protocol.LineTimeoutMS &&
                   WordTimeoutMS == protocol.WordTimeoutMS &&
                   NumberOfLines == protocol.NumberOfLines &&
                   LineSize == protocol.LineSize &&
                   PadLinesWithSpaces == protocol.PadLinesWithSpaces &&
                   TextAtEndLine == protocol.TextAtEndLine && base.Equals(obj);
        }
        /// <summary>
        /// Determines whether the specified <see cref="ClosedCaptioningProtocol"/> is equal to the current <see cref="ClosedCaptioningProtocol"/>.
        /// </summary>
        /// <param name="other">
        /// The <see cref="ClosedCaptioningProtocol"/> to compare with the current <see cref="ClosedCaptioningProtocol"/>.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the specified <see cref="ClosedCaptioningProtocol"/> is equal to the
        /// current <see cref="ClosedCaptioningProtocol"/>; otherwise, <see langword="false"/>.
        /// </returns>
        public bool Equals(ClosedCaptioningProtocol other)
        {
            return other != null &&
                   base.Equals(other) &&
                   LineTimeoutMS == other.LineTimeoutMS &&
                   WordTimeoutMS == other.WordTimeoutMS &&
                   NumberOfLines == other.NumberOfLines &&
                   LineSize == other.LineSize &&
                   PadLinesWithSpaces == other.PadLinesWithSpaces &&
                   TextAtEndLine == other.TextAtEndLine;
        }
        /// <summary>
        /// Serves as the default hash function.
        /// </summary>
        /// <returns>
        /// A hash code for the current object.
        /// </returns>
        public override int GetHashCode()
        {
            // Uses the same fields as Equals, so equal protocols hash alike.
            int hashCode = -542984066;
            hashCode = hashCode * -1521134295 + base.GetHashCode();
            hashCode = hashCode * -1521134295 + LineTimeoutMS.GetHashCode();
            hashCode = hashCode * -1521134295 + WordTimeoutMS.GetHashCode();
            hashCode = hashCode * -1521134295 + NumberOfLines.GetHashCode();
            hashCode = hashCode * -1521134295 + LineSize.GetHashCode();
            hashCode = hashCode * -1521134295 + PadLinesWithSpaces.GetHashCode();
            hashCode = hashCode * -1521134295 + TextAtEndLine.GetHashCode();
            return hashCode;
        }
        /// <summary>
        /// Equality operator for comparing two instances of the <see cref="ClosedCaptioningProtocol"/> class.
        /// </summary>
        /// <param name="left">
        /// The first <see cref="ClosedCaptioningProtocol"/> to compare.
        /// </param>
        /// <param name="right">
        /// The second <see cref="ClosedCaptioningProtocol"/> to compare.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if <paramref name="left"/> and <paramref name="right"/> are considered
        /// equal; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool operator ==(ClosedCaptioningProtocol left, ClosedCaptioningProtocol right)
        {
            // The default comparer handles null on either side before calling Equals.
            return EqualityComparer<ClosedCaptioningProtocol>.Default.Equals(left, right);
        }
        /// <summary>
        /// Inequality operator for comparing two instances of the <see cref="ClosedCaptioningProtocol"/> class.
        /// </summary>
        /// <param name="left">
        /// The first <see cref="ClosedCaptioningProtocol"/> to compare.
        /// </param>
        /// <param name="right">
        /// The second <see cref="ClosedCaptioningProtocol"/> to compare.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if <paramref name="left"/> and <paramref name="right"/> are considered
        /// not equal; otherwise, <see langword="false"/>.
        /// </returns>
        public static bool operator !=(ClosedCaptioningProtocol left, ClosedCaptioningProtocol right)
        {
            return !(left == right);
        }
        #endregion Object Overrides
    }
}
