/*
 * One addressed packet from AddOutput; DirtyCount is zero for full packets.
 */
namespace Privifen.CommLib.MDP
{
    public class MdpOutput
    {
        public int Address { get; set; }
        public byte[] Data { get; set; }
        public int DirtyCount { get; set; }
        public string DriverCode { get; set; } = string.Empty;
    }
}
