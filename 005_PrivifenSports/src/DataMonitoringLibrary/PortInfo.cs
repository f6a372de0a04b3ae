using System;
using Privifen.CommLib;

namespace Privifen.Sports.DataMonitoringLibrary
{
    /// <summary>
    /// A port the monitoring tabs watch: its stream, the ERTD protocol over it, and the DID laid
    /// over its real-time data.
    /// </summary>
    public class PortInfo
    {
        public PortInfo(CommStreamBase port)
        {
            Port = port;
            ErtdProtocolProcessor = new ErtdProtocol(port);
        }

        public CommStreamBase Port { get; }

        public IErtdProtocol ErtdProtocolProcessor { get; }

        public Uri DidPath { get; set; }
    }
}
