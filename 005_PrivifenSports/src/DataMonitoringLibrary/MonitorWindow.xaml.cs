/*
 * WPF window that passes one port choice to four monitoring tabs. Each tab adds its handler to a
 * shared delegate, and a change in the combo box selection invokes that delegate with the chosen
 * PortInfo.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Privifen.Sports.DataMonitoringLibrary
{
    /// <summary>
    /// Watches the ports it is given: each tab follows the port picked.
    /// </summary>
    public partial class MonitorWindow : Window
    {
        public delegate void SelectedPortChangeHandler(PortInfo selectedPort);

        private SelectedPortChangeHandler selectedPortChanged;

        public MonitorWindow(IEnumerable<PortInfo> ports)
        {
            InitializeComponent();
            foreach (IMonitorTabPageControl tab in new IMonitorTabPageControl[] { tabReceive, tabTransmit, tabTransmissions, tabDid })
            {
                // Passed by ref so that each tab's subscription lands in this field rather than in
                // a copy of the delegate.
                tab.SetSelectedPortEvent(ref selectedPortChanged);
            }
            comboPorts.ItemsSource = ports.ToList();
        }

        private void comboPorts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var port = comboPorts.SelectedItem as PortInfo;
            // A cleared selection passes null to every tab.
            Dispatcher.Invoke(() => selectedPortChanged?.Invoke(port));
        }
    }
}
