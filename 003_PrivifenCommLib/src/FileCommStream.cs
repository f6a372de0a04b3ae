using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Xml.Serialization;

namespace Privifen.CommLib
{
    /// <summary>
    /// <para>Provides a way to read or write to a file using the CommStream Interface</para>
    /// </summary>
    [Serializable]
    public class FileCommStream : CommStreamBase, ISerializable, IEquatable<FileCommStream>
    {
        /// <summary>
        /// <para>Used to delegate the read and write data to be sent on from inside an action that wraps
        ///        exception handling for performance</para>
        /// </summary>
        private delegate void Action();

        /// <summary>
        /// <para>Used to determine which path was changed.</para>
        /// <see cref = "PathExistsStateChangedEventArgs" />
        /// </summary>
        public enum PathType
        {
            // ReSharper disable once InconsistentNaming - public interface
            File,
            Directory
        }

        /// <summary>
        /// <para>Occurs when the file existence changes</para>
        /// <see cref = "PathExistsStateChangedEventArgs" />
        /// <see cref = "FileExists" />
        /// <see cref = "DirectoryExists" />
        /// </summary>
        public event EventHandler<PathExistsStateChangedEventArgs> PathExistsStateChangedEvent;

        #region Non-Serialized Properties
        /// <summary>
        /// <para>Used to sync open and close operations</para>
        /// </summary>
        [NonSerialized, XmlIgnore]
        private readonly object lockObj = new object();

        /// <summary>
        /// <para>Used to sync write operations</para>
        /// </summary>
        [NonSerialized, XmlIgnore]
        private readonly object writeLockObj = new object();

        /// <summary>
        /// <para>Contains the last bytes sent on calls to SendData</para>
        /// </summary>
        [NonSerialized, XmlIgnore]
        private byte[] lastBytesSent = null;

        /// <summary>
        /// <para>Contains the last bytes read for comparison in cases when the file did not actually change.</para>
        /// </summary>
        [NonSerialized, XmlIgnore]
        private byte[] lastBytesRead = null;

        /// <summary>
        /// <para>Helps keep track of the created time (modified time) of the file, if it hasn't changed there is no need
        /// to process it</para>
        /// </summary>
        [XmlIgnore]
        protected DateTime FileDateTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// <para>The encoding used on file read to translate bytes into a string</para>
        /// </summary>
        [NonSerialized, XmlIgnore]
        protected Encoding textEncoding = Encoding.Default;

        /// <summary>
        /// <para>Used to track the BOM</para>
        /// </summary>
        [NonSerialized, XmlIgnore]
        protected string bom = string.Empty;

        /// <summary>
        /// <para>Contains the content of the file that is read</para>
        /// </summary>
        [NonSerialized, XmlIgnore]
        protected string stringBuffer;

        [NonSerialized, XmlIgnore]
        private FileSystemWatcher watcher;

        [NonSerialized, XmlIgnore]
        private Timer timer;

        [NonSerialized, XmlIgnore]
        private bool writeOnChangeOpened;

        /// <summary>
        /// <para>Contains the last known state of the file existence</para>
        /// </summary>
        [NonSerialized, XmlIgnore]
        private bool fileExists = true;

        /// <summary>
        /// <para>Contains the last known state of the directory existence</para>
        /// </summary>
        [NonSerialized, XmlIgnore]
        private bool directoryExists = true;

        /// <summary>
        /// <para>Keeps track of the most bytes ever read to ensure an empty array can be sent out if the file
        /// is deleted</para>
        /// </summary>
        [NonSerialized, XmlIgnore]
        private int maxBytesRead = 2;

        protected FileSystemWatcher Watcher => watcher;

        protected Timer Timer => timer;

        #endregion

        #region Serialized Properties

        /// <summary>
        /// <para>Contains the file path that this file comm stream opens to perform IO.</para>
        /// </summary>
        [XmlIgnore]
        public Uri FilePath { get; set; }

        /// <summary>
        /// <para>A serialized string representation of the FilePath property.</para>
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public string FilePathString
        {
            get => FilePath?.ToString();
            // A null string maps to a null FilePath, which makes Open fail with "The file path has
            // not been configured." A non-null string that is not a valid absolute URI makes the
            // Uri constructor throw.
            set => FilePath = value == null ? null : new Uri(value);
        }

        /// <summary>
        /// <para>The encoding used on file read to translate bytes into a string</para>
        /// </summary>
        [XmlIgnore]
        public Encoding TextEncoding
        {
            get => textEncoding;
            set
            {
                textEncoding = value;
                // The preamble is decoded with the default code page rather than the new encoding,
                // so bom holds one character per preamble byte. An encoding with no preamble
                // leaves bom empty.
                bom = Encoding.Default.GetString(value.GetPreamble());
            }
        }

        /// <summary>
        /// <para>A serialized string that represents the TextEncoding property.</para>
        /// </summary>
        [XmlAttribute("TextEncoding"), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public string TextEncodingSerialized
        {
            get => TextEncoding.WebName;
            set
            {
                // A null name or the default encoding's own web name both map back to
                // Encoding.Default, so the property round-trips when it was never changed.
                if (value == null || value == Encoding.Default.WebName)
                {
                    TextEncoding = Encoding.Default;
                    return;
                }
                TextEncoding = Encoding.GetEncoding(value);
            }
        }

        /// <summary>
        /// <para>If true, the CommStream is configured to open the file for reading, otherwise the CommStream will
        ///         write to the file when data is sent to it.</para>
        /// </summary>
        public bool ReadingFile { get; set; }

        /// <summary>
        /// <para>Used to poll the file if it is opened for reading.<br/>
        ///     If this value is 0, the CommStream will start watching the file for any changes rather than polling</para>
        /// </summary>
        public int RefreshRate { get; set; }

        /// <summary>
        /// An easier to read version of the parameters that are used to open this comm stream.
        /// </summary>
        public override string ConnectionInfo => string.Format(CultureInfo.InvariantCulture, ConnectionInfoFormat, FilePath,
                                                               ReadingFile ? "Read" : "Write", RefreshRate, TextEncoding.ToString());
        #endregion

        #region Runtime Configurable Settings or Properties
        /// <summary>
        /// <para>If true, the CommStream thinks the configured file path returns a file that does exist, otherwise the
        /// file does not exist</para>
        /// 
        /// <para>Unlike <see cref="DirectoryExists" />, this value can change without causing the file comm stream
        /// to re-open.</para>
        /// </summary>
        [XmlIgnore]
        public bool FileExists
        {
            get => fileExists;

            private set
            {
                // Only an actual transition raises the error and the event. Setting the value it
                // already holds does nothing.
                if (fileExists != value)
                {
                    fileExists = value;
                    if (fileExists == false)
                    {
                        // The error is raised before the event, so error handlers run first when
                        // the file disappears.
                        OnError($"Cannot read file because it does not exist: {FilePath.LocalPath}", SourceName, null);
                    }
                    PathExistsStateChangedEvent?.Invoke(this, new PathExistsStateChangedEventArgs { PathType = PathType.File, Exists = fileExists });
                }
            }
        }

        /// <summary>
        /// <para>If true, the CommStream thinks the configured file path returns a directory that does exist, otherwise
        /// the directory does not exist</para>
        /// 
        /// <para>Due to the way that the file system watcher monitors file changes, this property will force the comm
        /// stream to re-open in order to pick up on directory existence changes</para>
        /// </summary>
        [XmlIgnore]
        public bool DirectoryExists
        {
            get => directoryExists;

            private set
            {
                // Only an actual transition raises the error and the event, the same rule as
                // FileExists.
                if (directoryExists != value)
                {
                    directoryExists = value;
                    if (directoryExists == false)
                    {
                        OnError($"The directory does not exist: {Path.GetDirectoryName(FilePath.LocalPath)}", SourceName, null);
                    }
                    PathExistsStateChangedEvent?.Invoke(this, new PathExistsStateChangedEventArgs { PathType = PathType.Directory, Exists = directoryExists });
                }
            }
        }

        /// <summary>
        /// <para>If true, the CommStream will automatically reopen the file if an exception occurs. The CommStream
        ///         will retry to open the file every 5 seconds until the file is found.</para>
        /// </summary>
        public bool ReOpenOnError { get; set; }

        /// <summary>
        /// <para>If true, send an empty byte array if the file is deleted.</para>
        /// </summary>
        [XmlIgnore]
        public bool BlankDataOnDelete { get; set; }
        #endregion

        /// <summary>
        /// <para>
        /// Default parameterless constructor.<br />
        /// Necessary for serialization
        /// </para>
        /// </summary>
        public FileCommStream() : this((Uri) null)
        {
        }

        /// <summary>
        /// <para>Preferred constructor for FileCommStream instances</para>
        /// </summary>
        public FileCommStream(Uri path)
        {
            ReadingFile = true;
            FilePath = path;
            // RefreshRate 0 selects the FileSystemWatcher when reading and write-on-change when
            // writing. A positive value selects timer polling at that many milliseconds.
            RefreshRate = 0;
            TextEncoding = Encoding.Default;
            ReOpenOnError = false;

            // Change the format of the connection info to show the read or write and remove the CommStream type.
            ConnectionInfoFormat = "({1}) {0}";
        }

        #region Standard methods
        /// <summary>
        /// <para>Tells whether the CommStream is open</para>
        /// </summary>
        public override bool IsOpen()
        {
            // Reading mode is open while a watcher or a polling timer exists. After an
            // ArgumentException with ReOpenOnError set, the re-open timer also occupies this
            // field, so the stream reports open while it waits to retry.
            if (ReadingFile)
            {
                // ReSharper disable once ConvertIfStatementToReturnStatement
                if (watcher != null || timer != null)
                    return true;
                return false;
            }

            if (writeOnChangeOpened || timer != null)
                return true;

            return false;
        }

        /// <summary>
        /// <para>Opens the comm stream</para>
        /// </summary>
        public override bool Open()
        {
            // Clearing the last sent bytes makes the first write after reopening always reach the
            // disk, even when it matches the data sent before the close.
            lastBytesSent = null;

            // Resetting the timestamp makes the first ReadFile after opening treat the file as
            // changed. lastBytesRead is set to an empty array instead of null so a polling resend
            // before any read has an array to queue.
            FileDateTime = DateTime.MinValue;

            lastBytesRead = new byte[0];

            Stopwatch startTime = new Stopwatch();
            startTime.Start();

            try
            {
                lock (lockObj)
                {
                    // We want the state change events after the comm stream true/false events
                    base.Open();

                    // Validate the comm stream is actually closed, if IDisposable was not properly called it
                    // would not be.
                    if (IsOpen())
                    {
                        // Close raises its own closed state event, so a stream that was left open
                        // reports closed before it reopens.
                        Close();
                    }

                    if (FilePath == null)
                    {
                        throw new InvalidOperationException("The file path has not been configured.");
                    }

                    // Throws InvalidOperationException for invalid path characters, which the
                    // general catch below turns into an error event and a false return, with no
                    // retry.
                    ValidatePath();

                    if (ReadingFile)
                    {
                        // if refresh rate is not zero, create a timer to use polling.
                        // otherwise create a file system watcher that will indicate when the file is actually changed.
                        if (RefreshRate > 0)
                        {
                            // the FileCallback method is the function called when the timer expires
                            // the first parameter of the timer is the value that will be passed back to the FileCallback method
                            // the third parameter is the timer interval, we want forever which is -1
                            // the fourth parameter is how many milliseconds between callbacks (it is a recurring timer)
                            timer = new Timer(FileTimerCallback, this, -1, RefreshRate);
                        }
                        else
                        {
                            // check to make sure the directory exists
                            string tempDirectory = Path.GetDirectoryName(FilePath.LocalPath);
                            Trace.WriteLine("FileCommStream Reading Open path=" + tempDirectory + " time=" + startTime.ElapsedMilliseconds + "ms");
                            // A watcher cannot be created on a missing directory, so a missing
                            // directory or a non-file URI fails the open immediately, and a
                            // re-open is scheduled when ReOpenOnError is set.
                            if (FilePath.IsFile && Directory.Exists(tempDirectory))
                            {
                                Trace.WriteLine("FileCommStream Open create file system watcher");
                                // NOTE: The file name is required or it will throw an exception saying you cannot read from a file that doesn't exist.
                                watcher = new FileSystemWatcher(tempDirectory, Path.GetFileName(FilePath.LocalPath));
                                // Set before the watcher is initialised, so a directory that was
                                // marked missing raises its state event on a successful reopen.
                                DirectoryExists = true;
                                watcher.BeginInit();
                                // Changes are reported only for file name, last write time and
                                // creation time, so attribute-only or size-only changes do not
                                // trigger a read.
                                watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite |
                                                       NotifyFilters.CreationTime;
                                watcher.Changed += watcher_Changed;
                                watcher.Renamed += watcher_Renamed;
                                watcher.Deleted += watcher_Deleted;
                                watcher.Created += watcher_Created;
                                watcher.Error += watcher_Error;
                                watcher.EndInit();
                                watcher.EnableRaisingEvents = true;
                            }
                            else
                            {
                                OnError("The configured file path is not valid.", SourceName, null);
                                Trace.WriteLine("FileCommStream Open path not valid time=" + startTime.ElapsedMilliseconds + "ms");
                                if (ReOpenOnError)
                                {
                                    timer = new Timer(ReOpenPortCallback, this, 5000, -1);
                                }
                                DirectoryExists = false;
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // CommStream is opened for writing
                        if (RefreshRate > 0)
                        {
                            timer = new Timer(WriteFileTimerCallback, this, -1, RefreshRate);
                        }
                        else
                        {
                            writeOnChangeOpened = true;
                        }
                    }

                    // The open state is raised before the first read or timer tick, so listeners
                    // see the stream as open before any data arrives.
                    OnStateChange(true, SourceName);

                    if (timer != null)
                    {
                        // The timer was created stopped (due time -1). Starting it only here keeps
                        // a callback from running before the state event, and a due time of 0
                        // fires the first poll or write at once.
                        timer.Change(0, RefreshRate);
                    }
                    else if (ReadingFile) //Read the file for the first time so we can catch file contents set before opening the open method
                    {
                        // With a watcher only later changes raise events, so content that existed
                        // before opening is read once here.
                        ReadFile();
                    }

                    return true;
                }
            }
            catch (ArgumentException af)
            {
                Trace.TraceError(af.Message);
                // Close runs before the retry timer is assigned because Close disposes whatever
                // timer is in the field.
                Close();

                if (ReOpenOnError)
                {
                    // CommStream is to automatically attempt to reopen if it opens okay
                    timer = new Timer(ReOpenPortCallback, this, 5000, -1);
                }

                // Set after Close so the directory-missing error and event come after the closed
                // state event.
                DirectoryExists = false;
                return false;
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
                OnError(ex.Message, SourceName, null);
                Close();
                return false;
            }
        }

        /// <summary>
        /// <para>Given a path, this function will perform some validation logic on it to be sure it is a valid file path.
        /// It will always return true if it is valid, otherwise it will throw an exception.</para>
        /// </summary>
        protected virtual bool ValidatePath()
        {
            char[] ac = Path.GetInvalidPathChars();
            // Only invalid path characters are checked here. Invalid file name characters and path
            // length are left to the file APIs.
            int index = FilePath.LocalPath.IndexOfAny(ac);

            if (index != -1)
                throw new InvalidOperationException(
                    $"The {FilePath.LocalPath} file path contains some invalid characters at index: {index}.");

            return true;
        }

        /// <summary>
        /// <para>Closes the comm stream</para>
        /// </summary>
        public override bool Close()
        {
            try
            {
                // We want the state change after we close the variables to prevent a side effect.
                base.Close();

                lock (lockObj)
                {
                    // Handlers are detached before disposal so no event is delivered to this
                    // instance while it is being torn down.
                    if (watcher != null)
                    {
                        watcher.Changed -= watcher_Changed;
                        watcher.Renamed -= watcher_Renamed;
                        watcher.Deleted -= watcher_Deleted;
                        watcher.Created -= watcher_Created;
                        watcher.Error -= watcher_Error;
                        watcher.Dispose();
                        watcher = null;
                    }

                    if (timer != null)
                    {
                        timer.Dispose();
                        timer = null;
                    }

                    // Clearing the flag makes IsOpen false for write-on-change mode, so later
                    // SendData calls return false.
                    writeOnChangeOpened = false;
                }

                return true;
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // In finally so the closed state is reported even when Close throws.
                OnStateChange(false, SourceName);
            }
        }

        /// <summary>
        /// <para>Performs endpoint equality comparisons</para>
        /// <para>!!!IMPORTANT!!! Should NOT rely on the reference being EXACTLY the same since serialization does not preserve
        /// that in cases of lists or other references</para>
        /// </summary>
        public override bool EndpointEquals(CommStreamBase commStream)
        {
            // Endpoint equality uses only the path and the direction. RefreshRate and encoding are
            // ignored, unlike Equals.
            var other = commStream as FileCommStream;
            // Validate data
            return other != null && FilePath == other.FilePath &&
                   ReadingFile == other.ReadingFile;
            
        }

        /// <summary>
        /// Performs an equals comparison against an object
        /// </summary>
        public override bool Equals(object obj) =>
            obj is FileCommStream other && EqualityComparer<Uri>.Default.Equals(FilePath, other.FilePath) &&
            ReadingFile == other.ReadingFile && RefreshRate == other.RefreshRate &&
            EqualityComparer<Encoding>.Default.Equals(TextEncoding, other.TextEncoding) && base.Equals(obj);

        /// <summary>
        /// Performs an equals comparison against a FileCommStream
        /// </summary>
        public bool Equals(FileCommStream other) =>
            other != null && base.Equals(other) && EqualityComparer<Uri>.Default.Equals(FilePath, other.FilePath) &&
            EqualityComparer<Encoding>.Default.Equals(TextEncoding, other.TextEncoding) &&
            ReadingFile == other.ReadingFile && RefreshRate == other.RefreshRate;

        /// <summary>
        /// Calculate a hash code
        /// </summary>
        public override int GetHashCode()
        {
            // Combines the same fields that Equals compares so equal instances hash alike.
            // unchecked lets the multiplications wrap without throwing.
            unchecked
            {
                var hashCode = 31817356;
                hashCode = hashCode * -1521134295 + base.GetHashCode();
                hashCode = hashCode * -1521134295 + EqualityComparer<Uri>.Default.GetHashCode(FilePath);
                hashCode = hashCode * -1521134295 + EqualityComparer<Encoding>.Default.GetHashCode(TextEncoding);
                hashCode = hashCode * -1521134295 + ReadingFile.GetHashCode();
                hashCode = hashCode * -1521134295 + RefreshRate.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Checks if FileCommStreams are equal
        /// </summary>
        public static bool operator == (FileCommStream left, FileCommStream right) =>
            EqualityComparer<FileCommStream>.Default.Equals(left, right);

        /// <summary>
        /// Checks if FileCommStreams are not equal
        /// </summary>
        public static bool operator != (FileCommStream left, FileCommStream right) => !(left == right);

        #endregion

        /// <summary>
        /// <para>Sends data to the comm stream</para>
        /// </summary>
        public override bool SendData(byte[] data)
        {
            // WriteFile returns false without writing when the stream is closed or in read mode.
            return WriteFile(() => WriteDataFile(data));
        }
        
        /// <summary>
        /// <para>A wrapper function to avoid code replication and ensure consistency regardless of which
        /// write file function is used.</para>
        /// </summary>
        private bool WriteFile(Func<bool> action)
        {
            try
            {
                // The write lock serialises SendData against the write timer, so lastBytesSent and
                // the temp file are never handled by two threads at once.
                lock (writeLockObj)
                {
                    if (IsOpen() == false || ReadingFile == true)
                        return false;

                    return action.Invoke();
                }
            }
            catch (UnauthorizedAccessException uae)
            {
                // Every failure is reported through OnError and then rethrown, so callers of
                // SendData see the exception as well.
                string errMsg = BuildAndLogExceptionString(uae, $"Insufficient Write Permissions to the path ({FilePath.ToString()})");
                OnError(errMsg, SourceName, null);
                throw;
            }
            catch (IOException ioe)
            {
                string errMsg = BuildAndLogExceptionString(ioe, $"Problem Encountered writing to the path ({FilePath.ToString()})");
                OnError(errMsg, SourceName, null);
                throw;
            }
            catch (Exception e)
            {
                string errMsg = BuildAndLogExceptionString(e, $"Exception while writing file ({FilePath.ToString()})");
                OnError(errMsg, SourceName, null);
                throw;
            }
        }

        private bool WriteDataFile(byte[] ertdBuffer)
        {
            // Null or empty data is rejected and leaves lastBytesSent unchanged, so the write
            // timer keeps repeating the previous payload.
            if (ertdBuffer == null || ertdBuffer.Length == 0)
                return false;

            // If this is a write on change only, verify the data has actually changed.
            if (RefreshRate == 0)
            {
                // The first send after opening always writes because lastBytesSent is null. After
                // that, identical content is skipped, for example sending the same bytes twice
                // produces one write.
                if (lastBytesSent == null || ByteArraysEqual(ertdBuffer, lastBytesSent) == false)
                {
                    WriteBytes(ertdBuffer);
                }
            }

            // Stored even when the write was skipped. In write-on-change mode a copy is kept so a
            // reused array is compared by content. Otherwise only the reference is kept, so a caller
            // that changes the array afterwards changes what the timer writes later.
            lastBytesSent = RefreshRate == 0 ? (byte[])ertdBuffer.Clone() : ertdBuffer;

            return true;
        }

        /// <summary>
        /// <para>A seperate method utilized to perform the actual write, which can be overridden if necessary</para>
        /// </summary>
        protected virtual bool WriteBytes(byte[] ertdBuffer)
        {
            // Raised both before and after the write, so one successful write produces two
            // activity events and a failed one produces one.
            OnTxActivity(SourceName);

            // localize the property to the local thread of this method so we don't
            // pickup changes if the property was changed by another thread, as this all
            // has to happen in sequence
            string filePath = FilePath.LocalPath;

            // Up to 3 retries with a 10 ms pause, applied only to sharing or lock violations. Any
            // other IOException fails at once.
            return AttemptFileIO(3, 10, () =>
            {
                // Data goes to a .tmp file first, so readers of the real path never see a partly
                // written file. The .tmp file is only moved into place after the write completes.
                File.WriteAllBytes(filePath + ".tmp", ertdBuffer);

                // BEWARE OF RACE CONDITIONS ABOVE WHEN DELETING, because another application may
                // still have the file open, which would block the ability to move the .tmp file.
                if (File.Exists(filePath))
                {
                    // File.Move in .NET Framework cannot overwrite an existing file, so the target
                    // is deleted first. For a short moment the target does not exist, and a
                    // watcher on it can see a delete followed by a rename.
                    File.Delete(filePath);
                    File.Move(filePath + ".tmp", filePath);
                }
                else
                {
                    File.Move(filePath + ".tmp", filePath);
                }

                OnTxActivity(SourceName);
            });
        }

        /// <summary>
        /// <para>Tests that the configured file path is type ERTD, created for use in the Communication Interface configuration window.</para>
        /// </summary>
        public virtual byte[] TestConfiguredFilePath()
        {
            byte[] fileBytes = null;

            AttemptFileIO(3, 10, () =>
            {
                // Throwing FileNotFoundException makes AttemptFileIO stop at once, because the
                // missing file is not treated as locked, and the exception reaches the caller.
                if (File.Exists(FilePath.LocalPath) == false)
                    throw new FileNotFoundException("Failed to read file because it does not exist.", FilePath.LocalPath);

                // Reading here also runs the byte order mark detection, which can change
                // TextEncoding on this instance.
                fileBytes = ReadFileBytes();
            });

            return fileBytes;
        }

        /// <summary>
        /// <para>Fires when a file is created in the watched directory. The event is ignored if the file is not the file specified for reading.</para>
        /// </summary>
        private void watcher_Created(object sender, FileSystemEventArgs e)
        {
            if (IsCorrectFile(e.Name))
            {
                FileExists = true;
                FileChanged(e.Name);
            }
        }

        /// <summary>
        /// <para>Fires when a file is deleted in the watched directory. The event is ignored if the file is not the file specified for reading.</para>
        /// </summary>
        private void watcher_Deleted(object sender, FileSystemEventArgs e)
        {
            if (IsCorrectFile(e.Name))
            {
                // Add a slight delay for complaints about the deleted file actually existing.
                Thread.Sleep(10);

                // This actually does happen sometimes when the entire directory is deleted.  It may still exist if another application has moved
                // the whole directory and creates an entirely new directory with the same name.
                if (File.Exists(FilePath.LocalPath) == false)
                {
                    FileExists = false;
                    // don't need raise file changed because the file does not exist, there is no data in the file.

                    // since the file is deleted, we send a blank array up the stack.
                    if (BlankDataOnDelete)
                    {
                        // The blank array is the maximum number of bytes ever read.
                        byte[] tempBlankArray = new byte[maxBytesRead];
                        QueueReceiveData(tempBlankArray, 0, tempBlankArray.Length, e.Name);
                    }
                }
            }
        }

        /// <summary>
        /// <para>Fires when a file is renamed in the watched directory. The event fires if file being watched is
        /// the old or new name.  The FilePath will never change in this class.</para>
        /// </summary>
        private void watcher_Renamed(object sender, RenamedEventArgs e)
        {
            // Both checks run, so a rename onto the same name (for example a case change) marks
            // the file missing and then present again, which raises two state events.
            if (IsCorrectFile(e.OldName)) // previously existed, not anymore.
            {
                FileExists = false;
            }
            if (IsCorrectFile(e.Name)) // file created.
            {
                FileExists = true;
                // A file renamed onto the watched name, such as the .tmp swap done by WriteBytes,
                // is treated as a new file and read.
                FileChanged(e.Name);
            }
        }

        /// <summary>
        /// <para>Fires when a file is changed (modified, time stamp, etc.) in the watched directory. The event is ignored if the file is not the file specified for reading.</para>
        /// </summary>
        private void watcher_Changed(object sender, FileSystemEventArgs e)
        {
            // No name check here because FileChanged already compares the name itself.
            FileChanged(e.Name);
        }

        /// <summary>
        /// <para>Fires when the file system watcher indicates there was an error. The comm stream is closed, the
        /// directory is marked as missing and, if configured, a re-open is scheduled.</para>
        /// </summary>
        private void watcher_Error(object sender, ErrorEventArgs e)
        {
            Trace.TraceError(e.GetException().Message);
            // Close runs first so the re-open timer below is not disposed by it.
            Close();
            DirectoryExists = false;

            if (ReOpenOnError)
            {
                // CommStream is to automatically attempt to reopen if it opens okay
                timer = new Timer(ReOpenPortCallback, this, 5000, -1);
            }
        }
        
        /// <summary>
        /// <para>Returns whether the file path used by the file system watcher matches</para>
        /// </summary>
        private bool IsCorrectFile(string filePath)
        {
            string correctFile = Path.GetFileName(FilePath.LocalPath);
            // The comparison ignores case because Windows file names are case-insensitive. The
            // watcher reports names relative to the watched directory, so only the file name is
            // compared.
            return filePath.Equals(correctFile, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// <para>A method to attempt to read the changed file</para>
        /// </summary>
        /// <param name="fileName">The path of the file that triggered this event.  Must match FilePath.LocalPath to be
        /// read</param>
        private void FileChanged(string fileName)
        {
            // Exceptions are reported through OnError instead of being thrown, so a read failure
            // never escapes into the watcher thread.
            try
            {
                string tempFileName = Path.GetFileName(FilePath.LocalPath);
                if (fileName.Equals(tempFileName, StringComparison.OrdinalIgnoreCase))
                {
                    ReadFile();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
                OnError(ex.Message, SourceName, null);
            }
        }

        /// <summary>
        /// <para>A method to actually read the file</para>
        /// </summary>
        protected virtual void ReadFile()
        {
            // For a missing file this returns a fixed placeholder time rather than throwing, so a
            // file that stays missing is only read once until it is recreated.
            DateTime tempDateTime = File.GetLastWriteTime(FilePath.LocalPath);
            if (tempDateTime != FileDateTime)
            {
                Trace.TraceError($"ReadFile: timestamp updated.  now {tempDateTime} was {FileDateTime}");
                // The timestamp is stored before the read, so a read that fails after all retries
                // is not attempted again until the write time changes.
                FileDateTime = tempDateTime;

                AttemptFileIO(3, 10, () =>
                {
                    if (File.Exists(FilePath.LocalPath))
                    {
                        byte[] tempBuffer = ReadFileBytes();
                        // Keeps the largest size ever read, which sets the length of the blank
                        // array sent on delete.
                        maxBytesRead = Math.Max(maxBytesRead, tempBuffer.Length);
                        Trace.TraceError($"ReadFile: QueueReceiveErtd read {tempBuffer.Length} bytes");

                        // Queues data only when the content really changed, so a write that leaves
                        // the same bytes behind produces no new data.
                        if (ByteArraysEqual(tempBuffer, lastBytesRead) == false)
                        {
                            lastBytesRead = tempBuffer;
                            QueueReceiveData(lastBytesRead, 0, lastBytesRead.Length, FilePath.LocalPath);
                        }
                        else
                            Trace.TraceError("Data did not change.");
                    }
                    else
                    {
                        FileExists = false;
                    }
                });
            }
            else // timestamp did not change
            {
                // When polling, the last content is queued again on every tick even if nothing
                // changed. The watcher mode queues data only on change.
                if (RefreshRate > 0) // refresh rate
                {
                    Trace.TraceError($"ReadFile: File not changed. Resend {lastBytesRead.Length} bytes");
                    QueueReceiveData(lastBytesRead, 0, lastBytesRead.Length, FilePath.LocalPath);
                }
            }
        }

        /// <summary>
        /// <para>A method to compare two byte arrays</para>
        /// </summary>
        /// <param name="b1">Byte array of file contents</param>
        /// <param name="b2">Byte array to compare against</param>
        public bool ByteArraysEqual(byte[] b1, byte[] b2)
        {
            // Two references to the same array, or two nulls, compare equal. A single null
            // compares unequal.
            if (b1 == b2)
            {
                return true;
            }

            if ((b1 == null) || (b2 == null))
            {
                return false;
            }

            if (b1.Length != b2.Length)
            {
                return false;
            }

            for (int i = 0; i < b1.Length; i++)
            {
                if (b1[i] != b2[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// <para>Attempts to read or write from a file utilizing action delegates, and attempts to retry up to 3 times with retryDelay
        /// milliseconds between each try.</para>
        /// </summary>
        /// <param name="maxRetrys">The maximum amount of retries that the action can attempt</param>
        /// <param name="retryDelay">The number of milliseconds to sleep the current thread before attempting the action again</param>
        /// <param name="fileIoAction">The action that should be performed for file IO and attempted multiple times</param>
        /// <returns>True if the action finished without an exception</returns>
        private bool AttemptFileIO(int maxRetrys, int retryDelay, Action fileIoAction)
        {
            int tryCount = 0;
            while (true)
            {
                try
                {
                    fileIoAction();
                }
                catch (IOException ioe)
                {
                    // If the file is locked by another process it can cause an IO exception, so
                    // try the operation a few times before giving up.
                    if (IsFileLocked(ioe) == false)
                    {
                        // Data.Add throws if the key already exists. This exception is new to this
                        // call and gets only this one entry on this path.
                        ioe.Data.Add("File Issue", "File wasn't locked but we still failed to write!");
                        throw;
                    }

                    // Post-increment lets the action run maxRetrys + 2 times in all. With 3
                    // retries and a 10 ms pause that is 5 attempts and about 40 ms of sleeping
                    // before the exception is rethrown.
                    if (tryCount++ > maxRetrys)
                    {
                        // Add an extra pice of information about the IO Exception to help developers know that it failed multiple times.
                        ioe.Data.Add("File Issue", $"Failed {maxRetrys} attempts to write the file.");
                        throw;
                    }

                    // wait several milliseconds before attempting another read
                    Thread.Sleep(retryDelay);
                    continue;
                }

                break;
            }

            return true;
        }

        private byte[] ReadFileBytes()
        {
            byte[] buff = File.ReadAllBytes(FilePath.LocalPath);

            // Check for a byte order mark now so we can detect the encoding of the file.
            // Can adapt this into a method that checks all bytes under X bytes in the array while keeping min at 6, if needed.
            if (buff.Length > 3 && buff[0] == 0xFF && buff[1] == 0xFE && buff[2] == 0x00 && buff[3] == 0x00)
            {
                // Going through the property also updates bom, and the detected encoding stays in
                // effect for later reads and for serialization.
                TextEncoding = Encoding.UTF32;
                byte[] tempBuffForBom = new byte[buff.Length - 4];
                Buffer.BlockCopy(buff, 4, tempBuffForBom, 0, tempBuffForBom.Length);
                buff = tempBuffForBom;
            }
            else if (buff.Length > 1 && buff[0] == 0xFF && buff[1] == 0xFE)
            {
                TextEncoding = Encoding.Unicode;
                byte[] tempBuffForBom = new byte[buff.Length - 2];
                Buffer.BlockCopy(buff, 2, tempBuffForBom, 0, tempBuffForBom.Length);
                buff = tempBuffForBom;
            }
            else if (buff.Length > 2 && buff[0] == 0xEF && buff[1] == 0xBB && buff[2] == 0xBF)
            {
                TextEncoding = Encoding.UTF8;
                byte[] tempBuffForBom = new byte[buff.Length - 3];
                Buffer.BlockCopy(buff, 3, tempBuffForBom, 0, tempBuffForBom.Length);
                buff = tempBuffForBom;
            }
            else if (buff.Length > 1 && buff[0] == 0xFE && buff[1] == 0xFF)
            {
                TextEncoding = Encoding.BigEndianUnicode;
                byte[] tempBuffForBom = new byte[buff.Length - 2];
                Buffer.BlockCopy(buff, 2, tempBuffForBom, 0, tempBuffForBom.Length);
                buff = tempBuffForBom;
            }

            return buff;
        }

        /// <summary>
        /// <para>Checks if the error HRESULT indicates the file is locked</para>
        /// </summary>
        /// <param name="exception">The exception to check</param>
        /// <returns>True if the exception is for a locked file</returns>
        private static bool IsFileLocked(IOException exception)
        {
            // The lower 16 bits of the HRESULT carry the Win32 error code. 32 and 33 are the
            // sharing violation and lock violation errors.
            int errorCode = Marshal.GetHRForException(exception) & 0xFFFF;
            // Every call adds this key, so an exception object must not be checked twice or
            // Data.Add throws on the duplicate key.
            exception.Data.Add("HR Error Code", errorCode.ToString());

            return errorCode == 32 || errorCode == 33;
        }

        /// <summary>
        /// <para>Provides a way for derived comm streams to log exception along with generating a custom message and returns a string
        /// which contains the custom message and exception message strings. When the inner exception exists, it will append it as
        /// well.</para>
        /// </summary>
        /// <param name="ex">The exception that was thrown</param>
        /// <param name="errorMessage">The error message that will be created</param>
        protected string BuildAndLogExceptionString(Exception ex, string errorMessage)
        {
            Trace.TraceError("{0}: {1}", errorMessage, ex.Message);
            string errMsg = string.Format("{0}: {1}", errorMessage, ex.Message);
            if (ex.InnerException != null)
            {
                string temp = $"----Inner Exception: {ex.InnerException.Message}";
                Trace.TraceError(temp);
                errMsg += Environment.NewLine + temp;
            }

            return errMsg;
        }

        /// <summary>
        /// <para>A timer callback method, the state parameter should be a FileCommStream, but in cases where it is not
        /// it silently does nothing.</para>
        /// </summary>
        /// <param name="state">The state object is expected to be a FileCommStream, because FileCommStream instances pass
        /// themselves as the callback parameter.</param>
        protected static void FileTimerCallback(object state)
        {
            // Cast the state object passed back as a FileCommStream.
            FileCommStream fileCommStream = state as FileCommStream;
            if (fileCommStream == null)
            {
                // state object received was null or not a FileCommStream.
                return;
            }
            else if (fileCommStream.FilePath == null)
            {
                fileCommStream.OnError("The file path is currently null.", fileCommStream.SourceName, null);
                return;
            }

            try
            {
                // Use a lock object to ensure that the open and callback are not operating currently.
                lock (fileCommStream.lockObj)
                {
                    fileCommStream.ReadFile();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
                fileCommStream.OnError(ex.Message, fileCommStream.SourceName, null);
            }
        }

        private static void WriteFileTimerCallback(object state)
        {
            FileCommStream fileCommStream = state as FileCommStream;
            if (fileCommStream == null)
                return;

            try
            {
                // Use a lock object to ensure that the open and callback are not operating currently.
                lock (fileCommStream.lockObj)
                {
                    // Until the first SendData there is nothing to write, so ticks do nothing.
                    // After that, every tick rewrites the last payload whether it changed or not.
                    if (fileCommStream.lastBytesSent != null)
                        fileCommStream.WriteFile(() =>
                            {
                                return fileCommStream.WriteBytes(fileCommStream.lastBytesSent);
                            });
                }
            }
            catch (UnauthorizedAccessException uae)
            {
                // Generic file IO error messages really have nothing to do with this descriptive message about the access.
                fileCommStream.OnError($"{uae.Message} Please make sure the file is not readonly.", fileCommStream.SourceName, null);
            }
            catch (Exception e)
            {
                fileCommStream.OnError(e.Message, fileCommStream.SourceName, null);
            }
        }

        /// <summary>
        /// <para>Callback for the timer that will inevitably re-open the file comm stream if there were any failures on startup</para>
        /// </summary>
        private static void ReOpenPortCallback(object state)
        {
            // Cast the state object passed back as a FileCommStream.
            FileCommStream fileCommStream = state as FileCommStream;
            if (fileCommStream == null)
            {
                // state object received was null or not a FileCommStream.
                return;
            }

            // Open disposes this timer through Close and creates a new one if it fails again, so a
            // retry timer never outlives its own callback.
            fileCommStream.Open();
        }
        #region Serialization

        /// <summary>
        /// <para>Protected constructor to deal with serialization of an object</para>
        /// </summary>
        protected FileCommStream(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null) throw new ArgumentNullException("info");

            FilePath = (Uri)info.GetValue("FilePath", typeof(Uri));
            ReadingFile = (bool)info.GetValue("ReadingFile", typeof(bool));
            RefreshRate = (int)info.GetValue("RefreshRate", typeof(int));
            // Passing the web name through this setter sends null or the default name back to
            // Encoding.Default.
            TextEncodingSerialized = (string)info.GetValue("TextEncodingSerialized", typeof(string));
        }

        /// <summary>
        /// <para>Populates a SerializationInfo with the data needed to serialize the target object</para>
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            base.GetObjectData(info, context);

            info.AddValue("FilePath", FilePath);
            info.AddValue("ReadingFile", ReadingFile);
            info.AddValue("RefreshRate", RefreshRate);
            // Only these four values are stored. Runtime state, ReOpenOnError and
            // BlankDataOnDelete are not serialized and come back with their defaults.
            info.AddValue("TextEncodingSerialized", TextEncodingSerialized);
        }

        #endregion

        #region Dispose

        /// <summary>
        /// <para>
        /// Performs memory cleanup by closing any open connections, or if the comm stream is closed, it performs any additional
        /// cleanup in the dispose pattern.<br />
        /// Derived comm streams should dispose of any additional managed or unmanaged resources
        /// and call the base dispose after doing so to maintain proper chain of calls.
        /// </para>
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The field is cleared before disposing so IsOpen no longer reports the stream as
                // open. Unlike Close, this path does not detach handlers or raise a state change.
                FileSystemWatcher watcherTemp = watcher;
                if (watcherTemp != null)
                {
                    // Watcher created in open method.
                    watcher = null;
                    watcherTemp.Dispose();
                }
                Timer timerTemp = timer;
                if (timerTemp != null)
                {
                    // Timer created in open method.
                    timer = null;
                    timerTemp.Dispose();
                }
            }
            
            base.Dispose(disposing);
        }
        #endregion
    }

    /// <summary>
    /// <para>Custom event arguments for the PathExistsStateChangedEvent</para>
    /// </summary>
    public class PathExistsStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// <para>Contains the type of path that changed</para>
        /// </summary>
        public FileCommStream.PathType PathType { get; set; }

        /// <summary>
        /// <para>Contains the existence of the path that changed</para>
        /// </summary>
        public bool Exists { get; set; }
    }
}
