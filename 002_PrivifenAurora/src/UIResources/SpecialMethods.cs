using System;

namespace Privifen.Aurora.UIResources
{
    public static class SpecialMethods
    {
        /// <summary>
        /// A duration in milliseconds as minutes, seconds and milliseconds.
        /// </summary>
        public static string TimeSpanToString(int milliseconds)
        {
            return TimeSpanToString(TimeSpan.FromMilliseconds(milliseconds));
        }

        /// <summary>
        /// A duration as mm:ss.fff, the minutes counting the hours too: 1:30:00 gives "90:00.000".
        /// </summary>
        public static string TimeSpanToString(TimeSpan time)
        {
            return $"{(int)time.TotalMinutes:00}:{time.Seconds:00}.{time.Milliseconds:000}";
        }
    }
}
