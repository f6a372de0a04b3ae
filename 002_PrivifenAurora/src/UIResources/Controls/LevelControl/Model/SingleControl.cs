namespace Privifen.Aurora.UIResources.Controls.LevelControl.Model
{
    using System;
    using Privifen.Aurora.Plugin.ProtocolContract;

    /// <summary>
    /// Single dimming control Object for an individual driver
    /// </summary>
    public sealed class SingleControl : BaseControl<MasterControl>, IDriverSender
    {
        /// <summary>
        /// Initializes a new instance of the SingleControl class.
        /// </summary>
        /// <param name="dependent"> Reference to the master Dimming Control</param>
        /// <param name="levelDriver"> Reference to the dimming driver</param>
        /// <param name="commandSender">Reference to the command sender that this control sends levaing commands through.</param>
        public SingleControl(MasterControl dependent, ILevelDriver levelDriver, ICommandSender commandSender)
            : base(commandSender)
        {
            if (dependent == null)
            {
                throw new ArgumentNullException("dependent");
            }

            if (levelDriver == null)
            {
                throw new ArgumentNullException("levelDriver");
            }

            this.Dependent = dependent;
            this.Driver = levelDriver;
            // Minimum and Maximum come from the driver. A driver maximum of zero leaves the
            // control disabled.
            this.Minimum = levelDriver.Minimum;
            this.Maximum = levelDriver.Maximum;
            // This runs before any lock is set, so the initial state stays local. Setting
            // ToggleValue can still send a state command to the driver.
            this.ToggleValue = this.Driver.GetState();
        }

        /// <summary>
        /// Gets or sets child dimming control driver
        /// </summary>
        public ILevelDriver Driver { get; set; }

        /// <summary>
        /// Gets or sets master dimming control driver
        /// </summary>
        protected override MasterControl Dependent { get; set; }

        /// <summary>
        /// Handles the case when the driver value changes
        /// </summary>
        /// <param name="oldValue"> Old value of the child dimming control </param>
        /// <param name="newValue"> New value of the child dimming control </param>
        protected override void OnValueChanged(double oldValue, double newValue)
        {
            if (!this.IsLocked)
            {
                return;
            }

            // The master is passed this control's Maximum, not its value, which makes the master's
            // range depend on the driver limit.
            this.Dependent.UpdateValue(this.Maximum);
        }

        /// <summary>
        /// Handles the case when the driver toggle value changes
        /// </summary>
        /// <param name="newValue">New value of the child toggle controls</param>
        protected override void OnToggleChanged(bool newValue)
        {
            if (!IsLocked)
            {
                return;
            }

            this.Dependent.UpdateToggle(newValue);
        }

        /// <summary>
        /// Handles the case when the driver IsLocked value changes
        /// </summary>
        /// <param name="newValue">New value of the child dimming control</param>
        protected override void OnIsLockedChanged(bool newValue)
        {
            // A disabled child does not change the master lock, but it still triggers the master's
            // value and toggle recalculation below.
            if (this.IsEnabled)
            {
                this.Dependent.UpdateIsLocked(newValue);
            }

            this.Dependent.UpdateValue(this.Maximum);
            this.Dependent.UpdateToggle(this.ToggleValue);
        }

        /// <summary>
        /// Handles the case when the driver IsEnabled value changes
        /// </summary>
        /// <param name="newValue">New Value of the child dimming control</param>
        protected override void OnIsEnabledChanged(bool newValue)
        {
            if (!newValue)
            {
                // Disabling a child unlocks it, which removes it from the group through
                // OnIsLockedChanged.
                this.IsLocked = false;
                return;
            }

            // On re-enable, the current lock state is pushed to the master again so the master
            // picks the child back up.
            this.OnIsLockedChanged(this.IsLocked);
        }

        /// <summary>
        /// Updates the current value in the child dimming control
        /// </summary>
        /// <param name="value">New value of the child dimming control</param>
        public override void UpdateValue(double value)
        {
            base.UpdateValue(value);
            this.Value = value;
        }

        /// <summary>
        /// Updates the toggle value in the child dimming control
        /// </summary>
        /// <param name="value">New value of the child dimming control</param>
        public override void UpdateToggle(bool value)
        {
            base.UpdateToggle(value);
            this.ToggleValue = value;
        }

        /// <summary>
        /// Updates the isLocked value in the child dimming control
        /// </summary>
        /// <param name="value">New value of the child dimming control</param>
        public override void UpdateIsLocked(bool value)
        {
            base.UpdateIsLocked(value);
            this.IsLocked = value;
            // The master recalculates only after the child's lock is set, so this child is counted
            // correctly.
            this.Dependent.UpdateValue(this.Maximum);
            this.Dependent.UpdateToggle(this.ToggleValue);
        }

        /// <summary>
        /// Sends level changes to the driver
        /// </summary>
        public override void TriggerLevel()
        {
            this.CommandSender.SendLevelCommand(this, null);
            var handler = this.StartPollingEvent;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Triggers a state change of the driver
        /// </summary>
        /// <param name="state">True for power on, false for power off</param>
        public override void TriggerState(bool state)
        {
            this.CommandSender.SendStateCommand(this, null, state);
        }

        /// <summary>
        /// Event that indicates to poll for dimming data if the value, toggle, or state change
        /// </summary>
        public event EventHandler StartPollingEvent;
    }
}
