using System;

namespace Privifen.CommLib
{
    /// <summary>
    /// A TCP comm stream that connects to a remote host.
    /// </summary>
    public interface ITcpClientCommStream : ITcpCommStream, ICommStream, IDisposable
    {
        /// <summary>
        /// AddressConnect is the remote host. AddressBind, inherited, is the local side.
        /// </summary>
        string AddressConnect { get; set; }
        /// <summary>
        /// This reports the socket state, which can change between reading it and sending.
        /// </summary>
        bool IsSocketConnected { get; }
        int RxBufferSize { get; set; }
    }
}
