/*
 * State for one accepted TCP client. It holds the host stream that accepted it, the client socket,
 * and a 64 KiB receive buffer that the host's receive callback fills and hands to the parent's
 * queue.
 */
using System.Net.Sockets;
using System.Xml.Serialization;

namespace Privifen.CommLib
{
    [System.Serializable]
    public class TcpHostState
    {
        [System.NonSerialized]
        [XmlIgnore]
        private const int rxDataSize = 65536;

        [System.NonSerialized]
        [XmlIgnore]
        private Socket tcpConnection = null;

        [XmlIgnore]
        public TcpHostCommStream Parent { get; set; } = null;

        public Socket TcpConnection { get { return tcpConnection; } set { tcpConnection = value; } }

        [System.NonSerialized]
        [XmlIgnore]
        public byte[] _RxData = new byte[rxDataSize];

        public TcpHostState() { this.Parent = null; }

        public TcpHostState(TcpHostCommStream parent)
        {
            this.Parent = parent;
        }

        public TcpHostState(TcpHostCommStream parent, Socket socket)
        {
            this.Parent = parent;
            tcpConnection = socket;
        }

        /// <summary>
        /// Gives the next receive a fresh array instead of reusing the one just passed to the
        /// parent's receive queue.
        /// </summary>
        public void CreateNewBuffer()
        {
            _RxData = new byte[rxDataSize]; // Forget old packet data.
        }

        /// <summary>
        /// The remote endpoint text is the client's identity, matched case-insensitively against
        /// send destinations and send-filter entries; it assumes tcpConnection is set.
        /// </summary>
        public override string ToString()
        {
            return tcpConnection.RemoteEndPoint.ToString();
        }
    }
}
