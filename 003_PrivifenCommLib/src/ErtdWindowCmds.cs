namespace Privifen.CommLib
{
    /// <summary>
    /// Rudimenty, preliminary list of window commands
    /// </summary>
    public enum ErtdWindowCmds : short
    {
        /// <summary>
        /// Null Command
        /// </summary>
        None = 0,
        /// <summary>
        /// Open Window (0x4F)
        /// </summary>
        Open = 79,
        /// <summary>
        /// Close Window (0x43)
        /// </summary>
        Close = 67,
        /// <summary>
        /// Not currently used.
        /// </summary>
        Move = 77     // Move window (0x4D)
    }
}
