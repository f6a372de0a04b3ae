using System;

namespace Privifen.Aurora.Framework.Tools
{
    public delegate void CountdownEventHandler(object sender, CountdownEventArgs e);

    /// <summary>
    /// The time left until the countdown's next deadline.
    /// </summary>
    public class CountdownEventArgs : EventArgs
    {
        public CountdownEventArgs(long ticks)
        {
            Ticks = ticks;
        }

        /// <summary>
        /// Remaining time in 100 ns ticks.
        /// </summary>
        public long Ticks { get; }
    }
}
