using System;

namespace Privifen.CommLib.GPIO
{
    /// <summary>
    /// General Purpose Input class is used to implement hardware signaling between devices inside supported signaling boxes.
    /// Could be used to create other devices in the future, however. This class can also be utilized in virtual machines and
    /// environments.
    /// </summary>
    public class GeneralPurposeInput : IGeneralPurposeInput
    {
        /// <summary>
        /// Gets the GPIO the input belongs to.
        /// </summary>
        /// <value>The port.</value>
        public IGeneralPurposeIOPort Port
        {
            get
            {
                return gpiPort;
            }
        }

        /// <summary>
        /// Gets the name of the Input.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return inputName;
            }
        }

        /// <summary>
        /// Gets the current state of the Input.
        /// </summary>
        /// <value>The current state.</value>
        public GpiState CurrentState
        {
            get
            {
                return gpiState;
            }
            // This setter changes the state without raising Triggered, so setting it directly goes
            // unnoticed by subscribers.
            set
            {
                gpiState = value;
            }
        }

        /// <summary>
        /// Gets or sets the tag associated with the input.
        /// </summary>
        /// <value>The tag.</value>
        public object Tag { get; set; }

        /// <summary>
        /// Occurs when the GeneralPurposeInput is triggered to the opposite state.
        /// </summary>
        public event EventHandler<GpiEventArgs> Triggered;

        private IGeneralPurposeIOPort gpiPort;
        private string inputName = string.Empty;
        private GpiState gpiState;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralPurposeInput" /> class with no parameters.
        /// </summary>
        /// <remarks>Sets the state to <see cref="GpiState.Unknown" /></remarks>
        public GeneralPurposeInput()
        {
            this.gpiState = GpiState.Unknown;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralPurposeInput" /> class with a GPIO and Input name.
        /// </summary>
        /// <param name="port">The General Purpose IO the input is associated with.</param>
        /// <param name="name">The Name of the Input.</param>
        /// <remarks>Sets the state to <see cref="GpiState.Unknown" /></remarks>
        public GeneralPurposeInput(IGeneralPurposeIOPort port, string name)
        {
            this.gpiPort = port;
            this.inputName = name;
            this.gpiState = GpiState.Unknown;
        }

        /// <summary>
        /// Triggers/updates the stored GpiState of the Input.
        /// </summary>
        /// <param name="state">The GpiState value to store in the Input.</param>
        /// <remarks>If the current state does not match the new state, the <see cref="Triggered" /> event is invoked.</remarks>
        public void Trigger(GpiState state)
        {
            if (this.gpiState != state)
            {
                this.gpiState = state;
                // The event fires only on a real change. Repeating the current state raises
                // nothing.
                this.Triggered?.Invoke(this, new GpiEventArgs(state));
            }
        }
    }
}
