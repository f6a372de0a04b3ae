using System;
using System.Collections.ObjectModel;

namespace Privifen.CommLib.GPIO
{
    /// <summary>
    /// Defines a Serial General Purpose I/O port. The concept here is that the port (presently defined
    /// as a serial port) will have serial lines defined as Inputs and Outputs. The physical lines will
    /// be mapped to these logic lines in order to facilitate some of the more complex systems.
    /// </summary>
    public interface IGeneralPurposeIOPort
    {
        /// <summary>
        /// A port exposes named logic inputs and outputs over its physical lines.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// The lines are read-only collections, so callers cannot add or remove them through this
        /// interface.
        /// </summary>
        ReadOnlyCollection<IGeneralPurposeInput> Inputs { get; }
        ReadOnlyCollection<IGeneralPurposeOutput> Outputs { get; }

        bool IsOpen { get; }
        /// <summary>
        /// This event is raised when the port's open or closed state changes.
        /// </summary>
        event EventHandler<CommStateEventArgs> StateChangeEvent;

        /// <summary>
        /// Returns whether the port opened.
        /// </summary>
        bool Open();
        void Close();
    }
}
