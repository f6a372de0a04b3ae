/*
 * Network settings consumed by the transport factory; the constructor overrides the UDP
 * initializer, so defaults become TCP, localhost, port 80.
 */
namespace Privifen.CommLib
{
    public sealed class NetworkOptions
    {
        public Protocols Protocol { get; set; } = Protocols.UDP;

        public string AddressOrName { get; set; } = string.Empty;

        public NetworkOptions()
        {
            Protocol = Protocols.TCP;
            AddressOrName = "localhost";
            Port = 80;
        }

        public int Port { get; set; }
    }
}
