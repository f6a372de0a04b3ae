using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Privifen.CommLib;

namespace Privifen.Sports.SportPortControls
{
	/// <summary>
	/// The look is chosen by swapping the whole Style according to Color. The light follows the
	/// attached port's state, activity and error events.
	/// </summary>
	public class StatusLight : Control, INotifyPropertyChanged
	{
		#region Private Members

        private string portErrorMessage = String.Empty;
        
        private Dictionary<LEDColor, Style> ledColorStyles;

		#endregion

		#region Public Properties

        /// <summary>
        /// ToolTipMessage is derived from this value, so both notifications are raised together.
        /// </summary>
        public string PortErrorMessage
        {
            get { return portErrorMessage; }
            protected set
            {
                if (portErrorMessage != value)
                {
                    portErrorMessage = value;
                    NotifyPropertyChanged("PortErrorMessage");
                    NotifyPropertyChanged("ToolTipMessage");
                }
            }
        }

        /// <summary>
        /// Computed on each read and empty while no port is attached. PortAndErrorInfo prefers the
        /// error text and falls back to ConnectionInfo when it is null or empty.
        /// </summary>
        public string ToolTipMessage
        {
            get
            {
                if (Port == null)
                    return String.Empty;

                switch (ToolTipContent)
                {
                    case LEDToolTip.None:
                        return String.Empty;
                    case LEDToolTip.PortInfo:
                        return Port.ConnectionInfo;
                    case LEDToolTip.ErrorInfo:
                        return PortErrorMessage;
                    case LEDToolTip.PortAndErrorInfo:
                        if (!String.IsNullOrEmpty(PortErrorMessage))
                            return PortErrorMessage;
                        else
                            return Port.ConnectionInfo;
                    default:
                        return String.Empty;
                }
            }
        }
        #endregion

		#region Constructor

        public StatusLight()
        {
            // Styles are looked up once, at construction. A resource that is not found stores
            // null. Each key is added once, because Dictionary.Add throws on a duplicate.
            ledColorStyles = new Dictionary<LEDColor, Style>();
            ledColorStyles.Add(LEDColor.Red, (Style)TryFindResource(new ComponentResourceKey(typeof(StatusLight), "RedLED")));
            ledColorStyles.Add(LEDColor.Yellow, (Style)TryFindResource(new ComponentResourceKey(typeof(StatusLight), "YellowLED")));
            ledColorStyles.Add(LEDColor.Green, (Style)TryFindResource(new ComponentResourceKey(typeof(StatusLight), "GreenLED")));
            ledColorStyles.Add(LEDColor.Blue, (Style)TryFindResource(new ComponentResourceKey(typeof(StatusLight), "BlueLED")));
            ledColorStyles.Add(LEDColor.Purple, (Style)TryFindResource(new ComponentResourceKey(typeof(StatusLight), "PurpleLED")));
            ledColorStyles.Add(LEDColor.White, (Style)TryFindResource(new ComponentResourceKey(typeof(StatusLight), "WhiteLED")));
            ledColorStyles.Add(LEDColor.Brown, (Style)TryFindResource(new ComponentResourceKey(typeof(StatusLight), "BrownLED")));
            ledColorStyles.Add(LEDColor.Orange, (Style)TryFindResource(new ComponentResourceKey(typeof(StatusLight), "OrangeLED")));
            // None maps to a null Style, so the control falls back to its default style.
            ledColorStyles.Add(LEDColor.None, null);
        }

      static StatusLight()
      {
         // Sets the default style key so the theme template for StatusLight applies.
         DefaultStyleKeyProperty.OverrideMetadata(typeof(StatusLight), new FrameworkPropertyMetadata(typeof(StatusLight)));
      }

		#endregion

		#region Dependency Properties

		public static readonly DependencyProperty ContentTemplateProperty =
			DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(StatusLight), new PropertyMetadata(null));

		[Bindable(true)]
		public DataTemplate ContentTemplate
		{
			get { return (DataTemplate)GetValue(ContentTemplateProperty); }
			set { SetValue(ContentTemplateProperty, value); }
		}

		public static readonly DependencyProperty StateProperty =
			DependencyProperty.Register("State", typeof(LEDState), typeof(StatusLight), new PropertyMetadata(LEDState.On));

		[Bindable(true)]
		public LEDState State
		{
			get { return (LEDState)GetValue(StateProperty); }
			set { SetValue(StateProperty, value); }
		}

		/// <summary>
		/// The change callback swaps Style. The default None gives the default look.
		/// </summary>
		public static readonly DependencyProperty ColorProperty =
			DependencyProperty.Register("Color", typeof(LEDColor), typeof(StatusLight), new PropertyMetadata(LEDColor.None, OnColorPropertyChanged));

		[Bindable(true)]
		public LEDColor Color
		{
			get { return (LEDColor)GetValue(ColorProperty); }
			set { SetValue(ColorProperty, value); }
		}

		public static readonly DependencyProperty PortProperty =
			DependencyProperty.Register("Port", typeof(CommStreamBase), typeof(StatusLight), new PropertyMetadata(OnPortPropertyChanged));

		[Bindable(true)]
		public CommStreamBase Port
		{
			get { return (CommStreamBase)GetValue(PortProperty); }
			set { SetValue(PortProperty, value); }
		}

		public static readonly DependencyProperty ToolTipContentProperty =
			DependencyProperty.Register("ToolTipContent", typeof(LEDToolTip), typeof(StatusLight), 
			new UIPropertyMetadata(LEDToolTip.None));

		[Bindable(true)]
		public LEDToolTip ToolTipContent
		{
			get { return (LEDToolTip)GetValue(ToolTipContentProperty); }
			set { SetValue(ToolTipContentProperty, value); }
		}

		/// <summary>
		/// Routed event indicating the status light has flashed.
		/// </summary>
		public static readonly RoutedEvent FlashEvent =
			 EventManager.RegisterRoutedEvent("Flash", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(StatusLight));
      
		/// <summary>
		/// An event flagging the main window that a serial port was flashed.
		/// </summary>
		public event RoutedEventHandler Flash
		{
			add { this.AddHandler(FlashEvent, value); }
			remove { this.RemoveHandler(FlashEvent, value); }
		}


		#endregion

		#region Public Methods

        /// <summary>
        /// Sets the status light color based on if data processing was successful or if an error occurred
        /// </summary>
        /// <param name="error">If an error was detected in the result of data processing this value should be true</param>
        /// <param name="errorMessage">If an error was detected, a helpful error message should be provided</param>
        public void SetDataProcessingResult(bool error, string errorMessage = null)
        {
            // This may be called from any thread. Off the UI thread it queues itself with
            // BeginInvoke and returns before the update happens.
            if (Dispatcher.CheckAccess())
            {
                if (error)
                {
                    // Orange marks a processing error. Only a success while Orange resets to Green
                    // and clears the message, so a success never overrides a color set from port
                    // state.
                    if (Color != LEDColor.Orange)
                        Color = LEDColor.Orange;
                    // We didn't handle this packet
                    PortErrorMessage = String.IsNullOrWhiteSpace(errorMessage) ? "Error processing the data from this port." : errorMessage;
                    Led_Flash();
                }
                else if (Color == LEDColor.Orange)
                {
                    Color = LEDColor.Green;
                    PortErrorMessage = String.Empty;
                }
            }
            else
            {
                //make sure we are on the GUI thread for notifying UI the data was processed
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<bool, string>(SetDataProcessingResult), error, errorMessage);
            }
        }

        #endregion

		#region Private Helper Methods
		
        private void UpdateColor(LEDColor newColor)
        {
            // A value absent from the dictionary, such as an undefined cast integer, gets a null
            // Style instead of a KeyNotFoundException.
            if (this.ledColorStyles.ContainsKey(newColor))
            {
                Style = ledColorStyles[newColor];
            }
            else
            {
                Style = null;
            }  
        }

      /// <summary>
      /// Flash uses Direct routing, so only handlers on this element receive it.
      /// </summary>
      private void Led_Flash()
		{
         if (Dispatcher.CheckAccess())
         {            
            RaiseEvent(new RoutedEventArgs(FlashEvent));
         }
         else
         {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(Led_Flash));
         }
		}
		#endregion

		#region Event Handlers
      
        /// <summary>
        /// Receive and transmit activity both arrive here and flash the light the same way.
        /// </summary>
        internal void PortActivity(object sender, EventArgs e)
        {
            // Flash when receiving or sending activity
            Led_Flash();
        }

        /// <summary>
        /// Event handle for when the port's state changes.
        /// </summary>
        internal void PortStateChanged(object sender, ErtdPortStateEventArgs e)
        {
            // Updates UI so check.
            if (Dispatcher.CheckAccess())
            {
                // ErrorWaiting shows Yellow, Senders shows Green, ErrorConnecting and Listening both
                // show Blue, and unknown states show White.
                switch (e.State)
                {
                    case ErtdPortState.Idle:
                        Color = LEDColor.White;
                        break;
                    case ErtdPortState.PortClosed:
                        Color = LEDColor.Brown;
                        break;
                    case ErtdPortState.ErrorWaiting:
                        Color = LEDColor.Yellow;
                        break;
                    case ErtdPortState.ErrorConnecting:
                        Color = LEDColor.Blue;
                        break;
                    case ErtdPortState.ErrorSending:
                        Color = LEDColor.Red;
                        break;
                    case ErtdPortState.Senders:
                        Color = LEDColor.Green;
                        break;
                    case ErtdPortState.Listening:
                        Color = LEDColor.Blue;
                        break;
                    default:
                        Color = LEDColor.White;
                        break;
                }

                // Make port state more clear in the UI
                PortErrorMessage = e.ErrorMessage;
            }
            else
            {
                // The same sender and arguments are replayed later on the UI thread.
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<object, ErtdPortStateEventArgs>(PortStateChanged), sender, e);
            }
        }
        #endregion

		// Make this a static method and simply call out to the sl.UpdateColor() method to update the LED control.
		private static void OnColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
         // The property is registered on StatusLight, so d is always a StatusLight or a derived
         // type.
         StatusLight sl = (StatusLight)d;         
         sl.UpdateColor((LEDColor)e.NewValue);
		}

		// Detaches the light from the old port and attaches it to the new one.
		private static void OnPortPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            StatusLight sl = (StatusLight)d;

            // Unsubscribing stops the old port from driving this light and drops its references to
            // these handlers.
            if (e.OldValue != null)
            {
                var port = (CommStreamBase)e.OldValue;

                // Remove event handlers for old port
                port.RxActivityEvent -= sl.PortActivity;
                port.TxActivityEvent -= sl.PortActivity;
                port.PortStateEvent -= sl.PortStateChanged;

                // Turn light off
                sl.State = LEDState.Off;

                // White only lasts when no new port follows, because the initial sync below
                // overwrites it.
                sl.Color = LEDColor.White;
            }

            if (e.NewValue != null)
            {
                var port = (CommStreamBase)e.NewValue;

                sl.State = LEDState.On;
                // Attached before the current state is read, so a change between the two arrives
                // through the event rather than being lost. A duplicate update is harmless.
                port.PortStateEvent += sl.PortStateChanged;

                // Note: Normally the UI states that we might be displaying might not be calculated properly and must
                // rely on these events, however due to design flaw in which an event could be lost when attaching the handler 
                // we will simply manually run the initial state otherwise we could possibly miss an event on a port that already opened.
                sl.PortStateChanged(port, new ErtdPortStateEventArgs(port.CurrentPortState) { ErrorMessage = port.CurrentErrorMessage });

                // If the ERTD port provides feedback of activity register for these events.
                port.RxActivityEvent += sl.PortActivity;
                port.TxActivityEvent += sl.PortActivity;
            }

            // ToolTipMessage depends on Port, so it is re-announced after every change.
            sl.NotifyPropertyChanged("ToolTipMessage");
        }

        #region INotifyPropertyChanged

        // Need to declare this here since the Control.cs does not support this.
        public event PropertyChangedEventHandler PropertyChanged;

        internal void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion
    }
}
