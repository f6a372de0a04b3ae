/*
 * Turns option objects into concrete comm streams: network options choose a UDP, TCP client or TCP
 * host stream by protocol, and serial options map field by field onto a serial stream.
 */
namespace Privifen.CommLib
{
    public sealed class TransportStreamFactory : ITransportStreamFactory
    {
        public CommStreamBase Create(NetworkOptions networkOptions)
        {
            switch (networkOptions.Protocol)
            {
                case Protocols.UDP:
                    // For UDP, AddressOrName becomes the send address.
                    return new UdpCommStream(networkOptions.Port) { AddressSend = networkOptions.AddressOrName };
                case Protocols.TCP:
                    return new TcpClientCommStream(networkOptions.Port, networkOptions.AddressOrName);
                case Protocols.TCP_Host:
                    // Only the port is passed, so the host binds to IPAddress.Any and
                    // AddressOrName is ignored.
                    return new TcpHostCommStream(networkOptions.Port);
                default:
                    // Any other protocol value yields null rather than throwing.
                    return null; 
            }
        }

        public CommStreamBase Create(SerialOptions serialOptions)
        {
            return new SerialCommStream(
                serialOptions.ComPort,
                serialOptions.BaudRate,
                serialOptions.Parity,
                serialOptions.DataBits,
                serialOptions.StopBits);
        }
    }
}
