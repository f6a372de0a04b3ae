namespace Privifen.CommLib.PBus
{
	// Abstract factory interface to create PBus endpoints
	public interface IPBusEndpointFactory
	{
		// Create PBus endpoint using network connection
		IPBusEndpoint Create(NetworkOptions networkOptions);

		// Create PBus endpoint using serial connection
		IPBusEndpoint Create(SerialOptions serialOptions);
	}
}
