namespace Privifen.Aurora.Framework
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Defines the custom PasswordHelper since passwordbox is not bindable
    /// </summary>
    public class PasswordHelper
    {
        /// <summary>
        /// Gets the password.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.RegisterAttached("Password", typeof(string),
            typeof(PasswordHelper), new PropertyMetadata(PasswordChanged));

        /// <summary>
        /// Setting Attach to true on a PasswordBox hooks PasswordChanged so typing flows into the
        /// Password attached property; setting it back to false unhooks it.
        /// </summary>
        public static readonly DependencyProperty AttachProperty =
            DependencyProperty.RegisterAttached("Attach", typeof(bool),
            typeof(PasswordHelper), new PropertyMetadata(false, Attach));

        /// <summary>
        /// Private guard flag; while true, the value pushed from the box is not written back into
        /// the box.
        /// </summary>
        private static readonly DependencyProperty IsUpdatingProperty =
            DependencyProperty.RegisterAttached("IsUpdating", typeof(bool),
            typeof(PasswordHelper));

        public static void SetAttach(DependencyObject target, bool value)
        {
            target.SetValue(AttachProperty, value);
        }

        public static bool GetAttach(DependencyObject target)
        {
            return (bool)target.GetValue(AttachProperty);
        }

        public static void SetPassword(DependencyObject target, string value)
        {
            target.SetValue(PasswordProperty, value);
        }

        public static string GetPassword(DependencyObject target)
        {
            return (string)target.GetValue(PasswordProperty);
        }

        /// <summary>
        /// Sets the flag telling whether the password is being updated from the password box.
        /// </summary>
        /// <param name="dp">The dp.</param>
        /// <param name="value">The value.</param>
        private static void SetIsUpdating(DependencyObject dp, bool value)
        {
            dp.SetValue(IsUpdatingProperty, value);
        }

        /// <summary>
        /// Gets the is updating property setter for the event handler.
        /// </summary>
        /// <param name="dp">The dp.</param>
        /// <returns>The isupdating dependency property.</returns>
        private static bool GetIsUpdating(DependencyObject dp)
        {
            return (bool)dp.GetValue(IsUpdatingProperty);
        }

        /// <summary>
        /// Non-PasswordBox targets are ignored silently rather than rejected.
        /// </summary>
        private static void Attach(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = d as PasswordBox;
            if (passwordBox == null)
            {
                return;
            }

            // Unhooking the old handler before hooking the new one keeps at most one subscription
            // per box.
            if ((bool)e.OldValue)
            {
                passwordBox.PasswordChanged -= passwordBox_PasswordChanged;
            }

            if ((bool)e.NewValue)
            {
                passwordBox.PasswordChanged += passwordBox_PasswordChanged;
            }
        }

        /// <summary>
        /// Runs for both bound updates and updates made by the box's own handler; only the former
        /// should touch the box.
        /// </summary>
        private static void PasswordChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = d as PasswordBox;
            if (passwordBox == null)
            {
                return;
            }

            // When we detect the Password property changes, remove the password changed 
            // event handler so the this code won't cascade. Then reattach the password changed 
            // event handler.
            passwordBox.PasswordChanged -= passwordBox_PasswordChanged;

            // Writing Password back while the user types would reset the caret, so it is skipped
            // when the change came from the box itself.
            if (!(bool)GetIsUpdating(passwordBox))
            {
                // A null new value clears the box.
                passwordBox.Password = (string)e.NewValue ?? string.Empty;
            }

            passwordBox.PasswordChanged += passwordBox_PasswordChanged;
        }

        private static void passwordBox_PasswordChanged(
            object sender, RoutedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            if (passwordBox == null)
            {
                return;
            }

            // Indicate we're updating the password manually by setting a 
            // flag so this code won't cascade (see the PasswordChanged method above).
            // Set the value, then set the flag back to false.
            SetIsUpdating(passwordBox, true);
            // The flag must be set before this call and cleared after it, because this call
            // re-enters PasswordChanged synchronously.
            SetPassword(passwordBox, passwordBox.Password);
            SetIsUpdating(passwordBox, false);
        }
    }
}
