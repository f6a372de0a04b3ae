/*
 * Holds small enumerations shared across the library; SRTD_Commands and SRTD_Dimming are
 * byte-backed, so each member casts to exactly one byte.
 */
namespace Privifen.CommLib
{
    public enum Protocols
    {
        TCP = 0,
        UDP = 1,
        TCP_Host = 2
    }

    public enum SRTD_Commands : byte
    {
        CR = 13,
        EOT = 4
    }

    public enum SRTD_Dimming : byte
    {
        Bright = 50,
        Dim = 51
    }

    public enum ServerMode
    {
        All = 0,
        UNC_Only = 1
    }

    public enum UpdateMode
    {
        DontUpdateDisplays = 0,
        UpdateDisplays = 1
    }
}
