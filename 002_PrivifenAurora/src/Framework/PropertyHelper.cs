namespace Privifen.Aurora.Framework
{
    using System.Windows;

    /// <summary>
    /// Property helper class.
    /// </summary>
    public static class PropertyHelper
    {
        /// <summary>
        /// Gets or sets the username (this is for the password box behavior.
        /// </summary>
        public static readonly
            DependencyProperty UsernameProperty =
            DependencyProperty.RegisterAttached("Username",
                typeof(string), typeof(PropertyHelper),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// Getter for the username.
        /// </summary>
        /// <param name="target">The target dependency object</param>
        public static string GetUsername(DependencyObject target)
        {
            // Defaults to an empty string, never null, when nothing was set.
            return (string)target.GetValue(UsernameProperty);
        }

        /// <summary>
        /// Setter for the username
        /// </summary>
        /// <param name="target">The target dependency object</param>
        /// <param name="value">The new value</param>
        public static void SetUsername(
            DependencyObject target, string value)
        {
            target.SetValue(UsernameProperty, value);
        }
    }
}
