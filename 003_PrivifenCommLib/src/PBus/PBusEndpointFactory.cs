namespace Privifen.CommLib.PBus
{
    /// <summary>
    /// Provides access to methods used to create PBusEndpoint instances.
    /// </summary>
    public partial class PBusEndpointFactory : IPBusEndpointFactory
    {
        /// <summary>
        /// Creates a new PBusEndpoint instance.
        /// </summary>
        /// <param name="networkOptions">
        ///     Options to use when opening the network stream.
        /// </param>
        /// <returns>
        ///     Returns an instance of <see cref="IPBusEndpoint"/>.
        /// </returns>
        public IPBusEndpoint Create(NetworkOptions networkOptions)
        {
            // The stream is handed to the endpoint unopened. The PBusEndpoint constructor opens
            // it, so an open failure surfaces from this call.
            var networkStream = _transportStreamFactory.Create(networkOptions);
            return new PBusEndpoint(networkStream);
        }

        /// <summary>
        /// Creates a new PBusEndpoint instance.
        /// </summary>
        /// <param name="serialOptions">
        /// Options to use when opening the serial port.
        /// </param>
        /// <returns>
        /// Returns an instance of <see cref="IPBusEndpoint"/>.
        /// </returns>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown when the serial port is in an invalid state.
        /// -or-
        /// The stream is closed.
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when <paramref name="serialOptions"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Thrown when an argument is outside the range of valid values.
        /// </exception>
        /// <exception cref="System.IO.IOException">
        /// Thrown when an I/O error occurs.
        /// </exception>
        /// <exception cref="System.UnauthorizedAccessException">
        /// Thrown when the user does not have access to the specified port.
        /// </exception>
        public IPBusEndpoint Create(SerialOptions serialOptions)
        {
            var serialStream = _transportStreamFactory.Create(serialOptions);
            // If opening the port fails inside the endpoint constructor, the created stream is not
            // disposed here.
            return new PBusEndpoint(serialStream);
        }

        /// <summary>
        /// One transport factory is shared by every endpoint this factory creates.
        /// </summary>
        private readonly TransportStreamFactory _transportStreamFactory = new TransportStreamFactory();
    }
}
