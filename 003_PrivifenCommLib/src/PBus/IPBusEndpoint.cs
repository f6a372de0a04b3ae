using System;

namespace Privifen.CommLib.PBus
{
	// PBus endpoint: a PBus protocol that owns its stream and closes it when disposed
	public interface IPBusEndpoint : IPBusProtocol, IDisposable
	{
	}
}
