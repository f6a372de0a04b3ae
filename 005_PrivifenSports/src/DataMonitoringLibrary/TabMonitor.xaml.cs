/*
 * Shows the raw text passing through the selected port in one direction, received or transmitted
 * as PortDataDirection says, for display through TransmissionText. A port change detaches the
 * handler from the old port's Rx or Tx event, clears the text and attaches to the new port. Unless
 * Paused is set, each data event decodes the bytes with code page 437, appends them to the shared
 * transmissionText buffer under its lock and raises a change notice. The text can be cleared or
 * saved to a file, both under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.ComponentModel;
using System.Threading;

using Privifen.CommLib;

namespace Privifen.Sports.DataMonitoringLibrary
{
    public partial class TabMonitor : UserControl, INotifyPropertyChanged, IMonitorTabPageControl
    {
        #region Constants

        /// <summary>
        /// The maximum is the text buffer's initial capacity; the minimum is passed to
        /// AppendVerifyLength with each append.
        /// </summary>
        public const int bufferMaxCapacity = 50000;
        public const int bufferMinCapacity = 5000;

        #endregion

        #region Public Enums

        public enum DataDirection
        {
            Input = 0,
            Output = 1,
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Builds a new string from the buffer on each read.
        /// </summary>
        public string TransmissionText
        {
            get
            {
                return transmissionText.ToString();
            }
        }

        /// <summary>
        /// While true, incoming data is discarded, not queued.
        /// </summary>
        public bool Paused
        {
            get;
            set;
        }

        /// <summary>
        /// Chooses which port event is monitored. It must not change while a port is attached,
        /// because ClearPortSetup detaches from the event that the current value names.
        /// </summary>
        public DataDirection PortDataDirection
        {
            get;
            set;
        }

        #endregion

        #region Protected Fields

        protected PortInfo selectedPort;

        #endregion

        #region Private Fields

        private PropertyChangedEventHandler propertyChanged;

        #endregion

        #region Protected Fields

        /// <summary>
        /// Shared by the data handler, Clear and Save; each of them locks on this builder itself.
        /// </summary>
        protected System.Text.StringBuilder transmissionText = new StringBuilder(TabMonitor.bufferMaxCapacity);

        #endregion

        #region Public Constructors

        public TabMonitor()
            : base()
        {
            try
            {
                InitializeComponent();

                Paused = false;
                PortDataDirection = DataDirection.Input;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The label is chosen from PortDataDirection at load, so later direction changes do not
        /// update it.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.DataContext = this;
                switch (PortDataDirection)
                {
                    case DataDirection.Input:
                        labelMonitor.Content = "Receive:";
                        break;
                    case DataDirection.Output:
                        labelMonitor.Content = "Transmit:";
                        break;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The detach must come before selectedPort is replaced, or the old port would keep feeding
        /// this view.
        /// </summary>
        private void TabMonitor_SelectedPortChange(PortInfo selectedPort)
        {
            try
            {
                ClearPortSetup();

                this.selectedPort = selectedPort;
                buttonClear_Click(null, null);

                SetupPort();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        private void SetupPort()
        {
            try
            {
                if (selectedPort == null)
                {
                    return;
                }
                switch (PortDataDirection)
                {
                    case DataDirection.Input:
                        // Rx and Tx both feed the same handler; only the event differs.
                        selectedPort.Port.RxDataEvent += new EventHandler<CommDataEventArgs>(selectedPort_DataEvent);
                        break;
                    case DataDirection.Output:
                        selectedPort.Port.TxDataEvent += new EventHandler<CommDataEventArgs>(selectedPort_DataEvent);
                        break;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        private void selectedPort_DataEvent(object sender, CommDataEventArgs ev)
        {
            try
            {
                // When paused, the chunk is dropped, not stored for later.
                if (Paused == false)
                {
                    lock (transmissionText)
                    {
                        // Code page 437 is a single-byte encoding, so each byte becomes exactly
                        // one character.
                        transmissionText.AppendVerifyLength(System.Text.Encoding.GetEncoding(437).GetString(ev.Data), bufferMinCapacity);
                    }
                    // The notice is raised after the lock is released.
                    if (propertyChanged != null)
                    {
                        propertyChanged(this, new PropertyChangedEventArgs("TransmissionText"));
                    }
                    // Holds the thread that raised the data event for 25 ms after each chunk.
                    Thread.Sleep(25);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        private void ClearPortSetup()
        {
            try
            {
                if (selectedPort == null)
                {
                    return;
                }
                switch (PortDataDirection)
                {
                    case DataDirection.Input:
                        // A new delegate for the same method and target equals the attached one,
                        // so this removes it.
                        selectedPort.Port.RxDataEvent -= new EventHandler<CommDataEventArgs>(selectedPort_DataEvent);
                        break;
                    case DataDirection.Output:
                        selectedPort.Port.TxDataEvent -= new EventHandler<CommDataEventArgs>(selectedPort_DataEvent);
                        break;
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Lock-free add: combines with a snapshot and publishes it with CompareExchange,
            // retrying if another thread changed the field in between; remove below works the same
            // way.
            add
            {
                PropertyChangedEventHandler handler = this.propertyChanged;
                PropertyChangedEventHandler propertyChangedEventHandler;
                do
                {
                    propertyChangedEventHandler = handler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, value2, propertyChangedEventHandler);
                }
                while ((object)handler != (object)propertyChangedEventHandler);
            }
            remove
            {
                PropertyChangedEventHandler handler = this.propertyChanged;
                PropertyChangedEventHandler propertyChangedEventHandler;
                do
                {
                    propertyChangedEventHandler = handler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, value2, propertyChangedEventHandler);
                }
                while ((object)handler != (object)propertyChangedEventHandler);
            }
        }

        /// <summary>
        /// Keeps the newest text visible; only a sender of exactly type TextBox is handled.
        /// </summary>
        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (sender.GetType() != typeof(TextBox))
                {
                    return;
                }
                TextBox tmpSender = (TextBox)sender;
                tmpSender.ScrollToEnd();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        private void buttonClear_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                lock (transmissionText)
                {
                    // Empties the builder in place, so the instance that the other handlers lock
                    // on stays the same.
                    transmissionText.Remove(0, transmissionText.Length);
                }
                if (propertyChanged != null)
                {
                    propertyChanged(this, new PropertyChangedEventArgs("TransmissionText"));
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Nothing is written when the dialog is cancelled. The text is encoded with
        /// Encoding.Default and written in one call while the lock is held, so incoming data waits
        /// until the file is closed.
        /// </summary>
        private void buttonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.OverwritePrompt = true;
                dlg.Filter = "Text Documents|*.txt|All Files|*.*";

                bool? result = dlg.ShowDialog();
                if (result.Value == false)
                {
                    return;
                }

                lock (transmissionText)
                {
                    FileStream tmpStream = null;
                    // The text length serves as the stream's buffer size only when it is non-zero;
                    // empty text uses the default size.
                    if (transmissionText.Length > 0)
                    {
                        tmpStream = new FileStream(dlg.FileName, FileMode.Create, FileAccess.Write, FileShare.Read, transmissionText.Length);
                    }
                    else
                    {
                        tmpStream = new FileStream(dlg.FileName, FileMode.Create, FileAccess.Write, FileShare.Read);
                    }

                    tmpStream.Write(System.Text.Encoding.Default.GetBytes(transmissionText.ToString()), 0, System.Text.Encoding.Default.GetByteCount(transmissionText.ToString()));
                    tmpStream.Flush();
                    tmpStream.Close();
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same effect as +=: the ref parameter stores the combined delegate back into the caller's
        /// variable, so port changes reach TabMonitor_SelectedPortChange.
        /// </summary>
        public void SetSelectedPortEvent(ref MonitorWindow.SelectedPortChangeHandler portEvent)
        {
            portEvent = (MonitorWindow.SelectedPortChangeHandler)Delegate.Combine(portEvent, new MonitorWindow.SelectedPortChangeHandler(TabMonitor_SelectedPortChange));
        }
    }
}
