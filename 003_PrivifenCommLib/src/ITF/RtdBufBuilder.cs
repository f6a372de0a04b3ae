using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Privifen.CommLib.ITF
{
    /// <summary>
    /// RtdBufBuilder is used to fill in fields in a data message that is created from a supplied
    /// ITF or DID2 file.  This message can then be sent to a Pre-Sentation Controller (PSC-Lite)
    /// for updating of the screen with the supplied data based on the containing file.
    /// </summary>
    public class RtdBufBuilder : IRtdBufBuilder
    {
        /// <summary>
        /// Gets the start position of a previously updated area.
        /// </summary>
        /// <value>The updated start.</value>
        public uint UpdatedStart { get; private set; }
        
        /// <summary>
        /// Gets the end position of a previously updated area.
        /// </summary>
        /// <value>The updated end.</value>
        public uint UpdatedEnd { get; private set; }

        /// <summary>
        /// Gets the length of the update.
        /// </summary>
        /// <value>The update length.</value>
        public uint UpdateLength
        {
            get
            {
                lock (myLock)
                {
                    // The start of the range is uint.MaxValue when nothing has changed. This check
                    // then gives 0 instead of a wrapped difference.
                    if (UpdatedStart < UpdatedEnd)
                    {
                        return UpdatedEnd - UpdatedStart;
                    }
                    return 0;
                }
            }
        }

        /// <summary>
        /// Gets the size of the ITF.
        /// </summary>
        /// <value>The size of the ITF file.</value>
        public int ItfSize
        {
            get
            {
                return ItfFile.Size;
            }
        }

        /// <summary>
        /// Gets or sets the String at the specified field.
        /// </summary>
        /// <value>The data at the field.</value>
        public string this[string field]
        {
            get
            {
                return GetData(field);
            }
            set
            {
                UpdateData(value, field);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to check for data change, and to only update the contained data
        /// if the data is changed.
        ///
        /// If Existing Data = "ABCD", UpdateData at offset == 0, data == "ABCD",
        /// Updated range start/end ==> STAYS AT CURRENT STATE.  This prevents subscribers to the UpdateDataEvent from getting wasted data. 
        /// </summary>
        /// <value><c>true</c> if [check for data change]; otherwise, <c>false</c>.</value>
        /// <remarks>Defaults to <c>true</c>.</remarks>
        public bool CheckForDataChange { get; set; }

        /// <summary>
        /// Occurs when the contained data has been updated via one of the UpdateData(...) methods of this class.
        /// </summary>
        public event EventHandler<DataUpdateArgs> UpdateDataEvent;
        #pragma warning disable IDE1006 // Naming Styles
        private readonly object myLock = new object();
        #pragma warning restore IDE1006 // Naming Styles

        /// <summary>
        /// Initializes a new instance of the <see cref="RtdBufBuilder" /> class.
        /// </summary>
        public RtdBufBuilder()
        {
            ItfFile = new ITF_Reader();
            DataBuffer = new StringBuilder(2048);
            CheckForDataChange = true;
            ClearUpdate();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="RtdBufBuilder" /> class.
        /// </summary>
        public RtdBufBuilder(string filename) : this()
        {
            Load(filename);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RtdBufBuilder" /> class.
        /// </summary>
        public RtdBufBuilder(ITF_Reader itfReader) : this()
        {
            Load(itfReader);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RtdBufBuilder" /> class.
        /// </summary>
        public RtdBufBuilder(DataInterfaceDefinition2 did2) : this(did2.CreateItfReader())
        {
        }

        /// <summary>
        /// Clears the update and sets it to previous state. Does NOT revert the RtdBuf!
        /// </summary>
        public void ClearUpdate()
        {
            lock (myLock)
            {
                cacheToString = null;
                // The range starts inverted, with start at the maximum and end at 0. The first
                // update then sets both bounds through the min and max tests.
                UpdatedStart = uint.MaxValue;
                UpdatedEnd = 0;
            }
        }

        /// <summary>
        /// Gets the ITF reader/file associated with this object.
        /// </summary>
        public ITF_Reader ItfFile { get; private set; }
        
        /// <summary>
        /// Attempts to update data to the specified field.
        /// Allows updating out of range of the specified field, but no operations are done.
        /// </summary>
        ///
        /// <param name="data">The data string.</param>
        ///
        /// <param name="field">The field.</param>
        ///
        /// <param name="item">The resulting ITF_Item field associated with the specified field name.</param>
        ///
        /// <returns>Returns <c>true</c> if the specified field is found, otherwise, <c>false</c>.</returns>
        
        public bool TryUpdateData(string data, string field, out ITF_Item item)
        {
            try
            {
                // The name is looked up with TryFind, so an unknown field is traced and returns
                // false rather than throwing.
                if (ItfFile.TryFind(field, out item))
                {
                    UpdateData(data, item);
                    return true;
                }

                Trace.TraceInformation("Did not find field name that matched \"" + field + "\"!");
            }
            catch (Exception e)
            {
                Trace.TraceInformation(e.ToString());
            }

            item = null;
            return false;
        }
        
        /// <summary>
        /// Updates the data stored in an ITF_Item structure (field).
        /// </summary>
        ///
        /// <param name="data">The data string.</param>
        /// <param name="field">The field.</param>
        /// <returns>Returns the item associated with <c>field</c>.</returns>
        public ITF_Item UpdateData(string data, string field)
        {
            try
            {
                ITF_Item item = ItfFile.Find(field);
                UpdateData(data, item);
                return item;
            }
            catch (Exception ex)
            {
                Trace.TraceInformation(ex.ToString());
            }

            return null;
        }

        /// <summary>
        /// Updates the data stored in an ITF_Item structure (field).
        /// </summary>
        ///
        /// <param name="data">The data string.</param>
        /// <param name="item">The ITF_Item description of the contained data to update in the RtdBuf.</param>
        public void UpdateData(string data, ITF_Item item)
        {
            try
            {
                // If you do not do this, and data is null, the update loop breaks, and the updated area of the buffer is indeterminate.
                if (data == null)
                {
                    data = string.Empty;
                }

                string sData = string.Empty;

                string sJustify = string.Empty;
                // Justify is treated the same whether it holds "N", an unknown letter, or nothing:
                // all of these pad on the right.
                if (item.Justify.Length > 0)
                {
                    sJustify = item.Justify.Substring(0, 1);
                }

                if (sJustify.Equals("R", StringComparison.OrdinalIgnoreCase))
                {
                    if (data.Length < item.Length)
                    {
                        sData = data.PadLeft(item.Length, ' ');
                    }
                    else
                    {
                        // Data longer than the field is cut to its leading characters, whatever
                        // the justification.
                        sData = data.Substring(0, item.Length);
                    }
                }
                else if (sJustify.Equals("C"))
                {
                    if (data.Length < item.Length)
                    {
                        // Any odd space goes to the right. Data "AB" in a field of length 5 gives
                        // " AB  ", with 1 space before and 2 after.
                        sData = data.PadLeft(((item.Length - data.Length) / 2) + data.Length, ' ');
                        sData = sData.PadRight(item.Length, ' ');
                    }
                    else
                    {
                        sData = data.Substring(0, item.Length);
                    }
                }
                else
                {
                    if (data.Length < item.Length)
                    {
                        sData = data.PadRight(item.Length, ' ');
                    }
                    else
                    {
                        sData = data.Substring(0, item.Length);
                    }
                }

                // Once padded, the data always fills the whole field. The buffer write below
                // therefore replaces every character the field holds.
                UpdateData(sData, (uint)item.Offset);
            }
            catch (ArgumentException e)
            {
                Trace.TraceInformation(e.ToString());
            }
            catch (Exception e)
            {
                Trace.TraceWarning(e.ToString());
            }
        }

        /// <summary>
        /// Updates the data stored at the specified offset in the RtdBuf.
        /// </summary>
        /// <param name="data">The data string.</param>
        /// <param name="offset">The zero based starting offset to update at.</param>
        public void UpdateData(string data, uint offset)
        {
            // A uint offset is never negative. Empty data returns here without marking any range
            // as updated.
            if (offset < 0 || string.IsNullOrEmpty(data))
            {
                return;
            }

            lock (myLock)
            {
                StringBuilder sb = DataBuffer;
                // The sum is kept in a long, so a large uint offset plus the data length cannot
                // overflow.
                long requiredLength = offset + data.Length;
                if (requiredLength > sb.Length)
                {
                    // The buffer grows 64 characters past what is needed. Writing 10 characters at
                    // offset 100 into a 50-character buffer makes it 174 characters long.
                    long requiredCapacity = requiredLength + 64;
                    int addLength = (int)(requiredCapacity - sb.Length);
                    sb.Append(' ', addLength);
                }
                else if (CheckForDataChange)
                {
                    string sTemp = sb.ToString((int)offset, data.Length);
                    if (sTemp.Equals(data, StringComparison.Ordinal))
                    {
                        return;
                    }
                }

                // Any cached ToString result is cleared before the buffer changes, so ToString
                // never returns stale text.
                cacheToString = null;
                for (int x = 0, y = (int)offset; x < data.Length; x++, y++)
                {
                    sb[y] = data[x];
                }

                // The updated range only widens until ClearUpdate. Two separate writes mark
                // everything between them as updated.
                if (offset < UpdatedStart)
                {
                    UpdatedStart = offset;
                }

                if (offset + data.Length > UpdatedEnd)
                {
                    UpdatedEnd = offset + (uint)data.Length;
                }

                // The event is raised while the lock is held. A handler that calls back into this
                // object on another thread can deadlock.
                UpdateDataEvent?.Invoke(this, new DataUpdateArgs()
                {
                    Data = data,
                    Offset = offset,
                    UpdatedStart = UpdatedStart,
                    UpdatedEnd = UpdatedEnd
                });
            }
        }

        /// <summary>
        /// Loads the specified file path. If the extension is .itf or .did, loads it as an ITF or DID2 file, otherwise
        /// throws an ArgumentException.
        /// </summary>
        /// <param name="filename">The ITF or DID filename.</param>
        /// <exception cref="ArgumentException">If filename does not end in 'itf' or 'did', then this method
        /// throws an ArgumentException.</exception>
        public void Load(string filename)
        {
            lock (myLock)
            {
                switch (Path.GetExtension(filename)?.ToLower())
                {
                    case ".itf":
                        LoadItf(filename);
                        break;
                    case ".did":
                        LoadDid2(filename);
                        break;
                    default:
                        throw new ArgumentException("Only filenames with the extension '.itf' or '.did' are supported", nameof(filename));
                }
            }
        }

        /// <summary>
        /// Loads an ITF file and defines the predefined fields.
        /// </summary>
        ///
        /// <param name="itfFilename">The ITF Filename.</param>
        public void LoadItf(string itfFilename)
        {
            lock (myLock)
            {
                Load(new ITF_Reader(itfFilename));
            }
        }

        void Load(ITF_Reader itfReader)
        {
            lock (myLock)
            {
                cacheToString = null;  // Clear any cached conversion of the DataBuffer to a string.
                ItfFile = itfReader;
                // The new buffer is filled with spaces and sized to the template, so all earlier
                // data and the previous update range are discarded.
                DataBuffer = new StringBuilder(new string(' ', ItfFile.Size));
            }
        }

        /// <summary>
        /// Loads a DID2 file as a ITF file container.
        /// </summary>
        ///
        /// <param name="did2Filename">The DID2 Filename.</param>
        public void LoadDid2(string did2Filename)
        {
            lock (myLock)
            {
                DataInterfaceDefinition2 did = DataInterfaceDefinition2.Load(did2Filename);
                Load(did.CreateItfReader());
            }
        }
        
        /// <summary>
        /// Clears all data in the data buffer.
        /// </summary>
        public void ClearData()
        {
            lock (myLock)
            {
                DataBuffer = new StringBuilder(new string(' ', this.ItfFile.Size));
                this.ClearUpdate();
            }
        }

        /// <summary>
        /// Gets the updated contents of the data buffer as a string.
        /// </summary>
        /// <returns>Returns the updated data as a string.</returns>
        public string GetUpdatedData()
        {
            lock (myLock)
            {
                // When nothing is updated, the start converts to -1 and the length is 0, so
                // GetData returns an empty string.
                return GetData((int)this.UpdatedStart, (int)this.UpdateLength);
            }
        }

        StringBuilder DataBuffer;
        string cacheToString;

        /// <summary>
        /// Gets the data at a specified field name.
        /// </summary>
        /// <param name="field">The field defined in the predefines ITF file.</param>
        /// <returns>Returns the string at the specified field.</returns>
        public string GetData(string field)
        {
            try
            {
                lock (myLock)
                {
                    var item = ItfFile.Find(field);
                    // Find throws rather than returning null, so an unknown field reaches the
                    // empty catch and returns an empty string.
                    if (item == null)
                    {
                        return string.Empty;
                    }
                    return GetData(item.Offset, item.Length);
                }
            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// Gets the data at the specified offset for the specified length.
        /// </summary>
        /// <returns>Returns the string at the specific offset and length.</returns>
        /// <param name="offset">The zero based starting offset to read at.</param>
        /// <param name="length">The length of data to read from the buffer.</param>
        /// <remarks>Returns an empty string if the length is <= 0, offset or length requested fall outside the bounds of the buffer size.</remarks>
        public string GetData(int offset, int length)
        {
            string result = string.Empty;
            if (length < 1 || offset < 0)
            {
                return result;
            }

            try
            {
                lock (myLock)
                {
                    if (offset >= DataBuffer.Length)
                    {
                        return string.Empty;
                    }
                    // A read that runs past the end of the buffer is cut short instead of failing.
                    // Offset 8 with length 5 on a 10-character buffer returns 2 characters.
                    if (offset + length < DataBuffer.Length)
                    {
                        result = DataBuffer.ToString(offset, length);
                    }
                    else
                    {
                        result = DataBuffer.ToString(offset, DataBuffer.Length - offset);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.TraceWarning(e.ToString());
            }
            return result;
        }

        /// <summary>
        /// Determines whether the specified field has been updated.
        /// </summary>
        /// <returns><c>True</c> if the specified field is dirty; otherwise, <c>false</c>.</returns>
        /// <param name="field">The field string.</param>
        public bool IsDirty(string field)
        {
            try
            {
                var item = ItfFile.Find(field);
                return IsDirty(item);
            }
            catch { }
            return false;
        }
        /// <summary>
        /// Determines whether the specified item has been updated.
        /// </summary>
        /// <returns><c>true</c> if the specified item is dirty; otherwise, <c>false</c>.</returns>
        /// <param name="item">The item.</param>
        public bool IsDirty(ITF_Item item)
        {
            try
            {
                if (item is null)
                {
                    return false;
                }
                return IsDirty(item.Offset, item.Length);
            }
            catch { }
            return false;
        }
        /// <summary>
        /// Determines whether the specified offset and length have been updated.
        /// </summary>
        /// <returns><c>true</c> if the specified offset and length are dirty; otherwise, <c>false</c>.</returns>
        /// <param name="offset">The zero based starting offset to update at.</param>
        /// <param name="length">The length.</param>
        public bool IsDirty(int offset, int length)
        {
            lock (myLock)
            {
                // Half-open overlap test: the range offset to offset plus length is dirty if it
                // meets UpdatedStart to UpdatedEnd. With no updates, the start is at its maximum
                // and every range comes out clean.
                if (offset + length <= UpdatedStart)
                {
                    return false;
                }

                if (offset >= UpdatedEnd)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Determines whether this instance is updated.
        /// </summary>
        /// <returns><c>true</c> if this instance is updated; otherwise, <c>false</c>.</returns>
        public bool IsUpdated()
        {
            lock (myLock)
            {
                return UpdatedStart < UpdatedEnd;
            }
        }

        /// <summary>
        /// Forces all locations in the data buffer to be flagged as changed/dirty.
        /// </summary>
        public void ForceUpdateAll()
        {
            lock (myLock)
            {
                UpdatedStart = 0;
                // The range is set without raising UpdateDataEvent, so subscribers are not told
                // about this change.
                UpdatedEnd = (uint)DataBuffer.Length;
            }
        }

        /// <summary>
        /// Converts this instance to a String.
        /// </summary>
        /// <returns/>
        public override string ToString()
        {
            lock (myLock)
            {
                if (cacheToString == null)
                {
                    cacheToString = DataBuffer.ToString();
                }
                return cacheToString;
            }
        }

        /// <summary>
        /// Gets the data as a dictionary.
        /// </summary>
        /// <returns>Returns a dictionary of the fields and data in the RtdBuf.</returns>
        public Dictionary<string, string> GetDataAsDictionary()
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                lock (myLock)
                {
                    if (this.ItfFile != null
                        && this.ItfFile.Items != null
                        && this.ItfFile.Items.Count > 0
                        )
                    {
                        foreach (var item in this.ItfFile.Items)
                        {
                            string dictItem = item.Name;
                            string dictData = this.GetData(item.Offset, item.Length).Trim(); // remove padding
                            // Add throws on names that differ only in case. The catch then returns
                            // only the entries added so far.
                            result.Add(dictItem, dictData);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.TraceError(e.ToString());
            }
            return result;
        }
    }

    public class DataUpdateArgs : EventArgs
    {
        public string Data { get; set; }
        public uint Offset { get; set; }
        public uint UpdatedStart { get; set; }
        public uint UpdatedEnd { get; set; }
        /// <summary>
        /// Unlike RtdBufBuilder.UpdateLength, this has no guard, but handlers only ever receive it
        /// after a write, when start is below end.
        /// </summary>
        public uint UpdateLength { get { return UpdatedEnd - UpdatedStart; } }
    }
}
