using System.Linq;

namespace Privifen.CommLib
{
    /// <summary>
    /// Creates RossTalk endpoints from network options.
    /// </summary>
    public interface IRossTalkEndpointFactory
    {
        /// <summary>
        /// Builds one RossTalk endpoint for the network settings given.
        /// </summary>
        IRossTalkEndpoint Create(NetworkOptions networkOptions);
    }
}
