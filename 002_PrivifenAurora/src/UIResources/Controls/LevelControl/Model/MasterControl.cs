namespace Privifen.Aurora.UIResources.Controls.LevelControl.Model
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Privifen.Aurora.Plugin.ProtocolContract;
    using Privifen.Aurora.UIResources.Properties;

    /// <summary>
    /// Master dimming control for grouped dimming control.
    /// </summary>
    public sealed class MasterControl : BaseControl<ObservableCollection<SingleControl>>
    {
        private bool singleChildLocked;

        /// <summary>
        /// Initializes a new instance of the MasterControl class.
        /// </summary>
        /// <param name="dependent"> Child single dimming control group</param>
        /// <param name="commandSender">Reference to the command sender that this control sends levaing commands through.</param>
        public MasterControl(ObservableCollection<SingleControl> dependent, ICommandSender commandSender)
            : base(commandSender)
        {
            if (dependent == null)
            {
                throw new ArgumentNullException("dependent");
            }

            this.Dependent = dependent;
            // The master starts with Maximum left at zero, so it stays disabled until a locked
            // child gives it a range.
            this.Minimum = 0.0;
        }

        /// <summary>
        /// Gets or sets a value indicating whether only a single child control has been selected
        /// </summary>
        public bool SingleChildLocked
        {
            get { return this.singleChildLocked; }
            set
            {
                if (this.singleChildLocked == value)
                {
                    return;
                }

                this.singleChildLocked = value;
                this.RaisePropertyChanged("SingleChildLocked");
            }
        }

        /// <summary>
        /// Gets or sets the child dimming control
        /// </summary>
        protected override ObservableCollection<SingleControl> Dependent { get; set; }

        /// <summary>
        /// Handles the event when the dimming driver value changes
        /// </summary>
        /// <param name="oldValue">Old value used to trim the value ddiff for grouped dimming controls</param>
        /// <param name="newValue"> New value used to trim the value ddiff for grouped dimming controls</param>
        protected override void OnValueChanged(double oldValue, double newValue)
        {
            // Locked children move by the same difference instead of being set to the master
            // value, which keeps the spacing between their levels.
            var diff = newValue - oldValue;
            foreach (var control in this.Dependent.Where(d => d.IsLocked))
            {
                // UpdateValue sets each child without sending the change back to the master.
                control.UpdateValue(control.Value + diff);
            }
        }

        /// <summary>
        /// Handles the event when the dimming driver toggle value changes
        /// </summary>
        /// <param name="newValue"> New value used to trim the toggle values for grouped dimming control</param>
        protected override void OnToggleChanged(bool newValue)
        {
            foreach (var control in this.Dependent.Where(d => d.IsLocked))
            {
                control.UpdateToggle(newValue);
            }
        }

        /// <summary>
        /// Handles the event when the dimming driver IsLocked value changes
        /// </summary>
        /// <param name="newValue"> New value used to trim the IsLocked values for grouped dimming controls</param>
        protected override void OnIsLockedChanged(bool newValue)
        {
            // The toggle state is read before the lock changes, because the lock changes cause
            // children to push toggles back to the master.
            var originalToggle = this.Dependent.Any(s => s.ToggleValue);
            // Only enabled children follow the master lock. Disabled children stay unlocked.
            foreach (var control in this.Dependent.Where(control => control.IsEnabled))
            {
                control.UpdateIsLocked(newValue);
            }

            this.SetTitle();
            this.UpdateToggle(originalToggle);
        }

        /// <summary>
        /// Handles the event when the dimming driver IsEnabled value changes
        /// </summary>
        /// <param name="newValue"> New Value </param>
        protected override void OnIsEnabledChanged(bool newValue)
        {
        }

        /// <summary>
        /// Used by child dimming controls to update the value of the master dimming control
        /// </summary>
        /// <param name="value"> New value to update the master dimming control the current value</param>
        public override void UpdateValue(double value)
        {
            base.UpdateValue(value);
            var locked = this.Dependent.Where(d => d.IsLocked).Select(d => d.Value).ToList();
            // With no locked children the master is reset to zero, and the zero Maximum disables
            // it.
            if (!locked.Any())
            {
                this.Value = 0;
                this.Maximum = 0;
                return;
            }

            var max = locked.Max();
            // The master's range is widened by the gap between the value passed in and the lowest
            // locked level. For example, with locked levels 20 and 50 and a value of 100, Maximum
            // is 130 and Value is 50.
            this.Maximum = max + (value - locked.Min());
            this.Value = max;
        }

        /// <summary>
        /// Used by child dimming controls to update the toggle value of the master dimming control
        /// </summary>
        /// <param name="value">New value to update the master dimming control the current value</param>
        public override void UpdateToggle(bool value)
        {
            base.UpdateToggle(value);
            var aggregate = value;
            if (this.Dependent.Any())
            {
                // The master shows on if the pushed value is true, or if every child is on. Note
                // that this checks all children, not only locked ones.
                aggregate = value || this.Dependent.Select(d => d.ToggleValue).Aggregate((f, s) => f & s);
            }

            // Locked children are updated directly because UpdateToggle has already suppressed the
            // broadcast through the ToggleValue setter.
            this.OnToggleChanged(aggregate);
            this.ToggleValue = aggregate;
        }

        /// <summary>
        /// Used by child dimming controls to update theisLocked value of the master dimming control
        /// </summary>
        /// <param name="value">New value to update the master dimming control the current value</param>
        public override void UpdateIsLocked(bool value)
        {
            base.UpdateIsLocked(value);
            if (!this.Dependent.Any()) { return; }

            this.SetTitle();
            // The master counts as locked only when every child is locked.
            this.IsLocked = this.Dependent.Select(d => d.IsLocked).Aggregate((f, s) => f & s);
        }

        /// <summary>
        /// Sends level changes through the command sender
        /// </summary>
        public override void TriggerLevel()
        {
            this.CommandSender.SendLevelCommands(this.Dependent.Where(d => d.IsLocked), null);
            var handler = this.StartPollingEvent;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Triggers a state change of the drivers
        /// </summary>
        /// <param name="state">True if powering on, false if powering off</param>
        public override void TriggerState(bool state)
        {
            this.CommandSender.SendStateCommands(this.Dependent.Where(d => d.IsLocked), null, state);
        }

        /// <summary>
        /// Event exposed that indicates to poll for dimming data when controls value, toggle, or state changes.
        /// </summary>
        public event EventHandler StartPollingEvent;

        private void SetTitle()
        {
            this.Title = string.Empty;
            // The title is the child's own title when exactly one child is locked, a shared label
            // when several are locked, and empty when none are.
            this.SingleChildLocked = this.Dependent.Count(d => d.IsLocked) == 1;
            if (this.SingleChildLocked)
            {
                this.Title = this.Dependent.Single(d => d.IsLocked).Title;
            }
            else if (this.Dependent.Any(d => d.IsLocked))
            {
                this.Title = Resources.MultipleDevices;
            }
        }
    }
}
