using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Privifen.CommLib
{
    /// <summary>
    /// Raw Full file spec bytes for capture file seen in the D:\SIGN directory of the LED Sign
    /// </summary>
    public class ErtdCaptureFileSpec
    {
        /// <summary>
        /// Starting frame of the file to play back, if 0 play from the first frame
        /// </summary>
        public uint FrameNumber { get; set; }
        /// <summary>
        /// Drive letter as shown in the file explorer of the LED sign
        /// </summary>
        public char DriveLetter { get; set; } = 'C';   //Sign drive letter.  This is always C on signs.
        /// <summary>
        /// Library of the file.  i.e. MEMORY or TEMP
        /// </summary>
        public string Library { get; set; } = string.Empty;  //MEMORY, TEMP
        /// <summary>
        /// Name of the capture file or message file
        /// </summary>
        public string Filename { get; set; } = string.Empty;

        public ErtdCaptureFileSpec() { }

        public override string ToString()
        {
            // Fields are space-separated in drive, library, name, frame order, e.g. 'C', "TEMP",
            // "A", 5 gives "C TEMP A 5"; an empty Library leaves two adjacent spaces.
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1} {2} {3}", DriveLetter, Library, Filename, FrameNumber);
        }
    }
    /// <summary>
    /// Raw data attribute of capture file playback
    /// </summary>
    public class ErtdBlankData
    {
        /// <summary>
        /// The ertd offset of the blank data.  This can be the sign number, a sign port, or a scale factor
        /// </summary>
        public uint Offset { get; set; }
        /// <summary>
        /// The length of the blank data.
        /// </summary>
        public uint Length { get; set; }
        public ErtdBlankData() { }
        public ErtdBlankData(uint offset, uint length)
        {
            this.Offset = offset;
            this.Length = length;
        }
        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} {1}", this.Offset, this.Length);
        }
    }
    /// <summary>
    /// File spec used in the request play file command 
    /// </summary>
    public class RequestPlayFile
    {
        /// <summary>
        /// ERTD offset that defines the sign number, or sign port, or Layout that the packet will be aimed to
        /// </summary>
        public uint SignNumber { get; set; }
        /// <summary>
        /// See DisplayMode Enum for complete list, used to determine display mode of a file
        /// </summary>
        public DisplayMode DisplayMode { get; set; }
        /// <summary>
        /// Defines how many times a file should playback
        /// </summary>
        public uint TimesToDisplay { get; set; }
        /// <summary>
        /// Starting frame of the file to play back, if 0 play from the first frame
        /// </summary>
        public uint FrameNumber { get; set; }
        /// <summary>
        /// Drive letter as shown in the file explorer of the LED sign
        /// </summary>
        public char DriveLetter { get; set; } = 'C';
        /// <summary>
        /// Library of the file.  i.e. MEMORY or TEMP
        /// </summary>
        public string Library { get; set; } = string.Empty;
        /// <summary>
        /// Name of the capture file or message file
        /// </summary>
        public string Filename { get; set; } = string.Empty;
        public RequestPlayFile() { }
        /// <summary>
        /// Copies every property one by one. A property added to this class must also be added
        /// here, or copies will carry its default.
        /// </summary>
        public RequestPlayFile Copy()
        {
            return new RequestPlayFile() { DisplayMode = this.DisplayMode, DriveLetter = this.DriveLetter, Filename = this.Filename, FrameNumber = this.FrameNumber, Library = this.Library, SignNumber = this.SignNumber, TimesToDisplay = this.TimesToDisplay };
        }
    }
    public class ErtdListName
    {
        public string Name { get; set; } = string.Empty;
        public ErtdListName() { }
        public override string ToString()
        {
            return this.Name;
        }
    }
    public class ErtdListNameDateTimeSize : ErtdListName
    {
        public long Size { get; set; }
        public DateTime DateTime { get; set; } = DateTime.MinValue;
        public ErtdListNameDateTimeSize() { }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(this.Name + ", ");
            // Date and time follow the current culture while Size uses the invariant one; an unset
            // record prints DateTime.MinValue.
            sb.Append(this.DateTime.ToShortDateString() + " " + this.DateTime.ToShortTimeString() + ", ");
            sb.Append(this.Size.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return sb.ToString();
        }
    }
    public class ErtdListNameDateTimeSizeFrames : ErtdListNameDateTimeSize
    {
        public uint Frames { get; set; }
        public ErtdListNameDateTimeSizeFrames() { }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(this.Name + ", ");
            sb.Append(this.DateTime.ToShortDateString() + " " + this.DateTime.ToShortTimeString() + ", ");
            sb.Append(this.Size.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", ");
            sb.Append(this.Frames.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return sb.ToString();
        }
    }

    public static class ERTDListDataFactory
    {
        /// <summary>
        /// Parses tab-separated lines of number, name and position into records, one per line.
        /// Fields beyond the third are ignored, and missing trailing fields are left unassigned.
        /// Null input throws.
        /// </summary>
        public static ERTDIntListDataRecord[] CreateDataRecords(string rawData)
        {
            if (rawData == null)
            {
                throw new ArgumentNullException("rawData");
            }
            //The protocols use both \n and \r\n, use \n to parse
            List<ERTDIntListDataRecord> recordList = new List<ERTDIntListDataRecord>();
            // Normalising \r\n to \n first lets both line endings split the same way. Trim drops
            // leading and trailing blank lines, but empty or whitespace-only input still yields
            // one record with an empty Number.
            string[] lines = rawData.Replace("\r\n", "\n").Trim().Split(new char[] { '\n' });
            foreach (string line in lines)
            {
                string[] fields = line.Split(new char[] { '\t' });
                ERTDIntListDataRecord record = new ERTDIntListDataRecord();
                if (fields.Length >= 1)
                {
                    record.Number = fields[0].Trim();
                }
                if (fields.Length >= 2)
                {
                    record.Name = fields[1].Trim();
                }
                if (fields.Length >= 3)
                {
                    record.Position = fields[2].Trim();
                }
                recordList.Add(record);
            }
            return recordList.ToArray();
        }

        /// <summary>
        /// Writes records in the format CreateDataRecords reads, with each line ending in \r\n. The
        /// array and every Number must be non-null.
        /// </summary>
        public static string CreateDataRecordsFlatFile(ERTDIntListDataRecord[] records)
        {
            StringBuilder sb = new StringBuilder();
            foreach (ERTDIntListDataRecord record in records)
            {
                sb.Append(record.Number.ToString());
                if (record.Name != null)
                {
                    sb.Append('\t');
                    sb.Append(record.Name.ToString());
                    // Position is written only after a Name because fields are positional; a
                    // Position without a Name would be read back as the Name.
                    if (record.Position != null)
                    {
                        sb.Append('\t');
                        sb.Append(record.Position.ToString());
                    }
                }
                sb.Append("\r\n");
            }
            return sb.ToString();
        }
    }
}
