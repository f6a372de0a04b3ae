using System;

namespace Privifen.CommLib.GPIO
{
    /// <summary>
    /// Defines a GPIO input, the definition that the port uses to map physical lines to
    /// logic lines.
    /// </summary>
    public interface IGeneralPurposeInput
    {
        /// <summary>
        /// Each input keeps a reference back to the port that owns it.
        /// </summary>
        IGeneralPurposeIOPort Port { get; }

        string Name { get; }

        GpiState CurrentState { get; set; }

        /// <summary>
        /// Tag is free storage for the caller.
        /// </summary>
        object Tag { get; set; }

        event EventHandler<GpiEventArgs> Triggered;

        /// <summary>
        /// Trigger drives the input into the given state. Triggered reports that change.
        /// </summary>
        void Trigger(GpiState state);

    }
}
