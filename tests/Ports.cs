using System.Net;
using System.Net.Sockets;

namespace Privifen.Tests
{
    static class Ports
    {
        /// <summary>
        /// A loopback port free at the moment of asking.
        /// </summary>
        public static int Next()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
