/*
 * Groups a driver code, a HasClock flag and the ColumnItem array for the columns; Columns stays
 * null until assigned.
 */
namespace Privifen.CommLib.MDP
{
    public class DriverMap
    {
        public string DriverCode
        {
            get; set;
        } = string.Empty;
        public bool HasClock
        {
            get; set;
        }
        public ColumnItem[] Columns
        {
            get; set;
        }
    }
}
