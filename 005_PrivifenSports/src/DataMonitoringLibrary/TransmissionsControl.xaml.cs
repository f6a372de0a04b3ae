/*
 * Records one port's traffic into a capped, observable list of rows bound to a data grid. A port
 * or mode change first detaches the handlers from the current port under the current mode, then
 * stores the new value and reattaches. Dual listens to both directions, Receive and Transmit to
 * one each, and None to neither. Port events arriving off the UI thread are re-posted through the
 * dispatcher; on the UI thread each payload is decoded, stripped of line breaks and appended.
 * Errors are shown in message boxes rather than thrown.
 */
using Privifen.CommLib;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace Privifen.Sports.DataMonitoringLibrary
{
    /// <summary>
    /// Interaction logic for TransmissionsControl.xaml
    /// </summary>
    public partial class TransmissionsControl : UserControl, IMonitorTabPageControl
    {
        #region Properties
        /// <summary>
        /// Starts as None, the enum's zero value, so nothing is attached until
        /// ChangeTransmissionType picks a direction.
        /// </summary>
        public TransmissionType TransmissionType {get; set;}
        public ObservableCollection<TransmissionInfo> TransmissionData { get; protected set; }
        public bool Paused { get; set; }
        protected PortInfo selectedPort;
        #endregion

        #region CodeBehind
        /// <summary>
        /// Row cap: once Count reaches 500, each new row removes the oldest first, so the list
        /// stays at 500.
        /// </summary>
        protected int maxTransmissions = 500;
        private object lockData = new object();
        #endregion

        #region Events
        public void SetSelectedPortEvent(ref MonitorWindow.SelectedPortChangeHandler portEvent)
        {
            // Adds this control's handler to the caller's delegate; the ref parameter lets +=
            // reach the caller's variable.
            portEvent += TransmissionsControl_SelectedPortChange;
        }

        private void TransmissionsControl_SelectedPortChange(PortInfo selectedPort)
        {
            try
            {
                // Detaching must run while selectedPort still holds the old port, otherwise the
                // old port would keep calling into this control.
                ClearPortSetup();
                this.selectedPort = selectedPort;
                Clear();
                SetupPort();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        private void selectedPort_TxDataEvent(object sender, CommDataEventArgs ev)
        {
            try
            {
                // Off the UI thread, pause is checked and the same call is queued at Loaded
                // priority; it re-enters here on the UI thread, where CheckAccess is true. Calls
                // already on the UI thread skip the pause check.
                if (!Dispatcher.CheckAccess())
                {
                    if (Paused)
                    {
                        return;
                    }

                    Dispatcher.BeginInvoke(new EventHandler<CommDataEventArgs>(selectedPort_TxDataEvent), System.Windows.Threading.DispatcherPriority.Loaded, new Object[] { sender, ev });
                    return;
                }

                lock (lockData)
                {
                    if (TransmissionData.Count == maxTransmissions)
                    {
                        TransmissionData.RemoveAt(0);
                    }
                    // Bytes are decoded with Encoding.Default, then line breaks are removed so
                    // each payload becomes a single line of text.
                    string data = ReplaceNewLines(System.Text.Encoding.Default.GetString(ev.Data));
                    // Received rows are black, so in Dual mode transmitted rows are drawn dark red
                    // to tell them apart; in Transmit mode they are black.
                    SolidColorBrush color = TransmissionType == TransmissionType.Dual ? Brushes.DarkRed : Brushes.Black;
                    TransmissionInfo info = new TransmissionInfo()
                    {
                        TimeStamp = DateTime.Now,
                        Address = ev.Source,
                        Data = data,
                        TextColor = color
                    };
                    TransmissionData.Add(info);
                    dataGridTransmissions.ScrollIntoView(info);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Strips CRLF pairs, then any lone CR or LF, so "AB\r\nC\n" becomes "ABC". If a Replace
        /// call throws, the message is shown and an empty string is returned.
        /// </summary>
        protected string ReplaceNewLines(string data)
        {
            try
            {
                string replaced = data.Replace(Environment.NewLine, string.Empty);
                replaced = replaced.Replace("\r", string.Empty);
                replaced = replaced.Replace("\n", string.Empty);
                return replaced;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

            return string.Empty;
        }

        private void selectedPort_RxDataEvent(object sender, CommDataEventArgs ev)
        {
            try
            {
                if (!Dispatcher.CheckAccess())
                {
                    if (Paused)
                    {
                        return;
                    }

                    // Same dispatcher hand-off as the transmit handler; the pause check applies
                    // only to calls arriving off the UI thread.
                    Dispatcher.BeginInvoke(new EventHandler<CommDataEventArgs>(selectedPort_RxDataEvent), System.Windows.Threading.DispatcherPriority.Loaded, new Object[] { sender, ev });
                    return;
                }

                lock (lockData)
                {
                    if (TransmissionData.Count == maxTransmissions)
                    {
                        TransmissionData.RemoveAt(0);
                    }
                    string data = ReplaceNewLines(System.Text.Encoding.Default.GetString(ev.Data));
                    var info = new TransmissionInfo() { TimeStamp = DateTime.Now, Address = ev.Source, Data = data, TextColor = Brushes.Black };
                    TransmissionData.Add(info);

                    // Unlike the transmit handler, the scroll is skipped when the grid field is
                    // null.
                    if (dataGridTransmissions != null)
                    {
                        dataGridTransmissions.ScrollIntoView(info);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
        private void DataGridRow_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The sender is the double-clicked row; its Item is cast to the row's
                // TransmissionInfo, and a null item opens nothing.
                TransmissionInfo info = (TransmissionInfo)((System.Windows.Controls.DataGridRow)sender).Item;
                
                if (info == null)
                {
                    return;
                }

                TransmissionInfoWindow window = new TransmissionInfoWindow(info);
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
        #endregion
        #region Constructors
        public TransmissionsControl()
        {
            try
            {
                InitializeComponent();
                Paused = false;
                // Clear and the port handlers rely on this collection being non-null.
                TransmissionData = new ObservableCollection<TransmissionInfo>();
                dataGridTransmissions.DataContext = TransmissionData;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
        #endregion
        #region Methods
        public void ChangeTransmissionType(TransmissionType newType)
        {
            try
            {
                // Handlers are removed under the old type before it is replaced, since removal is
                // chosen by type and the new type might not cover what is attached.
                ClearPortSetup();
                this.TransmissionType = newType;
                SetupPort();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Takes the same lock as the port handlers, so a clear cannot interleave with a row being
        /// added under it.
        /// </summary>
        public void Clear()
        {
            // Lock the object
            lock (lockData)
            {
                // Clear out all data
                this.TransmissionData.Clear();
            }
        }
        void SetupPort()
        {
            try
            {
                // With no port selected yet, nothing is attached.
                if (selectedPort == null)
                {
                    return;
                }
                switch (TransmissionType)
                {
                    case TransmissionType.Dual:
                        //Dual
                        selectedPort.Port.RxDataEvent += selectedPort_RxDataEvent;
                        selectedPort.Port.TxDataEvent += selectedPort_TxDataEvent;
                        break;
                    case TransmissionType.Receive:
                        //Receive
                        selectedPort.Port.RxDataEvent += selectedPort_RxDataEvent;
                        break;
                    case TransmissionType.Transmit:
                        //Transmit
                        selectedPort.Port.TxDataEvent += selectedPort_TxDataEvent;
                        break;
                    // None, and any value outside the four names, leaves the control detached.
                    case TransmissionType.None:
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
        void ClearPortSetup()
        {
            try
            {
                if (selectedPort == null)
                {
                    return;
                }
                switch (TransmissionType)
                {
                    // None is treated like Dual and tries to remove both handlers; with no default
                    // branch, values outside the four names remove nothing.
                    case TransmissionType.None:
                    case TransmissionType.Dual:
                        //Dual
                        selectedPort.Port.RxDataEvent -= selectedPort_RxDataEvent;
                        selectedPort.Port.TxDataEvent -= selectedPort_TxDataEvent;
                        break;
                    case TransmissionType.Receive:
                        //Receive
                        selectedPort.Port.RxDataEvent -= selectedPort_RxDataEvent;
                        break;
                    case TransmissionType.Transmit:
                        //Transmit
                        selectedPort.Port.TxDataEvent -= selectedPort_TxDataEvent;
                        break;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
        public void SetPaused(bool paused)
        {
            // Only stores the flag; it takes effect on the next event that arrives off the UI
            // thread.
            Paused = paused;
        }
        #endregion
    }
}
