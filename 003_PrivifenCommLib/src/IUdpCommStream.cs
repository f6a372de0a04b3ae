/*
 * Declares a UDP comm stream with separate bind and send addresses, receive filtering by address
 * lists, and duplicate-packet filtering over a time window.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Privifen.CommLib
{
    /// <summary>
    /// A UDP comm stream.
    /// </summary>
    public interface IUdpCommStream : ICommStream, IDisposable
    {
        int Port { get; set; }
        string AddressBind { get; set; }
        string AddressSend { get; set; }
        List<IPAddress> ReceiveBlacklist { get; set; }
        /// <summary>
        /// The blacklist exists both as a List of IPAddress and as comma-delimited text; the
        /// whitelist has only the text form.
        /// </summary>
        string ReceiveBlacklistCommaDelimited { get; set; }
        string ReceiveWhitelistCommaDelimited { get; set; }
        bool FilterDuplicatePackets { get; set; }
        TimeSpan FilterTime { get; set; }
        /// <summary>
        /// Held as a long beside the TimeSpan FilterTime.
        /// </summary>
        long XmlFilterTime { get; set; }
        IPEndPoint BindEndPoint { get; }
        IPEndPoint SendEndPoint { get; }
    }
}
