using System;

namespace Privifen.CommLib
{
    /// <summary>
    /// A RossTalk protocol that owns its stream and closes it when disposed.
    /// </summary>
    public interface IRossTalkEndpoint : IRossTalkProtocol, IDisposable
    {
    }
}
