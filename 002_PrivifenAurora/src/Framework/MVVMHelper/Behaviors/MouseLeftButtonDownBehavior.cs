namespace Privifen.Aurora.Framework.MVVMHelper.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using MVVMHelper.Commands;
    using MVVMHelper.Behaviors.CommandArgs;
    using MVVMHelper.Behaviors;

    /// <summary>
    /// MouseLeftButtonDownBehavior Behavior of linking mouse down events to a view.
    /// </summary>
    public class MouseLeftButtonDownBehavior
    {
        /// <summary>
        /// build the attachable property to element and hook mouse left button down event
        /// </summary>
        public static DependencyProperty MouseLeftButtonDownChangedProperty =
            DependencyProperty.RegisterAttached("MouseLeftButtonDownChanged",
                typeof(ICommand), // Type of commpand w/ params
                typeof(MouseLeftButtonDownBehavior),  // Parent class behavior property is in
                new UIPropertyMetadata(new PropertyChangedCallback(MouseLeftButtonDownChanged)));

        /// <summary>
        /// Setter procedure for Attached behavior to link an ICommand to the target.(E.Q event)
        /// </summary>
        /// <param name="target">The target depended on control.</param>
        /// <param name="value">The event to attach to the target</param>
        public static void SetMouseLeftButtonDownChanged(DependencyObject target, ICommand value)
        {
            target.SetValue(MouseLeftButtonDownChangedProperty, value); // Name of behavior to link
        }

        /// <summary>
        /// The behavior of the mouse left button down.
        /// </summary>
        /// <param name="target">The event will be attached to the target element.</param>
        /// <param name="e">The event to attach to the target element.</param>
        private static void MouseLeftButtonDownChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // Any UIElement is accepted, unlike the double-click behavior, which needs a Control.
            UIElement element = target as UIElement;
            if (element == null)
            {
                throw new InvalidOperationException("This behavior can be attached to UIElement only.");
            }

            // When our dependency property value becomes valid (i.e. its being
            // attached to a UIElement), we attach a MouseLeftButtonDown event handler to 
            // it.
            if (e.NewValue != null && e.OldValue == null)
            {
                element.MouseLeftButtonDown += new MouseButtonEventHandler(element_MouseLeftButtonDown);
            }
            else if (e.NewValue == null && e.OldValue != null)
            {
                // Setting the property back to null unhooks the event.
                element.MouseLeftButtonDown -= new MouseButtonEventHandler(element_MouseLeftButtonDown);
            }
        }

        /// <summary>
        /// This event handler will execute the command linked to the event.
        /// </summary>
        /// <param name="sender">The UIElement that the event has executed on.</param>
        /// <param name="e">The mouse button event arguments.</param>
        private static void element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // First retrieve the actual Command. Remember we can
            // use the dependency object's instance passed in as sender to 
            // get the value of the Attached Property.
            ICommand command = (ICommand)((UIElement)sender).GetValue(MouseLeftButtonDownChangedProperty);
            // Commands are read at event time, so a binding that resolves late still fires.
            if (command != null)
            {
                // MouseLeftButtonDown is a bubbling event, so a child that marks it handled stops
                // this command.
                command.Execute(new CommandArgs.MouseButtonCommandArgs(sender, e));
            }
        }
    }
}
