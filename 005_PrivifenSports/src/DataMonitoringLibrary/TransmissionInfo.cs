/*
 * Holds one logged transmission row: when it was seen, its source address, its decoded text and
 * the brush used to draw it.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace Privifen.Sports.DataMonitoringLibrary
{
    public class TransmissionInfo : INotifyPropertyChanged
    {
        #region Properties
        public DateTime TimeStamp { get; set; }
        public string Address { get; set; }
        public string Data { get; set; }
        private SolidColorBrush textColor;

        public SolidColorBrush TextColor
        {
            get { return textColor; }
            set 
            { 
                textColor = value;
                // Only TextColor raises PropertyChanged; later changes to TimeStamp, Address or
                // Data are not announced to bindings.
                NotifyPropertyChanged("TextColor");
            }
        }

        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises nothing when no handler is attached.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }
}
