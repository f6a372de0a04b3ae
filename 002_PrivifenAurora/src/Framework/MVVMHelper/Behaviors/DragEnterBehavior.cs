namespace Privifen.Aurora.Framework.MVVMHelper.Behaviors
{
    using System;
    using System.Windows;
    using MVVMHelper.Commands;
    using MVVMHelper.Behaviors.CommandArgs;
    using MVVMHelper.Behaviors;

    /// <summary>
    /// Drag Enter Behavior handles drag enter events from the Views that need those behaviors.
    /// </summary>
    public class DragEnterBehavior
    {
        /// <summary>
        /// The Behavior to create the handler for the drag entering events.
        /// </summary>
        public static DependencyProperty DragEnterChangedProperty =
            DependencyProperty.RegisterAttached("DragEnterChanged",
                typeof(System.Windows.Input.ICommand), // Type of commpand w/ params
                typeof(DragEnterBehavior),  // Parent class behavior property is in
                new UIPropertyMetadata(new System.Windows.PropertyChangedCallback(DragEnterChanged)));

        /// <summary>
        /// Sets the drag enter changed.
        /// </summary>
        /// <param name="target">The dependancy object to receive the drag enter.</param>
        /// <param name="value">The drag event args.</param>
        public static void SetDragEnterChanged(DependencyObject target, System.Windows.Input.ICommand value)
        {
            target.SetValue(DragEnterChangedProperty, value); // Name of behavior to link
        }

        /// <summary>
        /// Adding a Drag Enter handler to all the views that need it
        /// </summary>
        /// <param name="target">The dependancy object to receive the drag enter.</param>
        /// <param name="e">The drag event arguments.</param>
        private static void DragEnterChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // Attaching to a non-UIElement throws rather than being ignored, so misuse shows up
            // when the property is set.
            UIElement element = target as UIElement;
            if (element == null)
            {
                throw new InvalidOperationException("This behavior can be attached to UIElement only.");
            }

            // When our dependency property value becomes valid (i.e. its being
            // attached to a UIElement), we attach a DragEnter event handler to 
            // it.
            if (e.NewValue != null && e.OldValue == null)
            {
                element.DragEnter += new System.Windows.DragEventHandler(element_DragEnter);
            }
            else if (e.NewValue == null && e.OldValue != null)
            {
                // Removing with a new delegate instance works because delegate equality compares
                // the target method.
                element.DragEnter -= new System.Windows.DragEventHandler(element_DragEnter);
            }
        }

        /// <summary>
        /// Adding the handler on the DragEnter event to execute the 
        /// command linked to it.
        /// </summary>
        /// <param name="sender">The UIElement that the drag event has taken place.</param>
        /// <param name="e">The drag event arguments.</param>
        private static void element_DragEnter(object sender, System.Windows.DragEventArgs e)
        {
            // First retrieve the actual Command. Remember we can
            // use the dependency object's instance passed in as sender to 
            // get the value of the Attached Property.
            System.Windows.Input.ICommand command = (System.Windows.Input.ICommand)((System.Windows.UIElement)sender).GetValue(DragEnterChangedProperty);

            // Next we need to make sure the command (if any) attached is not 
            // null. If it is not then we send it the Drag Event arguments
            // that we want in our execute function in order to check for Drag n' drop Files.
            if (command != null)
            {
                // The command receives the sender and the raw drag args, so a handler can inspect
                // the data or set Effects.
                command.Execute(new CommandArgs.DragEventCommandArgs(sender, e));
            }
        }
    }
}
