using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Privifen.Aurora.UIResources.Controls.LevelControl.Model
{
    /// <summary>
    /// Addtnl slider listener providing the ability to add another event to the
    /// slider to accomodate the use of arrow keys on the slider as it does not
    /// on its own fire off multiple events.
    /// </summary>
    public class SetValueSlider :Slider
    {
        /// <summary>
        /// Defines the OnSetValue event associated with this extended Slider.
        /// </summary>
        public event EventHandler OnSetValue;

        /// <summary>
        /// Modifies the event to be processed when the mouse is released to take in consideration
        /// the actions of clicking the slider thumb first then releasing.
        /// </summary>
        /// <param name="e">the event arguments passed in for the event</param>
        protected override void OnPreviewMouseLeftButtonUp( MouseButtonEventArgs e )
        {
            base.OnPreviewMouseLeftButtonUp(e);
            if( this.OnSetValue != null ) {
                this.OnSetValue( this, EventArgs.Empty );
            }
        }

        /// <summary>
        /// Modifies the event to be processed when the slider value is changed.
        /// </summary>
        /// <param name="oldValue">the original value on the slider</param>
        /// <param name="newValue">the new value of the slider</param>
        protected override void OnValueChanged( double oldValue, double newValue )
        {
            base.OnValueChanged( oldValue, newValue );
            // Changes made while the mouse button is held are skipped. A drag raises one
            // OnSetValue on button release instead of one per step.
            if( Mouse.LeftButton != MouseButtonState.Pressed && this.OnSetValue != null ) {
                // Unlike the other two raisers, this passes the old and new values in the event
                // arguments.
                this.OnSetValue( this, new RoutedPropertyChangedEventArgs<double>( oldValue, newValue ) );
            }
        }

        /// <summary>
        /// Fires off a SetValue if the key pressed is an arrow key and the mouse is 
        /// not engaged with the slider.
        /// </summary>
        /// <param name="e">the arguments passed in for the event</param>
        protected override void OnPreviewKeyDown( KeyEventArgs e )
        {
            base.OnPreviewKeyDown( e );
            if( e.Key == Key.Left ||
                e.Key == Key.Right ||
                e.Key == Key.Up ||
                e.Key == Key.Down ) {
                // Arrow keys raise the event here as well as through OnValueChanged, so one key
                // press can raise OnSetValue twice.
                if( Mouse.LeftButton != MouseButtonState.Pressed && this.OnSetValue != null ) {
                    this.OnSetValue( this, EventArgs.Empty );
                }
            }
        }
    }
}
