namespace Privifen.CommLib.V1500
{
	// V1500 Sync Codes
	internal enum V1500ControlCodes : byte
	{
		/// <summary>
		/// These sync values are the same as MdpControlCodes.
		/// </summary>
		Sync1 = 0x55,
		Sync2 = 0xAA,
	}
}
