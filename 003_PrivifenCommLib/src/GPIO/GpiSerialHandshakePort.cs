/*
 * Exposes the modem-control lines of a serial port as general-purpose IO: CTS, DSR and CD become
 * inputs, and RTS and DTR become outputs. Open replaces any earlier port with one built from the
 * stored settings. It then drives RTS and DTR high, reads the current input levels and subscribes
 * to pin changes, which later trigger the matching input. Changes raised by the output objects set
 * RtsEnable or DtrEnable, but only while the port is open. Only the name, baud rate, parity, data
 * bits and stop bits are serialized, compared and hashed; the port and IO objects are rebuilt by
 * the constructor.
 */
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml.Serialization;

namespace Privifen.CommLib.GPIO
{
    [Serializable]
    public class GpiSerialHandshakePort :IDisposable, IGeneralPurposeIOPort, ISerializable
    {
        /// <summary>
        /// These names label the IO objects, and the output handler matches output.Name against
        /// them, so both uses stay in step.
        /// </summary>
        private const string Cts = "Cts";
        private const string Dsr = "Dsr";
        private const string CD = "CD";
        private const string Ring = "Ring";
        private const string Rts = "Rts";
        private const string Dtr = "Dtr";

        /// <summary>
        /// Null until Open runs, and null again after Close releases an open port; since it is not
        /// serialized, a deserialized instance must be opened again.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private System.IO.Ports.SerialPort serialPort;

        /// <summary>
        /// The order is fixed as CTS, DSR, CD at indices 0, 1 and 2; Open and port_PinChanged
        /// address inputs by these indices, so reordering the array breaks the pin mapping.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private readonly IGeneralPurposeInput[] inputs;

        /// <summary>
        /// RTS sits at index 0 and DTR at index 1, but the change handler tells them apart by name,
        /// not by index.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private readonly IGeneralPurposeOutput[] outputs;

        /// <summary>
        /// Passed to the SerialPort constructor, used as Source in state events, and stored under
        /// the key "Name" in both XML and binary serialization.
        /// </summary>
        [XmlElement(ElementName = "Name")]
        string portName = string.Empty;

        #region Events
        /// <summary>
        /// Raised by Open (as open and connected, or as closed on failure) and by Close (as
        /// closed).
        /// </summary>
        public event EventHandler<CommStateEventArgs> StateChangeEvent;
        #endregion Events

        #region Properties
        /// <summary>
        /// The four line settings are read only when Open builds the port, so changing them while
        /// it is open has no effect until the next Open.
        /// </summary>
        public int BaudRate { get; set; }

        public Parity Parity { get; set; }

        public int DataBits { get; set; }

        public StopBits StopBits { get; set; }

        public string Name
        {
            get => portName;
            set => portName = value;
        }

        string IGeneralPurposeIOPort.Name
        {
            get => Name;
            set => Name = value;
        }

        /// <summary>
        /// Builds a new read-only wrapper on each get; callers can't replace entries, but the input
        /// objects themselves are shared with this class.
        /// </summary>
        protected ReadOnlyCollection<IGeneralPurposeInput> Inputs
        {
            get => new ReadOnlyCollection<IGeneralPurposeInput>(inputs);
        }

        protected ReadOnlyCollection<IGeneralPurposeOutput> Outputs
        {
            get => new ReadOnlyCollection<IGeneralPurposeOutput>(outputs);
        }

        ReadOnlyCollection<IGeneralPurposeInput> IGeneralPurposeIOPort.Inputs
        {
            get => Inputs;
        }

        ReadOnlyCollection<IGeneralPurposeOutput> IGeneralPurposeIOPort.Outputs
        {
            get => Outputs;
        }

        /// <summary>
        /// False before the first Open, after Close, and when the last Open created a port that did
        /// not open.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion Properties
        #region Constructors
        /// <summary>
        /// The serialization constructor chains here, so the IO objects and their subscriptions
        /// exist after deserialization too; the line defaults are 9600 baud, 8 data bits, no
        /// parity, one stop bit.
        /// </summary>
        public GpiSerialHandshakePort()
        {
            //Create the inputs
            inputs = new IGeneralPurposeInput[] {
                new GeneralPurposeInput(this, Cts),
                new GeneralPurposeInput(this, Dsr),
                new GeneralPurposeInput(this, CD) };

            //Create the outputs
            outputs = new IGeneralPurposeOutput[2];
            // Output changes raised before Open are dropped by the handler's open check and are
            // not queued.
            outputs[0] = new GeneralPurposeOutput(this, Rts);
            outputs[0].Changed += GpiSerialHandshakePort_changed;
            outputs[1] = new GeneralPurposeOutput(this, Dtr);
            outputs[1].Changed += GpiSerialHandshakePort_changed;

            //Setup the port object
            BaudRate = 9600;
            Parity = Parity.None;
            DataBits = 8;
            StopBits = StopBits.One;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns true only when the port opened and its pins were set up; any exception inside
        /// the try block makes it return false.
        /// </summary>
        public bool Open()
        {
            // Releases a port that is already open and unhooks its pin handler before the new
            // instance replaces it.
            Close();
            serialPort = new SerialPort(portName, BaudRate, Parity, DataBits, StopBits);
            if (serialPort == null)
            {
                return false;
            }
            else
            {
                try
                {
                    serialPort.Open();
                    if (!serialPort.IsOpen)
                    {
                        OnStateChanged(false, false);
                        return false;
                    }
                    else
                    {
                        // The open state is reported before RTS and DTR are driven and before the
                        // inputs are reseeded, so a handler of this event still sees the inputs'
                        // earlier states.
                        OnStateChanged(true, true);
                        // Both lines are driven high on each open, whatever state the output
                        // objects currently hold.
                        serialPort.RtsEnable = true;
                        serialPort.DtrEnable = true;
                        if (serialPort.CtsHolding)
                        {
                            // Each input is seeded from the live pin level, so its state is
                            // correct before any PinChanged event arrives.
                            inputs[0].CurrentState = GpiState.Set;
                        }
                        else
                        {
                            inputs[0].CurrentState = GpiState.Cleared;
                        }
                        if (serialPort.DsrHolding)
                        {
                            inputs[1].CurrentState = GpiState.Set;
                        }
                        else
                        {
                            inputs[1].CurrentState = GpiState.Cleared;
                        }
                        if (serialPort.CDHolding)
                        {
                            inputs[2].CurrentState = GpiState.Set;
                        }
                        else
                        {
                            inputs[2].CurrentState = GpiState.Cleared;
                        }
                        //Add the event to detect pin state changes
                        serialPort.PinChanged += port_PinChanged;
                    }
                }
                catch
                {
                    // No further state event is raised here; serialPort keeps the unopened
                    // instance, so IsOpen reports false.
                    return false;
                }
            }
            return true;
        }

        private void OnStateChanged(bool isOpen, bool isConnected)
        {
            StateChangeEvent?.Invoke(this, new CommStateEventArgs
            {
                Source = portName,
                IsOpen = isOpen,
                IsConnected = isConnected
            });
        }

        /// <summary>
        /// Reads the live holding level of the pin that changed and passes it to the input at that
        /// pin's index; events from a port that is not open are ignored.
        /// </summary>
        private void port_PinChanged(object sender, SerialPinChangedEventArgs e)
        {
            try
            {
                if (!(sender is SerialPort port) || !port.IsOpen)
                {
                    return;
                }

                GpiState newState = GpiState.Unknown;
                switch (e.EventType)
                {
                    case System.IO.Ports.SerialPinChange.CDChanged:
                        {
                            if (port.CDHolding)
                            {
                                newState = GpiState.Set;
                            }
                            else
                            {
                                newState = GpiState.Cleared;
                            }
                            inputs[2].Trigger(newState);
                            break;
                        }
                    case System.IO.Ports.SerialPinChange.CtsChanged:
                        {
                            if (port.CtsHolding)
                            {
                                newState = GpiState.Set;
                            }
                            else
                            {
                                newState = GpiState.Cleared;
                            }
                            inputs[0].Trigger(newState);
                            break;
                        }
                    case System.IO.Ports.SerialPinChange.DsrChanged:
                        {
                            if (port.DsrHolding)
                            {
                                newState = GpiState.Set;
                            }
                            else
                            {
                                newState = GpiState.Cleared;
                            }
                            inputs[1].Trigger(newState);
                            break;
                        }
                    case System.IO.Ports.SerialPinChange.Ring:
                        {
                            if (inputs.Length > 3)
                            {
                                inputs[3].Trigger(newState);
                            }
                            break;
                        }
                    case System.IO.Ports.SerialPinChange.Break:
                        {

                            break;
                        }
                }
            }
            catch(Exception ex)
            {
                // Exceptions are written to Trace and swallowed, so none leave this handler.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Maps a Set state to true and a Cleared state to false on the named line; any other state
        /// leaves the line unchanged.
        /// </summary>
        private void GpiSerialHandshakePort_changed(object sender, GpiEventArgs e)
        {
            // Only a concrete GeneralPurposeOutput is handled, and only while the port exists and
            // is open.
            if (!(sender is GeneralPurposeOutput output) || serialPort == null || !serialPort.IsOpen)
            {
                return;
            }

            switch (output.Name)
            {
                case Rts:
                    {
                        switch (e.State)
                        {
                            case GpiState.Set:
                                {
                                    serialPort.RtsEnable = true;
                                    break;
                                }
                            case GpiState.Cleared:
                                {
                                    serialPort.RtsEnable = false;
                                    break;
                                }
                        }
                        break;
                    }
                case Dtr:
                    {
                        switch (e.State)
                        {
                            case GpiState.Set:
                                {
                                    serialPort.DtrEnable = true;
                                    break;
                                }
                            case GpiState.Cleared:
                                {
                                    serialPort.DtrEnable = false;
                                    break;
                                }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Acts only on an open port: the pin handler is unhooked first so no late events reach the
        /// inputs, then the port is closed, disposed and cleared, and the closed state is raised.
        /// </summary>
        public void Close()
        {
            if (serialPort != null)
            {
                if (serialPort.IsOpen)
                {
                    serialPort.PinChanged -= port_PinChanged;
                    serialPort.Close();
                    serialPort.Dispose();
                    serialPort = null;
                    OnStateChanged(false, false);
                }
            }
        }

        /// <summary>
        /// Compares only the five line settings; the open state and the pin states are not
        /// compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is GpiSerialHandshakePort port))
            {
                return false;
            }

            if (!portName.Equals(port.portName))
            {
                return false;
            }

            if (!BaudRate.Equals(port.BaudRate))
            {
                return false;
            }

            if (!Parity.Equals(port.Parity))
            {
                return false;
            }

            if (!DataBits.Equals(port.DataBits))
            {
                return false;
            }

            if (!StopBits.Equals(port.StopBits))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Combines with XOR the same five fields that Equals uses, so equal instances hash alike;
        /// since the settings can change, the hash changes with them.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 0x2E7;

            hash ^= portName.GetHashCode();
            hash ^= BaudRate.GetHashCode();
            hash ^= Parity.GetHashCode();
            hash ^= DataBits.GetHashCode();
            hash ^= StopBits.GetHashCode();

            return hash;
        }
        #endregion Methods

        #region Serialization
        /// <summary>
        /// Chaining to this() builds the inputs and outputs first; the keys read here must match
        /// those written by GetObjectData.
        /// </summary>
        protected GpiSerialHandshakePort(SerializationInfo info, StreamingContext context) : this()
        {
            if (info == null)
            {
                throw new System.ArgumentNullException(nameof(info));
            }

            portName = (string)info.GetValue("Name", typeof(string));
            BaudRate = (int)info.GetValue("BaudRate", typeof(int));
            Parity = (Parity)info.GetValue("Parity", typeof(Parity));
            DataBits = (int)info.GetValue("DataBits", typeof(int));
            StopBits = (StopBits)info.GetValue("StopBits", typeof(StopBits));
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new System.ArgumentNullException(nameof(info));
            }

            info.AddValue("Name", portName);
            info.AddValue("BaudRate", BaudRate);
            info.AddValue("Parity", Parity);
            info.AddValue("DataBits", DataBits);
            info.AddValue("StopBits", StopBits);
        }

        /// <summary>
        /// Forwards to the virtual overload so that derived classes can add their own values.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new System.ArgumentNullException(nameof(info));
            }

            GetObjectData(info, context);
        }
        #endregion Serialization

        #region Disposing
        /// <summary>
        /// Both paths just close the port; calling it more than once is harmless because Close
        /// ignores a port that is gone or not open.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            Close();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion Disposing
    }
}
