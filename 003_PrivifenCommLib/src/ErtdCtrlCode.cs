namespace Privifen.CommLib
{
    /// <summary>
    /// Enumeration of ERTD control codes.
    /// </summary>
    public enum ErtdCtrlCode : byte
    {
        /// <summary>
        /// SOH - Start Transmission
        /// </summary>
        SOH = 1,

        /// <summary>
        /// STX - Start Text
        /// </summary>
        STX = 2,

        /// <summary>
        /// EOT - End of Transmission
        /// </summary>
        EOT = 4,

        /// <summary>
        /// SYN - Synchronous
        /// </summary>
        SYN = 0x16,

        /// <summary>
        /// ETB - End of Transmission Block
        /// </summary>
        ETB = 0x17
    }
}
