namespace Privifen.Aurora.Framework
{
    /// <summary>
    /// How a sequence is playing.
    /// </summary>
    public enum PlayMode
    {
        Idle,
        Playing,
        LoopContinuous,
        LoopN,
        Paused,
        SingleStep
    }
}
