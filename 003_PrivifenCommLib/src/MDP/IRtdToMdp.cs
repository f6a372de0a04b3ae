using System;
using System.Collections.Generic;

namespace Privifen.CommLib.MDP
{
	// Converts an RTD buffer to one or more MDP outputs using the given options
	public interface IRtdToMdp
	{
		// Whether to send the full sign, or ad differential updates
		TimeSpan FullUpdateDelay { get; set; }

		// Options to control the output of the MDP packets
		MdpOptions Options { get; set; }

		// Limit for size of packets when sending multiple output packets
		int MaxBytesPerUpdate { get; set; }

		// Get MDP packet(s) from RTD buffer (alternative constructor)
		IReadOnlyList<MdpOutput> UpdateMdpFromRtd(string rtdBuffer);

		// Test constructor that allows passing in a date time instead of relying on DateTime.Now
		IReadOnlyList<MdpOutput> UpdateMdpFromRtd(string rtdBuffer, DateTime now);

		// Get MDP packet(s) from RTD buffer
		IReadOnlyList<MdpOutput> UpdateMdpFromRtd(string rtdBuffer, int dimming, bool horn);

		// Test constructor that allows passing in a date time instead of relying on DateTime.Now
		IReadOnlyList<MdpOutput> UpdateMdpFromRtd(string rtdBuffer, int dimming, bool horn, DateTime now);
	}
}
