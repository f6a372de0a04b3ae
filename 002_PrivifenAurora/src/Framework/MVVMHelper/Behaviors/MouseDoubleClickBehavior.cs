namespace Privifen.Aurora.Framework.MVVMHelper.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using MVVMHelper.Commands;
    using MVVMHelper.Behaviors.CommandArgs;
    using MVVMHelper.Behaviors;

    /// <summary>
    /// Creates the ability to register Mouse doubleclick events.
    /// </summary>
    public class MouseDoubleClickBehavior
    {
        /// <summary>
        /// build the attachable double click property which can be attached to a control or any other object derived from DependencyObject.            
        /// </summary>
        public static DependencyProperty MouseDoubleClickChangedProperty =
            DependencyProperty.RegisterAttached("MouseDoubleClickChanged",
                typeof(ICommand), // Type of commpand w/ params
                typeof(MouseDoubleClickBehavior),  // Parent class behavior property is in
                new UIPropertyMetadata(new PropertyChangedCallback(MouseDoubleClickChanged)));

        /// <summary>
        /// Sets the mouse double click changed property.
        /// </summary>
        /// <param name="target">The target to link the behavior to.</param>
        /// <param name="value">The value is the Icommand or RelayCommand to be executed.</param>
        public static void SetMouseDoubleClickChanged(DependencyObject target, ICommand value)
        {
            target.SetValue(MouseDoubleClickChangedProperty, value); // Name of behavior to link
        }

        /// <summary>
        /// the handler on the double click event to activate the assigned ICommand on the control's binding
        /// </summary>
        /// <param name="target">The dependency propert of the item that has the current property attached. </param>
        /// <param name="e">The property changed arguments.</param>
        private static void MouseDoubleClickChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // This requires Control, not UIElement, because MouseDoubleClick is defined on
            // Control.
            Control control = target as Control;
            if (control == null)
            {
                throw new InvalidOperationException("This behavior can be attached to Control only.");
            }

            // When our dependency property value becomes valid (i.e. its being
            // attached to a Control), we attach a MouseDoubleClick event handler to 
            // it.
            if (e.NewValue != null && e.OldValue == null)
            {
                control.MouseDoubleClick += new MouseButtonEventHandler(element_MouseDoubleClick);
            }
            else if (e.NewValue == null && e.OldValue != null)
            {
                // The handler is removed only when the property returns to null.
                control.MouseDoubleClick -= new MouseButtonEventHandler(element_MouseDoubleClick);
            }
        }

        /// <summary>
        /// Adding the handler on the MouseDoubleClick event to execute the 
        /// command linked to it.
        /// </summary>
        /// <param name="sender">The control with a handler for the event.</param>
        /// <param name="e">The mouse double click event args.</param>
        private static void element_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // First retrieve the actual Command. Remember we can
            // use the dependency object's instance passed in as sender to 
            // get the value of the Attached Property.
            ICommand command = (ICommand)((Control)sender).GetValue(MouseDoubleClickChangedProperty);
            // No command bound, nothing happens; CanExecute is never consulted.
            if (command != null)
            {
                // The original event args are passed along, so a command can mark the click
                // handled.
                command.Execute(new CommandArgs.MouseButtonCommandArgs(sender, e));
            }
        }
    }
}
