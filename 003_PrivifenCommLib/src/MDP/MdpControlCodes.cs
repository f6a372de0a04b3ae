namespace Privifen.CommLib.MDP
{
	// Transmission control codes (not part of packets)
	internal enum MdpControlCodes : byte
	{
		/// <summary>
		/// The two sync bytes are each other's bit complement, 0x55 and 0xAA.
		/// </summary>
		Sync1 = 0x55,
		Sync2 = 0xAA,
	}
}
