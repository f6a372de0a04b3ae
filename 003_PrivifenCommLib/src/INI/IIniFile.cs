using System;
using System.Linq;
using System.Collections;

namespace Privifen.CommLib.INI
{
    /// <summary>
    /// Defines the expected operations, functions and properties of a Ini file type.
    /// This type of file is a commonly used file in windows based systems and may have multiple
    /// uses. A good use is to keep settings centrally located so that they can be retrieved
    /// and modified when the user configures their settings.
    /// </summary>
    public interface IIniFile
    {
        /// <summary>
        /// Deletes the specified key within the currently selected section.
        /// </summary>
        /// <param name="key">The name of the key being deleted.</param>
        /// <returns>True if the key was successfully deleted; False otherwise.</returns>
        bool DeleteKey(string key);

        /// <summary>
        /// Deletes the specified key.
        /// </summary>
        /// <param name="section">The name of the section that the specified key is in.</param>
        /// <param name="key">The name of the key being deleted.</param>
        /// <returns>True if the key was successfully deleted; False otherwise.</returns>
        bool DeleteKey(string section, string key);

        /// <summary>
        /// Deletes the specified section.
        /// </summary>
        /// <param name="section">The name of the section being deleted.</param>
        /// <returns>True if the specified section was successfully deleted; False otherwise.</returns>
        bool DeleteSection(string section);

        /// <summary>
        /// Gets or sets the Filename of the Ini.
        /// </summary>
        /// <value>The Filename of the Ini.</value>
        string Filename { get; set; }

        /// <summary>
        /// Gets a list of all the sections within the ini file.
        /// </summary>
        ArrayList GetSectionNames();

        /// <summary>
        /// Returns a <see cref="Boolean"/> value from the currently selected section.
        /// </summary>
        /// <param name="key">The name of the key.</param>
        /// <returns>A <see cref="Boolean"/> value;</returns>
        bool ReadBoolean(string key);

        /// <summary>
        /// Returns a <see cref="Boolean"/> value from the currently selected section.
        /// </summary>
        /// <param name="key">The name of the key.</param>
        /// <param name="defVal">The default value to use if the key does not exist.</param>
        /// <returns>A <see cref="Boolean"/> value from the currently selected section; if the value is not found,
        /// the then specified default value is returned.</returns>
        bool ReadBoolean(string key, bool defVal);

        /// <summary>
        /// Returns a <see cref="Boolean"/> value from the specified section.
        /// </summary>
        /// <param name="section">The name of the section.</param>
        /// <param name="key">The name of the key.</param>
        /// <returns>A <see cref="Boolean"/> value from the specified section.</returns>
        bool ReadBoolean(string section, string key);

        /// <summary>
        /// Returns a <see cref="Boolean"/> value from the specified section.
        /// </summary>
        /// <param name="section">The name of the section.</param>
        /// <param name="key">The name of the key.</param>
        /// <param name="defVal">The default value to use if the key does not exist.</param>
        /// <returns>A <see cref="Boolean"/> value.</returns>
        bool ReadBoolean(string section, string key, bool defVal);

        /// <summary>
        /// Reads the byte array.
        /// </summary>
        /// <param name="key">The key.</param>
        byte[] ReadByteArray(string key);

        /// <summary>
        /// Reads the byte array.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="key">The key.</param>
        byte[] ReadByteArray(string section, string key);

        /// <summary>
        /// Returns a <see cref="Int32"/> value from the currently selected section.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>A <see cref="Int32"/> value.</returns>
        int ReadInteger(string key);

        /// <summary>
        /// Returns a <see cref="Int32"/> value from the currently selected section.
        /// </summary>
        /// <param name="key">The name of the key.</param>
        /// <param name="defVal">The default value to use if the key does not exist.</param>
        /// <returns>A <see cref="Int32"/> value.</returns>
        int ReadInteger(string key, int defVal);

        /// <summary>
        /// Returns a <see cref="Int32"/> value from the specified section and key.
        /// </summary>
        /// <param name="section">The name of the section.</param>
        /// <param name="key">The name of the key.</param>
        /// <returns>A <see cref="Int32"/> value.</returns>
        int ReadInteger(string section, string key);

        /// <summary>
        /// Returns a <see cref="Int32"/> value from the specified section and key.
        /// </summary>
        /// <param name="section">The name of the section.</param>
        /// <param name="key">The name of the key.</param>
        /// <param name="defVal">The default value to use if the key does not exist.</param>
        /// <returns>A <see cref="Int32"/> value.</returns>
        int ReadInteger(string section, string key, int defVal);

        /// <summary>
        /// Reads the long.
        /// </summary>
        /// <param name="key">The key.</param>
        long ReadLong(string key);

        /// <summary>
        /// Reads the long.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="defVal">The def val.</param>
        long ReadLong(string key, long defVal);

        /// <summary>
        /// Reads the long.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="key">The key.</param>
        long ReadLong(string section, string key);

        /// <summary>
        /// Reads the long.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="key">The key.</param>
        /// <param name="defVal">The def val.</param>
        long ReadLong(string section, string key, long defVal);

        /// <summary>
        /// Returns an array of strings that represent the keys contained in the specified section.
        /// </summary>
        /// <param name="section">The name of the section.</param>
        /// <returns>An array of string.</returns>
        string[] ReadSection(string section);

        /// <summary>
        /// Returns a <see cref="System.String"/> value from the currently selected section.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>A <see cref="System.String"/> value.</returns>
        string ReadString(string key);

        /// <summary>
        /// Returns a <see cref="System.String"/> value from the specified section.
        /// </summary>
        /// <param name="section">The name of the section.</param>
        /// <param name="key">The key.</param>
        /// <returns>A <see cref="System.String"/> value.</returns>
        string ReadString(string section, string key);

        /// <summary>
        /// Returns a <see cref="System.String"/> value from the specified section.
        /// </summary>
        /// <param name="section">The name of the section.</param>
        /// <param name="key">The key.</param>
        /// <param name="defVal">The default value to use if the key does not exist.</param>
        /// <returns>A <see cref="System.String"/> value.</returns>
        string ReadString(string section, string key, string defVal);

        /// <summary>
        /// Gets or sets the currently selected Section.
        /// </summary>
        /// <value>The currently selected Section.</value>
        string Section { get; set; }

        /// <summary>
        /// Sets a new value in the current section and with the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value to write.</param>
        /// <returns>True if the write is successful, False otherwise.</returns>
        bool Write(string key, bool value);

        /// <summary>
        /// Sets a new value in the target section and with the specified key.
        /// </summary>
        /// <param name="section">The name of the section.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value to write.</param>
        /// <returns>True if the write is successful, False otherwise.</returns>
        bool Write(string section, string key, bool value);

        /// <summary>
        /// Writes the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>True if the write is successful, False otherwise.</returns>
        bool Write(string key, byte[] value);

        /// <summary>
        /// Writes the specified section.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>True if the write is successful, False otherwise.</returns>
        bool Write(string section, string key, byte[] value);

        /// <summary>
        /// Writes the specified section.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="length">The length.</param>
        /// <returns>True if the write is successful, False otherwise.</returns>
        bool Write(string section, string key, byte[] value, int offset, int length);

        /// <summary>
        /// Writes the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        bool Write(string key, int value);

        /// <summary>
        /// Writes the specified section.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>True if the write is successful, False otherwise.</returns>
        bool Write(string section, string key, int value);

        /// <summary>
        /// Writes the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>True if the write is successful, False otherwise.</returns>
        bool Write(string key, long value);

        /// <summary>
        /// Writes the specified section.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns>True if the write is successful, False otherwise.</returns>
        bool Write(string section, string key, long value);

        /// <summary>
        /// Sets a new value in the current section and with the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value to write.</param>
        /// <returns>True if the write is successful, False otherwise.</returns>
        bool Write(string key, string value);

        /// <summary>
        /// Sets a new value in the target section and with the specified key.
        /// </summary>
        /// <param name="section">The name of the section.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value to write.</param>
        /// <returns>True if the write is successful, False otherwise.</returns>
        bool Write(string section, string key, string value);
    }
}
