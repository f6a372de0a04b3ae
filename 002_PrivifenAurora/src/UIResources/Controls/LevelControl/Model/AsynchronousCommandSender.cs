/*
 * Sends level and on/off state commands to one or several drivers on a thread-pool task, so the
 * caller never waits on a driver. Each public method checks its argument for null on the calling
 * thread. It then starts a private task that sends the command, swallows any exception, and in a
 * finally block posts the optional callback to the UI thread through DispatcherHelper. The tasks
 * are discarded and failures are not reported, so the callback is the only sign that the work has
 * finished.
 */
using System;
using System.Threading.Tasks;
using Privifen.Aurora.Plugin.ProtocolContract;
using GalaSoft.MvvmLight.Threading;
using System.Collections.Generic;

namespace Privifen.Aurora.UIResources.Controls.LevelControl.Model
{
    public class AsynchronousCommandSender : ICommandSender
    {
        public void SendLevelCommand(IDriverSender levelSender, Action callback)
        {
            if (levelSender == null)
            {
                throw new ArgumentNullException("levelSender");
            }

            SendCommandValueAsync(levelSender, callback);
        }

        public void SendLevelCommands(IEnumerable<IDriverSender> levelSenders, Action callback)
        {
            if (levelSenders == null)
            {
                throw new ArgumentNullException("levelSender");
            }

            // A null element inside the sequence is not checked here; its NullReferenceException
            // is swallowed by the per-item catch inside the task, and the loop moves on to the
            // next driver.
            SendCommandsValueAsync(levelSenders, callback);
        }

        public void SendStateCommand(IDriverSender stateSenders, Action callback, bool state)
        {
            if (stateSenders == null)
            {
                throw new ArgumentNullException("levelSender");
            }

            SendCommandToggleAsync(stateSenders, callback, state);
        }

        public void SendStateCommands(IEnumerable<IDriverSender> stateSenders, Action callback, bool state)
        {
            if (stateSenders == null)
            {
                throw new ArgumentNullException("levelSender");
            }

            SendCommandsToggleAsync(stateSenders, callback, state);
        }

        private Task SendCommandValueAsync(IDriverSender sender, Action callback)
        {
            return Task.Run(() =>
            {
                try
                {
                    // Clamps the value to the range 0..100 before sending: 130 becomes 100, -5
                    // becomes 0 and 42 stays 42.
                    sender.Driver.SendLevelAsPercentage(Math.Min(100, Math.Max(0, sender.Value)));
                }
                catch (Exception)
                {                    
                }
                finally
                {
                    // A null callback is allowed. Otherwise CheckBeginInvokeOnUI runs it directly
                    // when already on the UI thread and queues it on the dispatcher when not, so
                    // the callback may touch bound UI state. Because it sits in finally, it runs
                    // after a success and after a swallowed failure alike.
                    if (callback != null)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(callback);
                    }
                }
            });
        }

        private Task SendCommandsValueAsync(IEnumerable<IDriverSender> sender, Action callback)
        {
            return Task.Run(() =>
            {
                // The outer catch covers exceptions thrown while enumerating the sequence itself,
                // such as a lazy query that throws; drivers not yet reached then get no command.
                try
                {
                    // One failing driver does not end the loop, so the drivers after it still get
                    // their command, and the callback still runs.
                    foreach (var item in sender)
                    {
                        try
                        {
                            item.Driver.SendLevelAsPercentage(Math.Min(100, Math.Max(0, item.Value)));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (Exception)
                {

                }
                finally
                {
                    if (callback != null)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(callback);
                    }
                }
            });
        }

        /// <summary>
        /// Unlike the level path, no range check applies here: the bool is passed straight to
        /// SendState.
        /// </summary>
        private Task SendCommandToggleAsync(IDriverSender sender, Action callback, bool toogle)
        {
            return Task.Run(() =>
            {
                try
                {
                    sender.Driver.SendState(toogle);
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (callback != null)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(callback);
                    }
                }
            });
        }

        private Task SendCommandsToggleAsync(IEnumerable<IDriverSender> sender, Action callback, bool toogle)
        {
            return Task.Run(() =>
            {
                try
                {
                    // As with levels, an exception from one driver does not stop the remaining state commands.
                    foreach (var item in sender)
                    {
                        try
                        {
                            item.Driver.SendState(toogle);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // The callback is posted once after the whole batch, not once per driver, so
                    // it runs only after every command has been attempted.
                    if (callback != null)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(callback);
                    }
                }
            });
        }
    }
}
