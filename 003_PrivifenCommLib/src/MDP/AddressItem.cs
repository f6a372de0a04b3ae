/*
 * Holds a driver code with an integer address and maximum size; ToString writes them as address,
 * size and code, separated by single spaces.
 */
namespace Privifen.CommLib.MDP
{
    public class AddressItem
    {
        public string DriverCode
        {
            get; set;
        } = string.Empty;
        public int Address
        {
            get; set;
        }
        public int MaxSize
        {
            get; set;
        }
        public override string ToString()
        {
            return string.Format("{0} {1} {2}", Address, MaxSize, DriverCode);
        }
    }
}
