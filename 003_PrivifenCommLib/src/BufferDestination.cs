namespace Privifen.CommLib
{
    /// <summary>
    /// Implicit values 0, 1, 2; inserting a member renumbers those after it.
    /// </summary>
    public enum BufferDestination
    {
        /// <summary>
        /// The request buffer
        /// </summary>
        DisplayBuffer,
        /// <summary>
        /// The capture buffer
        /// </summary>
        CaptureBuffer,
        /// <summary>
        /// Both the request and capture buffers
        /// </summary>
        BothBuffers
    }
}
