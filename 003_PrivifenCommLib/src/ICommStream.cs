using System;

namespace Privifen.CommLib
{
    /// <summary>
    /// Methods and properties of all communication stream classes.
    /// </summary>
    public interface ICommStream : IDisposable
    {
        /// <summary>
        /// Raised after data has been recieved on the comms port.
        /// </summary>
        event EventHandler<CommDataEventArgs> RxDataEvent;
        /// <summary>
        /// Raised after data has been sent out over the comms port.
        /// </summary>
        event EventHandler<CommDataEventArgs> TxDataEvent;
        /// <summary>
        /// Raised when the state of the port changes.
        /// </summary>
        event EventHandler<CommStateEventArgs> StateChangeEvent;
        /// <summary>
        /// Raised before data is to be sent over the comms port and after data has been recieved over the port.
        /// </summary>
        event EventHandler<CommActivityEventArgs> ActivityEvent;
        /// <summary>
        /// Raised when the stream reports an error.
        /// </summary>
        event EventHandler<CommErrorEventArgs> ErrorEvent;

        /// <summary>
        /// The name of the source, usually TCP, UDP, etc in string.Format form.
        /// </summary>
        string SourceName { get; set; }
        /// <summary>
        /// Unsigned, so a negative packet size cannot be set.
        /// </summary>
        uint MaxPacketSize { get; set; }
        /// <summary>
        /// The format to use to build the <see cref="SourceName"/> property.
        /// </summary>
        string ConnectionInfoFormat { get; set; }
        /// <summary>
        /// Read-only, unlike SourceName and ConnectionInfoFormat, which also have setters.
        /// </summary>
        string ConnectionInfo { get; }

        /// <summary>
        /// Open the connection.
        /// </summary>
        /// <returns>
        /// True if the connection is opened successfully, false otherwise.
        /// </returns>
        bool Open();
        /// <summary>
        /// Close the connection.
        /// </summary>
        /// <returns>
        /// True if the connection is closed successfully, false otherwise.
        /// </returns>
        bool Close();
        /// <summary>
        /// Send data over the wire.
        /// </summary>
        /// <param name="data">
        /// The bytes to send.
        /// </param>
        /// <returns>
        /// True if the data is sent successfully, false otherwise.
        /// </returns>
        bool SendData(byte[] data);
        /// <summary>
        /// Is the connection open?
        /// </summary>
        /// <returns>
        /// True is the port is open, false otherwise.
        /// </returns>
        bool IsOpen();
    }
}
