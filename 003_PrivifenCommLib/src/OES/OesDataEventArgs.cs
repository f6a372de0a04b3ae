/*
 * Event payload carrying a sport code, a packet type string, a data string and an unsigned
 * ErtdOffset; both strings start empty rather than null.
 */
using System;

namespace Privifen.CommLib.OES
{
    public class OesDataEventArgs : EventArgs
    {
        public OesSportCode SportCode
        {
            get; set;
        }
        public string PacketType
        {
            get; set;
        } = string.Empty;
        public string Data
        {
            get; set;
        } = string.Empty;
        public uint ErtdOffset
        {
            get; set;
        }
    }
}
