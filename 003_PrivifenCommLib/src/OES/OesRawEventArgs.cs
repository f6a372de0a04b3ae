/*
 * Event payload carrying raw bytes with their packet type; Data is null until assigned, while
 * PacketType starts empty.
 */
using System;

namespace Privifen.CommLib.OES
{
    public class OesRawEventArgs : EventArgs
    {
        public byte[] Data
        {
            get; set;
        }
        public string PacketType
        {
            get; set;
        } = string.Empty;
    }
}
