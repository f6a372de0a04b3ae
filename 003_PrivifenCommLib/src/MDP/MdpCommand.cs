namespace Privifen.CommLib.MDP
{
    // MDP Command bytes passed in each transmission
    internal enum MdpCommand : byte
    {
        /// <summary>
        /// These values are the same as V1500L1Command, so a byte can be cast from one enum to the
        /// other.
        /// </summary>
        Poll = 0x0,
        Ack = 0x1,
        Nak = 0x02,
        Identify = 0x03,
        Unsupported = 0x04,
        NoAck = 0x05,
        BroadcastEnable = 0x08,
        BroadcastDisable = 0x09,
        BroadcastStatus = 0x0A
    }
}
