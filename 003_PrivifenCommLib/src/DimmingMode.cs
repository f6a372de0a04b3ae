namespace Privifen.CommLib
{
    /// <summary>
    /// Describes the dimming mode in which the display is executing.
    /// </summary>
    public enum DimmingMode
    {
        /// <summary>
        /// Implicit values 0 to 6; reordering members changes their numbers.
        /// </summary>
        ManualDim,
        ManualBright,
        PhotocellDirect,
        PhotocellRemote,
        Scheduled,
        Manual,
        Astronomical
    }
}
