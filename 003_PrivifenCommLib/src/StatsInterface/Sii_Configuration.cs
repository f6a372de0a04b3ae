using System;

namespace Privifen.CommLib.StatsInterface
{
    /// <summary>
    /// Configuration Data in byte array size, and beginning/ending points of fields.
    /// </summary>
    public class SII_Configuration
    {
        /// <summary>
        /// Label of the combobox controls starting from 0
        /// </summary>
        public string ComboBox1Label { get; set; } = "Guest:";

        /// <summary>
        /// Label of the combobox controls starting from 0
        /// </summary>
        public string ComboBox2Label { get; set; } = "Home:";

        /// <summary>
        /// If used, must be separated from the rest of the player fields.
        /// </summary>
        public string ComboBoxField { get; set; } = string.Empty;

        /// <summary>
        /// Request Command of Data Byte Value, 801 by default.
        /// Not required to change.
        /// </summary>
        public int RequestCommand { get; set; } = 801;
    }

    public class SII_FieldParam
    {
        /// <summary>
        /// Character Identifier for correlating the data field with it's control.
        /// </summary>
        public string FieldIdentifier { get; set; } = string.Empty;

        /// <summary>
        /// Name of the data field, i.e. "Last" or "Number".
        /// </summary>
        public string ControlText { get; set; } = string.Empty;

        /// <summary>
        /// Size of the control box for the data field, i.e. a value of "3" would have a width of 3 characters.
        /// </summary>
        public int ControlSize { get; set; }

        /// <summary>
        /// Maximum length of the field.
        /// </summary>
        public int MaxFieldLength { get; set; }
    }

    /// <summary>
    /// Format of the request string that must be sent for back.
    /// </summary>
    public class SII_Format
    {
        /// <summary>
        /// Player Data Field Names
        /// </summary>
        public string Name { get; set; } = string.Empty;

        public SII_Format_Field[] Fields { get; set; } = new SII_Format_Field[0];
    }

    public class SII_Format_Field
    {
        /// <summary>
        /// Name of the field, 'C' for comboboox, 'F' for single field.
        /// Usually followed by a numeric ,i.e. 'C1' for first combobox, 'F2' for 2nd data field.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Mark this field as an optional field, 
        /// otherwise field must be populated by caller.
        /// </summary>
        public bool Optional { get; set; }

        /// <summary>
        /// Starts with an empty name and a required field.
        /// </summary>
        public SII_Format_Field()
        {
            Name = "";
            Optional = false;
        }
    }
}
