namespace Privifen.Aurora.Framework.MVVMHelper.Behaviors
{
    using System;
    using System.Windows;
    using MVVMHelper.Commands;
    using MVVMHelper.Behaviors.CommandArgs;
    using MVVMHelper.Behaviors;

    /// <summary>
    /// Drop Behavior handles Drop events from the Views that need those behaviors.
    /// </summary>
    public class DropBehavior
    {
        /// <summary>
        /// The Behavior to create the handler for the drop events.
        /// </summary>
        public static DependencyProperty DropChangedProperty =
            DependencyProperty.RegisterAttached("DropChanged",
                typeof(System.Windows.Input.ICommand), // Type of commpand w/ params
                typeof(DropBehavior),  // Parent class behavior property is in
                new UIPropertyMetadata(new PropertyChangedCallback(DropChanged)));

        /// <summary>
        /// Sets the drop changed property.
        /// </summary>
        /// <param name="target">The target dependency to receive the value.</param>
        /// <param name="value">The value being passed along.</param>
        public static void SetDropChanged(DependencyObject target, System.Windows.Input.ICommand value)
        {
            target.SetValue(DropChangedProperty, value); // Name of behavior to link
        }

        /// <summary>
        /// Adding the handler on Drop to execute the command
        /// linked to it.
        /// </summary>
        /// <param name="target">The dependency object to receive drop.</param>
        /// <param name="e">The drag event arguments.</param>
        private static void DropChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // Only UIElement targets are accepted; anything else throws when the property is set.
            UIElement element = target as UIElement;
            if (element == null)
            {
                throw new InvalidOperationException("This behavior can be attached to UIElement only.");
            }

            // When our dependency property value becomes valid (i.e. its being
            // attached to a UIElement), we attach a Drop event handler to 
            // it.
            if (e.NewValue != null && e.OldValue == null)
            {
                element.Drop += new System.Windows.DragEventHandler(element_Drop);
            }
            else if (e.NewValue == null && e.OldValue != null)
            {
                // Clearing the property to null is the only way to detach the handler.
                element.Drop -= new System.Windows.DragEventHandler(element_Drop);
            }
        }

        /// <summary>
        /// Adding the handler on the Drop event to execute the 
        /// command linked to it.
        /// </summary>
        /// <param name="sender">The object that the event registered on.</param>
        /// <param name="e">The drag event arguments.</param>
        private static void element_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // First retrieve the actual Command. Remember we can
            // use the dependency object's instance passed in as sender to 
            // get the value of the Attached Property.
            System.Windows.Input.ICommand command = (System.Windows.Input.ICommand)((System.Windows.UIElement)sender).GetValue(DropChangedProperty);
            
            // Execute the drop event.
            if (command != null)
            {
                // Execute is called without CanExecute, so the command must handle being invoked
                // while it is disabled.
                command.Execute(new CommandArgs.DragEventCommandArgs(sender, e));
            }
        }
    }
}
