/*
 * Event payloads TvFeedProtocol raises: a received frame's raw bytes, and its decoded text.
 */
using System;

namespace Privifen.CommLib.TvFeed
{

    public class TvRawEventArgs : EventArgs
    {
        public byte[] Data { get; set; }
    }
    public class TvTxDataEventArgs : EventArgs
    {
        public string Data { get; set; }
    }
}
