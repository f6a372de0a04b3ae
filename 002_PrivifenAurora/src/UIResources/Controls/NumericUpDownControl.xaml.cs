/*
 * Edits a double through a text box, increment and decrement buttons, arrow and Page keys, and an
 * optional slider. Appearance and size properties copy their values onto the named parts of the
 * XAML, such as valueTextBox, controlGrid, buttonGrid and nudSlider. Every change to Value passes
 * through the static OnValueChanged callback, which first raises the bubbling ValueChanged event
 * and then rounds Value to DecimalPlaceRounding digits. Typed characters are filtered one at a
 * time and the text is parsed on each key-up. Steps from keys, buttons and commands add or
 * subtract SmallChange or LargeChange, but Value is clamped to MinValue and MaxValue only when
 * focus is lost.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Privifen.Aurora.UIResources.Controls
{
    /// <summary>
    /// Interaction logic for NumericUpDownControl.xaml
    /// </summary>
    public partial class NumericUpDownControl : UserControl
    {
        internal const double zero = 0;
        /// <summary>
        /// Defaults for the SmallChange, LargeChange and DecimalPlaceRounding metadata below; with
        /// one decimal place, a typed 2.36 is stored as 2.4.
        /// </summary>
        internal const double defaultSmallChangeValue = 0.1;
        internal const double defaultLargeChangeValue = 1;
        internal const int defaultDecimalPlaceRounding = 1;

        #region properties

        /// <summary>
        /// No default is given, so ReadOnly starts false; OnReadOnlyChanged runs only when the
        /// value actually changes.
        /// </summary>
        public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register("ReadOnly",
            typeof (bool), typeof (NumericUpDownControl),
            new FrameworkPropertyMetadata(OnReadOnlyChanged));

        public bool ReadOnly
        {
            get { return (bool) GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }

        /// <summary>
        /// Defaults to true. Because the callback runs only on a change, the parts keep their XAML
        /// state until Enabled is first set to false.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.Register("Enabled",
            typeof (bool), typeof (NumericUpDownControl),
            new FrameworkPropertyMetadata(true, OnEnabledChanged));

        public bool Enabled
        {
            get { return (bool) GetValue(EnabledProperty); }
            set { SetValue(EnabledProperty, value); }
        }

        /// <summary>
        /// Defaults to 0.0; OnValueChanged raises ValueChanged and then rounds, so a set can raise
        /// the event twice.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value",
            typeof (double), typeof (NumericUpDownControl),
            new FrameworkPropertyMetadata(0.0, OnValueChanged));

        public double Value
        {
            get { return (double) GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// MinValue and MaxValue default to the whole double range, so the clamp on focus loss
        /// leaves Value alone until a range is set.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue",
            typeof (double), typeof (NumericUpDownControl), new FrameworkPropertyMetadata(double.MinValue));

        /// <summary>
        /// Read only by control_LostFocus; Value set from code, keys or buttons can lie outside
        /// MinValue and MaxValue until focus leaves.
        /// </summary>
        public double MinValue
        {
            get { return (double) GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        /// <summary>
        /// If MaxValue is below MinValue, the clamp gives MinValue, since Math.Max runs last: with
        /// Min 5 and Max 3, Value 4 becomes Min(3, 4) = 3 and then Max(5, 3) = 5.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue",
            typeof (double), typeof (NumericUpDownControl), new FrameworkPropertyMetadata(double.MaxValue));

        public double MaxValue
        {
            get { return (double) GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        /// <summary>
        /// This and the other size properties below default to 0.0 with no explicit default. Their
        /// callbacks fire only once a different value is set, so controlGrid keeps its XAML size
        /// until then.
        /// </summary>
        public static readonly DependencyProperty ControlHeightProperty = DependencyProperty.Register("ControlHeight",
            typeof (double), typeof (NumericUpDownControl),
            new FrameworkPropertyMetadata(OnHeightChanged));

        public double ControlHeight
        {
            get { return (double) GetValue(ControlHeightProperty); }
            set { SetValue(ControlHeightProperty, value); }
        }

        public static readonly DependencyProperty ControlMinHeightProperty = DependencyProperty.Register(
            "ControlMinHeight", typeof (double), typeof (NumericUpDownControl),
            new FrameworkPropertyMetadata(OnMinHeightChanged));

        public double ControlMinHeight
        {
            get { return (double) GetValue(ControlMinHeightProperty); }
            set { SetValue(ControlMinHeightProperty, value); }
        }

        public static readonly DependencyProperty ControlWidthProperty = DependencyProperty.Register("ControlWidth",
            typeof (double), typeof (NumericUpDownControl),
            new FrameworkPropertyMetadata(OnWidthChanged));

        public double ControlWidth
        {
            get { return (double) GetValue(ControlWidthProperty); }
            set { SetValue(ControlWidthProperty, value); }
        }

        public static readonly DependencyProperty ControlMinWidthProperty = DependencyProperty.Register("ControlMinWidth",
            typeof (double), typeof (NumericUpDownControl),
            new FrameworkPropertyMetadata(OnMinWidthChanged));

        public double ControlMinWidth
        {
            get { return (double) GetValue(ControlMinWidthProperty); }
            set { SetValue(ControlMinWidthProperty, value); }
        }

        /// <summary>
        /// Sets the width of buttonGrid, not of the two buttons directly.
        /// </summary>
        public static readonly DependencyProperty ButtonWidthProperty = DependencyProperty.Register("ButtonWidth",
            typeof (double), typeof (NumericUpDownControl),
            new FrameworkPropertyMetadata(OnButtonWidthChanged));

        public double ButtonWidth
        {
            get { return (double) GetValue(ButtonWidthProperty); }
            set { SetValue(ButtonWidthProperty, value); }
        }

        /// <summary>
        /// Defaults to false, but the callback does not fire for the default, so nudSlider keeps
        /// its XAML visibility until SliderVisibility is changed.
        /// </summary>
        public static readonly DependencyProperty SliderVisibilityProperty = DependencyProperty.Register(
            "SliderVisibility", typeof (bool), typeof (NumericUpDownControl),
            new FrameworkPropertyMetadata(OnSliderVisibilityChanged));

        public bool SliderVisibility
        {
            get { return (bool) GetValue(SliderVisibilityProperty); }
            set { SetValue(SliderVisibilityProperty, value); }
        }

        public static readonly DependencyProperty SliderHeightProperty = DependencyProperty.Register("SliderHeight",
            typeof (double), typeof (NumericUpDownControl),
            new FrameworkPropertyMetadata(OnSliderHeightChanged));

        public double SliderHeight
        {
            get { return (double) GetValue(SliderHeightProperty); }
            set { SetValue(SliderHeightProperty, value); }
        }

        /// <summary>
        /// Defaults to a zero Thickness and is copied to valueTextBox.Padding when it changes.
        /// </summary>
        public static readonly DependencyProperty ControlTextPaddingProperty = DependencyProperty.Register(
            "ControlTextPadding", typeof (Thickness), typeof (NumericUpDownControl),
            new FrameworkPropertyMetadata(OnControlTextPaddingChanged));

        public Thickness ControlTextPadding
        {
            get { return (Thickness) GetValue(ControlTextPaddingProperty); }
            set { SetValue(ControlTextPaddingProperty, value); }
        }

        /// <summary>
        /// Defaults to null. Only a change of the brush reaches valueTextBox.Foreground.
        /// </summary>
        public static readonly DependencyProperty ControlForegroundProperty = DependencyProperty.Register(
            "ControlForeground", typeof (Brush), typeof (NumericUpDownControl),
            new FrameworkPropertyMetadata(OnForegroundChanged));

        public Brush ControlForeground
        {
            get { return (Brush) GetValue(ControlForegroundProperty); }
            set { SetValue(ControlForegroundProperty, value); }
        }

        /// <summary>
        /// Used by the arrow keys and the small increase and decrease commands; LargeChange below
        /// is used by Page Up, Page Down and the large commands.
        /// </summary>
        public static readonly DependencyProperty SmallChangeProperty = DependencyProperty.Register("SmallChange",
            typeof (double), typeof (NumericUpDownControl),
            new FrameworkPropertyMetadata(defaultSmallChangeValue));

        public double SmallChange
        {
            get { return (double) GetValue(SmallChangeProperty); }
            set { SetValue(SmallChangeProperty, value); }
        }

        public static readonly DependencyProperty LargeChangeProperty = DependencyProperty.Register("LargeChange",
            typeof (double), typeof (NumericUpDownControl),
            new FrameworkPropertyMetadata(defaultLargeChangeValue));

        public double LargeChange
        {
            get { return (double) GetValue(LargeChangeProperty); }
            set { SetValue(LargeChangeProperty, value); }
        }

        /// <summary>
        /// Passed to Math.Round as the digit count, which accepts only 0 to 15. A value outside
        /// that range makes every rounding of Value throw.
        /// </summary>
        public static readonly DependencyProperty DecimalPlaceRoundingProperty = DependencyProperty.Register(
            "DecimalPlaceRounding", typeof (int), typeof (NumericUpDownControl),
            new FrameworkPropertyMetadata(defaultDecimalPlaceRounding));

        public int DecimalPlaceRounding
        {
            get { return (int) GetValue(DecimalPlaceRoundingProperty); }
            set { SetValue(DecimalPlaceRoundingProperty, value); }
        }

        /// <summary>
        /// Bubbles up the element tree. Handlers receive the value before rounding, and a second
        /// event follows when rounding changes it.
        /// </summary>
        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged",
                RoutingStrategy.Bubble, typeof (RoutedPropertyChangedEventHandler<double>), typeof (NumericUpDownControl));

        public event RoutedPropertyChangedEventHandler<double> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        /// <summary>
        /// Raises ValueChangedEvent with the given arguments. It is the instance step called by the
        /// static OnValueChanged callback, and a subclass can override it to act before the event
        /// is raised.
        /// </summary>
        internal virtual void OnValueChanged(RoutedPropertyChangedEventArgs<double> args)
        {
            RaiseEvent(args);
        }

        #endregion

        #region control events

        //numeric up down control constructor
        public NumericUpDownControl()
        {
            // Required to initialize variables
            InitializeComponent();
        }

        //increment and decrement event handlers for small and large increments connected to arrow keys
        private void OnSmallIncreaseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // The four command handlers take ExecutedRoutedEventArgs and only forward to the
            // matching step method, ignoring the sender and the arguments.
            OnSmallIncrease();
        }

        private void OnLargeIncreaseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            OnLargeIncrease();
        }

        private void OnSmallDecreaseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            OnSmallDecrease();
        }

        private void OnLargeDecreaseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            OnLargeDecrease();
        }

        //Forces the content of the text box to be valid on keyUp
        private void ValueTextBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Marks the key-up as handled only when it was a step key, so the text box still sees
            // ordinary keys.
            e.Handled = ValueTextBoxPreviewKeyUp(e.Key);
        }

        //Handles user input to the text box
        internal void ValueTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Characters are checked, not their position, so text such as "1-2" or "1..2" can be
            // typed; the parse on key-up then leaves Value unchanged.
            if (!IsValidInput(e.Text))
            {
                e.Handled = true;
            }
        }

        //Resets the numeric up down control value property to a valid state based on set data
        private void control_LostFocus(object sender, RoutedEventArgs e)
        {
            double oldValue = Value;
            // Clamps first and rounds last. With Min 0, Max 10 and one decimal place, 12.345 gives
            // 10, -3.27 gives 0 and 4.26 gives 4.3. The set then passes through OnValueChanged
            // again.
            Value = Math.Round(Math.Max(MinValue, Math.Min(MaxValue, oldValue)), DecimalPlaceRounding);
        }

        // Standard event handler, accepts the new value and round it off as decided
        internal static void OnValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Skips any sender that is not this control, so nothing is raised or rounded for other
            // types.
            if (sender is NumericUpDownControl)
            {
                NumericUpDownControl control = (NumericUpDownControl) sender;
                // Carries the raw new value. With one decimal place, setting 2.36 raises the event
                // with 2.36 here.
                var newArgs = new RoutedPropertyChangedEventArgs<double>((double) e.OldValue, (double) e.NewValue,
                    ValueChangedEvent);
                control.OnValueChanged(newArgs);
                // Setting Value inside its own callback starts a second pass when rounding changes
                // it. For 2.36 that pass raises ValueChanged from 2.36 to 2.4, and rounding 2.4
                // again gives the same value, so no third pass follows.
                control.Value = Math.Round(control.Value, control.DecimalPlaceRounding);
            }
        }

        //set the read-only aspect of the xaml 
        private static void OnReadOnlyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as NumericUpDownControl;
            if (control != null)
            {
                // Also made non-focusable, so the text box cannot take keyboard focus. The buttons
                // and commands can still change Value.
                control.valueTextBox.IsReadOnly = control.ReadOnly;
                control.valueTextBox.Focusable = !control.ReadOnly;
            }
        }

        //set the enabled aspect of the xaml
        private static void OnEnabledChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = (NumericUpDownControl) sender;
            // Dims the text box and both buttons to 0.4 opacity and disables them; nudSlider is
            // not touched.
            if (control.Enabled)
            {
                control.valueTextBox.Opacity = 1;
                control.valueTextBox.IsEnabled = true;
                control.incrementButton.Opacity = 1;
                control.incrementButton.IsEnabled = true;
                control.decrementButton.Opacity = 1;
                control.decrementButton.IsEnabled = true;
            }
            else
            {
                control.valueTextBox.Opacity = 0.4;
                control.valueTextBox.IsEnabled = false;
                control.incrementButton.Opacity = 0.4;
                control.incrementButton.IsEnabled = false;
                control.decrementButton.Opacity = 0.4;
                control.decrementButton.IsEnabled = false;
            }
        }

        //set the height to the xaml value
        private static void OnHeightChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as NumericUpDownControl;
            if (control != null)
            {
                // Applied to controlGrid, not to the UserControl itself.
                control.controlGrid.Height = control.ControlHeight;
            }
        }

        //set min height to the xaml value
        private static void OnMinHeightChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as NumericUpDownControl;
            if (control != null)
            {
                control.controlGrid.MinHeight = control.ControlMinHeight;
            }
        }

        //set the width to the xaml value
        internal static void OnWidthChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as NumericUpDownControl;
            if (control != null)
            {
                control.controlGrid.Width = control.ControlWidth;
            }
        }

        //set min width to the xaml value
        private static void OnMinWidthChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as NumericUpDownControl;
            if (control != null)
            {
                control.controlGrid.MinWidth = control.ControlMinWidth;
            }
        }

        //set button width to the xaml value
        private static void OnButtonWidthChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as NumericUpDownControl;
            if (control != null)
            {
                control.buttonGrid.Width = control.ButtonWidth;
            }
        }

        //set slider visability to the xaml value
        private static void OnSliderVisibilityChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as NumericUpDownControl;
            if (control != null)
            {
                // Collapsed rather than Hidden, so a hidden slider takes no layout space.
                control.nudSlider.Visibility = control.SliderVisibility ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        //set slider height to the xaml value
        private static void OnSliderHeightChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as NumericUpDownControl;
            if (control != null)
            {
                control.nudSlider.Height = control.SliderHeight;
            }
        }

        //set control text padding to the xaml value
        private static void OnControlTextPaddingChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = (NumericUpDownControl) sender;
            // Copies the padding straight onto valueTextBox; unlike most callbacks here it casts
            // the sender directly.
            control.valueTextBox.Padding = control.ControlTextPadding;
        }

        //set the foreground to the xaml value
        private static void OnForegroundChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as NumericUpDownControl;
            if (control != null)
            {
                // Copies the brush to the text box only; the buttons and slider keep their own
                // foreground.
                control.valueTextBox.Foreground = control.ControlForeground;
            }
        }
        #endregion

        #region functions

        // handles the small increment functionality
        private void OnSmallIncrease()
        {
            // Not clamped or rounded here; the Value callback rounds afterwards, so a SmallChange
            // finer than DecimalPlaceRounding rounds back to the old value.
            Value += SmallChange;
        }

        //handles the large increment functionality
        private void OnLargeIncrease()
        {
            // No clamp here, so repeated steps can pass MaxValue: with Value 9.5, Max 10 and
            // LargeChange 1, Value becomes 10.5 until focus is lost.
            Value += LargeChange;
        }

        //handles the small decrement functionality
        private void OnSmallDecrease()
        {
            // Can go below MinValue in the same way; the result is rounded by the Value callback.
            Value -= SmallChange;
        }

        //handles the large decrement functionality
        private void OnLargeDecrease()
        {
            Value -= LargeChange;
        }

        //handles key events for arrow keys, page up/down, or a manual text entry value, then checks if its valid and updates acordingly
        internal bool ValueTextBoxPreviewKeyUp(Key key)
        {
            bool handled = false;

            // While incrementButton has keyboard focus, nothing happens here and false is
            // returned.
            if (!incrementButton.IsKeyboardFocused)
            {
                if (key == Key.Up || key == Key.Right)
                {
                    OnSmallIncrease();
                    // After each step, focus moves to incrementButton, so the check above skips
                    // later key-ups until focus goes back to the text box.
                    incrementButton.Focus();
                    handled = true;
                }
                else if (key == Key.Down || key == Key.Left)
                {
                    OnSmallDecrease();
                    incrementButton.Focus();
                    handled = true;
                }
                else if (key == Key.PageUp)
                {
                    OnLargeIncrease();
                    incrementButton.Focus();
                    handled = true;
                }
                else if (key == Key.PageDown)
                {
                    OnLargeDecrease();
                    incrementButton.Focus();
                    handled = true;
                }
                else
                {
                    // Any other key, such as a digit or Backspace, tries to parse the text right
                    // away so Value follows typing; parsing uses the invariant culture, whose '.' is
                    // the one decimal separator the input filter lets through.
                    try
                    {
                        // Text that does not parse, such as "", "-" or "1-2", leaves Value
                        // unchanged.
                        Value = double.Parse(valueTextBox.Text, CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                    }
                }
            }

            // True only for the four step key pairs and Page Up or Page Down, and only when
            // incrementButton lacked focus.
            return handled;
        }

        /// <summary>
        /// Returns true only for non-empty text made entirely of digits, '.' and '-': "12" passes,
        /// while "1e5" and "," fail, even though double.Parse would accept an exponent.
        /// </summary>
        internal bool IsValidInput(string testData)
        {
            // The '+' requires at least one character, so an empty composition string is rejected.
            // A new Regex is built on every call.
            var rgx = new Regex("^[0-9.-]+$"); //regex for valid input chars: 0 1 2 3 4 5 6 7 8 9 . - 
            return rgx.IsMatch(testData);
        }
        #endregion
    }
}
