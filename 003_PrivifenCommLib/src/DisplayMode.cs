namespace Privifen.CommLib
{
    /// <summary>
    /// Describes the display mode in which the display is executing.
    /// </summary>
    public enum DisplayMode
    {
        /// <summary>
        /// Display operating in continuous mode.
        /// </summary>
        Continuous,
        /// <summary>
        /// Display operating in single-step mode.
        /// </summary>
        SingleStep,
        /// <summary>
        /// Display operating in selected frame mode.
        /// </summary>
        SelectedFrame
    }
}
