using System;
using System.Collections.Generic;

namespace Privifen.Aurora.Plugin.ProtocolContract
{
    /// <summary>
    /// A dimmer driver of the host's: its identity, limits and the level and on/off state it sends
    /// to and reads from its device.
    /// </summary>
    public interface ILevelDriver
    {
        string Id { get; }

        string Title { get; }

        string Description { get; }

        bool IsEnabled { get; }

        double Minimum { get; }

        double Maximum { get; }

        /// <summary>
        /// The driver is polled on every RefreshRateFactor-th tick of the polling monitor.
        /// </summary>
        int RefreshRateFactor { get; }

        double GetLevelAsPercentage();

        void SendLevelAsPercentage(double level);

        bool GetState();

        void SendState(bool state);
    }

    /// <summary>
    /// The host's list of dimmable devices and the driver for each.
    /// </summary>
    public interface ILevelDriverProvider
    {
        IEnumerable<(string Id, string Name)> GetDrivableDevices();

        ILevelDriver GetDriver(string id, string name);
    }

    /// <summary>
    /// A control bound to a driver, holding the level and state to send and the values read back.
    /// </summary>
    public interface IDriverSender
    {
        ILevelDriver Driver { get; }

        double Value { get; set; }

        bool ToggleValue { get; set; }

        bool IsEnabled { get; set; }

        string Description { get; set; }
    }

    /// <summary>
    /// Sends levels and states to drivers, calling back when done.
    /// </summary>
    public interface ICommandSender
    {
        void SendLevelCommand(IDriverSender levelSender, Action callback);

        void SendLevelCommands(IEnumerable<IDriverSender> levelSenders, Action callback);

        void SendStateCommand(IDriverSender stateSenders, Action callback, bool state);

        void SendStateCommands(IEnumerable<IDriverSender> stateSenders, Action callback, bool state);
    }
}
