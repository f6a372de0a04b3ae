using System.Linq;

namespace Privifen.CommLib
{
    /// <summary>
    /// Creates comm streams from network or serial options.
    /// </summary>
    public interface ITransportStreamFactory
    {
        /// <summary>
        /// There is one overload for each kind of options. Both return the common stream base type.
        /// </summary>
        CommStreamBase Create(NetworkOptions networkOptions);
        CommStreamBase Create(SerialOptions serialOptions);
    }
}
