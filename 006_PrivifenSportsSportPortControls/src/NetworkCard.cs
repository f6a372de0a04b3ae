using System.Net;

namespace Privifen.Networking
{
    /// <summary>
    /// A network card a port can bind to: its name, IPv4 address (as text) and description.
    /// </summary>
    public class NetworkCard
    {
        public NetworkCard(string name, IPAddress address, string description)
        {
            Name = name;
            Address = address.ToString();
            Description = description;
        }

        public string Name { get; }

        /// <summary>
        /// Settable, as the "Set Manually" card takes the address typed for it.
        /// </summary>
        public string Address { get; set; }

        public string Description { get; }
    }
}
