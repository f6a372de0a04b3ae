/*
 * Draws an LED whose look comes from replacing the control's whole Style with one of several
 * per-colour styles found as component resources. Color picks the steady style. IsFlashing starts
 * a 500 ms DispatcherTimer that toggles State between On and Off and the style between FlashColor
 * and Color; stopping restores Color and the State saved at start. Flashing runs only while the
 * control is loaded: Loaded picks up an earlier IsFlashing, and Unloaded stops the timer but
 * leaves IsFlashing set. An automation peer reports a fixed name and class.
 */
using System.Collections.Generic;

using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Threading;
using System;

namespace Privifen.Aurora.UIResources.Controls
{
    /// <summary>
    /// The server AutomationPeer for the LEDLight
    /// </summary>
    public class LEDLightAutomationPeer : FrameworkElementAutomationPeer
    {
        public LEDLightAutomationPeer(FrameworkElement owner): base(owner)
        {
        }

        /// <summary>
        /// Fixed strings, so every LEDLight reports the same automation name and class whatever its
        /// colour or state.
        /// </summary>
        protected override string GetNameCore()
        {
            return "LED";
        }
        protected override string GetClassNameCore()
        {
            return "LEDLight";
        }
        protected override bool IsControlElementCore()
        {
            return true;
        }
    }


    public class LEDLight : Control
    {
        #region Dependency Properties
        /// <summary>
        /// Provides ability to decorate LEDLight with other controls or otherwise extend it's look and feel
        /// </summary>
        public static readonly DependencyProperty ContentTemplateProperty =
            DependencyProperty.Register(
                "ContentTemplate",
                typeof(DataTemplate),
                typeof(LEDLight),
                new PropertyMetadata(null));

        [System.ComponentModel.Bindable(true)]
        public DataTemplate ContentTemplate
        {
            get
            {
                return (DataTemplate)GetValue(ContentTemplateProperty);
            }
            set
            {
                SetValue(ContentTemplateProperty, value);
            }
        }

        /// <summary>
        /// Used to set the state to On/Off
        /// </summary>
        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register(
                "State",
                typeof(LEDState),
                typeof(LEDLight),
                new PropertyMetadata(LEDState.Off));

        [System.ComponentModel.Bindable(true)]
        public LEDState State
        {
            get
            {
                return (LEDState)GetValue(StateProperty);
            }
            set
            {
                SetValue(StateProperty, value);
            }
        }

        /// <summary>
        /// Used to set the color of the LED
        /// </summary>
        public static readonly DependencyProperty ColorProperty =
            DependencyProperty.Register(
                "Color",
                typeof(LEDColor),
                typeof(LEDLight),
                new PropertyMetadata(LEDColor.White, OnColorPropertyChanged));

        /// <summary>
        /// Used to set the color of the LED while flashing
        /// </summary>
        public static readonly DependencyProperty FlashColorProperty =
            DependencyProperty.Register(
                "FlashColor",
                typeof(LEDColor),
                typeof(LEDLight),
                new PropertyMetadata(LEDColor.White));

        [System.ComponentModel.Bindable(true)]
        public LEDColor Color
        {
            get
            {
                return (LEDColor)GetValue(ColorProperty);
            }
            set
            {
                SetValue(ColorProperty, value);
            }
        }

        [System.ComponentModel.Bindable(true)]
        public LEDColor FlashColor
        {
            get
            {
                return (LEDColor)GetValue(FlashColorProperty);
            }
            set
            {
                SetValue(FlashColorProperty, value);
            }
        }
        
        /// <summary>
        /// Used to make the LED flash
        /// </summary>
        public static readonly DependencyProperty IsFlashingProperty =
            DependencyProperty.Register(
                "IsFlashing",
                typeof(bool),
                typeof(LEDLight),
                new PropertyMetadata(false, OnIsFlashingPropertyChanged));

        [System.ComponentModel.Bindable(true)]
        public bool IsFlashing
        {
            get
            {
                return (bool)GetValue(IsFlashingProperty);
            }
            set
            {
                SetValue(IsFlashingProperty, value);
            }
        }

        /// <summary>
        /// Colour-to-Style map filled once per instance in the constructor. A value is null for
        /// LEDColor.None and whenever its resource was not found, and UpdateLedStyle assigns it to
        /// Style as it is.
        /// </summary>
        private Dictionary<LEDColor, Style> LEDColorStyles = new Dictionary<LEDColor, Style>();
        #endregion Dependency Properties

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public LEDLight()
        {
            // TryFindResource returns null instead of throwing when a key is missing, and casting
            // null succeeds, so a missing style is stored as null.
            LEDColorStyles.Add(LEDColor.Red, (Style)TryFindResource(new ComponentResourceKey(typeof(LEDLight), "RedLED")));
            LEDColorStyles.Add(LEDColor.Yellow, (Style)TryFindResource(new ComponentResourceKey(typeof(LEDLight), "YellowLED")));
            LEDColorStyles.Add(LEDColor.Green, (Style)TryFindResource(new ComponentResourceKey(typeof(LEDLight), "GreenLED")));
            LEDColorStyles.Add(LEDColor.Blue, (Style)TryFindResource(new ComponentResourceKey(typeof(LEDLight), "BlueLED")));
            LEDColorStyles.Add(LEDColor.Purple, (Style)TryFindResource(new ComponentResourceKey(typeof(LEDLight), "PurpleLED")));
            LEDColorStyles.Add(LEDColor.White, (Style) TryFindResource(new ComponentResourceKey(typeof(LEDLight), "WhiteLED")));
            LEDColorStyles.Add(LEDColor.Brown, (Style)TryFindResource(new ComponentResourceKey(typeof(LEDLight), "BrownLED")));
            LEDColorStyles.Add(LEDColor.None, null);

            Loaded += (new RoutedEventHandler(LEDLight_Loaded));
            Unloaded += (new RoutedEventHandler(LEDLight_Unloaded));
        }

        static LEDLight()
        {
            // Points the default style key at LEDLight so the theme style for this type supplies
            // the template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LEDLight), new FrameworkPropertyMetadata(typeof(LEDLight)));
        }

        /// <summary>
        /// Runs only when Color actually changes. The default White does not trigger it, so a new
        /// LED keeps its starting style until Color is set. While flashing, the new steady style
        /// shows until the next tick.
        /// </summary>
        private static void OnColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newColor = (LEDColor)e.NewValue;
            var LEDLight = d as LEDLight;
            LEDLight.UpdateLedStyle(newColor);
        }

        /// <summary>
        /// Acts only once the control is loaded. Before that the value is just stored, and
        /// LEDLight_Loaded starts flashing if it is true.
        /// </summary>
        private static void OnIsFlashingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newIsFlashing = (bool)e.NewValue;
            var LEDLight = d as LEDLight;
            if (LEDLight.IsLoaded)
            {
                if (newIsFlashing)
                {
                    LEDLight.StartFlashing();
                }
                else
                {
                    LEDLight.StopFlashing();
                }
            }
        }

        /// <summary>
        /// A colour missing from the map clears the Style, the same as None.
        /// </summary>
        private void UpdateLedStyle(LEDColor newColor)
        {
            if (LEDColorStyles.ContainsKey(newColor))
            {
                this.Style = LEDColorStyles[newColor];
            }
            else
            {
                this.Style = null;
            }
        }

        void LEDLight_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsFlashing)
            {
                StartFlashing();
            }
        }

        /// <summary>
        /// Stops the timer when the control leaves the tree but keeps IsFlashing true, so flashing
        /// resumes on the next Loaded.
        /// </summary>
        void LEDLight_Unloaded(object sender, RoutedEventArgs e)
        {
            if (IsFlashing)
            {
                StopFlashing();
            }
        }

        /// <summary>
        /// State to restore when flashing stops, captured by StartFlashing before the timer starts
        /// toggling State.
        /// </summary>
        private LEDState _resetState;
        /// <summary>
        /// Shows FlashColor at once rather than waiting 500 ms for the first tick. A timer is
        /// created only when none exists; otherwise the existing one is restarted.
        /// </summary>
        private void StartFlashing()
        {
            _resetState = State;
            UpdateLedStyle(FlashColor);

            if (flashingTimer == null)
            {
                flashingTimer = new DispatcherTimer();
                flashingTimer.Interval = TimeSpan.FromMilliseconds(500);
                flashingTimer.Tick += flashingTimer_Tick;
            }
            flashingTimer.Start();

        }

        /// <summary>
        /// SetCurrentValue changes State without replacing a binding or local value set on it. The
        /// timer is detached and dropped, so the next StartFlashing builds a new one.
        /// </summary>
        private void StopFlashing()
        {
            UpdateLedStyle(Color);
            SetCurrentValue(StateProperty, _resetState);
            if (flashingTimer != null)
            {
                flashingTimer.Stop();
                flashingTimer.Tick -= flashingTimer_Tick;
                flashingTimer = null;
            }
        }

        /// <summary>
        /// Each 500 ms tick flips the LED: On becomes Off with the steady Color style, and any
        /// other state becomes On with FlashColor, so one full blink takes 1 s.
        /// </summary>
        void flashingTimer_Tick(object sender, EventArgs e)
        {
            if (State == LEDState.On)
            {
                SetCurrentValue(StateProperty, LEDState.Off);
                UpdateLedStyle(Color);
            }
            else
            {
                SetCurrentValue(StateProperty, LEDState.On);
                UpdateLedStyle(FlashColor);
            }
        }
        #endregion Constructors

        /// <summary>
        /// Null until StartFlashing creates it and again after StopFlashing.
        /// </summary>
        private DispatcherTimer flashingTimer;

        protected override AutomationPeer OnCreateAutomationPeer() {
            return new LEDLightAutomationPeer(this);
        }
    }
}
