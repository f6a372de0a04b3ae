/*
 * Describes one column of a driver map: its driver column number, an RtdItem value, its column
 * type and its font type.
 */
namespace Privifen.CommLib.MDP
{
    public class ColumnItem
    {
        public int DriverColumn
        {
            get; set;
        }
        public int RtdItem
        {
            get; set;
        }
        public ColumnType ColumnType
        {
            get; set;
        }
        public ColumnFontType FontType
        {
            get; set;
        }
        /// <summary>
        /// Writes the four values in declaration order, separated by spaces. Enum values print by
        /// name, or as a number when no name matches.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1} {2} {3}", this.DriverColumn,
                                                    this.RtdItem,
                                                    this.ColumnType,
                                                    this.FontType);
        }
    }
}
