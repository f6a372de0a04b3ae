using System;

namespace Privifen.CommLib
{
    /// <summary>
    /// Base interface for the protocol layer. Tells what base properties are available.
    /// </summary>
    public interface IProtocolBase
    {
        /// <summary>
        /// The base settings are shared by every protocol layer that sits over a comm stream.
        /// </summary>
        TimeSpan CleanupTimespan { get; set; }
        CommStreamBase CommStream { get; set; }
        int MaxDataSize { get; set; }
    }
}
