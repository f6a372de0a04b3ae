using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net;
using System.Windows.Data;
using Privifen.CommLib;
using Privifen.Networking;
using System.Text.RegularExpressions;

namespace Privifen.Sports.SportPortControls
{
    /// <summary>
    /// Interaction logic for NetworkConfiguration.xaml
    /// </summary>
    public partial class NetworkConfiguration : UserControl, IConfigurationBase, INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Represents the Port Number property of the control.
        /// </summary>
        public static readonly DependencyProperty PortNumberProperty =
            DependencyProperty.RegisterAttached("PortNumber", typeof(int), typeof(NetworkConfiguration),
                new FrameworkPropertyMetadata(27000, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Gets the value of the attached <see cref="PortNumberProperty"/>.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> to find the <see cref="PortNumberProperty"/> on.</param>
        /// <returns>The value of the <see cref="PortNumberProperty"/>.</returns>
        public static int GetPortNumber(DependencyObject obj)
        {
            return (int)obj.GetValue(PortNumberProperty);
        }

        /// <summary>
        /// Sets the value of the attached <see cref="PortNumberProperty"/>.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> to find the <see cref="PortNumberProperty"/> on.</param>
        /// <param name="value">The value to set for the <see cref="PortNumberProperty"/>.</param>
        public static void SetPortNumber(DependencyObject obj, int value)
        {
            obj.SetValue(PortNumberProperty, value);
        }

        /// <summary>
        /// Represents the IsUdpBroadcast property of the control.
        /// </summary>
        public static readonly DependencyProperty IsUdpBroadcastProperty =
            DependencyProperty.RegisterAttached("IsUdpBroadcast", typeof(bool), typeof(NetworkConfiguration),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Gets the value of the attached <see cref="IsUdpBroadcastProperty"/>.
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> to find the <see cref="IsUdpBroadcastProperty"/> on.</param>
        public static bool GetIsUdpBroadcast(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsUdpBroadcastProperty);
        }

        /// <summary>
        /// Sets the value of the attached <see cref="IsUdpBroadcastProperty"/>
        /// </summary>
        /// <param name="obj">The <see cref="DependencyObject"/> to find the <see cref="IsUdpBroadcastProperty"/> on.</param>
        /// <param name="value">The value to set for the <see cref="IsUdpBroadcastProperty"/>.</param>
        public static void SetIsUdpBroadcast(DependencyObject obj, bool value)
        {
            obj.SetValue(IsUdpBroadcastProperty, value);
        }

        /// <summary>
        /// The port configuration shown by the control.
        /// </summary>
        protected CommStreamBase portObject;

        /// <summary>
        /// Gets the listing of the cards on this machine.
        /// </summary>
        public ObservableCollection<NetworkCard> NicCollection
        {
            get
            {
                return nicCollection;
            }
        }

        /// <summary>
        /// Holds the IP body interface listing.
        /// </summary>
        private ObservableCollection<NetworkCard> nicCollection = new ObservableCollection<NetworkCard>();

        /// <summary>
        /// Gets or sets whether UDP connections are allowed.
        /// </summary>
        public bool EnableUDP
        {
            get { return enableUDP; }
            set
            {
                if (enableUDP != value)
                {
                    enableUDP = value;
                    NotifyPropertyChanged("EnableUDP");
                    NotifyPropertyChanged("ToggleUdpTcpEnabled");
                }
            }
        }

        /// <summary>
        /// Properly recorded value for whether a UDP connection is allowed.
        /// </summary>
        private bool enableUDP = true;


        /// <summary>
        /// Gets or sets whether TCP connections are allowed.
        /// </summary>
        public bool EnableTCP
        {
            get { return enableTCP; }
            set
            {
                if (enableTCP != value)
                {
                    enableTCP = value;
                    NotifyPropertyChanged("EnableTCP");
                    NotifyPropertyChanged("ToggleUdpTcpEnabled");
                    // Both TCP modes feed ToggleTcpListenEnabled as well as ToggleUdpTcpEnabled.
                    // UDP feeds only ToggleUdpTcpEnabled, so its setter announces only that one.
                    NotifyPropertyChanged("ToggleTcpListenEnabled");
                }
            }
        }

        /// <summary>
        /// Properly recorded value for whether a TCP connection is allowed.
        /// </summary>
        private bool enableTCP = true;


        /// <summary>
        /// Gets or sets whether TCP Host mode connections are allowed.
        /// </summary>
        public bool EnableTCPHost
        {
            get { return enableTCPHost; }
            set
            {
                if (enableTCPHost != value)
                {
                    enableTCPHost = value;
                    NotifyPropertyChanged("EnableTCPHost");
                    NotifyPropertyChanged("ToggleUdpTcpEnabled");
                    NotifyPropertyChanged("ToggleTcpListenEnabled");
                }
            }
        }

        /// <summary>
        /// Properly recorded value for whether a TCP Host is allowed.
        /// </summary>
        private bool enableTCPHost = true;


        /// <summary>
        /// Gets the control status for the UDP/TCP toggle button.
        /// </summary>
        public bool ToggleUdpTcpEnabled
        {
            get
            {
                // The UDP/TCP radio buttons are enabled only when UDP and at least one TCP mode
                // are allowed. Otherwise they keep whichever one SetupControls checked.
                return EnableUDP && (EnableTCP || EnableTCPHost);
            }
        }

        /// <summary>
        /// Gets the control status for the TCP Listen checkbox.
        /// </summary>
        public bool ToggleTcpListenEnabled
        {
            get
            {
                // True only when both TCP client and TCP host are allowed, in which case the
                // Undirected checkbox chooses between them. Otherwise radioUdpTcp_CheckedChanged
                // sets it.
                return EnableTCP && EnableTCPHost;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of a network configuration control.
        /// </summary>
        public NetworkConfiguration(CommStreamBase port)
        {
            InitializeComponent();
            // XAML bindings without a source, such as ToggleUdpTcpEnabled on the radio buttons,
            // resolve against this control.
            this.DataContext = this;
            (FindResource("NicCollection") as CollectionViewSource).Source = NicCollection;

            // A null port falls back to UDP settings, so SetupControls takes its UDP branch.
            portObject = port ?? new UdpCommStream(27000);

            // IPBox offers no change event for IPAddress, so the dependency property is watched
            // directly on both boxes.
            var descriptor = DependencyPropertyDescriptor.FromProperty(IPBox.IPAddressProperty, typeof(IPBox));

            descriptor.AddValueChanged(ipSendAddress, (sender, args) =>
            {
                // An empty name tells listeners that every property may have changed, so bindings
                // re-read them all, ValidCfg included.
                NotifyPropertyChanged(String.Empty);
            });

            descriptor.AddValueChanged(ipBindAddress, (sender, args) =>
            {
                NotifyPropertyChanged(String.Empty);
            });
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks to make sure fields are set properly.
        /// </summary>
        /// <returns>True if the settings are stored correctly, false otherwise.</returns>
        public bool ValidCfg
        {
            get
            {
                // The checks run in order and each failure overwrites errorText, so only the last
                // failing one is reported. Port errors win over address errors, and send address
                // errors win over bind address errors.
                string errorText = string.Empty;
                IPAddress addr;
                // Disabled boxes are skipped. The send address is skipped while Undirected is
                // checked. The bind address is skipped unless Set Manually is chosen, or while
                // GroupDualNics is disabled.
                if (ipBindAddress.IsEnabled && !IPAddress.TryParse(ipBindAddress.IPAddress, out addr))
                    errorText = "The Binding IP Address is invalid.";

                if (ipSendAddress.IsEnabled && !IPAddress.TryParse(ipSendAddress.IPAddress, out addr))
                    errorText = "The IP Address is invalid.";

                if (textPort.Text.Length == 0)
                {
                    errorText = "Enter a port number.";
                }
                else
                {
                    int port;
                    if (Int32.TryParse(textPort.Text, out port))
                    {
                        // The accepted range is 1024 to 65535 inclusive, so "80" and "70000" fail
                        // here. Text too long for an int, e.g. "99999999999", fails TryParse
                        // instead.
                        if (port < 1024 || port > 65535)
                        {
                            errorText = "Port must be >1023 and <65536.";
                        }
                    }
                    else
                    {
                        errorText = "Invalid port number.";
                    }
                }
                // Reading ValidCfg is what refreshes ErrorMessage, so read ValidCfg first.
                this.ErrorMessage = errorText;
                return errorText == string.Empty;
            }
        }

        /// <summary>
        /// Creates the controls for NIC selection
        /// </summary>
        /// <param name="smartConfig">Whether it is a smartconfig dialog.</param>
        /// <param name="useAttachedPropertyDefaults">Should we use the attached properties as defaults.</param>
        public void SetupControls(bool smartConfig, bool useAttachedPropertyDefaults)
        {
            ComboSelectNetwork.SelectedIndex = -1;

            int Ethernet_card = 0;
            NicCollection.Clear();
            // Default always comes first and binds to any address.
            NicCollection.Add(new NetworkCard("Default", System.Net.IPAddress.Any, "The default network card."));

            foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                // SmartConfig hides cards that are down; outside it, every card is listed. Tunnel
                // and loopback adapters are always skipped.
                if (!smartConfig || // Outside SmartConfig all cards are displayed
                    (nic.OperationalStatus != OperationalStatus.Down)) // SmartConfig doesn't display cards that are down
                {
                    if (nic.NetworkInterfaceType != NetworkInterfaceType.Tunnel &&
                        nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    {
                        foreach (UnicastIPAddressInformation addrInfo in nic.GetIPProperties().UnicastAddresses)
                        {
                            if (addrInfo.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                // There is one entry per IPv4 address, so a card with two such
                                // addresses appears twice and counts twice.
                                NicCollection.Add(new NetworkCard(nic.Name, addrInfo.Address, nic.Description));
                                Ethernet_card++;
                            }
                        }
                    }
                }
            }

            // The name "Set Manually" must stay identical to the XAML DataTrigger, which enables
            // ipBindAddress only for this entry, and to the lookup below. The entry starts with
            // the broadcast address, which is replaced below when no card matches the stored bind
            // address.
            NicCollection.Add(new NetworkCard("Set Manually", System.Net.IPAddress.Broadcast, "Manually specify the IP Address of the network card."));
            // In SmartConfig, the card choice is enabled only when at least two IPv4 entries were
            // found, not counting Default and Set Manually. Outside SmartConfig it is always
            // enabled.
            GroupDualNics.IsEnabled = !smartConfig || Ethernet_card >= 2; // With fewer than two cards in SmartConfig, disable the selection

            // Set the stuff in regards to that configuration
            int portNumber;
            string sendAddr;
            string bindAddress;
            
            // This is an exact type match. portObject must be UdpCommStream, TcpClientCommStream or TcpHostCommStream;
            // any other type reaches the TcpHostCommStream cast, which throws InvalidCastException.
            Type portType = portObject.GetType();
            if (portType == typeof(UdpCommStream))
            {
                UdpCommStream portUDP = (UdpCommStream)portObject;
                portNumber = portUDP.Port;
                sendAddr = portUDP.AddressSend;
                bindAddress = portUDP.AddressBind;
                // The radio is checked before the checkbox because checking it runs
                // radioUdpTcp_CheckedChanged, which may set the checkbox. The assignment after it
                // is the value that stays.
                radioUDP.IsChecked = true;
                // With attached defaults, the Undirected flag comes from IsUdpBroadcast, which is
                // inherited from an ancestor or else true. Otherwise, it is set when the stored
                // send address is the broadcast address.
                checkUndirectedAddress.IsChecked = useAttachedPropertyDefaults ? NetworkConfiguration.GetIsUdpBroadcast(this) : sendAddr == System.Net.IPAddress.Broadcast.ToString();
            }
            else if (portType == typeof(TcpClientCommStream))
            {
                TcpClientCommStream portTCP = (TcpClientCommStream)portObject;
                portNumber = portTCP.Port;
                sendAddr = portTCP.AddressConnect;
                bindAddress = portTCP.AddressBind;
                radioTCP.IsChecked = true;
                checkUndirectedAddress.IsChecked = false;
            }
            else
            {
                TcpHostCommStream portTCP = (TcpHostCommStream)portObject;
                portNumber = portTCP.Port;
                // A host has no send address, so the broadcast address is shown, matching the
                // checked Undirected box.
                sendAddr = System.Net.IPAddress.Broadcast.ToString();
                bindAddress = portTCP.AddressBind;
                radioTCP.IsChecked = true;
                // Undirected marks a TCP host and directed marks a TCP client; GetConfig reads the
                // checkbox the same way.
                checkUndirectedAddress.IsChecked = true;
            }

            // PortNumber is inherited, so an ancestor can set the default; with no such ancestor
            // it is 27000.
            textPort.Text = (useAttachedPropertyDefaults ? NetworkConfiguration.GetPortNumber(this) : portNumber).ToString();
            // This is set after the checkbox, whose Checked handler writes the broadcast address,
            // so the stored send address is what shows. GetConfig ignores this field while
            // Undirected is checked.
            ipSendAddress.IPAddress = sendAddr;
            // A bind address matching no listed card goes to the Set Manually entry, which makes
            // ipBindAddress editable. That entry is always present, so the lookup below never
            // yields null.
            NetworkCard foundNetwork = NicCollection.Where(addr => addr.Address == bindAddress).FirstOrDefault();
            if (foundNetwork == null)
            {
                foundNetwork = NicCollection.Where(addr => addr.Name == "Set Manually").FirstOrDefault();
                foundNetwork.Address = bindAddress;
            }

            // The two-way binding copies the card's address into ipBindAddress, and edits made
            // there write back to the selected card.
            ComboSelectNetwork.SelectedItem = foundNetwork;
        }

        /// <summary>
        /// Gets the configuration object based off of the state of
        /// the control.
        /// </summary>
        /// <returns>A configuration object.</returns>
        public CommStreamBase GetConfig()
        {
            try
            {
                // Empty or non-numeric port text throws here, in which case the message is shown
                // and null is returned. The range check is in ValidCfg only.
                int portNum = Convert.ToInt32(textPort.Text);
                // Undirected always sends to broadcast, whatever ipSendAddress holds.
                string sendAddr = checkUndirectedAddress.IsChecked.Value ? IPAddress.Broadcast.ToString() : ipSendAddress.IPAddress;
                string bindAddr = ipBindAddress.IPAddress;

                if (radioUDP.IsChecked.Value)
                {
                    return new UdpCommStream(portNum)
                    {
                        AddressSend = sendAddr,
                        AddressBind = bindAddr,
                    };
                }
                else if (radioTCP.IsChecked.Value)
                {
                    // TCP with Undirected builds a host listening on the bind address; without it,
                    // a client connecting to the send address.
                    if (checkUndirectedAddress.IsChecked.Value)
                    {
                        return new TcpHostCommStream(portNum, bindAddr);
                    }
                    else
                    {
                        return new TcpClientCommStream(portNum, sendAddr)
                        {
                            Port = Convert.ToInt32(textPort.Text),
                            AddressConnect = sendAddr,
                            AddressBind = bindAddr
                        };
                    }

                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            // This is also reached when neither radio button is checked.
            return null;
        }

        /// <summary>
        /// Returns the error message.
        /// </summary>
        public string ErrorMessage { get; private set; }

        #endregion

        #region Implement Interfaces

        /// <summary>
        /// The property changed event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies that a property has been changed.
        /// </summary>
        /// <param name="info">The name of the property.</param>
        protected void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Event handler to always allow numeric characters in the port control and store values.
        /// </summary>
        /// <param name="sender">The sending control.</param>
        /// <param name="e">The arguments for the event handler.</param>
        private void textPort_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The caret position is counted from the end, so the caret stays after the same digits
            // once non-digits are removed. For example, "12a34" with the caret after "a" has
            // offset 2; the text becomes "1234" and the caret goes to 2, after "12".
            int offset = textPort.Text.Length - textPort.CaretIndex;

            string oldText = textPort.Text;
            // Assigning Text re-enters this handler. By then the text holds only digits, so the
            // nested assignment leaves the value unchanged and no further pass follows.
            textPort.Text = Regex.Replace(oldText, @"\D", String.Empty);

            if (textPort.Text != oldText)
            {
                textPort.CaretIndex = textPort.Text.Length - offset;
            }
            // Bindings re-read ValidCfg and the other properties after every edit.
            NotifyPropertyChanged(String.Empty);
        }

        /// <summary>
        /// Event handler to force the Send Address to
        /// Broadcast in undirected mode.
        /// </summary>
        /// <param name="sender">The sending control.</param>
        /// <param name="e">The arguments for the event handler.</param>
        private void checkAddress_Checked(object sender, RoutedEventArgs e)
        {
            // Only Checked is wired, so unchecking leaves the broadcast address in the field for
            // the user to change.
            ipSendAddress.IPAddress = System.Net.IPAddress.Broadcast.ToString();
        }

        /// <summary>
        /// Event handler to jump assign checkbox defaults for tcp connections.
        /// </summary>
        /// <param name="sender">The sending control.</param>
        /// <param name="e">The arguments for the event handler.</param>
        private void radioUdpTcp_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // radioTCP is unset until InitializeComponent has connected it.
            if (radioTCP != null)
            {
                if (radioTCP.IsChecked.Value)
                {
                    // This applies only when the user cannot choose. A single allowed TCP mode
                    // decides the checkbox: unchecked for client, checked for host. With both
                    // modes allowed, the user's choice is kept, and switching to UDP changes
                    // nothing. Checking the box also sets the send address to broadcast through
                    // checkAddress_Checked.
                    if (ToggleTcpListenEnabled == false)
                    {
                        if (EnableTCP)
                        {
                            checkUndirectedAddress.IsChecked = false;
                        }
                        else if (EnableTCPHost)
                        {
                            checkUndirectedAddress.IsChecked = true;
                        }
                        else
                        {
                            checkUndirectedAddress.IsChecked = false;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
