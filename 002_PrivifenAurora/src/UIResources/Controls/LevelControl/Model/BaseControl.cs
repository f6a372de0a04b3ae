namespace Privifen.Aurora.UIResources.Controls.LevelControl.Model
{
    using System;
    using System.Windows.Input;
    using Privifen.Aurora.Plugin.ProtocolContract;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;

    /// <summary>
    /// The base dimming control object for an individual dimming driver
    /// </summary>
    /// <typeparam name="T"> Type that the concrete class is dependent on</typeparam>
    public abstract class BaseControl<T> : ViewModelBase
    {
        /// <summary>
        /// Indicates if the base object should broadcast the value update
        /// </summary>
        private bool broadcastUpdate = true;

        private double minimum;
        private double maximum;
        private double value;
        private bool isLocked;
        private bool isEnabled;
        private string title;
        private bool toggleValue;
        private bool broadcastToggle = true;
        private string description;
        private bool broadcastChange = true;
        private RelayCommand _triggerLevelCommand;
        private RelayCommand<bool> _triggerStateCommand;
        private string valuePercentage = "0%";

        /// <summary>
        /// Initializes a new instance of the BaseControl class.
        /// </summary>
        /// <param name="commandSender">Reference to the command sender that this control sends levaing commands through.</param>
        protected BaseControl(ICommandSender commandSender)
        {
            // Every control sends its level and state commands through this sender, so a null
            // sender is rejected up front instead of failing at the first command.
            if (commandSender == null)
            {
                throw new ArgumentNullException("commandSender");
            }

            CommandSender = commandSender;
        }

        /// <summary>
        /// Gets or sets the driver that this control can send commands through
        /// </summary>
        protected ICommandSender CommandSender { get; set; }

        /// <summary>
        /// Gets or sets the minimum level setting for the dimming driver
        /// </summary>
        public double Minimum
        {
            get { return this.minimum; }
            set
            {
                // Changes smaller than 0.00001 count as equal, which avoids raising change notices
                // for floating-point noise.
                if (!(Math.Abs(this.minimum - value) > 0.00001))
                {
                    return;
                }

                this.minimum = value;
                this.RaisePropertyChanged("Minimum");
            }
        }

        /// <summary>
        /// Gets or sets the maximum level setting for the dimming driver
        /// </summary>
        public double Maximum
        {
            get { return this.maximum; }
            set
            {
                if (!(Math.Abs(this.maximum - value) > 0.00001))
                {
                    return;
                }

                this.maximum = value;
                // A maximum of zero marks the control as disabled. Any other maximum, including a
                // negative one, enables it.
                this.IsEnabled = Math.Abs(this.maximum) > 0.00001;
                this.RaisePropertyChanged("Maximum");
            }
        }

        /// <summary>
        /// Gets or sets the value of the dimming driver
        /// </summary>
        public double Value
        {
            get { return this.value; }
            set
            {
                if (Math.Abs(this.value - value) > 0.00001)
                {
                    var old = this.value;
                    // The stored value is rounded to a whole number with midpoints away from zero,
                    // so 42.5 becomes 43 and -42.5 becomes -43.
                    this.value = Math.Round(value, 0, MidpointRounding.AwayFromZero);
                    this.RaisePropertyChanged("Value");
                    // The flag is cleared by UpdateValue just before a subclass assigns Value.
                    // That assignment then updates the display without calling OnValueChanged,
                    // which keeps master and child from echoing changes back and forth.
                    if (broadcastUpdate)
                    {
                        this.OnValueChanged(old, this.value);
                    }
                }

                // The flag is reset even when the value did not change, so a suppressed update
                // with an equal value does not leave the next real change muted.
                broadcastUpdate = true;
                // The percentage is clamped to at most 100 and at least Minimum. For example, a
                // value of 30 with a maximum of 60 shows "50%". A maximum of zero divides to
                // infinity or NaN before the cast to int.
                this.ValuePercentage = $"{Math.Min(100, Math.Max(this.Minimum, (int)Math.Round((this.value / this.Maximum) * 100)))}%";
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the dimming control driver is selected for forming a group
        /// </summary>
        public bool IsLocked
        {
            get { return this.isLocked; }
            set
            {
                if (this.isLocked != value)
                {
                    this.isLocked = value;
                    // The flag is cleared by UpdateIsLocked, so a lock state pushed from the other
                    // side of the master/child link is shown but not sent back.
                    if (this.broadcastChange)
                    {
                        this.OnIsLockedChanged(this.isLocked);
                    }

                    this.RaisePropertyChanged("IsLocked");
                }

                // The flag is reset on every set, whether or not the lock state changed, so the
                // suppression applies to one assignment only.
                this.broadcastChange = true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the dimming control driver is enabled
        /// </summary>
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set
            {
                if (this.isEnabled != value)
                {
                    this.isEnabled = value;
                    // The subclass hook runs before the change notice, so any lock changes it
                    // makes are already in place when bindings see IsEnabled change.
                    this.OnIsEnabledChanged(this.isEnabled);
                    this.RaisePropertyChanged("IsEnabled");
                }
            }
        }

        /// <summary>
        /// Gets or sets the title of of the dimming control driver
        /// </summary>
        public string Title
        {
            get { return this.title; }
            set
            {
                if (this.title != value)
                {
                    this.title = value;
                    this.RaisePropertyChanged("Title");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this is a linked driver in the group
        /// </summary>
        public bool ToggleValue
        {
            get { return this.toggleValue; }
            set
            {
                if (this.toggleValue != value)
                {
                    this.toggleValue = value;
                    this.RaisePropertyChanged("ToggleValue");
                    // An actual toggle change always sends a state command, even when the change
                    // came through UpdateToggle with broadcasting suppressed. Only the
                    // OnToggleChanged propagation is skipped.
                    TriggerState(value);
                    if (this.broadcastToggle)
                    {
                        this.OnToggleChanged(this.toggleValue);
                    }
                }

                // The flag is reset on every set, as with the other broadcast flags.
                this.broadcastToggle = true;
            }
        }

        /// <summary>
        /// Gets or sets a description of the dimming control driver
        /// </summary>
        public string Description
        {
            get { return this.description; }
            set
            {
                if (this.description != value)
                {
                    this.description = value;
                    this.RaisePropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Gets or sets a textual representation of the current value of the slider.  For use in user interfaces.
        /// </summary>
        public string ValuePercentage
        {
            get { return this.valuePercentage; }
            set
            {
                if (this.valuePercentage != value)
                {
                    this.valuePercentage = value;
                    this.RaisePropertyChanged("ValuePercentage");
                }
            }
        }

        /// <summary>
        /// Gets the command to trigger level changes
        /// </summary>
        public ICommand TriggerLevelCommand
        {
            get
            {
                // Each command is created once, on first access, and reused after that.
                return _triggerLevelCommand ??
                       (_triggerLevelCommand = new RelayCommand(TriggerLevel));
            }
        }

        /// <summary>
        /// Gets the command to trigger state changes(on/off)
        /// </summary>
        public ICommand TriggerStateCommand
        {
            get
            {
                return _triggerStateCommand ??
                       (_triggerStateCommand = new RelayCommand<bool>(TriggerState));
            }
        }

        /// <summary>
        /// Updates the value so it is not broadcast to the necessary interface
        /// </summary>
        /// <param name="newValue"> New Value to be set </param>
        public virtual void UpdateValue(double newValue)
        {
            // Overrides must call this before assigning Value, because the Value setter reads and
            // resets the flag.
            broadcastUpdate = false;
        }

        /// <summary>
        /// Updates the value so it is not broadcast to the necessary interface
        /// </summary>
        /// <param name="newValue"> New Value to be set </param>
        public virtual void UpdateToggle(bool newValue)
        {
            // Overrides must call this before assigning ToggleValue, for the same reason.
            broadcastToggle = false;
        }

        /// <summary>
        /// Updates the is locked so it is not broadcast to the necessary interface
        /// </summary>
        /// <param name="newValue"> New Value to be set </param>
        public virtual void UpdateIsLocked(bool newValue)
        {
            // Overrides must call this before assigning IsLocked, for the same reason.
            this.broadcastChange = false;
        }

        /// <summary>
        /// Handles the event when the dimming driver value changes
        /// </summary>
        /// <param name="oldValue"> Old value</param>
        /// <param name="newValue"> New value</param>
        protected abstract void OnValueChanged(double oldValue, double newValue);

        /// <summary>
        /// Handles the event when the dimming driver toggle value changes
        /// </summary>
        /// <param name="newValue"> New Value</param>
        protected abstract void OnToggleChanged(bool newValue);

        /// <summary>
        /// Handles the event when the dimming driver IsLocked value changes
        /// </summary>
        /// <param name="newValue"> New Value </param>
        protected abstract void OnIsLockedChanged(bool newValue);

        /// <summary>
        /// Handles the event when the dimming driver IsEnabled value changes
        /// </summary>
        /// <param name="newValue"> New Value </param>
        protected abstract void OnIsEnabledChanged(bool newValue);

        /// <summary>
        /// Gets Dependent object - Child dimming control objects
        /// </summary>
        protected abstract T Dependent { get; set; }

        /// <summary>
        /// Dims the Lamps
        /// </summary>
        public abstract void TriggerLevel();

        /// <summary>
        /// Turns the lamps off or on
        /// </summary>
        /// <param name="state">True for on, false for off</param>
        public abstract void TriggerState(bool state);
    }
}
