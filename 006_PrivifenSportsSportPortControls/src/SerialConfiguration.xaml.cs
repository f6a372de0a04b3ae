using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using Privifen.CommLib;

namespace Privifen.Sports.SportPortControls
{
	public partial class SerialConfiguration : UserControl, IConfigurationBase, INotifyPropertyChanged
	{
		protected CommStreamBase portObject;

		/// <summary>
		/// Registered as inheriting attached properties, so a value set on an ancestor element
		/// flows down to this control. SetupControls reads them through GetX(this) when
		/// useAttachedPropertyDefaults is true. The defaults are COM1, 9600, 8, None and One.
		/// </summary>
		public static readonly DependencyProperty PortNumberProperty = DependencyProperty.RegisterAttached(
			"PortNumber", typeof(string), typeof(SerialConfiguration),
			new FrameworkPropertyMetadata("COM1", FrameworkPropertyMetadataOptions.Inherits));

		public static readonly DependencyProperty BaudRateProperty = DependencyProperty.RegisterAttached(
			"BaudRate", typeof(int), typeof(SerialConfiguration),
			new FrameworkPropertyMetadata(9600, FrameworkPropertyMetadataOptions.Inherits));

		public static readonly DependencyProperty DataBitsProperty = DependencyProperty.RegisterAttached(
			"DataBits", typeof(int), typeof(SerialConfiguration),
			new FrameworkPropertyMetadata(8, FrameworkPropertyMetadataOptions.Inherits));

		public static readonly DependencyProperty ParityProperty = DependencyProperty.RegisterAttached(
			"Parity", typeof(Parity), typeof(SerialConfiguration),
			new FrameworkPropertyMetadata(Parity.None, FrameworkPropertyMetadataOptions.Inherits));

		public static readonly DependencyProperty StopBitsProperty = DependencyProperty.RegisterAttached(
			"StopBits", typeof(StopBits), typeof(SerialConfiguration),
			new FrameworkPropertyMetadata(StopBits.One, FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>
		/// Sets the PortNumber property
		/// </summary>
		/// <param name="obj">The object to set the serial port for</param>
		/// <param name="value">The new serial port (i.e. COM#)</param>
		public static void SetPortNumber(DependencyObject obj, string value)
		{
			obj.SetValue(PortNumberProperty, value);
		}

		/// <summary>
		/// Gets the PortNumber property
		/// </summary>
		/// <param name="obj">The dependency object to retrieve the Port property from</param>
		/// <returns>Attached property value containing the PortNumber property</returns>
		public static string GetPortNumber(DependencyObject obj)
		{
			return (string)obj.GetValue(PortNumberProperty);
		}

		/// <summary>
		/// Sets the BaudRate property
		/// </summary>
		/// <param name="obj">The object to set the serial port for</param>
		/// <param name="value">The new baud rate</param>
		public static void SetBaudRate(DependencyObject obj, int value)
		{
			obj.SetValue(BaudRateProperty, value);
		}

		/// <summary>
		/// Gets the BaudRate property
		/// </summary>
		/// <param name="obj">The object to retrieve the baud rate from</param>
		/// <returns>Attached property value for the BaudRate property</returns>
		public static int GetBaudRate(DependencyObject obj)
		{
			return (int)obj.GetValue(BaudRateProperty);
		}

		/// <summary>
		/// Sets the DataBits property
		/// </summary>
		/// <param name="obj">The object that the new Data Bits value will belong to</param>
		/// <param name="value">The new Data Bits value</param>
		public static void SetDataBits(DependencyObject obj, int value)
		{
			obj.SetValue(DataBitsProperty, value);
		}

		/// <summary>
		/// Gets the DataBits property
		/// </summary>
		/// <returns>Attached property value containing the DataBits property</returns>
		public static int GetDataBits(DependencyObject obj)
		{
			return (int)obj.GetValue(DataBitsProperty);
		}

		/// <summary>
		/// Sets the Parity property
		/// </summary>
		/// <param name="obj">The object that the Parity property will be set on</param>
		/// <param name="value">The new Parity value</param>
		public static void SetParity(DependencyObject obj, Parity value)
		{
			obj.SetValue(ParityProperty, value);
		}

		/// <summary>
		/// Gets the Parity property
		/// </summary>
		/// <param name="obj">The object to retrieve the Parity setting from</param>
		/// <returns>Attached property value containing the Parity property</returns>
		public static Parity GetParity(DependencyObject obj)
		{
			return (Parity)obj.GetValue(ParityProperty);
		}

		/// <summary>
		/// Sets the StopBits property
		/// </summary>
		/// <param name="obj">The object to set the StopBits attached property on</param>
		/// <param name="value">The new Stop Bits value</param>
		public static void SetStopBits(DependencyObject obj, StopBits value)
		{
			obj.SetValue(StopBitsProperty, value);
		}
		
		/// <summary>
		/// Gets the Stop Bits property
		/// </summary>
		/// <param name="obj">The object that contains the Stop Bits property</param>
		/// <returns>Attached property value containing the StopBits property</returns>
		public static StopBits GetStopBits(DependencyObject obj)
		{
			return (StopBits)obj.GetValue(StopBitsProperty);
		}

		/// <summary>
		/// The XAML binds IsEnabled to these flags through RelativeSource AncestorType=UserControl,
		/// so each setter must raise PropertyChanged for the binding to follow.
		/// </summary>
		public bool BaudRateEnabled
		{
			get { return baudRateEnabled; }
			set
			{
				if (baudRateEnabled != value)
				{
					baudRateEnabled = value;
					NotifyPropertyChanged("BaudRateEnabled");
				}
			}
		}
		private bool baudRateEnabled = true;

		public bool DataBitsEnabled
		{
			get { return dataBitsEnabled; }
			set
			{
				if (dataBitsEnabled != value)
				{
					dataBitsEnabled = value;
					NotifyPropertyChanged("DataBitsEnabled");
				}
			}
		}
		private bool dataBitsEnabled = true;

		public bool ParityEnabled
		{
			get { return parityEnabled; }
			set
			{
				if (parityEnabled != value)
				{
					parityEnabled = value;
					NotifyPropertyChanged("ParityEnabled");
				}
			}
		}
		private bool parityEnabled = true;

		public bool StopBitsEnabled
		{
			get { return stopBitsEnabled; }
			set
			{
				if (stopBitsEnabled != value)
				{
					stopBitsEnabled = value;
					NotifyPropertyChanged("StopBitsEnabled");
				}
			}
		}
		private bool stopBitsEnabled = true;

		/// <summary>
		/// Constructs an object to configure a serial port via an XAML user control
		/// </summary>
		/// <param name="port">A preexisting port to operate on.  If this is null, a SerialCommStream will be initialized with the defaults (or the ones specified through the SerialConfiguration static attached properties)</param>
		public SerialConfiguration(CommStreamBase port)
		{
			InitializeComponent();
			// A null port is replaced here, so portObject is never null after construction.
			portObject = port ?? new SerialCommStream("COM1");
		}

		/// <summary>
		/// Property to validate current state of the configuration controls.
		/// </summary>
		public bool ValidCfg
		{
			// Only port and baud are checked because GetConfig gives every radio group a fallback
			// value.
			get
			{
				// Check to make sure port and baud are selected
				bool result = comboPort.SelectedIndex != -1;
				result &= comboBaud.SelectedIndex != -1;
				return result;
			}
		}

        /// <summary>
        /// Method to populate visual controls from a defined Serial Port
        /// </summary>
        /// <param name="smartConfig">If true, we will only use ports that are available
        /// on the system to populate a drop down menu</param>
        /// <param name="useAttachedPropertyDefaults">If true the port object is ignored and the
        /// static PortSettings control properties are used to initialize the UI</param>
        public void SetupControls(bool smartConfig, bool useAttachedPropertyDefaults)
        {
            // The list must be filled before selecting, because SelectedItem only takes an item
            // already in Items. A port missing from the list leaves SelectedIndex at -1, and
            // ValidCfg then reports false.
            InitializeComPortList(smartConfig);

            // This cast needs portObject to be a SerialCommStream, even when
            // useAttachedPropertyDefaults is true.
            var serPortSettings = (SerialCommStream)portObject;

            // Populate info from SerialCommStream object
            comboPort.SelectedItem = useAttachedPropertyDefaults ? GetPortNumber(this) : serPortSettings.Port;
            // The item is found by its x:Name, for example 9600 gives "baudRate9600". A rate with
            // no matching ComboBoxItem in the XAML finds null and leaves no selection.
            comboBaud.SelectedItem = comboBaud.FindName("baudRate" + (useAttachedPropertyDefaults ? GetBaudRate(this) : serPortSettings.Baud));

            int dataBits = useAttachedPropertyDefaults ? GetDataBits(this) : serPortSettings.Databits;
            // Any value other than 7 or 8 leaves both unchecked, and GetConfig then reads 8.
            radioData7.IsChecked = (dataBits == 7);
            radioData8.IsChecked = (dataBits == 8);
            
            Parity parity = useAttachedPropertyDefaults ? GetParity(this) : serPortSettings.Parity;
            radioParityNone.IsChecked = (parity == Parity.None);
            radioParityEven.IsChecked = (parity == Parity.Even);
            radioParityOdd.IsChecked = (parity == Parity.Odd);
            
            StopBits stopBits = useAttachedPropertyDefaults ? GetStopBits(this) : serPortSettings.Stopbits;
            // No radio exists for StopBits.None, so it is shown as 1.
            radioStop1.IsChecked = (stopBits == StopBits.One || stopBits == StopBits.None);
            radioStop1_5.IsChecked = (stopBits == StopBits.OnePointFive);
            radioStop2.IsChecked = (stopBits == StopBits.Two);

        }

		/// <summary>
		/// Method to provide the user specified ERTD config object.
		/// </summary>
		/// <returns>The configured serial port, or null if the settings could not be read</returns>
		public CommStreamBase GetConfig()
		{
			try
			{
				// A new SerialCommStream is built on every call, and portObject is left untouched.
				SerialCommStream port = new SerialCommStream("COM1");

				// Set the rest of the values stored in the text box range checking them all.
				// Port may have been populated when not connected to a serial port.
					port.Port = (string)comboPort.Text;

				// Add the Baud rate string we are storing in the port class.
				port.Baud = Convert.ToInt32(comboBaud.Text);
			
				// Equivalent of a bool cast operator which the Nullable<bool> class does not define.
				if (radioData7.IsChecked.Value == true)
				{
					// 8 is the fallback whenever 7 is not checked.
					port.Databits = 7;
				}
				else
				{
					port.Databits = 8;
				}

				// Set the correct parity selection now
				if (radioParityEven.IsChecked.Value == true)
				{
					port.Parity = Parity.Even;
				}
				else if (radioParityOdd.IsChecked.Value == true)
				{
					port.Parity = Parity.Odd;
				}
				else
				{
					// None is the fallback when neither Even nor Odd is checked.
					port.Parity = Parity.None;
				}

				if (radioStop1_5.IsChecked.Value == true)
				{
					port.Stopbits = StopBits.OnePointFive;
				}
				else if (radioStop2.IsChecked.Value == true)
				{
					port.Stopbits = StopBits.Two;
				}
				else
				{
					// One is the fallback, which also covers a StopBits.None shown as 1.
					port.Stopbits = StopBits.One;
				}

				return port;
			}
			catch (Exception ex)
			{
				// Any failure, such as baud text that Convert.ToInt32 cannot parse, is shown to
				// the user, and the caller gets null.
				MessageBox.Show(ex.Message);
			}

			return null;
		}

		/// <summary>
		/// Provides a message indicating what if anything is wrong with the user settings.
		/// This allows client code to display this if a problem occurs.
		/// </summary>
		public string ErrorMessage { get; private set; }
		
		private void InitializeComPortList(bool smartConfig)
		{
			// Cleared first so that repeated SetupControls calls do not duplicate entries.
			comboPort.Items.Clear();

			// Populate with all valid COM ports.
			if (smartConfig)
			{
				string[] ports = SerialPort.GetPortNames();

				// Add all of them - GetPortNames() returns a list of enabled ports.
				foreach (string port in ports)
				{
					comboPort.Items.Add(port);
				}

				// Returning here leaves the list empty, so no port can be selected. This is the
				// only place ErrorMessage is set.
				if (comboPort.Items.Count == 0)
				{
					ErrorMessage = "No Serial Ports were detected on this computer.";
					return;
				}
			}
			else
			{
				// All possible com ports
				for (int i = 1; i <= 256; i++)
				{
					// COM1 through COM256 are offered whatever hardware is present.
					comboPort.Items.Add("COM" + i.ToString());
				}
			}
		}

		/// <summary>
		/// An empty property name tells listeners that all properties may have changed, so bindings
		/// on ValidCfg re-evaluate.
		/// </summary>
		private void combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(String.Empty));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged(string info)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(info));
			}
		}
	}
}
