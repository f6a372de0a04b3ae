using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace Privifen.Sports.SportPortControls
{
    /// <summary>
    /// Interaction logic for IPBox.xaml
    /// </summary>
    public partial class IPBox : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Represents the IP Address property of the control.
        /// </summary>
        public static readonly DependencyProperty IPAddressProperty =
            DependencyProperty.Register("IPAddress", typeof(string), typeof(IPBox), new UIPropertyMetadata("0.0.0.0", new PropertyChangedCallback(IPAddressChanged)));

        /// <summary>
        /// Gets or sets the IP Address.
        /// </summary>
        public string IPAddress
        {
            get { return GetValue(IPAddressProperty) as string; }
            set { SetValue(IPAddressProperty, value); }
        }

        /// <summary>
        /// Changes the value of an octet based on the IP Address string.
        /// </summary>
        /// <param name="d">The control to modify.</param>
        /// <param name="e">The old and new values.</param>
        private static void IPAddressChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IPBox currentBox = (IPBox)d;

            try
            {
                // The address is split on dots into the four octet properties. Each octet setter
                // rebuilds IPAddress and so re-enters this callback, but in the re-entered pass
                // the octets already hold these values.
                string[] address = (e.NewValue as string).Split(new char[] { '.' });
                currentBox.Oct1 = address[0];
                currentBox.Oct2 = address[1];
                currentBox.Oct3 = address[2];
                currentBox.Oct4 = address[3];
            }
            catch
            {
                currentBox.Oct1 = "0";
                currentBox.Oct2 = "0";
                currentBox.Oct3 = "0";
                currentBox.Oct4 = "0";
            }
        }

        /// <summary>
        /// Gets or sets octet 1's value.
        /// </summary>
        public string Oct1
        {
            get
            {
                return oct1;
            }
            set
            {
                // Equal values are skipped, so the re-entered IPAddressChanged pass does not raise
                // PropertyChanged or rebuild the address again for octets that did not change.
                if (oct1 != value)
                {
                    oct1 = value;
                    NotifyPropertyChanged("Oct1");
                    UpdateIPAddress();
                }
            }
        }

        /// <summary>
        /// Gets or sets octet 2's value.
        /// </summary>
        public string Oct2
        {
            get
            {
                return oct2;
            }
            set
            {
                if (oct2 != value)
                {
                    oct2 = value;
                    NotifyPropertyChanged("Oct2");
                    UpdateIPAddress();
                }
            }
        }

        /// <summary>
        /// Gets or sets octet 3's value.
        /// </summary>
        public string Oct3
        {
            get
            {
                return oct3;
            }
            set
            {
                if (oct3 != value)
                {
                    oct3 = value;
                    NotifyPropertyChanged("Oct3");
                    UpdateIPAddress();
                }
            }
        }

        /// <summary>
        /// Gets or sets octet 4's value.
        /// </summary>
        public string Oct4
        {
            get
            {
                return oct4;
            }
            set
            {
                if (oct4 != value)
                {
                    oct4 = value;
                    NotifyPropertyChanged("Oct4");
                    UpdateIPAddress();
                }
            }
        }

        /// <summary>
        /// Holds the value for octet 1.
        /// </summary>
        private string oct1 = "0";

        /// <summary>
        /// Holds the value for octet 2.
        /// </summary>
        private string oct2 = "0";

        /// <summary>
        /// Holds the value for octet 3.
        /// </summary>
        private string oct3 = "0";

        /// <summary>
        /// Holds the value for octet 4.
        /// </summary>
        private string oct4 = "0";

        /// <summary>
        /// Determines on focus whether the entire text should be selected.
        /// </summary>
        private bool selectAllText = true;

        /// <summary>
        /// Determines on focus whether the caret should be set to the right.
        /// </summary>
        private bool rightCaretIndex = true;

        /// <summary>
        /// Determines whether focus came from the mouse button or not.
        /// </summary>
        private bool focusFromMouse = false;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of an IPBox.
        /// </summary>
        public IPBox()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Updates the IP Address based off of the current ocetets
        /// </summary>
        private void UpdateIPAddress()
        {
            // Octets go in as typed. An emptied box gives an empty part, e.g. "10..0.1", and the
            // Tab handler fills such gaps with "0".
            IPAddress = String.Format("{0}.{1}.{2}.{3}", oct1, oct2, oct3, oct4);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Event handler to prevent non-digit characters.
        /// </summary>
        /// <param name="sender">The sending control.</param>
        /// <param name="e">The arguments for the event handler.</param>
        private void Octet_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // We only want numbers here
            if (!char.IsDigit(e.Text, 0))
            {
                // char.IsDigit also accepts non-ASCII digits. The [0-9] pattern in
                // Octet_TextChanged removes those again.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Event handler to move to the next octet when backspace periods or arrows are pressed.
        /// </summary>
        /// <param name="sender">The sending control.</param>
        /// <param name="e">The arguments for the event handler.</param>
        private void Octet_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
            {
                // On seeing backspace we need to see if the control is empty and we are not on the first control
                TextBox current = (TextBox)sender;
                if (current.Text == String.Empty && current != TextOctet1)
                {
                    // We had an empty entry so we need to move back placing the caret at the end
                    selectAllText = false;
                    rightCaretIndex = false;
                    current.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }
            }
            else if (e.Key == Key.Left)
            {
                TextBox current = (TextBox)sender;
                if (current.CaretIndex == 0 && current != TextOctet1)
                {
                    selectAllText = false;
                    rightCaretIndex = false;
                    current.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                    // Handled, so the TextBox does not also process the arrow after focus has
                    // moved.
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Right)
            {
                TextBox current = (TextBox)sender;
                if (current.CaretIndex == current.Text.Length && current != TextOctet4)
                {
                    // Only selectAllText is cleared. rightCaretIndex stays true, so the next octet
                    // gets its caret at position 0.
                    selectAllText = false;
                    current.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.OemPeriod)
            {
                // On seeing a period we move to the next control if this one is not empty,
                // has nothing selected and is not the last control
                TextBox current = (TextBox)sender;
                if (current.Text != String.Empty && current.SelectedText.Length == 0 && current != TextOctet4)
                {
                    selectAllText = true;
                    current.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                // Always handled, so a period never reaches the text, even when focus stays.
                e.Handled = true;
            }
            else if (e.Key == Key.Tab)
            {
                // Keep from giving empty octets
                if (TextOctet1.Text == String.Empty)
                {
                    TextOctet1.Text = "0";
                }

                if (TextOctet2.Text == String.Empty)
                {
                    TextOctet2.Text = "0";
                }

                if (TextOctet3.Text == String.Empty)
                {
                    TextOctet3.Text = "0";
                }

                if (TextOctet4.Text == String.Empty)
                {
                    TextOctet4.Text = "0";
                }

                // Focus moves on from the last octet, or back from the first with Shift, so Tab in
                // any octet leaves the whole control rather than stepping to another octet.
                if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                {
                    TextOctet1.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }
                else
                {
                    TextOctet4.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                e.Handled = true;
            }
            else if (e.Key == Key.Space)
            {
                // Spaces are not allowed in an octet
                e.Handled = true;
            }
            // Any key press clears the click flag, so a focus change made by the keyboard gets the
            // selection handling in Octet_GotFocus.
            focusFromMouse = false;
        }

        /// <summary>
        /// Event handler to move to the next octet when 3 digits have been entered.
        /// </summary>
        /// <param name="sender">The sending control.</param>
        /// <param name="e">The arguments for the event handler.</param>
        private void Octet_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keep us from exceeding what an octet is
            TextBox current = (TextBox)sender;
            // The pattern accepts 0 to 255 in up to three digits, leading zeros included ("007"
            // passes). On a mismatch, one character is removed at the first change's offset. For
            // example, "25" plus "6" gives "256", which fails, so index 2 is dropped to leave
            // "25". Assigning Text raises this handler again, so the result is re-checked.
            if (current.Text != String.Empty && !Regex.IsMatch(current.Text, "(^25[0-5]|^2[0-4][0-9]|^[01]?[0-9]?[0-9])$"))
            {
                // Remove the character at the position of the change
                current.Text = current.Text.Remove(e.Changes.FirstOrDefault().Offset,1);
            }

            // A full octet moves focus to the next one
            if (current.IsFocused && current.Text.Length == 3 && current != TextOctet4)
            {
                // The IsFocused check stops text set from code, such as from IPAddress or the Tab
                // handler, from moving focus out of an octet the user is not in.
                current.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// Event handler to keep the caret where the mouse puts it when clicking into an octet.
        /// </summary>
        /// <param name="sender">The sending control.</param>
        /// <param name="e">The arguments for the event handler.</param>
        private void Octet_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Skip the selection handling in the focus handler
            focusFromMouse = true;
        }

        /// <summary>
        /// Event handler to select text box contents depending on moving direction.
        /// </summary>
        /// <param name="sender">The sending control.</param>
        /// <param name="e">The arguments for the event handler.</param>
        private void Octet_GotFocus(object sender, RoutedEventArgs e)
        {
            // PreviewMouseDown set the flag just before focus arrived, so the caret the click
            // placed is left alone.
            if (!focusFromMouse)
            {
                TextBox current = (TextBox)sender;
                if (selectAllText)
                {
                    // Select the text on the right (next)
                    current.SelectAll();
                }
                else if (rightCaretIndex)
                {
                    // Arriving by Right arrow puts the caret at the start.
                    current.CaretIndex = 0;
                }
                else
                {
                    // Place the caret at the end when coming from the right
                    current.CaretIndex = current.Text.Length;
                }
            }
            // Reinstate change for next time
            focusFromMouse = false;
            rightCaretIndex = true;
            selectAllText = true;
        }

        /// <summary>
        /// Event handler to allow only valid octet copy and paste.
        /// </summary>
        /// <param name="sender">The sending control.</param>
        /// <param name="e">The arguments for the event handler.</param>
        private void Octet_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            TextBox current = (TextBox)sender;
            if (e.DataObject.GetDataPresent(typeof(System.String)))
            {
                string pasteText = (string)e.DataObject.GetData(typeof(string));

                if (Regex.IsMatch(pasteText, @"^(?:(?:25[0-5]|2[0-4][0-9]|[01]?[0-9]?[0-9])\.){3}(?:25[0-5]|2[0-4][0-9]|[01]?[0-9]?[0-9])$"))
                {
                    this.IPAddress = pasteText;
                    TextOctet4.Focus();
                }
                else if (Regex.IsMatch(pasteText, "(^25[0-5]|^2[0-4][0-9]|^[01]?[0-9]?[0-9])$"))
                {
                    // A single valid octet replaces this box's text and advances, as typing three
                    // digits would.
                    current.Text = pasteText;
                    if (current != TextOctet4)
                    {
                        current.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else
                {
                    // Anything else, e.g. "300" or "abc", resets this octet to "0" with the text
                    // selected, ready to be typed over.
                    current.Text = "0";
                    current.SelectAll();
                }
            }
            else
            {
                current.Text = "0";
                current.SelectAll();
            }
            // The default paste is always cancelled, so the text is only what this handler has
            // set.
            e.CancelCommand();
        }

        /// <summary>
        /// Event handler to block copying octet text by drag and drop.
        /// </summary>
        /// <param name="sender">The sending control.</param>
        /// <param name="e">The arguments for the event handler.</param>
        private void Octet_Copying(object sender, DataObjectCopyingEventArgs e)
        {
            // Only drag and drop is blocked; copying to the clipboard still works.
            if (e.IsDragDrop)
            {
                e.CancelCommand();
            }
        }

        #endregion

        #region Implement Interfaces

        /// <summary>
        /// The property changed event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies that a property has been changed.
        /// </summary>
        /// <param name="info">The name of the property.</param>
        protected void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }
}
