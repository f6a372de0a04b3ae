using System;
using System.Diagnostics;
using System.Threading;

namespace Privifen.Tests
{
    static class Wait
    {
        /// <summary>
        /// Waits up to five seconds for a condition that a timer or another thread makes true.
        /// </summary>
        public static bool Until(Func<bool> condition, int milliseconds = 5000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                {
                    return false;
                }
                Thread.Sleep(10);
            }
            return true;
        }
    }
}
