using System.Text;
using Privifen.CommLib.INI;

namespace Privifen.CommLib.StatsInterface
{
    /// <summary>
    /// This class represents the StatsInterface INI file.  We can create and save these files, or load
    /// them and interrogate them to see information about the StatsInterface.
    /// </summary>
    public class StatsInterfaceIni
    {
        private const string ConfigurationSectionId = "Configuration";
        private const string FormatsSectionId = "Formats";
        private const string FieldParamsSectionId = "FieldParams";

        readonly IIniFile _iniFile = new IniFile();

        public string Filename
        {
            get => _iniFile.Filename;
            set => _iniFile.Filename = value;
        }

        public string InterfaceName { get; set; }

        public SII_Configuration Configuration { get; set; } = new SII_Configuration();

        public SII_Format[] Formats { get; set; } = new SII_Format[0];

        public SII_FieldParam[] FieldParams { get; set; } = new SII_FieldParam[0];

        /****************************************************************************/

        /// <summary>
        /// Creates an instance that uses a default INI file.
        /// </summary>
        public StatsInterfaceIni()
        {
        }

        /// <summary>
        /// Creates an instance that uses the given INI file.
        /// </summary>
        /// <param name="iniFile">IIniFile interface to be used by StatsInterfaceIni</param>
        public StatsInterfaceIni(IIniFile iniFile)
        {
            _iniFile = iniFile;
        }
        /****************************************************************************/

        public void Load()
        {
            Load(_iniFile);
        }

        public void Load(IIniFile iniFile)
        {
            // Only the outer parentheses are removed, so "(Score)" loads as the optional field
            // "Score", and a name like "((X))" loses every leading and trailing parenthesis.
            var trimZeroChars = "()".ToCharArray();

            Configuration.ComboBox1Label = iniFile.ReadString(ConfigurationSectionId, "ComboBox1Label", Configuration.ComboBox1Label);
            Configuration.ComboBox2Label = iniFile.ReadString(ConfigurationSectionId, "ComboBox2Label", Configuration.ComboBox2Label);
            Configuration.ComboBoxField = iniFile.ReadString(ConfigurationSectionId, "ComboBoxField", Configuration.ComboBoxField);
            Configuration.RequestCommand = iniFile.ReadInteger(ConfigurationSectionId, "RequestCommand", Configuration.RequestCommand);

            // The formats and control fields may already have been initialized, so kill off those old structures:
            int count = iniFile.ReadInteger(FormatsSectionId, "Count", 0);
            // A fresh array replaces any earlier Formats, so a load never merges with what was
            // there before. A missing or zero Count leaves an empty array.
            Formats = new SII_Format[count];
            for (int i = 0; i < count; i++)
            {
                Formats[i] = new SII_Format();
                string key = "Format" + (i + 1).ToString();
                string token = iniFile.ReadString(FormatsSectionId, key);
                // Split always returns at least one element, so names[0] is the format name even
                // for an empty entry. "Home\tScore\t(Period)" gives the name "Home", the field
                // "Score" and the optional field "Period".
                string[] names = token.Split('\t');
                if (names.Length > 0)
                {
                    Formats[i].Name = names[0];
                    // A trailing tab yields an extra empty field name at the end. That field is
                    // kept as a non-optional field with an empty name.
                    Formats[i].Fields = new SII_Format_Field[names.Length - 1];     // Subtract one because names includes the name as its first element.
                    for (int j = 0; j < names.Length - 1; j++)
                    {
                        Formats[i].Fields[j] = new SII_Format_Field { Name = names[j + 1] }; // +1 because first one is a name
                        // A field is marked optional only when its name starts with '('. A closing
                        // parenthesis alone does not mark it.
                        if (!string.IsNullOrEmpty(Formats[i].Fields[j].Name) && Formats[i].Fields[j].Name[0] == '(') // We have a Field that can be null
                        {
                            Formats[i].Fields[j].Optional = true;
                            Formats[i].Fields[j].Name = Formats[i].Fields[j].Name.Trim(trimZeroChars);
                        }
                    }
                }
            }

            count = iniFile.ReadInteger(FieldParamsSectionId, "Count", 0);
            FieldParams = new SII_FieldParam[count];
            for (int i = 0; i < count; i++)
            {
                FieldParams[i] = new SII_FieldParam();
                string key = "Field" + (i + 1).ToString();
                string token = iniFile.ReadString(FieldParamsSectionId, key);
                string[] names = token.Split(',');
                // Entries with fewer than four comma-separated parts leave that FieldParam at its
                // defaults rather than failing. Extra parts beyond four are ignored.
                if (names.Length >= 4)
                {
                    FieldParams[i].FieldIdentifier = names[0].Trim();
                    // Convert.ToInt32 throws FormatException on non-numeric text, which aborts the
                    // whole load with FieldParams partly filled.
                    FieldParams[i].ControlSize = System.Convert.ToInt32(names[1].Trim());
                    FieldParams[i].ControlText = names[2].Trim();
                    FieldParams[i].MaxFieldLength = System.Convert.ToInt32(names[3].Trim());
                }
            }
        }

        public void Save()
        {
            Save(_iniFile);
        }

        public void Save(IIniFile iniFile)
        {
            // Configuration Section
            iniFile.Write(ConfigurationSectionId, "ComboBox1Label", Configuration.ComboBox1Label);
            iniFile.Write(ConfigurationSectionId, "ComboBox2Label", Configuration.ComboBox2Label);
            iniFile.Write(ConfigurationSectionId, "ComboBoxField", Configuration.ComboBoxField);
            iniFile.Write(ConfigurationSectionId, "RequestCommand", Configuration.RequestCommand);

            // Formats Section
            iniFile.Write(FormatsSectionId, "Count", Formats.Length);
            for (int i = 0; i < Formats.Length; i++)
            {
                string key = "Format" + (i + 1);
                var token = new StringBuilder();

                // A format with no fields is written as an empty string, so its name is lost.
                // Reading it back gives a format with an empty name and no fields.
                if (Formats[i].Fields.Length > 0)
                {
                    token.Append(Formats[i].Name);
                    for (int j = 0; j < Formats[i].Fields.Length; j++)
                    {
                        // Every field is preceded by a tab, so nothing follows the last one.
                        token.Append("\t");
                        if (Formats[i].Fields[j].Optional)
                            token.Append("(" + Formats[i].Fields[j].Name + ")");
                        else
                            token.Append(Formats[i].Fields[j].Name);
                    }
                }
                iniFile.Write(FormatsSectionId, key, token.ToString());
            }

            // Field Paramaters Section
            iniFile.Write(FieldParamsSectionId, "Count", FieldParams.Length);
            for (int i = 0; i < FieldParams.Length; i++)
            {
                // Keys are numbered from 1, matching Load. Format1 and Field1 hold array index 0.
                string key = "Field" + (i + 1);
                var token = new StringBuilder();
                token.Append(FieldParams[i].FieldIdentifier);
                token.Append(",");
                token.Append(FieldParams[i].ControlSize);
                token.Append(",");
                // ControlText is written without quoting, so a comma inside it shifts the later
                // parts when the entry is read back.
                token.Append(FieldParams[i].ControlText);
                token.Append(",");
                token.Append(FieldParams[i].MaxFieldLength);
                iniFile.Write(FieldParamsSectionId, key, token.ToString());
            }
        }
    }
}
