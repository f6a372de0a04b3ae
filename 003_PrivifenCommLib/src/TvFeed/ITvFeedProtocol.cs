using System;

namespace Privifen.CommLib.TvFeed
{
	// TvTx Feed Interface
	public interface ITvFeedProtocol
	{
		// Validate checksums
		bool ValidateChecksum { get; set; }

		// Notifies client of a parsing event
		event EventHandler<TvRawEventArgs> EventRawCommand;

		// Notifies client of a received package event
		event EventHandler<TvTxDataEventArgs> EventRxData;

		// Send Raw Data
		void SendData(string dataString);
	}
}
