/*
 * Drives the level-control view models against StubDimmer devices, then checks
 * DriverPollingMonitor's per-driver factors, the limits of TimeControlViewModel, Mediator
 * registration and RelayCommand. The static constructor installs PresentationFrameworkOnMono once,
 * before any test of the class runs. The first test initialises DispatcherHelper before it builds
 * the MainViewModel, and it calls PollingMonitor.Update itself so that values change only when it
 * chooses.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight.Threading;
using Privifen.Aurora.Framework.MVVMHelper;
using Privifen.Aurora.Framework.MVVMHelper.Commands;
using Privifen.Aurora.UIResources.Controls.LevelControl.Model;
using Privifen.Aurora.UIResources.Controls.LevelControl.ViewModel;
using Privifen.Aurora.UIResources.Controls.ViewModels;
using Privifen.Stubs;
using Xunit;

namespace Privifen.Tests
{
    public class AuroraUiTests
    {
        /// <summary>
        /// Runs once, before the first test in this class.
        /// </summary>
        static AuroraUiTests()
        {
            PresentationFrameworkOnMono.Install();
        }

        [Fact]
        public void LevelControlSendsMovesLockedAndPollsBack()
        {
            DispatcherHelper.Initialize();
            var hall = new StubDimmer("1", 20);
            var stage = new StubDimmer("2", 40);
            // A long interval: the test runs the monitor's polls itself.
            var view = new MainViewModel(new StubDimmerProvider(hall, stage), 60000);
            try
            {
                // Titles follow the provider's device order, each "Dimmer " plus the id.
                Assert.Equal(new[] { "Dimmer 1", "Dimmer 2" }, view.Driver.Select(d => d.Title));
                // Values are filled by a poll; 20 and 40 are the stubs' starting levels.
                view.PollingMonitor.Update();
                Assert.Equal(new[] { 20.0, 40.0 }, view.Driver.Select(d => d.Value));

                var hallControl = view.Driver[0];
                // TriggerLevel and TriggerState send the level and the on state. The sends are
                // asynchronous, so the test waits until the stub holds both.
                hallControl.Value = 65;
                hallControl.TriggerLevel();
                hallControl.TriggerState(true);
                Assert.True(Wait.Until(() => hall.Level == 65 && hall.State));
                // The other dimmer keeps its 40.
                Assert.Equal(40, stage.Level);

                // Both locked: the master moves them together, keeping their spacing.
                hallControl.IsLocked = true;
                view.Driver[1].IsLocked = true;
                // Once two controls are locked, the master's title reads "Multiple Devices".
                Assert.Equal("Multiple Devices", view.MasterControl.Title);
                // The master drops by 10 and each locked dimmer follows: hall goes from 65 to 55
                // and stage from 40 to 30.
                view.MasterControl.Value -= 10;
                view.MasterControl.TriggerLevel();
                Assert.True(Wait.Until(() => hall.Level == 55 && stage.Level == 30));

                // A level changed at the device is polled back.
                stage.Level = 12;
                // A single poll copies the device's 12 back into the second control's Value.
                view.PollingMonitor.Update();
                Assert.Equal(12, view.Driver[1].Value);
            }
            finally
            {
                // Stops the monitor even when an assertion has failed.
                view.StopPolling();
            }
        }

        [Fact]
        public void EachDriverIsPolledOnEveryMultipleOfItsFactor()
        {
            // Factors 2 and 3. Over 12 updates a driver is read only on ticks that are multiples
            // of its factor: 12/2 = 6 reads and 12/3 = 4.
            var everyOther = new StubDimmer("2", 0, 2);
            var everyThird = new StubDimmer("3", 0, 3);
            var controls = new ObservableCollection<SingleControl>();
            var sender = new AsynchronousCommandSender();
            var master = new MasterControl(controls, sender);
            controls.Add(new SingleControl(master, everyOther, sender));
            controls.Add(new SingleControl(master, everyThird, sender));
            // The 1000 is the interval; the test calls Update directly, so only the number of
            // calls matters.
            var monitor = new DriverPollingMonitor(1000, controls);
            for (int tick = 1; tick <= 12; tick++)
            {
                monitor.Update();
            }
            Assert.Equal(6, everyOther.Reads);
            Assert.Equal(4, everyThird.Reads);
        }

        [Fact]
        public void TimeControlKeepsPartsWithinLimits()
        {
            // 125500 ms splits into 2 min, 5 s and 500 ms.
            var time = new TimeControlViewModel { TotalMilliseconds = 125500 };
            Assert.Equal((2, 5, 500), (time.Minutes, time.Seconds, time.Milliseconds));

            // Seconds above 59 carry into minutes: 2 min 75 s becomes 3 min 15 s, 195500 ms in
            // all.
            time.Seconds = 75;
            Assert.Equal(195500, time.TotalMilliseconds);
            Assert.Equal((3, 15), (time.Minutes, time.Seconds));

            // 1 h 30 min is beyond the cap, so the parts pin at 59:59.990, the largest value.
            // Setting the total to 90 minutes gives the same result.
            time.Time = new TimeSpan(1, 30, 0);
            Assert.Equal((59, 59, 990), (time.Minutes, time.Seconds, time.Milliseconds));
            time.TotalMilliseconds = 90 * 60 * 1000;
            Assert.Equal(new TimeSpan(0, 0, 59, 59, 990).TotalMilliseconds, time.TotalMilliseconds);

            // Before any part is selected, the increase command cannot run.
            Assert.False(time.IncreaseTime.CanExecute(time.SecondsViewModel));
            int requeried = 0;
            time.IncreaseTime.CanExecuteChanged += (sender, e) => requeried++;
            time.DecreaseTime.CanExecuteChanged += (sender, e) => requeried++;
            // Selecting a part raises CanExecuteChanged once on each of the two commands.
            time.SetSelected(time.MillisecondsViewModel);
            Assert.Equal(2, requeried);
            Assert.True(time.IncreaseTime.CanExecute(null) && time.DecreaseTime.CanExecute(null));
            time.TotalMilliseconds = 0;
            // Decreasing from 0 stays at 0, and one step up on milliseconds adds 10 ms.
            time.DecreaseTime.Execute(time.MillisecondsViewModel);
            Assert.Equal(0, time.TotalMilliseconds);
            time.IncreaseTime.Execute(time.MillisecondsViewModel);
            Assert.Equal(10, time.TotalMilliseconds);
        }

        [Fact]
        public void MediatorNotifiesRegisteredCallbacksUntilUnregistered()
        {
            // Any member of the enum will do, so the first is taken.
            var message = Enum.GetValues(typeof(ViewModelMessages)).Cast<ViewModelMessages>().First();
            var seen = new List<object>();
            // Register returns the id that Unregister needs; after Unregister, "second" is not
            // delivered.
            Guid id = Mediator.Instance.Register(message, seen.Add);
            Mediator.Instance.Notify(message, "first");
            Mediator.Instance.Unregister(id);
            Mediator.Instance.Notify(message, "second");
            Assert.Equal(new object[] { "first" }, seen);
        }

        [Fact]
        public void RelayCommandsExecuteAndAnswerCanExecute()
        {
            var runs = new List<object>();
            // CanExecute follows the predicate, so null gives false.
            var command = new RelayCommand(runs.Add, p => p != null);
            Assert.False(command.CanExecute(null));
            Assert.True(command.CanExecute(3));
            command.Execute(3);

            // Without a predicate the typed command can always run; both commands append to the
            // same list, in call order.
            var typed = new RelayCommand<string>(runs.Add);
            Assert.True(typed.CanExecute("x"));
            typed.Execute("x");
            Assert.Equal(new object[] { 3, "x" }, runs);
        }
    }
}
