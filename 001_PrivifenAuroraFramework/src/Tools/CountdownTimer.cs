/*
 * Counts down repeatedly from a chosen interval: Start sets a deadline and a 1 ms
 * System.Timers.Timer, whose handler raises Elapsed with the time remaining on each tick. When the
 * deadline passes, the handler sets a new deadline one interval ahead instead of raising the
 * event, so the countdown starts over. Stop detaches and drops the timer, and Dispose calls Stop.
 */
using System;
using System.Timers;

namespace Privifen.Aurora.Framework.Tools
{
    public class CountdownTimer : IDisposable
    {
        DateTime startTime = DateTime.MinValue;
        public event CountdownEventHandler Elapsed;
        public void RaiseElapsedEvent(long ticks)
        {
            Elapsed?.Invoke(this, new CountdownEventArgs(ticks));
        }

        private Timer stopWatch;
        public int Interval { get; private set; }

        /// <summary>
        /// Remaining time is given in 100 ns TimeSpan ticks. For example, after Start(5000), a tick
        /// 2 s later raises 30,000,000. A tick that finds the deadline reached raises nothing.
        /// </summary>
        void stopWatch_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                TimeSpan timeRemaining = startTime - DateTime.Now;
                if (timeRemaining.Ticks <= 0)
                {
                    startTime = DateTime.Now + TimeSpan.FromMilliseconds(Interval);
                }
                else
                {
                    try
                    {
                        // An exception thrown by a subscriber is caught here, so ticking
                        // continues. Handlers run on a thread-pool thread.
                        RaiseElapsedEvent(timeRemaining.Ticks);
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception) { }
        }
        public void Start(int interval)
        {
            try
            {
                // A timer already running is stopped first, so only one raises Elapsed.
                Stop();
                Interval = interval;
                startTime = DateTime.Now + TimeSpan.FromMilliseconds(Interval);
                stopWatch = new Timer(1.0);
                stopWatch.Elapsed += stopWatch_Elapsed;
                stopWatch.Start();
            }
            catch (Exception) { }
        }
        public void Stop()
        {
            try
            {
                if (stopWatch != null)
                {
                    stopWatch.Stop();
                    stopWatch.Elapsed -= stopWatch_Elapsed;
                    stopWatch = null;
                }
            }
            catch (Exception) { }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Stop runs only on an explicit Dispose call, and disposedValue makes any later
                // call do nothing.
                if (disposing)
                {  
                    Stop();
                }

                disposedValue = true;
            }
        }

         bool disposedValue = false;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
