/*
 * Carries a source name and the received bytes, before any caption decoding.
 */
using System;

namespace Privifen.CommLib.ClosedCaptioning
{
    public class CcRawEventArgs : EventArgs
    {
        public string Source { get; set; } = string.Empty;
        public byte[] Data { get; set; }
    }
}
