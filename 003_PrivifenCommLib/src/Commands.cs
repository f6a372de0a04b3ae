namespace Privifen.CommLib
{
    /// <summary>
    /// PBus Commands
    /// </summary>
    internal enum PBusCommands : byte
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
        Write = (byte)'W',

        /// <summary>
        /// Reads controller memory (received and ignored)
        /// </summary>
        Memory_Read = (byte)'M',

        /// <summary>
        /// Writes controller memory (received and ignored)
        /// </summary>
        Memory_Write = (byte)'N',

        /// <summary>
        /// Stores the point displays (received and ignored)
        /// </summary>
        Store_Point_Displays = (byte)'P',

        /// <summary>
        /// Restores the point displays (received and ignored)
        /// </summary>
        Restore_Point_Displays = (byte)'D'
    }
}
