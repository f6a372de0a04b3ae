namespace Privifen.Aurora.Framework.MVVMHelper.Commands
{
    using System.Windows.Input;

    /// <summary>
    /// Generic class for Event Bridge args.
    /// </summary>
    /// <typeparam name="T">Generic type parameter</typeparam>
    public class CommandArgs<T>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandArgs{T}"/> class.
        /// </summary>
        /// <param name="sender">The object that is sending the event.</param>
        /// <param name="e">The data from the event</param>
        public CommandArgs(object sender, T e)
        {
            this.sender = sender;
            this.arg = e;
        }

        /// <summary>
        /// Gets the object that is sending the event.
        /// </summary>
        public object sender { get; private set; }

        /// <summary>
        /// Gets the data from the event.
        /// </summary>
        public T arg { get; private set; }
    }

    /// <summary>
    /// DSCommands class for custom Commands used in the application.
    /// </summary>
    public static class DSCommands
    {
        /// <summary>
        /// Router command to link up arrows to an oncommand.
        /// </summary>
        public static RoutedCommand SmallIncrease;

        /// <summary>
        /// Router command to link the page up key to an oncommand.
        /// </summary>
        public static RoutedCommand LargeIncrease;

        /// <summary>
        /// Router command to link down arrows to an oncommand.
        /// </summary>
        public static RoutedCommand SmallDecrease;

        /// <summary>
        ///  Router command to link the page down key to an oncommand.
        /// </summary>
        public static RoutedCommand LargeDecrease;

        /// <summary>
        ///  Router command to link Double click events to an oncommand.
        /// </summary>
        public static RoutedCommand DoubleClick;

        /// <summary>
        /// Router command to link mouse left button down events to an oncommand.
        /// </summary>
        public static RoutedCommand MouseLeftButtonDown;

        /// <summary>
        /// Router command to link preview mouse left button down events to an oncommand.
        /// </summary>
        public static RoutedCommand PreviewMouseLeftButtonDown;

        #region Initialization

        /// <summary>
        /// Initializes static members of the <see cref="DSCommands"/> class.
        /// </summary>
        static DSCommands()
        {
            // The three mouse commands share one empty gesture collection, so they have no
            // keyboard shortcut and fire only when invoked explicitly.
            InputGestureCollection inputs = new InputGestureCollection();
            DSCommands.DoubleClick = new RoutedCommand("Double Click", typeof(DSCommands), inputs);
            DSCommands.MouseLeftButtonDown = new RoutedCommand("MouseLeftButtonDown", typeof(DSCommands), inputs);
            DSCommands.PreviewMouseLeftButtonDown = new RoutedCommand("PreviewMouseLeftButtonDown", typeof(DSCommands), inputs);

            // Up and Right both map to SmallIncrease, so horizontal and vertical controls step the
            // same way.
            inputs = new InputGestureCollection
            {
                new KeyGesture(Key.Up),
                new KeyGesture(Key.Right)
            };
            DSCommands.SmallIncrease = new RoutedCommand("SmallIncrease", typeof(DSCommands), inputs);
            
            // Down and Left mirror the increase pair.
            inputs = new InputGestureCollection
            {
                new KeyGesture(Key.Down),
                new KeyGesture(Key.Left)
            };
            DSCommands.SmallDecrease = new RoutedCommand("SmallDecrease", typeof(DSCommands), inputs);
            
            // A new collection is built for each command so the gesture sets do not leak into each
            // other.
            inputs = new InputGestureCollection
            {
                new KeyGesture(Key.PageUp)
            };
            DSCommands.LargeIncrease = new RoutedCommand("LargeIncrease", typeof(DSCommands), inputs);
            
            inputs = new InputGestureCollection
            {
                new KeyGesture(Key.PageDown)
            };
            DSCommands.LargeDecrease = new RoutedCommand("LargeDecrease", typeof(DSCommands), inputs);
        }

        #endregion Initialization
    }
}
