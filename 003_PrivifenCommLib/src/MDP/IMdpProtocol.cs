using System;

namespace Privifen.CommLib.MDP
{
	// Interface of a MDP Protocol Handler
	public interface IMdpProtocol
	{
		// Whether to automatically calculate dimming level based on ambient brightness.
		bool AutoDimming { get; set; }

		// Whether to blank the display on an MDP line break character
		bool BlankOnLineBreak { get; set; }

		// The percent dimming level for display intensity. Minimum of 5% and Maximum of 100%
		int DimmingLevel { get; set; }

		// Whether a color RTD is being used
		// This will change the RTD color dimming codes
		bool IsColorRtd { get; set; }

		// Delivers event on byte received from communications port
		event EventHandler<MdpDataEventArgs> MdpDataEvent;

		// Delivers event on correctly validated and processed MDP data
		event EventHandler<MdpRawDataEventArgs> MdpRawDataEvent;

		// Whether the dimming levels are linear, or not linear (proprietary)
		bool LinearDimmingLevels { get; set; }

		// Tag Control Code
		byte TagCmd { get; set; }

		// Send a raw payload of data (no tag)
		bool SendData(byte Address, byte[] data);

		// Send given tag and payload
		bool SendData(byte Address, byte tagCmd, byte[] data);
	}
}
