/*
 * Defines transmission direction modes and how tab pages subscribe to selected-port changes.
 */
namespace Privifen.Sports.DataMonitoringLibrary
{
    public enum TransmissionType
    {
        None, Dual, Receive, Transmit
    }
    public interface IMonitorTabPageControl
    {
        void SetSelectedPortEvent(ref MonitorWindow.SelectedPortChangeHandler portEvent);
    }
}
