namespace Privifen.Sports.SportPortControls
{
	/// <summary>
	/// An enumeration indicating how the port LED should display messages in a user friendly maner.
	/// </summary>
	public enum LEDToolTip
	{
		/// <summary>
		/// The ToolTipContent default, for which ToolTipMessage returns an empty string.
		/// </summary>
		None,
		PortInfo,
		ErrorInfo,
		PortAndErrorInfo
	}
}
