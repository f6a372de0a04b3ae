/*
 * Three states of a GPIO line; Unknown is zero, so it is the default value.
 */
namespace Privifen.CommLib.GPIO
{
    public enum GpiState
    {
        Unknown = 0,
        Set = 1,
        Cleared = 2
    }
}
