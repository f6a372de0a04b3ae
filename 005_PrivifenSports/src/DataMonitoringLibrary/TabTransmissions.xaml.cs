/*
 * Hosts two transmissions views, one for received and one for transmitted data, and keeps them in
 * step by forwarding port-selection subscriptions, pause state and clearing to both. The layout
 * toggle has two forms. One shows both views stacked with a splitter, each following one
 * direction. The other collapses the lower view so the upper one shows both directions together.
 * Each layout switch first clears both views.
 */
using Privifen.CommLib;
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using System.Collections.Concurrent;
using System.Windows.Markup;

namespace Privifen.Sports.DataMonitoringLibrary
{
    public partial class TabTransmissions : UserControl, INotifyPropertyChanged, IMonitorTabPageControl
    {
        #region Properties
        protected CommStreamBase selectedPort;
        public event PropertyChangedEventHandler PropertyChanged;

        public bool DualLayout { get; set; }
        public bool Paused { get; set; }
        #endregion

        #region CodeBehind
        #endregion

        #region ClickHandlers

        #endregion

        #region Methods
        /// <summary>
        /// The delegate is passed by ref to each child so their += lands on the caller's variable;
        /// delegates are immutable, so a by-value copy would lose the subscriptions.
        /// </summary>
        public void SetSelectedPortEvent(ref MonitorWindow.SelectedPortChangeHandler portEvent)
        {
            transmissionsReceive.SetSelectedPortEvent(ref portEvent);
            transmissionsTransmit.SetSelectedPortEvent(ref portEvent);
        }
        #endregion

        #region Events
        private void toggleLayout_Clicked(object sender, RoutedEventArgs e)
        {
            // Passing null sender and args works because the clear handler reads neither.
            buttonClear_Click(null, null);
            // With DualLayout false, the lower row shrinks to zero height and the upper view
            // switches to Dual so it still shows both directions.
            if (!DualLayout)
            {
                transmissionsTransmit.Visibility = Visibility.Collapsed;
                gridSplitter1.Visibility = Visibility.Collapsed;
                transmissionsGrid.RowDefinitions[1].Height = new GridLength(0, GridUnitType.Pixel);
                transmissionsGrid.RowDefinitions[1].MinHeight = 0;
                transmissionsReceive.ChangeTransmissionType(TransmissionType.Dual);
                transmissionsTransmit.ChangeTransmissionType(TransmissionType.None);
                return;
            }
            gridSplitter1.Visibility = Visibility.Visible;
            transmissionsTransmit.Visibility = Visibility.Visible;
            transmissionsGrid.RowDefinitions[1].Height = new GridLength(150, GridUnitType.Pixel);
            transmissionsGrid.RowDefinitions[1].MinHeight = 100;
            transmissionsReceive.ChangeTransmissionType(TransmissionType.Receive);
            transmissionsTransmit.ChangeTransmissionType(TransmissionType.Transmit);
        }

        private void togglePause_Clicked(object sender, RoutedEventArgs e)
        {
            // Forwards whatever Paused holds when the click is handled; this method does not
            // change it.
            transmissionsReceive.SetPaused(Paused);
            transmissionsTransmit.SetPaused(Paused);
        }

        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            transmissionsReceive.Clear();
            transmissionsTransmit.Clear();
            if (PropertyChanged != null)
            {
                // An empty property name tells WPF bindings that every property on this object may
                // have changed.
                PropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
            }
        }
        #endregion

        #region Constructors
        public TabTransmissions()
        {
            try
            {
                InitializeComponent();
                DataContext = this;
                DualLayout = true;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
        #endregion
    }
}
