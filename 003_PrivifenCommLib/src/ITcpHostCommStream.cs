using System;
using System.Collections.Generic;

namespace Privifen.CommLib
{
    /// <summary>
    /// A TCP comm stream that listens for incoming connections.
    /// </summary>
    public interface ITcpHostCommStream : ITcpCommStream, ICommStream, IDisposable
    {
        /// <summary>
        /// Counts the sockets now connected, which may be zero while still listening.
        /// </summary>
        int ConnectedSockets { get; }
        IReadOnlyList<TcpHostState> HostItems { get; }
        int ListenBacklogSize { get; set; }
        /// <summary>
        /// A list of destinations that restricts where broadcasts go.
        /// </summary>
        List<string> SendFilter { get; set; }

        /// <summary>
        /// Sends to one named destination rather than to every connected socket.
        /// </summary>
        bool SendData(byte[] data, string destination);
    }
}
