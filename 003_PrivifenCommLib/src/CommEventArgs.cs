using System;

namespace Privifen.CommLib
{
    /// <summary>
    /// <para>Event arguments for the CommStream RaiseRxDataEvent</para>
    /// </summary>
    public class CommDataEventArgs : EventArgs
    {
        /// <summary>
        /// <para>The source of the event</para>
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// <para>The data of the event</para>
        /// </summary>
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// <para>Event arguments for the CommStream RaiseStateEvent</para>
    /// </summary>
    public class CommStateEventArgs : EventArgs
    {
        /// <summary>
        /// <para>The source of the event</para>
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// <para>Whether the ports are open</para>
        /// </summary>
        public bool IsOpen { get; set; }

        /// <summary>
        /// <para>Whether the ports are connected</para>
        /// </summary>
        public bool IsConnected { get; set; }
    }

    /// <summary>
    /// <para>Event arguments for the CommStream RaiseTxActivityEvent</para>
    /// </summary>
    public class CommActivityEventArgs : EventArgs
    {
        /// <summary>
        /// <para>The source of the event</para>
        /// </summary>
        public string Source { get; set; }
    }

    /// <summary>
    /// <para>Event arguments for the CommStream RaiseOnErrorEvent</para>
    /// </summary>
    public class CommErrorEventArgs : EventArgs
    {
        /// <summary>
        /// <para>The source of the event</para>
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// <para>Any related message</para>
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// <para>Any exceptions that were raised</para>
        /// </summary>
        public Exception Error { get; set; }
    }
}
