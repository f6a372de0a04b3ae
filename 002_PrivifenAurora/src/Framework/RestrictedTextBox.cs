namespace Privifen.Aurora.Framework
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Text.RegularExpressions;
    using Properties = Privifen.Aurora.UIResources.Properties;

    /// <summary>
    /// Represents a simple text field that implements restrictions on valid entries control.
    /// </summary>
    public class RestrictedTextBox : TextBox
    {
        /// <summary>
        /// Attached Property for restriction RegularExpression pattern
        /// </summary>
        public static readonly DependencyProperty RegularExpressionPatternProperty =
            DependencyProperty.Register(
            "RegularExpressionPattern",
            typeof(string),
            typeof(RestrictedTextBox),
            new PropertyMetadata(Properties.Resources.AllowedCharactersPattern, OnRegularExpressionPatternChanged));

        /// <summary>
        /// Attached Property for setting error descriptions
        /// </summary>
        public static readonly DependencyProperty RegularExpressionErrorDescriptionProperty =
            DependencyProperty.Register(
            "RegularExpressionErrorDescription",
            typeof(string),
            typeof(RestrictedTextBox),
            new PropertyMetadata(Properties.Resources.DefaultErrorMessage, OnRegularExpressionErrorDescriptionChanged));

        /// <summary>
        /// Attached Property for setting up matching patterns.
        /// </summary>
        public static readonly DependencyProperty RegularExpressionMatchProperty =
            DependencyProperty.Register(
            "RegularExpressionMatch",
            typeof(RegexMatchPattern),
            typeof(RestrictedTextBox),
            new PropertyMetadata(RegexMatchPattern.Character));

        /// <summary>
        /// Attached Property for the error state.
        /// </summary>
        public static readonly DependencyProperty ErrorStateProperty =
            DependencyProperty.Register(
            "ErrorState",
            typeof(bool),
            typeof(RestrictedTextBox),
            new PropertyMetadata(OnErrorStateChanged));

        /// <summary>
        /// Used when MaxLength is 0, which means unlimited in TextBox; the first validation caps it
        /// at 32.
        /// </summary>
        private const int DefaultMaxLength = 32;

        /// <summary>
        /// The pattern is compiled here and kept in sync by the pattern-changed callback; the two
        /// defaults must agree.
        /// </summary>
        private Regex key;
        private string errorMessage;

        /// <summary>
        /// Initializes a new instance of the <see cref="RestrictedTextBox"/> class.
        /// </summary>
        public RestrictedTextBox()
        {
            // Removing the context menu removes its paste entry; keyboard paste still goes through
            // OnPaste.
            this.ContextMenu = null;

            DataObject.AddPastingHandler(this, this.OnPaste);

            key = new Regex(Properties.Resources.AllowedCharactersPattern);
            errorMessage = Properties.Resources.DefaultErrorMessage;
        }

        /// <summary>Gets or sets a value indicating whether [error state].</summary>
        /// <value>The error state.</value>
        public bool ErrorState
        {
            get { return (bool)GetValue(ErrorStateProperty); }
            set { SetValue(ErrorStateProperty, value); }
        }

        /// <summary>Gets or sets the regular expression pattern.</summary>
        /// <value>The regular expression pattern.</value>
        public string RegularExpressionPattern
        {
            // Throws if the pattern is set to null, as does the error description getter.
            get { return GetValue(RegularExpressionPatternProperty).ToString(); }
            set { SetValue(RegularExpressionPatternProperty, value); }
        }

        /// <summary>Gets or sets the regular expression error description.</summary>
        /// <value>The regular expression error description.</value>
        public string RegularExpressionErrorDescription
        {
            get { return GetValue(RegularExpressionErrorDescriptionProperty).ToString(); }
            set { SetValue(RegularExpressionErrorDescriptionProperty, value); }
        }

        /// <summary>Gets or sets the type of regular expression match to use</summary>
        /// <value>The type of regular expression match to use.</value>
        public RegexMatchPattern RegularExpressionMatch
        {
            get { return (RegexMatchPattern)GetValue(RegularExpressionMatchProperty); }
            set { SetValue(RegularExpressionMatchProperty, value); }
        }

        #region Events

        /// <summary>Updates the regular expression pattern to match the given property.</summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        public static void OnRegularExpressionPatternChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RestrictedTextBox rtb = d as RestrictedTextBox;
            if (rtb == null) return;

            // A null or invalid pattern throws here when it is assigned, not when text is typed.
            string pattern = e.NewValue.ToString();
            rtb.UpdateRegularExpressionPattern(pattern);
        }

        /// <summary>Handles the OnRegularExpressionErrorDescriptionChanged event of the control.</summary>
        /// <param name="d">The source of the event.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        public static void OnRegularExpressionErrorDescriptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RestrictedTextBox rtb = d as RestrictedTextBox;
            if (rtb == null) return;

            string description = e.NewValue.ToString();
            rtb.UpdateRegularExpressionError(description);
        }

        /// <summary>Called when [error state changed].</summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        public static void OnErrorStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RestrictedTextBox rtb = d as RestrictedTextBox;
            if (rtb == null) return;

            // UpdateErrorState writes the same value back, which WPF treats as no change, so this
            // does not recurse.
            bool state = (bool)e.NewValue;
            rtb.UpdateErrorState(state);
        }

        /// <summary>Raises the <see cref="E:System.Windows.UIElement.PreviewTextInput"/> routed event by performing the inherited class's handling of the event.</summary>
        /// <param name="e">The <see cref="T:System.Windows.Input.TextCompositionEventArgs"/> instance containing the event data.</param>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            string text;
            // Character mode tests only the typed text; any other mode tests the whole text as it
            // would read after the input.
            if (this.RegularExpressionMatch == RegexMatchPattern.Character)
            {
                text = e.Text;
            }
            else
            {
                // The selection is removed first and the input inserted at the caret, so the text
                // tested is the text as it would read.
                text = this.Text.Remove(SelectionStart, SelectedText.Length).Insert(SelectionStart, e.Text);
            }

            // Handle event if it doesn't pass regular expression
            e.Handled = !this.Validate(text);

            // Base is called even when the input is rejected; with Handled set, the text is not
            // inserted.
            base.OnPreviewTextInput(e);
        }

        #endregion

        #region Helper Methods

        /// <summary>Validates the specified text.</summary>
        /// <param name="text">The text.</param>
        private bool Validate(string text)
        {
            // Any earlier error popup is closed before each check, so a valid keystroke clears it.
            ErrorPopup.HidePopup();

            // MaxLength is changed as a side effect of the first validation, not in the
            // constructor.
            if (MaxLength == 0)
            {
                MaxLength = DefaultMaxLength;
            }

            // Enter arrives as a carriage return; it always passes and raises LostFocus so
            // bindings that update on focus loss commit.
            if (text == "\r")
            {
                RoutedEventArgs lostFocus = new RoutedEventArgs(LostFocusEvent);
                this.RaiseEvent(lostFocus);
                return true;
            }

            // IsMatch succeeds on a match anywhere, so a pattern needs anchors to restrict the
            // whole string.
            if (key.IsMatch(text))
            {
                return true;
            }

            // Rejection is still reported to the caller with an empty message; only the popup is
            // skipped.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                // The popup sits below the box, offset upward by half its height; for a 24-unit
                // box that is -12.
                ErrorPopup.ShowError(Properties.Resources.ErrorMessage_RTB, errorMessage, PlacementMode.Bottom, 0, -(ActualHeight / 2), this);
            }

            return false;
        }

        /// <summary>Updates the regular expression pattern.</summary>
        /// <param name="newPattern">The new pattern.</param>
        private void UpdateRegularExpressionPattern(string newPattern)
        {
            key = new Regex(newPattern);
        }

        /// <summary>Updates the regular expression error.</summary>
        /// <param name="message">The message.</param>
        private void UpdateRegularExpressionError(string message)
        {
            errorMessage = message;
        }

        /// <summary>Updates the state of the error.</summary>
        /// <param name="valid">if set to <c>true</c> [valid].</param>
        private void UpdateErrorState(bool valid)
        {
            ErrorState = valid;
        }

        /// <summary>Called when [paste].</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.DataObjectPastingEventArgs" /> instance containing the event data.</param>
        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            // Pastes with no text data give null here and make the loop below throw.
            string text = ((DataObject)e.DataObject).GetText();

            bool match = false;
            if (RegularExpressionMatch == RegexMatchPattern.Character)
            {
                // In character mode every character is checked on its own; the first failure stops
                // the loop and shows the popup once.
                foreach (var val in text)
                {
                    match = Validate(val.ToString());
                    // An empty paste leaves match false and is cancelled.
                    if (match == false)
                    {
                        break;
                    }
                }
            }
            else
            {
                match = Validate(this.Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, text));
            }

            if (!match)
            {
                // Cancelling drops the whole paste, not just the characters that failed.
                e.CancelCommand();
            }
        }
        #endregion
    }
}
