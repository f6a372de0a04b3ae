using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Privifen.CommLib
{
    public sealed class TransportStreamFactory : ITransportStreamFactory
    {
        public CommStreamBase Create(NetworkOptions networkOptions)
        {
            // Throws NullReferenceException when the options are null.
            switch (networkOptions.Protocol)
            {
                case Protocols.UDP:
                    return new UdpCommStream(networkOptions.Port) { AddressSend = ResolveAddress(networkOptions.AddressOrName) };
                case Protocols.TCP:
                    return new TcpClientCommStream(networkOptions.Port, networkOptions.AddressOrName);
                case Protocols.TCP_Host:
                    // The address is ignored for a host, so it always binds to IPAddress.Any.
                    return new TcpHostCommStream(networkOptions.Port);
                default:
                    // An unrecognised protocol gives null instead of throwing, so callers must
                    // check the result.
                    return null; 
            }
        }

        /// <summary>
        /// UdpCommStream takes an IP address: a host name is resolved to its first IPv4 address,
        /// as the TCP client resolves its connect address; an address or an empty value stands.
        /// </summary>
        private static string ResolveAddress(string addressOrName)
        {
            if (string.IsNullOrEmpty(addressOrName) || IPAddress.TryParse(addressOrName, out _))
            {
                return addressOrName;
            }
            return Dns.GetHostEntry(addressOrName).AddressList.First(a => a.AddressFamily == AddressFamily.InterNetwork).ToString();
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
