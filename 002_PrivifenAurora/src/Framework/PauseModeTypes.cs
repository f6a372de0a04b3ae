namespace Privifen.Aurora.Framework
{
    /// <summary>
    /// Where a sequence pauses.
    /// </summary>
    public enum PauseModeTypes
    {
        None,
        Stop,
        Pause,
        Hold,
        Hover,
        Entrance,
        Exit,
        EntranceExit
    }
}
