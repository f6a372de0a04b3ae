using System;

namespace Privifen.CommLib.GPIO
{
    /// <summary>
    /// Defines a GPIO output. This definition tells the port how to map
    /// a physical line to the logic output.
    /// </summary>
    public interface IGeneralPurposeOutput
    {
        /// <summary>
        /// Each output keeps a reference back to the port that owns it.
        /// </summary>
        IGeneralPurposeIOPort Port { get; }

        string Name { get; }
        GpiState CurrentState { get; set; }

        object Tag { get; set; }

        /// <summary>
        /// Raised when CurrentState changes.
        /// </summary>
        event EventHandler<GpiEventArgs> Changed;
    }
}
