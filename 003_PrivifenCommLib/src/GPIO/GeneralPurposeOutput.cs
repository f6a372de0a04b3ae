using System;

namespace Privifen.CommLib.GPIO
{
    /// <summary>
    /// General Purpose Output class is used to implement hardware signaling between devices inside supported signaling boxes.
    /// Could be used to create other devices in the future, however. This class can also be utilized in virtual machines and
    /// environments.
    /// </summary>
    public class GeneralPurposeOutput : IGeneralPurposeOutput
    {
        /// <summary>
        /// Gets or sets the tag associated with the output.
        /// </summary>
        /// <value>The tag.</value>
        public object Tag { get; set; }
        
        /// <summary>
        /// Gets the GPIO the output belongs to.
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
        /// Gets the name of the Output.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return outputName;
            }
        }

        /// <summary>
        /// Gets the current state of the Output.
        /// </summary>
        /// <value>The current state.</value>
        public GpiState CurrentState
        {
            get
            {
                return gpiState;
            }
            // Changed is raised on every assignment, even when the new value equals the old one,
            // unlike GeneralPurposeInput.Trigger.
            set
            {
                gpiState = value;
                this.Changed?.Invoke(this, new GpiEventArgs(this.gpiState));
            }
        }

        /// <summary>
        /// Occurs when the output changes its <see cref="GpiState" />.
        /// </summary>
        public event EventHandler<GpiEventArgs> Changed;

        private IGeneralPurposeIOPort gpiPort;
        private string outputName = string.Empty;
        private GpiState gpiState;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralPurposeOutput" /> class with no parameters.
        /// </summary>
        /// <remarks>Sets the state to <see cref="GpiState.Unknown" /></remarks>
        public GeneralPurposeOutput()
        {
            this.gpiState = GpiState.Unknown;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralPurposeOutput" /> class with a GPIO and Output name.
        /// </summary>
        /// <param name="port">The General Purpose IO the output is associated with.</param>
        /// <param name="name">The Name of the Output.</param>
        /// <remarks>Sets the state to <see cref="GpiState.Unknown" /></remarks>
        public GeneralPurposeOutput(IGeneralPurposeIOPort port, string name)
        {
            this.gpiPort = port;
            this.outputName = name;
            this.gpiState = GpiState.Unknown;
        }
    }
}
