using System;

namespace Privifen.Aurora.Framework
{
    /// <summary>
    /// Hands out one cached WCF channel for an endpoint, replaced when it faults.
    /// </summary>
    public interface ICachedChannelFactoryManager<T> : IDisposable
        where T : class
    {
        T Channel { get; }

        string EndpointName { get; }
    }

    /// <summary>
    /// Creates a new WCF channel for an endpoint on each call; the caller closes it.
    /// </summary>
    public interface IChannelFactoryManager2<T> : IDisposable
        where T : class
    {
        string EndpointName { get; }

        T CreateChannel();
    }
}
