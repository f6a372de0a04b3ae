using System.Xml.Serialization;

namespace Privifen.CommLib.ITF
{
    /// <summary>
    /// Defines the various kinds of justification that can be assigned to a GData item.
    /// </summary>
    public enum Justification
    {
        None,
        Left,
        Center,
        Right
    }

    /// <summary>
    /// The XmlEnum values are the strings stored in XML, so "512" maps to TableDirect.
    /// </summary>
    public enum QueryType
    {
        [XmlEnum("1")] Text,        // Stored procedure name or query text.
        [XmlEnum("4")] Procedure,   // Stored procedure name.
        [XmlEnum("512")] TableDirect  // Table name or view name to return the entire table or view.
    }
}
