using System;

namespace Privifen.CommLib
{
    /// <summary>
    /// Base interface for the TCP comm streams.
    /// </summary>
    public interface ITcpCommStream : ICommStream, IDisposable
    {
        /// <summary>
        /// The local address to bind, kept separate from the port.
        /// </summary>
        string AddressBind { get; set; }
        int Port { get; set; }
        TimeSpan Timeout { get; set; }

        /// <summary>
        /// Compares the endpoint of this stream with another comm stream.
        /// </summary>
        bool EndpointEquals(CommStreamBase ertd);
    }
}
