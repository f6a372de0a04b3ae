/*
 * Reads and writes values in a text file made of [section] header lines and key=value lines. Each
 * typed reader goes through ReadString, which finds a line through FindKey and FindSection. Each
 * typed writer turns its value into invariant text and goes through WriteValue, which also deletes
 * keys and sections. The Section property supplies the section for every overload that leaves it
 * out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Privifen.CommLib.INI
{
    /// <summary>
    /// An Ini file read and written in managed code. As with the Windows profile functions, every
    /// call reads or writes the file itself: nothing is cached between calls. Section and key names
    /// ignore case, a missing file or key gives the default, and a write creates what is missing.
    /// </summary>
    public class IniFile : IIniFile
    {
        /// <summary>
        /// The filename can be set later through Filename, which every call reads again.
        /// </summary>
        public IniFile() : this(string.Empty)
        {
        }

        public IniFile(string filename)
        {
            Filename = filename;
        }

        public string Filename { get; set; }

        /// <summary>
        /// Starts as null. A null section matches no header, so reads through the short overloads
        /// give their defaults until it is set.
        /// </summary>
        public string Section { get; set; }

        public bool DeleteKey(string key) => DeleteKey(Section, key);

        /// <summary>
        /// Returns true even when the key was missing, because the file is still written back.
        /// </summary>
        public bool DeleteKey(string section, string key) => WriteValue(section, key, null);

        /// <summary>
        /// A null key tells WriteValue to remove the header along with all of the section's lines.
        /// </summary>
        public bool DeleteSection(string section) => WriteValue(section, null, null);

        public ArrayList GetSectionNames()
        {
            var names = new ArrayList();
            // Headers are listed in file order and duplicates are kept.
            foreach (string line in ReadLines())
            {
                string name = SectionName(line);
                if (name != null)
                {
                    names.Add(name);
                }
            }
            return names;
        }

        public string[] ReadSection(string section)
        {
            var keys = new List<string>();
            List<string> lines = ReadLines();
            // For a missing section, start is -1, so the loop stops at once and the result is an
            // empty array.
            int start = FindSection(lines, section, out int end);
            for (int i = start; start >= 0 && i < end; i++)
            {
                int equals = lines[i].IndexOf('=');
                // Only lines that have at least one character before their first '=' count as
                // keys.
                if (equals > 0)
                {
                    keys.Add(lines[i].Substring(0, equals).Trim());
                }
            }
            return keys.ToArray();
        }

        public string ReadString(string key) => ReadString(Section, key);

        public string ReadString(string section, string key) => ReadString(section, key, string.Empty);

        public string ReadString(string section, string key, string defVal)
        {
            List<string> lines = ReadLines();
            // Finds only the first matching key inside the first section whose name matches.
            int line = FindKey(lines, section, key, out _, out _);
            if (line < 0)
            {
                return defVal;
            }

            // The value is everything after the first '=', trimmed, so "a = b=c " reads as "b=c".
            string value = lines[line].Substring(lines[line].IndexOf('=') + 1).Trim();
            // Quotes around the whole value are removed, as the profile functions do.
            if (value.Length > 1 && value[0] == '"' && value[value.Length - 1] == '"')
            {
                value = value.Substring(1, value.Length - 2);
            }
            return value;
        }

        public bool ReadBoolean(string key) => ReadBoolean(Section, key, false);

        public bool ReadBoolean(string key, bool defVal) => ReadBoolean(Section, key, defVal);

        public bool ReadBoolean(string section, string key) => ReadBoolean(section, key, false);

        public bool ReadBoolean(string section, string key, bool defVal)
        {
            // A null default tells a missing key apart from an empty value.
            string value = ReadString(section, key, null);
            // Accepts "true" or "false" in any case. Otherwise any whole number counts, with
            // non-zero meaning true, so "2" reads as true and "0" as false. Any other text, or a
            // missing key, gives the default.
            if (bool.TryParse(value, out bool result))
            {
                return result;
            }
            return long.TryParse(value, out long number) ? number != 0 : defVal;
        }

        public int ReadInteger(string key) => ReadInteger(Section, key, 0);

        public int ReadInteger(string key, int defVal) => ReadInteger(Section, key, defVal);

        public int ReadInteger(string section, string key) => ReadInteger(section, key, 0);

        public int ReadInteger(string section, string key, int defVal)
        {
            // Parsed with the invariant culture, which allows surrounding whitespace and a leading
            // sign. A number outside int's range gives the default.
            return int.TryParse(ReadString(section, key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : defVal;
        }

        public long ReadLong(string key) => ReadLong(Section, key, 0);

        public long ReadLong(string key, long defVal) => ReadLong(Section, key, defVal);

        public long ReadLong(string section, string key) => ReadLong(section, key, 0);

        public long ReadLong(string section, string key, long defVal)
        {
            return long.TryParse(ReadString(section, key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out long value) ? value : defVal;
        }

        public byte[] ReadByteArray(string key) => ReadByteArray(Section, key);

        /// <summary>
        /// Byte arrays are kept as two hex digits a byte; a missing key gives null.
        /// </summary>
        public byte[] ReadByteArray(string section, string key)
        {
            string value = ReadString(section, key, null);
            if (value == null)
            {
                return null;
            }

            // An empty value gives an empty array. An odd length drops the last character, so
            // "ABC" gives the single byte 0xAB. A pair that is not hex makes byte.Parse throw.
            var bytes = new byte[value.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = byte.Parse(value.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return bytes;
        }

        public bool Write(string key, bool value) => Write(Section, key, value);

        /// <summary>
        /// bool.ToString writes "True" or "False", and ReadBoolean parses either back.
        /// </summary>
        public bool Write(string section, string key, bool value) => WriteValue(section, key, value.ToString());

        public bool Write(string key, byte[] value) => Write(Section, key, value);

        public bool Write(string section, string key, byte[] value) => Write(section, key, value, 0, value.Length);

        public bool Write(string section, string key, byte[] value, int offset, int length)
        {
            // BitConverter.ToString gives "AB-CD", and removing the dashes leaves "ABCD", the form
            // that ReadByteArray parses.
            return WriteValue(section, key, BitConverter.ToString(value, offset, length).Replace("-", string.Empty));
        }

        public bool Write(string key, int value) => Write(Section, key, value);

        public bool Write(string section, string key, int value) => WriteValue(section, key, value.ToString(CultureInfo.InvariantCulture));

        public bool Write(string key, long value) => Write(Section, key, value);

        public bool Write(string section, string key, long value) => WriteValue(section, key, value.ToString(CultureInfo.InvariantCulture));

        public bool Write(string key, string value) => Write(Section, key, value);

        /// <summary>
        /// A null string deletes the key, just as DeleteKey does.
        /// </summary>
        public bool Write(string section, string key, string value) => WriteValue(section, key, value);

        /// <summary>
        /// Writes one value: a null key removes the whole section, a null value removes the key.
        /// </summary>
        private bool WriteValue(string section, string key, string value)
        {
            try
            {
                // The whole file is read into a list of lines, changed there, and written back
                // whole at the end.
                List<string> lines = ReadLines();
                int line = FindKey(lines, section, key, out int start, out int end);
                if (key == null)
                {
                    if (start >= 0)
                    {
                        lines.RemoveRange(start - 1, end - start + 1);
                    }
                }
                else if (value == null)
                {
                    if (line >= 0)
                    {
                        // Only the first matching line is removed. A duplicate of the key later in
                        // the section then becomes the one that is read.
                        lines.RemoveAt(line);
                    }
                }
                else if (line >= 0)
                {
                    // The line is rebuilt as key=value, which drops its old spacing and takes the
                    // key's case from this call.
                    lines[line] = key + "=" + value;
                }
                else if (start >= 0)
                {
                    // A new key goes after the section's last entry, before any blank lines.
                    while (end > start && lines[end - 1].Trim().Length == 0)
                    {
                        end--;
                    }
                    // With entries at 3 and 4, a blank line at 5 and the next header at 6, end
                    // moves from 6 to 5, so the key goes in at 5 and the blank line stays after
                    // it.
                    lines.Insert(end, key + "=" + value);
                }
                else
                {
                    // A missing section is added at the end of the file together with its key.
                    lines.Add("[" + section + "]");
                    lines.Add(key + "=" + value);
                }

                // Uses the same encoding as ReadLines, so text reads back as it was written.
                File.WriteAllLines(Filename, lines, Encoding.Default);
                return true;
            }
            catch (IOException)
            {
                // Only I/O and access errors become false. Any other exception reaches the caller.
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        private List<string> ReadLines()
        {
            // A missing file reads as no lines, so reads give their defaults and the first write
            // creates the file.
            return File.Exists(Filename) ? new List<string>(File.ReadAllLines(Filename, Encoding.Default)) : new List<string>();
        }

        private static string SectionName(string line)
        {
            string text = line.Trim();
            // "[ Main ]" gives "Main", and any other line gives null.
            return text.StartsWith("[") && text.EndsWith("]") ? text.Substring(1, text.Length - 2).Trim() : null;
        }

        /// <summary>
        /// Gives the lines from start to end (exclusive) that hold the section's entries; start is
        /// -1 when the section is missing.
        /// </summary>
        private static int FindSection(List<string> lines, string section, out int end)
        {
            // start stays -1 until a matching header is seen. The next header after it sets end
            // and stops the loop, and with no later header, end stays at the line count.
            int start = -1;
            end = lines.Count;
            for (int i = 0; i < lines.Count; i++)
            {
                string name = SectionName(lines[i]);
                if (name == null)
                {
                    continue;
                }
                if (start >= 0)
                {
                    end = i;
                    break;
                }
                if (string.Equals(name, section, StringComparison.OrdinalIgnoreCase))
                {
                    start = i + 1;
                }
            }
            return start;
        }

        private static int FindKey(List<string> lines, string section, string key, out int start, out int end)
        {
            start = FindSection(lines, section, out end);
            // Keys are trimmed and compared ignoring case, so " Port =1" matches "port". A null
            // key skips the search, so WriteValue still gets the section's bounds when it deletes
            // a section.
            for (int i = start; start >= 0 && key != null && i < end; i++)
            {
                int equals = lines[i].IndexOf('=');
                if (equals > 0 && string.Equals(lines[i].Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
