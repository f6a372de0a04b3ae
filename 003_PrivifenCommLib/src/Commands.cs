namespace Privifen.CommLib
{
    /// <summary>
    /// ERTD Commands
    /// </summary>
    internal enum Commands : byte
    {
        /// <summary>
        /// Issues a learn command to the controller
        /// </summary>
        Learn = (byte)'L',

        /// <summary>
        /// Recalls a frame
        /// </summary>
        Recall = (byte)'R',

        /// <summary>
        /// Triggers the controller so it's ready to receive commands
        /// </summary>
        Trigger = (byte)'T',

        /// <summary>
        /// Queries the current status of a frame
        /// </summary>
        Query = (byte)'Q',

        /// <summary>
        /// Reads a frame
        /// </summary>
        Read = (byte)'S',

        /// <summary>
        /// Writes a frame
        /// </summary>
        Write = (byte)'W'
    }
}
