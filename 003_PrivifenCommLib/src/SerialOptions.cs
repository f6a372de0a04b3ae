/*
 * Serial port settings that the transport factory passes unchanged to a serial stream.
 */
using System.IO.Ports;

namespace Privifen.CommLib
{
    public sealed class SerialOptions
    {
        public string ComPort { get; set; } = string.Empty;

        public int BaudRate { get; set; } = 19200;

        /// <summary>
        /// Number of bits per character
        /// </summary>
        public int DataBits { get; set; } = 8;

        public StopBits StopBits { get; set; } = StopBits.One;

        public SerialOptions()
        {
            ComPort = "COM1";
            // The constructor runs after the field initializers, so new instances default to 9600
            // baud, not 19200.
            BaudRate = 9600;
            Parity = Parity.None;
            DataBits = 8;
            StopBits = StopBits.One;
        }

        /// <summary>
        /// Parity has no initializer, so its default comes only from the constructor.
        /// </summary>
        public Parity Parity { get; set; }
    }
}
