using System;

namespace Privifen.Aurora.Framework.Interfaces
{
    /// <summary>
    /// A service or model that runs in the background, refreshing on an interval.
    /// </summary>
    public interface IMonitor : IDisposable
    {
        bool IsMonitoring { get; }

        int RefreshInterval { get; set; }

        void StartMonitor();

        void StopMonitor();

        void Update();
    }
}
