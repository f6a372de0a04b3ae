/*
 * Builds and maintains the collection of per-device level controls. The constructor passes one
 * shared command sender to a master control and to each device control, fills the collection from
 * the driver provider, and then starts a polling monitor over that same collection. Device and
 * master controls raise StartPollingEvent, which calls StartMonitor again after StopPolling has
 * halted it. Refresh rebuilds the collection and carries each device's lock flag across by driver
 * Id.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Privifen.Aurora.Framework;
using Privifen.Aurora.Framework.MVVMHelper.Behaviors;
using Privifen.Aurora.Plugin.ProtocolContract;
using Privifen.Aurora.UIResources.Controls.LevelControl.Model;
using Privifen.Aurora.UIResources.Properties;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;

namespace Privifen.Aurora.UIResources.Controls.LevelControl.ViewModel
{
    public class MainViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        public ObservableCollection<SingleControl> Driver { get; set; }

        public MasterControl MasterControl { get; set; }

        public ICommandSender CommandSender { get; set; }

        public DriverPollingMonitor PollingMonitor { get; set; }

        public ILevelDriverProvider DriverFactory { get; set; }

        private RelayCommand stopPollingCommand;

        /// <summary>
        /// Initializes a new instance of the MainViewModel class.
        /// </summary>
        public MainViewModel(ILevelDriverProvider driverFactory, int refreshRateInterval)
        {
            if (driverFactory == null)
            {
                throw new ArgumentNullException("driverFactory");
            }

            DriverFactory = driverFactory;
            // The collection must exist before MasterControl is built around it and before
            // GetLevelControl fills it; the polling monitor is created last so it receives the
            // filled collection.
            Driver = new ObservableCollection<SingleControl>();
            CommandSender = new AsynchronousCommandSender();
            MasterControl = new MasterControl(Driver, CommandSender) { Title = Resources.Master };
            MasterControl.StartPollingEvent += StartPolling_handle;
            GetLevelControl();

            PollingMonitor = new DriverPollingMonitor(refreshRateInterval, Driver);
            PollingMonitor.StartMonitor();
        }

        public void Refresh() 
        {
            // Driver Ids must be unique here, because ToDictionary throws on a duplicate key. For
            // example, if the device with Id 7 was locked, it is locked again after the rebuild;
            // devices that are new since the last build keep the lock state SingleControl gives
            // them.
            var isLocked = Driver.ToDictionary(item => item.Driver.Id, item => item.IsLocked);
            GetLevelControl();
            foreach (var keyPair in isLocked)
            {
                foreach (var item in Driver)
                {
                    if (item.Driver.Id == keyPair.Key)
                    {
                        item.IsLocked = keyPair.Value;
                    }
                }
            }
        }

        public ICommand StopPollingCommand
        {
            get
            {
                // The command is created on first read and then reused, so bindings keep the same
                // instance.
                return stopPollingCommand ?? (stopPollingCommand = new RelayCommand(StopPolling));
            }
        }

        public void StopPolling()
        {
            PollingMonitor.StopMonitor();
        }

        private void StartPolling_handle(object sender, EventArgs e)
        {
            PollingMonitor.StartMonitor();
        }

        public void GetLevelControl()
        {
            // Unsubscribes the old controls before clearing, so removed controls no longer restart
            // polling.
            ClearObsevableCollection();
            foreach (var plugin in DriverFactory.GetDrivableDevices())
            {
                try
                {
                    // A null driver or an exception skips only the current device.
                    var driver = DriverFactory.GetDriver(plugin.Id, plugin.Name);
                    if (driver == null)
                    {
                        continue;
                    }

                    var currentDisplay = new SingleControl(MasterControl, driver, CommandSender);
                    currentDisplay.Title = currentDisplay.Driver.Title;
                    // Shows the driver's minimum until the real level arrives. The level is read
                    // on a background task, and when that finishes the value is rounded to a whole
                    // number (41.6 becomes 42) and written on the UI thread. The continuation runs
                    // even if the read throws, and temp then still holds 0.0.
                    currentDisplay.Value = driver.Minimum; 
                    var temp = 0.0;
                    Task.Factory.StartNew(() => temp = driver.GetLevelAsPercentage()).
                    ContinueWith(taskstate => 
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(
                            () => currentDisplay.Value = Math.Round(temp, 0));
                    });

                    currentDisplay.StartPollingEvent += StartPolling_handle;

                    Driver.Add(currentDisplay);
                }
                catch (Exception ex)
                {
                    LogHelper.LogError(ex);
                }
            }
        }        

        private void ClearObsevableCollection()
        {
            foreach (var item in Driver)
            {
                item.StartPollingEvent -= StartPolling_handle;
            }

            Driver.Clear();
        }
    }
}
