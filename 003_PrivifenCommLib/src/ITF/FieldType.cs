using System;
using System.Xml.Serialization;

namespace Privifen.CommLib.ITF
{
    /// <summary>
    /// The data types a field can hold.
    /// </summary>
    public enum FieldType
    {
        /// <summary>
        /// Each XmlEnum gives the lowercase name written in XML, so renaming a member does not
        /// change saved files.
        /// </summary>
        [XmlEnum("string")] String,
        [XmlEnum("int")] Integer,
        [XmlEnum("decimal")] Decimal,
        [XmlEnum("boolean")] Boolean,
        [XmlEnum("duration")] Duration,
        [XmlEnum("dateTime")] DateTime
    }
}
