/*
 * Event arguments V1500Protocol raises for received packets; each carries the sender's address and
 * 4-bit tag, with subclasses adding the decoded command fields.
 */
using System;

namespace Privifen.CommLib.V1500
{
    public class V1500EventArgs : EventArgs
    {
        public byte Address { get; set; }

        public byte Tag { get; set; }
    }

    public class V1500CommandEventArgs : V1500EventArgs
    {
        /// <summary>
        /// Stays Unsupported unless set; ProcessProtocol fills it from the low 4 bits of the
        /// tag/command byte.
        /// </summary>
        public V1500L1Command Level1Command { get; set; } = V1500L1Command.Unsupported;

        public byte[] Data { get; set; }
    }

    public class V1500StopEventArgs : V1500EventArgs
    {
        public byte Option { get; set; }

        public string MessageName { get; set; } = string.Empty;
    }

    /// <summary>
    /// Inherits the option and trimmed 17-byte message name of a stop command.
    /// </summary>
    public class V1500RunEventArgs : V1500StopEventArgs
    {
        /// <summary>
        /// 0-254 run 1-255 times
        /// 255 run forever
        /// </summary>
        public int NumRunTimes { get; set; }

        /// <summary>
        /// Valid values 0-9
        /// </summary>
        public int Priority { get; set; }
    }

    public class V1500DimmingEventArgs : V1500EventArgs
    {
        public byte Option { get; set; }

        public byte DimmingLevel { get; set; }
    }

    public class V1500BlankEventArgs : V1500EventArgs
    {
        public byte Option { get; set; }
    }

    public class V1500BroadcastStatusEventArgs : V1500EventArgs
    {
        /// <summary>
        /// Last ack or nak recorded for a broadcast command; Unsupported if none yet.
        /// </summary>
        public V1500L1Command Command { get; set; } = V1500L1Command.Unsupported;
    }
}
