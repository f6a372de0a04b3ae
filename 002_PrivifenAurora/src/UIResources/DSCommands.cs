using System.Windows.Input;

namespace Privifen.Aurora.UIResources
{
    /// <summary>
    /// Commands to be used throughout the application
    /// </summary>
    public static class DSCommands
    {
        /// <summary>
        /// Increases the value in a control by the small amount 
        /// </summary>
        public static RoutedCommand SmallIncrease = new RoutedCommand("SmallIncrease",
            typeof(DSCommands),
            new InputGestureCollection() { new KeyGesture(Key.Up), new KeyGesture(Key.Right) });

        /// <summary>
        /// Decreases the value in a control by the small amount 
        /// </summary>
        public static RoutedCommand SmallDecrease = new RoutedCommand("SmallDecrease",
            typeof(DSCommands),
            new InputGestureCollection() { new KeyGesture(Key.Down), new KeyGesture(Key.Left) });

        /// <summary>
        /// Increases the value in a control by the large amount 
        /// </summary>
        public static RoutedCommand LargeIncrease = new RoutedCommand("LargeIncrease",
            typeof(DSCommands),
            new InputGestureCollection() { new KeyGesture(Key.PageUp) });

        /// <summary>
        /// Decreases the value in a control by the large amount 
        /// </summary>
        public static RoutedCommand LargeDecrease = new RoutedCommand("LargeDecrease",
            typeof(DSCommands),
            new InputGestureCollection() { new KeyGesture(Key.PageDown) });
    }
}
