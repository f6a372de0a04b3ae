using System.Xml.XPath;

namespace Privifen.Sports.Did
{
    /// <summary>
    /// Data command types to submit to a SQL Server engine.
    /// </summary>
    public enum DataCommandType
    {
        /// <summary>
        /// Indicates a stored procedure.
        /// </summary>
        StoredProcedure = 0x00000004,
        /// <summary>
        /// Indicates a table direct.
        /// </summary>
        TableDirect = 0x00000200,
        /// <summary>
        /// Indicates a by-the-book SQL text.
        /// </summary>
        Text = 0x00000001,
        /// <summary>
        /// Default interpretation of the command.  This is a literal SQL statement.
        /// </summary>
        Default = Text,
        /// <summary>
        /// Indicates an XPath expression.
        /// </summary>
        XPath = 0x00000002
    }
}
