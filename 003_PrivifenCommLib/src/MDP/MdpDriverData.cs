/*
 * Keeps the byte image of one display driver and turns real-time text into it.
 * UpdateDriverFromRtdData builds a fresh zeroed buffer sized by CreateBuffer and walks
 * DriverMap.Columns, encoding each mapped character into bytes as segment bits, lookup-table
 * digits, captions or rendered team names. It then passes the result to UpdateDriverData, which
 * merges it into the stored bytes and records how far changes reach in DirtyCount. AddOutput later
 * wraps either the whole image or just the dirty prefix in an MdpOutput and resets DirtyCount.
 * Updates do nothing while DriverMap is null, and AddOutput reads AddressMap.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Privifen.CommLib.MDP
{
    public class MdpDriverData
    {
        private const byte TeamNameMessageCenterLength = 129;

        /// <summary>
        /// Last merged driver image; it is replaced only by a longer buffer, so a shorter update
        /// leaves its trailing bytes in place.
        /// </summary>
        private List<byte> _data = new List<byte>();
        private static readonly LookupTable _lookup = new LookupTable();
        private static readonly CaptionTable _captions = new CaptionTable();
        /// <summary>
        /// Shared zero-length result for BuildDriverData when there is nothing to send; AddOutput
        /// still counts such a packet as size 7.
        /// </summary>
        private static readonly byte[] _emptyArray = new byte[0];

        /// <summary>
        /// Stamped by AddOutput each time a full packet is built; stays DateTime.MinValue until
        /// then.
        /// </summary>
        public DateTime LastFull = DateTime.MinValue;

        /// <summary>
        /// When every column of a driver has one of these types, its buffer size comes from
        /// MdpOptions and any change resends the whole buffer.
        /// </summary>
        private static readonly ColumnType[] _tnmcColumnTypes = new[]
        {
            ColumnType.H_TEAM, ColumnType.H_ABBR, ColumnType.H_TEAM16,
            ColumnType.G_TEAM, ColumnType.G_ABBR, ColumnType.G_TEAM16
        };

        public IReadOnlyList<byte> Data => _data.AsReadOnly();
        public int FullCount => _data.Count;
        /// <summary>
        /// Length of the prefix of _data changed since the last AddOutput; between outputs it only
        /// grows, because UpdateDriverData keeps the maximum.
        /// </summary>
        public int DirtyCount
        {
            get; private set;
        }
        /// <summary>
        /// Set by every UpdateDriverData call and cleared only by ClearProcessed, so a caller can
        /// tell whether an update arrived since it last cleared the flag.
        /// </summary>
        public bool Processed { get; private set; }
        public AddressItem AddressMap { get; set; }
        public DriverMap DriverMap { get; set; }

        /// <summary>
        /// A longer buffer replaces everything and marks it all dirty; otherwise each differing
        /// byte is copied and DirtyCount rises to cover the highest changed index. Example with no
        /// clock and ordinary columns: stored {1,2,3,4,5}, new {1,9,3}, DirtyCount 0 gives stored
        /// {1,9,3,4,5} and DirtyCount 2. Its only caller returns early when DriverMap is null, so
        /// DriverMap is set here.
        /// </summary>
        private void UpdateDriverData(byte[] data)
        {
            Processed = true;
            if (data.Length > _data.Count)
            {
                _data.Clear();
                _data.AddRange(data);
                DirtyCount = _data.Count;
            }
            else
            {
                for (int i = 0; i < data.Length; i++)
                {
                    if (data[i] != _data[i])
                    {
                        _data[i] = data[i];
                        DirtyCount = Math.Max(i + 1, DirtyCount);
                    }
                }
                // With a clock, any change sends at least the first four bytes, capped at the
                // buffer length: DirtyCount 2 becomes 4 for a 10-byte buffer and 3 for a 3-byte
                // one.
                if (DriverMap.HasClock && DirtyCount > 0 && DirtyCount < 4)
                {
                    DirtyCount = Math.Min(4, data.Length);
                }

                // Drivers made only of team-name columns resend the whole new buffer after any
                // change, not just the changed prefix.
                if (!DriverMap.HasClock && DirtyCount > 0)
                {
                    if (DriverMap.Columns.All(c => _tnmcColumnTypes.Any(ct => ct == c.ColumnType)))
                    {
                        DirtyCount = data.Length;
                    }
                }
            }
        }

        private void ClearCount()
        {
            DirtyCount = 0;
        }

        public void ClearProcessed()
        {
            Processed = false;
        }

        public void UpdateDriverFromRtdData(string rtdBuffer)
        {
            var options = new MdpOptions();
            UpdateDriverFromRtdData(rtdBuffer, options);
        }

        /// <summary>
        /// RtdItem is a 1-based character position in rtdBuffer and DriverColumn a 1-based byte
        /// position in the driver buffer. The buffer starts zeroed on every call, so colData read
        /// back from it is nonzero only when an earlier column in the same pass wrote that byte.
        /// This lets several columns sharing one driver byte each set their own bits.
        /// </summary>
        public void UpdateDriverFromRtdData(string rtdBuffer, MdpOptions options)
        {
            if (DriverMap == null)
            {
                return;
            }

            var driverData = CreateBuffer(AddressMap, options);

            foreach (var driverColumnItem in DriverMap.Columns)
            {
                int driverIndex = driverColumnItem.DriverColumn;
                int bufIndex = driverColumnItem.RtdItem - 1;   // Convert to zero-based
                // Columns pointing past the text, or with RtdItem 0, are skipped and their bytes
                // stay zero.
                if (bufIndex >= rtdBuffer.Length || bufIndex < 0)
                {
                    continue;
                }
                char c = rtdBuffer[bufIndex];
                // Columns beyond the buffer start as zero, and the store at the end of the loop
                // only writes when driverIndex - 1 is inside the buffer.
                byte colData = (driverIndex <= driverData.Count) ? driverData[driverIndex - 1] : (byte)0;
                // Each case yields the new byte for driverIndex. Caption and team cases render
                // straight into driverData and then re-read colData, so the store below writes
                // back the rendered byte instead of a stale one.
                switch (driverColumnItem.ColumnType)
                {
                    case ColumnType.Digit:
                        // The out parameter replaces colData completely, so bits that earlier
                        // columns set on this byte are lost.
                        MdpProtocol.EncodeDigit(c, driverColumnItem.FontType == ColumnFontType.Seg8, out colData);
                        break;
                    // Segment, DP and colon columns change only the bits named by their FontType
                    // flags and leave the rest of the shared byte alone.
                    case ColumnType.Segment:
                        colData = SetNotSpace(driverColumnItem, c, colData);
                        break;
                    case ColumnType.Table:
                        SetTable(driverColumnItem, c, ref colData);
                        break;
                    case ColumnType.DP:
                        colData = SetDecimalPoint(driverColumnItem, c, colData);
                        break;
                    case ColumnType.Colon:
                        colData = SetColon(driverColumnItem, c, colData);
                        break;
                    case ColumnType.Caption:
                    case ColumnType.CAP_VB1:
                    case ColumnType.CAP_VB2:
                    case ColumnType.CAP_QTR16:
                    case ColumnType.CAP_QTR32:
                    case ColumnType.CAP_SC1:
                        // A space leaves the caption area zero; any other character draws the
                        // whole caption chosen by FontType, starting at this column.
                        if (c != ' ')
                        {
                            CopyCap(driverData, (byte)driverIndex, (byte)driverColumnItem.FontType);
                            colData = driverData[driverIndex - 1];
                        }

                        break;
                    case ColumnType.H_TEAM:
                        // Team cases overwrite driverIndex with a quarter of the buffer length.
                        // With a 96-byte buffer that is 24, so byte 23 is read back and stored
                        // unchanged.
                        driverIndex = driverData.Count() / 4;
                        // Takes up to 20 characters after bufIndex; abbreviations and two-line
                        // names take up to 10.
                        SetTeam(rtdBuffer.Substring(bufIndex, Math.Min(20, rtdBuffer.Length - bufIndex)), driverData, driverColumnItem.ColumnType, driverData.Count, options.HomeNameBold ? FontWidth.OneLine24 : FontWidth.OneLine16, options.HomeNameAlignment, out colData);
                        colData = driverData[driverIndex - 1];

                        break;
                    case ColumnType.G_TEAM:
                        driverIndex = driverData.Count() / 4;
                        SetTeam(rtdBuffer.Substring(bufIndex, Math.Min(20, rtdBuffer.Length - bufIndex)), driverData, driverColumnItem.ColumnType, driverData.Count, options.GuestNameBold ? FontWidth.OneLine24 : FontWidth.OneLine16, options.GuestNameAlignment, out colData);
                        colData = driverData[driverIndex - 1];
                        break;
                    case ColumnType.H_ABBR:
                        driverIndex = driverData.Count() / 4;
                        SetTeam(rtdBuffer.Substring(bufIndex, Math.Min(10, rtdBuffer.Length - bufIndex)), driverData, driverColumnItem.ColumnType, driverData.Count, options.HomeShortNameBold ? FontWidth.OneLine24 : FontWidth.OneLine16, options.HomeShortNameAlignment, out colData);
                        colData = driverData[driverIndex - 1];
                        break;
                    case ColumnType.G_ABBR:
                        driverIndex = driverData.Count() / 4;
                        SetTeam(rtdBuffer.Substring(bufIndex, Math.Min(10, rtdBuffer.Length - bufIndex)), driverData, driverColumnItem.ColumnType, driverData.Count, options.GuestShortNameBold ? FontWidth.OneLine24 : FontWidth.OneLine16, options.GuestShortNameAlignment, out colData);
                        colData = driverData[driverIndex - 1];
                        break;
                    case ColumnType.H_TEAM16:
                        // Two-line names keep the column's own DriverColumn as driverIndex and
                        // render across the whole buffer.
                        SetTeam16(rtdBuffer.Substring(bufIndex, Math.Min(10, rtdBuffer.Length - bufIndex)), driverData, driverColumnItem.ColumnType, driverData.Count, options.HomeNameBold ? FontWidth.TwoLine40 : FontWidth.TwoLine32, options.HomeNameAlignment, out colData);
                        colData = driverData[driverIndex - 1];
                        break;
                    case ColumnType.G_TEAM16:
                        SetTeam16(rtdBuffer.Substring(bufIndex, Math.Min(10, rtdBuffer.Length - bufIndex)), driverData, driverColumnItem.ColumnType, driverData.Count, options.GuestNameBold ? FontWidth.TwoLine40 : FontWidth.TwoLine32, options.GuestNameAlignment, out colData);
                        colData = driverData[driverIndex - 1];
                        break;
                }

                if (driverIndex <= driverData.Count)
                {
                    driverData[driverIndex - 1] = colData;
                }
            }

            UpdateDriverData(driverData.ToArray());
        }

        /// <summary>
        /// Appends at most one packet and returns its payload length plus 7, or 0 when nothing was
        /// added. A full request adds the control byte and all stored bytes and stamps LastFull;
        /// otherwise a packet goes out only while DirtyCount is positive. Example: 10 stored bytes
        /// sent in full give an 11-byte payload and a return of 18. Both paths reset DirtyCount.
        /// </summary>
        public int AddOutput(ref List<MdpOutput> outputs, byte controlByte, bool fullData, DateTime now)
        {
            int packetSize = 0;
            if (fullData)
            {
                var data = BuildDriverData(controlByte, true);
                outputs.Add(new MdpOutput
                {
                    Address = AddressMap.Address,
                    Data = data,
                    DirtyCount = 0,
                    DriverCode = AddressMap.DriverCode
                });
                packetSize += data.Length + 7;
                ClearCount();
                LastFull = now;
            }
            else if (DirtyCount > 0)
            {
                var data = BuildDriverData(controlByte);
                outputs.Add(new MdpOutput
                {
                    Address = AddressMap.Address,
                    Data = data,
                    DirtyCount = DirtyCount,
                    DriverCode = AddressMap.DriverCode
                });
                packetSize += data.Length + 7;
                ClearCount();
            }

            return packetSize;
        }

        /// <summary>
        /// Clears the mask bits of the entry chosen by FontType. For a digit it then sets the
        /// masked bits of that digit's table byte; other characters leave those bits clear. Example
        /// with a mask of 0x0F: byte 0xF0 and table byte 0x35 give 0xF0 | 0x05 = 0xF5.
        /// </summary>
        private void SetTable(ColumnItem col, char rtd, ref byte data)
        {
            var entry = _lookup[(int)col.FontType];
            byte mask = (byte)entry.Mask;
            data = (byte)(data & ~mask);    // Clear Bits
            if (rtd >= '0' && rtd <= '9')
            {
                int index = rtd - '0';
                var segData = entry.Data[index];
                byte bits = (byte)(segData & mask);
                data = (byte)(data | bits);     // Set Bits
            }
        }

        /// <summary>
        /// Any character except space or '0' turns the segments on, so both space and '0' blank
        /// them.
        /// </summary>
        private static byte SetNotSpace(ColumnItem col, char rtd, byte data)
        {
            bool isSegOn = rtd != ' ' && rtd != '0';
            return SetSegments(col, isSegOn, ref data);
        }

        private static byte SetColon(ColumnItem col, char rtd, byte data)
        {
            bool isSegOn = rtd == ':';
            return SetSegments(col, isSegOn, ref data);
        }

        private static byte SetDecimalPoint(ColumnItem col, char rtd, byte data)
        {
            bool isSegOn = rtd == '.';
            return SetSegments(col, isSegOn, ref data);
        }

        /// <summary>
        /// Each ColumnFontType flag present on the column sets or clears the Seg bit of the same
        /// name; bits with no flag are left as they are.
        /// </summary>
        private static byte SetSegments(ColumnItem col, bool isSegOn, ref byte data)
        {
            if (col.FontType.HasFlag(ColumnFontType.SA))
                SetSegment(isSegOn, (byte)Seg.SA, ref data);
            if (col.FontType.HasFlag(ColumnFontType.SB))
                SetSegment(isSegOn, (byte)Seg.SB, ref data);
            if (col.FontType.HasFlag(ColumnFontType.SC))
                SetSegment(isSegOn, (byte)Seg.SC, ref data);
            if (col.FontType.HasFlag(ColumnFontType.SD))
                SetSegment(isSegOn, (byte)Seg.SD, ref data);
            if (col.FontType.HasFlag(ColumnFontType.SE))
                SetSegment(isSegOn, (byte)Seg.SE, ref data);
            if (col.FontType.HasFlag(ColumnFontType.SF))
                SetSegment(isSegOn, (byte)Seg.SF, ref data);
            if (col.FontType.HasFlag(ColumnFontType.SG))
                SetSegment(isSegOn, (byte)Seg.SG, ref data);
            if (col.FontType.HasFlag(ColumnFontType.SH))
                SetSegment(isSegOn, (byte)Seg.SH, ref data);

            return data;
        }

        private static void SetSegment(bool isSegOn, byte seg, ref byte data)
        {
            if (isSegOn)
            {
                data = (byte)(seg | data);
            }
            else
            {
                data = (byte)(~seg & data);
            }
        }

        /// <summary>
        /// Example: DirtyCount 3 gives {controlByte, d0, d1, d2}; a full build copies every stored
        /// byte after the control byte.
        /// </summary>
        private byte[] BuildDriverData(byte controlByte = 0x00, bool fullData = false)
        {
            byte[] driverData;
            if (fullData)
            {
                if (_data.Count == 0)
                {
                    return _emptyArray;
                }
                driverData = new byte[_data.Count + 1];
                driverData[0] = controlByte;
                _data.CopyTo(driverData, 1);
            }
            else
            {
                if (DirtyCount == 0)
                {
                    return _emptyArray;
                }
                driverData = new byte[DirtyCount + 1];
                driverData[0] = controlByte;
                _data.CopyTo(0, driverData, 1, DirtyCount);
            }

            return driverData;
        }

        /// <summary>
        /// Returns the glyph's byte count, using the space glyph for characters the font lacks, and
        /// 0 for font values above TwoLine40. Two-line glyphs hold two bytes per column, as
        /// SetFont16 reads them in pairs, so their width is twice their column count.
        /// </summary>
        private byte GetFontWidth(FontWidth font, char value)
        {
            if ((int)font > (int)FontWidth.TwoLine40)
            {
                return 0;
            }
            var charTable = FontData.Fonts[font];
            if (!charTable.TryGetValue(value, out byte[] tableData))
            {
                tableData = charTable[' '];
            }
            return (byte)tableData.Length;
        }

        /// <summary>
        /// Copies a one-line glyph into buffer starting at column. It indexes without growing the
        /// list, so callers pad buffer to column plus the glyph width first. Fonts above OneLine24
        /// and columns above 129 are ignored.
        /// </summary>
        private void SetFont(List<byte> buffer, byte column, FontWidth font, char value)
        {
            byte columnIndex = column;
            if (columnIndex < 0 || columnIndex > 129)
            {
                return;
            }

            if ((int)font > (int)FontWidth.OneLine24)
            {
                return;
            }
            var charTable = FontData.Fonts[font];
            if (!charTable.TryGetValue(value, out byte[] tableData))
            {
                tableData = charTable[' '];
            }

            int i = 0;
            for (int len = tableData.Length; len > 0; len--)
            {
                buffer[columnIndex] = tableData[i];
                columnIndex++;
                i++;
            }
        }

        /// <summary>
        /// Writes a two-line glyph as byte pairs inside 16-byte blocks, whose first eight bytes
        /// hold one line and last eight the other. The first byte of each pair goes at the current
        /// position and the second eight bytes on. On reaching offset 8 of a block the position
        /// jumps to the next block: position 7 writes bytes 7 and 15, then moves to 16 and writes
        /// 16 and 24. Pads buffer itself.
        /// </summary>
        private void SetFont16(List<byte> buffer, byte column, FontWidth font, char value)
        {
            byte columnIndex = column;
            if (columnIndex < 0 || columnIndex >= 160)
            {
                return;
            }

            if ((int)font < (int)FontWidth.TwoLine32 || (int)font > (int)FontWidth.TwoLine40)
            {
                return;
            }
            var charTable = FontData.Fonts[font];
            if (!charTable.TryGetValue(value, out byte[] tableData))
            {
                tableData = charTable[' '];
            }
            int i = 0;
            for (int len = tableData.Length; len > 0; len -= 2)
            {
                while (buffer.Count <= columnIndex + 8)
                {
                    buffer.Add(0);
                }
                buffer[columnIndex] = tableData[i];
                buffer[columnIndex + 8] = tableData[i + 1];
                columnIndex++;
                if (((columnIndex & 0x0F) >= 8))
                    columnIndex += 8;
                i += 2;
            }
        }

        /// <summary>
        /// Draws the caption text numbered caption from the 0-based form of column on. A space
        /// moves one byte without writing. Each glyph pads driverData as needed, so a caption can
        /// grow the buffer past its created size. Glyphs are packed with no gap between them,
        /// unlike team names.
        /// </summary>
        private void CopyCap(List<byte> driverData, byte column, byte caption)
        {
            int index = column - 1;
            if (caption > _captions.Length) return;
            string text = _captions[caption].Text;
            CaptionTableEntry captionTableEntry = _captions[caption];
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == ' ')
                {
                    index++;
                    continue;
                }
                byte width = GetFontWidth(captionTableEntry.Font, text[i]);
                while (driverData.Count < index + width)
                {
                    driverData.Add(0);
                }
                SetFont(driverData, (byte)index, captionTableEntry.Font, text[i]);
                index += width;
            }
        }

        /// <summary>
        /// One-line names split the buffer in halves: home types use bytes 0 to half minus 1 and
        /// guest types the rest, each aligned within its half. Example: a 96-byte buffer gives home
        /// 0 to 47 and guest 48 to 95, 48 bytes each. The out value is the buffer's last byte,
        /// which the caller replaces.
        /// </summary>
        private void SetTeam(string teamName, List<byte> driverData, ColumnType columnType, int displaySize, FontWidth fontWidth, HorizontalAlignment alignment, out byte colData)
        {
            int teamZeroBase = 0;
            int teamEnd = displaySize - 1;
            int teamSize = displaySize;
            switch (columnType)
            {
                case ColumnType.H_TEAM:
                case ColumnType.H_ABBR:
                    teamSize = displaySize / 2;
                    teamEnd = (displaySize / 2) - 1;
                    break;
                case ColumnType.G_TEAM:
                case ColumnType.G_ABBR:
                    teamSize = displaySize / 2;
                    teamZeroBase = displaySize / 2;
                    teamEnd = displaySize - 1;
                    break;
            }

            var driver = SetTeamText(teamName.Trim(), fontWidth, teamSize);
            AlignTeamText(alignment, driverData, driver, teamZeroBase, teamEnd);
            colData = driverData[displaySize - 1];
        }

        /// <summary>
        /// Two-line names use the whole buffer as one region for both home and guest types.
        /// </summary>
        private void SetTeam16(string teamName, List<byte> driverData, ColumnType columnType, int displaySize, FontWidth fontWidth, HorizontalAlignment alignment, out byte colData)
        {
            int teamZeroBase = 0;
            int teamEnd = displaySize - 1;
            int teamSize = displaySize;

            var driver = SetTeamText16(teamName.Trim(), fontWidth, teamSize);
            AlignTeamText16(alignment, driverData, driver, teamZeroBase, teamEnd);
            colData = driverData[displaySize - 1];
        }

        /// <summary>
        /// Text larger than the region is dropped and the area stays as it was. Left starts at
        /// column 0; Right and centre compute a column count from halved byte lengths, since each
        /// column takes two bytes. The loop below turns that count into a block offset, skipping
        /// second-line bytes: a count of 10 becomes offset 18.
        /// </summary>
        private void AlignTeamText16(HorizontalAlignment alignment, List<byte> driverData, List<byte> textBuffer, int startColumn, int endColumn)
        {
            if (textBuffer.Count > endColumn - startColumn + 1)
            {
                return;
            }

            int columnIndex = 0;
            switch (alignment)
            {
                case HorizontalAlignment.Left:
                    break;
                case HorizontalAlignment.Right:
                    columnIndex = ((endColumn - textBuffer.Count) / 2) + 2;
                    break;

                default:
                    columnIndex = startColumn + 1 + (((endColumn/2) - startColumn - textBuffer.Count / 2) / 2);
                    break;
            }

            int i = 0;
            while (columnIndex > 0)
            {
                i++;
                columnIndex--;
                if ((i & 0x0F) >= 8)
                    i += 8;
            }

            columnIndex = i;
            int textIndex = 0;
            // Copies byte pairs until either pair would pass the end of its list; both indexes
            // skip to the next block at offset 8.
            while (((textIndex + 8) < textBuffer.Count) && ((columnIndex + 8) < driverData.Count))
            {
                driverData[columnIndex] = textBuffer[textIndex];
                driverData[columnIndex + 8] = textBuffer[textIndex + 8];
                columnIndex++;
                textIndex++;
                if ((columnIndex & 0x0F) >= 8)  // check for top line
                    columnIndex += 8;
                if ((textIndex & 0x0F) >= 8)
                    textIndex += 8;
            }
        }

        /// <summary>
        /// Each space adds one blank byte, and each glyph is followed by one blank byte unless it
        /// is the last character. Rendering stops at the first glyph whose own bytes would not fit.
        /// Example with 5-byte glyphs: "AB" gives A at 0 to 4, a gap at 5 and B at 6 to 10, 11
        /// bytes in all.
        /// </summary>
        private List<byte> SetTeamText(string teamText, FontWidth fontWidth, int displaySize)
        {
            var textBuffer = new List<byte>();

            int column = 0;
            int size = displaySize;
            for (int i = 0; i < teamText.Length; i++)
            {
                if (teamText[i] == ' ')
                {
                    column++;
                    textBuffer.Add(0);      // Spaces are always filled
                    continue;
                }

                byte width = GetFontWidth(fontWidth, teamText[i]);
                if (column + width > size)
                {
                    break;
                }

                while (textBuffer.Count < column + width)
                {
                    textBuffer.Add(0);
                }
                SetFont(textBuffer, (byte)column, fontWidth, teamText[i]);
                if (i < teamText.Length - 1)
                {
                    column++;
                    textBuffer.Add(0);      // Character spacing
                }
                column += width;
            }

            // Spaces and gaps are not size-checked, so the list is cut back to size here.
            if (textBuffer.Count > size)
            {
                textBuffer.RemoveRange(size, textBuffer.Count - size);
            }

            return textBuffer;
        }

        /// <summary>
        /// Lays text out in the 16-byte block layout used by SetFont16. Spaces and gaps move the
        /// position one column without adding bytes. A glyph moves it one column per byte pair,
        /// jumping to the next block at offset 8. Unlike the one-line version, the result is not
        /// trimmed.
        /// </summary>
        private List<byte> SetTeamText16(string teamText, FontWidth fontWidth, int displaySize)
        {
            var textBuffer = new List<byte>();

            int column = 0;
            int size = displaySize;
            for (int i = 0; i < teamText.Length; i++)
            {
                if (teamText[i] == ' ')
                {
                    column++;
                    if ((column & 0x0F) >= 8)
                        column += 8;

                    continue;
                }

                byte width = GetFontWidth(fontWidth, teamText[i]);
                if (column + width > size)
                {
                    break;
                }

                while (textBuffer.Count < column + width)
                {
                    textBuffer.Add(0);
                }
                SetFont16(textBuffer, (byte)column, fontWidth, teamText[i]);
                while(width > 0)
                {
                    column++;
                    width -= 2;
                    if ((column & 0x0F) >= 8)
                        column += 8;
                }

                if (i < teamText.Length - 1)
                {
                    column++;
                    if ((column & 0x0F) >= 8)
                        column += 8;
                }
            }

            return textBuffer;
        }

        /// <summary>
        /// Writes text into bytes startColumn to endColumn and zeroes the rest of that range. Left
        /// starts at startColumn and Right ends at endColumn. Any other alignment centres with the
        /// extra byte before: range 0 to 47 with 11 bytes starts at 1 + (47 - 11) / 2 = 19, leaving
        /// 19 blank bytes before and 18 after. Text longer than the range leaves it unchanged.
        /// </summary>
        private void AlignTeamText(HorizontalAlignment alignment, List<byte> driverData, List<byte> textBuffer, int startColumn, int endColumn)
        {
            if (textBuffer.Count > endColumn - startColumn + 1)
            {
                return;
            }

            int columnIndex = startColumn;
            switch (alignment)
            {
                case HorizontalAlignment.Left:
                    break;
                case HorizontalAlignment.Right:
                    columnIndex = endColumn - textBuffer.Count + 1;
                    break;
                default:
                    columnIndex = startColumn + 1 + ((endColumn - startColumn - textBuffer.Count) / 2);
                    break;
            }

            for (int i = startColumn; i < columnIndex; i++)
            {
                driverData[i] = 0;
            }
            for (int i = columnIndex; i < columnIndex + textBuffer.Count && i <= endColumn; i++)
            {
                driverData[i] = textBuffer[i - columnIndex];
            }
            for (int i = columnIndex + textBuffer.Count; i <= endColumn; i++)
            {
                driverData[i] = 0;
            }
        }

        /// <summary>
        /// Returns a zero-filled list. Team-name-only drivers at the two team-name addresses use
        /// twice the configured widths, 96 and 64 bytes by default; every other driver uses the
        /// address's MaxSize.
        /// </summary>
        private List<byte> CreateBuffer(AddressItem address, MdpOptions options)
        {
            int bufferSize;
            if (DriverMap.Columns.All(c => _tnmcColumnTypes.Any(ct => ct == c.ColumnType)))
            {
                switch (address.Address)
                {
                    case MdpProtocol.TeamNameAddress:
                        bufferSize = options.TeamNameWidth * 2;
                        break;
                    case MdpProtocol.TeamNameMCAddress:
                        bufferSize = options.TeamShortNameWidth * 2;
                        break;
                    default:
                        bufferSize = address.MaxSize;
                        break;
                }
            }
            else
            {
                bufferSize = address.MaxSize;
            }
            var buffer = new List<byte>(bufferSize);
            for (int i = 0; i < bufferSize; i++)
            {
                buffer.Add(0);
            }

            return buffer;
        }
    }
}
