using System;

namespace Privifen.CommLib
{
    /// <summary>
    /// A port's state as a status light shows it.
    /// </summary>
    public enum ErtdPortState
    {
        Idle,
        PortClosed,
        ErrorWaiting,
        ErrorConnecting,
        ErrorSending,
        Senders,
        Listening
    }

    public class ErtdPortStateEventArgs : EventArgs
    {
        public ErtdPortStateEventArgs(ErtdPortState state)
        {
            State = state;
        }

        public ErtdPortState State { get; }

        public string ErrorMessage { get; set; } = string.Empty;
    }
}
