namespace Privifen.Aurora.UIResources.Controls.LevelControl.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Privifen.Aurora.Framework;
    using Privifen.Aurora.Plugin.ProtocolContract;

    /// <summary>
    /// PollingMonitor for dimming drivers
    /// </summary>
    public class DriverPollingMonitor : PollingMonitor
    {
        private int refreshCount;
        private int defaultRefreshInterval;

        /// <summary>
        /// Initializes a new instance of the DriverPollingMonitor class.
        /// </summary>
        /// <param name="refreshRateInterval">Default refresh rate setting for controller.</param>
        /// <param name="sender">Collection of dimming drivers can send commands through.</param>
        public DriverPollingMonitor(int refreshRateInterval, IEnumerable<IDriverSender> sender)
        {
            if (sender == null)
            {
                // The name passed to the exception differs from the parameter name.
                throw new ArgumentNullException("dimmingSender");
            }
            this.defaultRefreshInterval = refreshRateInterval;
            this.MonitoredDrivers = sender;
        }

        /// <summary>
        /// Gets readonly collection of dimming command senders
        /// </summary>
        public IEnumerable<IDriverSender> MonitoredDrivers { get; private set; }

        /// <summary>
        /// Gets the default polling interval
        /// </summary>
        public override int DefaultRefreshInterval
        {
            get { return this.defaultRefreshInterval; }
        }

        /// <summary>
        /// Gets the minimum polling interval
        /// </summary>
        public override int MinRefreshInterval
        {
            // The minimum, default and maximum intervals are all the same, so the polling rate is
            // fixed at the value given to the constructor.
            get { return DefaultRefreshInterval; }
        }

        /// <summary>
        /// Gets the maximum polling interval
        /// </summary>
        public override int MaxRefreshInterval
        {
            get { return DefaultRefreshInterval; }
        }

        /// <summary>
        /// Polls for information pertaining to the dimming related to monitored dimming control drivers
        /// </summary>
        public override void Update()
        {
            // The monitored drivers are copied first so the loop runs over a fixed list.
            List<IDriverSender> senders = new List<IDriverSender>(this.MonitoredDrivers);
            // Each driver is polled only on ticks that are a multiple of its RefreshRateFactor.
            // For example, a factor of 3 means it is polled on ticks 3, 6 and so on.
            this.refreshCount++;

            foreach (IDriverSender sender in senders)
            {
                try
                {
                    // A RefreshRateFactor of zero throws DivideByZeroException here, and the catch
                    // block handles it.
                    if (this.refreshCount % sender.Driver.RefreshRateFactor != 0)
                    {
                        continue;
                    }

                    var level = Math.Round(sender.Driver.GetLevelAsPercentage(), 0);
                    sender.IsEnabled = sender.Driver.IsEnabled;
                    sender.Description = sender.Driver.Description;
                    // The value is written only when it differs, so unchanged levels raise no
                    // notices and set off no master recalculation.
                    if (Math.Abs(sender.Value - level) > 0.0001)
                    {
                        var zero = Math.Abs(level) < 0.0001;
                        var onehundred = Math.Abs(level - 100) < 0.0001;
                        // When the driver reports exactly 0 or 100 but the control holds a value
                        // outside 0 to 100, the out-of-range value is kept. It is replaced only
                        // when it sits on the opposite side from the reported level.
                        if ((zero || onehundred) && (sender.Value < 0 || sender.Value > 100))
                        {
                            sender.Value = sender.Value;
                            if (sender.Value >= 100 && zero) { sender.Value = level; }
                            if (sender.Value <= 0 && onehundred) { sender.Value = level; }
                        }
                        else
                        {
                            sender.Value = level;
                        }
                    }

                    sender.ToggleValue = sender.Driver.GetState();
                }
                catch (Exception e)
                {
                    LogHelper.LogError(e, new object[] { $"Unable to retrieve dimming value during the update process. Device Name: {sender}" });
                    // A failing driver is skipped for this tick; drivers later in the list are
                    // still polled.
                }
            }

            // The counter wraps at a common multiple of the factors, the product of the distinct
            // ones, so every driver keeps its multiples. With factors 2 and 3 it counts 1 to 6 and
            // then restarts. An empty list gives 1, which resets the counter on every tick.
            int max = senders.Select(d => d.Driver.RefreshRateFactor).Distinct().Aggregate(1, (product, factor) => product * factor);
            if (this.refreshCount >= max)
            {
                this.refreshCount = 0;
            }
        }
    }
}
