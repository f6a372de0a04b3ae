namespace Privifen.CommLib
{
    /// <summary>
    /// Enumeration of all frame rates.
    /// Beware that the comparison operator are
    /// backwards from what you'd expect; i.e.,
    /// 1 frame/second > 1 second/frame.
    /// </summary>
    public enum FrameRate
    {
        /// <summary>
        /// Frame rate is time-of-day
        /// </summary>
        TimeOfDay = 0,

        /// <summary>
        /// Frame rate is 23.976fps
        /// </summary>
        Fps_23_976 = 1,

        /// <summary>
        /// Frame rate is 24fps
        /// </summary>
        Fps_24 = 2,

        /// <summary>
        /// Frame rate is 25fps
        /// </summary>
        Fps_25 = 3,

        /// <summary>
        /// Frame rate is 29.97fps
        /// </summary>
        Fps_29_97 = 4,

        /// <summary>
        /// Frame rate is 30fps
        /// </summary>
        Fps_30 = 5,

        /// <summary>
        /// Frame rate is 47.9fps
        /// </summary>
        Fps_47_9 = 6,

        /// <summary>
        /// Frame rate is 48fps
        /// </summary>
        Fps_48 = 7,

        /// <summary>
        /// Frame rate is 50fps
        /// </summary>
        Fps_50 = 8,

        /// <summary>
        /// Frame rate is 59.94fps
        /// </summary>
        Fps_59_94 = 9,

        /// <summary>
        /// Frame rate is 60fps
        /// </summary>
        Fps_60 = 10
    }
}
