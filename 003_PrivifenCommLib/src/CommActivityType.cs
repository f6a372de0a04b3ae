namespace Privifen.CommLib
{
    /// <summary>The type of communications activity event</summary>
    public enum CommActivityType
    {
        /// <summary>No activity</summary>
        None,

        /// <summary>Data received - incoming activity</summary>
        Rx,

        /// <summary>Data sent - outgoing activity</summary>
        Tx
    }
}
