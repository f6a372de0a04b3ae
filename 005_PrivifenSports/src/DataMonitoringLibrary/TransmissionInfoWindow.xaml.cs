/*
 * Shows the details of a single transmission row in its own window, which the transmissions grid
 * opens modally on a row double-click.
 */
using Privifen.CommLib;
using System;
using System.Windows;

namespace Privifen.Sports.DataMonitoringLibrary
{
    /// <summary>
    /// Interaction logic for TransmissionInfoWindow.xaml
    /// </summary>
    public partial class TransmissionInfoWindow : Window
    {
        public TransmissionInfo TransmissionInfo { get; set; }
        public TransmissionInfoWindow(TransmissionInfo info)
        {
            try
            {
                InitializeComponent();
                this.TransmissionInfo = info;
                // The window is its own DataContext, so the row is reached through the
                // TransmissionInfo property set just above.
                this.DataContext = this;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
    }
}
