namespace Privifen.Sports.SportPortControls
{
	/// <summary>
	/// Port Type enumeration which allows client applications to list ports with specific network configurations.
	/// </summary>
	public enum PortType
	{
		/// <summary>
		/// Unset is zero, so a default-initialized value means no type chosen.
		/// </summary>
		Unset = 0,
		UDP,
		TCP,
		TCP_Host,
		Serial,
		File,
		FTP
	}
}
