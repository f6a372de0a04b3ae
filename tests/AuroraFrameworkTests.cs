/*
 * Exercises the framework helpers: WCF channel managers against a local echo service hosted over
 * basic HTTP, SafeClose on a channel whose Close throws, app-config lookups with defaults, a
 * polling monitor and a countdown timer, trace logging, the Unity-backed container and the image
 * resize calculator. Trace output is checked through CaptureTrace, which attaches an in-memory
 * listener to the global Trace listeners for the length of one action. It also sets
 * LogHelper.Synchronous and never resets it, so the flag stays on for every later test in the run.
 * The timer tests poll with Wait.Until and then sleep for fixed spans to prove that nothing more
 * fires.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using Privifen.Aurora.Framework;
using Privifen.Aurora.Framework.Tools;
using Unity;
using Xunit;

namespace Privifen.Tests
{
    /// <summary>
    /// Contract for the echo test: a single operation, implemented by EchoService below.
    /// </summary>
    [ServiceContract]
    public interface IEchoService
    {
        [OperationContract]
        string Echo(string text);
    }

    public class EchoService : IEchoService
    {
        /// <summary>
        /// The "echo " prefix shows the reply really passed through the service, so "1" comes back
        /// as "echo 1".
        /// </summary>
        public string Echo(string text) => "echo " + text;
    }

    public class AuroraFrameworkTests
    {
        /// <summary>
        /// Keeps trace lines in memory. Write without a newline is dropped, and the category
        /// overload stores "category message", so an entry written with a category begins with that
        /// category.
        /// </summary>
        sealed class CapturingListener : TraceListener
        {
            public readonly List<string> Lines = new List<string>();
            public override void Write(string message) { }
            public override void WriteLine(string message) { lock (Lines) Lines.Add(message); }
            public override void WriteLine(string message, string category) { lock (Lines) Lines.Add(category + " " + message); }
        }

        /// <summary>
        /// Runs the action with the listener attached and returns every line it caught. The
        /// listener is removed even if the action throws, but LogHelper.Synchronous stays true
        /// afterwards.
        /// </summary>
        static List<string> CaptureTrace(Action action)
        {
            var listener = new CapturingListener();
            Trace.Listeners.Add(listener);
            LogHelper.Synchronous = true;
            try
            {
                action();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
            // The list is returned after the listener is removed, so later trace output no longer
            // reaches it.
            return listener.Lines;
        }

        [Fact]
        public void ChannelManagersCallALocalService()
        {
            // Hosts EchoService on a fixed loopback port; ServiceHost.Open throws if port 18731 is
            // already taken.
            using (var host = new ServiceHost(typeof(EchoService), new Uri("http://127.0.0.1:18731/echo")))
            {
                host.AddServiceEndpoint(typeof(IEchoService), new BasicHttpBinding(), "");
                host.Open();

                // Both managers get only the endpoint name "Echo", not the address, so each has to
                // find the endpoint by that name.
                using (var cached = new CachedChannelFactoryManager<IEchoService>("Echo"))
                {
                    Assert.Equal("echo 1", cached.Channel.Echo("1"));
                    // The cached manager hands back the same channel object on every read of
                    // Channel.
                    Assert.Same(cached.Channel, cached.Channel);
                }

                // Here the caller owns the channel from CreateChannel and closes it itself with
                // SafeClose.
                using (var manager = new ChannelFactoryManager2<IEchoService>("Echo"))
                {
                    var channel = manager.CreateChannel();
                    Assert.Equal("echo 2", channel.Echo("2"));
                    var client = (IClientChannel)channel;
                    client.SafeClose();
                    // For a healthy channel, SafeClose leaves it Closed.
                    Assert.Equal(CommunicationState.Closed, client.State);
                }
            }
        }

        /// <summary>
        /// An opened channel with no local address whose Close fails, as a basicHttp client's can.
        /// </summary>
        sealed class FailingChannel : IClientChannel
        {
            /// <summary>
            /// Set by Abort. Until then State reports Opened, so the channel looks open and still
            /// in need of closing.
            /// </summary>
            public bool Aborted;
            public CommunicationState State => Aborted ? CommunicationState.Closed : CommunicationState.Opened;
            public EndpointAddress LocalAddress => null;
            /// <summary>
            /// Close(TimeSpan) also comes here, so every synchronous close throws
            /// CommunicationException.
            /// </summary>
            public void Close() => throw new CommunicationException("peer gone");
            public void Abort() => Aborted = true;
            public void Dispose() { }
            public bool AllowInitializationUI { get; set; }
            public bool DidInteractiveInitialization => false;
            public Uri Via => null;
            public bool AllowOutputBatching { get; set; }
            public IInputSession InputSession => null;
            public IOutputSession OutputSession => null;
            public EndpointAddress RemoteAddress => null;
            public string SessionId => null;
            public TimeSpan OperationTimeout { get; set; }
            public IExtensionCollection<IContextChannel> Extensions => null;
            public event EventHandler<UnknownMessageReceivedEventArgs> UnknownMessageReceived { add { } remove { } }
            public event EventHandler Closed { add { } remove { } }
            public event EventHandler Closing { add { } remove { } }
            public event EventHandler Faulted { add { } remove { } }
            public event EventHandler Opened { add { } remove { } }
            public event EventHandler Opening { add { } remove { } }
            public IAsyncResult BeginDisplayInitializationUI(AsyncCallback callback, object state) => throw new NotSupportedException();
            public void EndDisplayInitializationUI(IAsyncResult result) => throw new NotSupportedException();
            public void DisplayInitializationUI() => throw new NotSupportedException();
            public T GetProperty<T>() where T : class => null;
            public void Close(TimeSpan timeout) => Close();
            public IAsyncResult BeginClose(AsyncCallback callback, object state) => throw new NotSupportedException();
            public IAsyncResult BeginClose(TimeSpan timeout, AsyncCallback callback, object state) => throw new NotSupportedException();
            public void EndClose(IAsyncResult result) => throw new NotSupportedException();
            public void Open() { }
            public void Open(TimeSpan timeout) { }
            public IAsyncResult BeginOpen(AsyncCallback callback, object state) => throw new NotSupportedException();
            public IAsyncResult BeginOpen(TimeSpan timeout, AsyncCallback callback, object state) => throw new NotSupportedException();
            public void EndOpen(IAsyncResult result) => throw new NotSupportedException();
        }

        [Fact]
        public void SafeCloseOfAFailingChannelLogsAndAborts()
        {
            var channel = new FailingChannel();
            // Inside CaptureTrace an escaping CommunicationException would fail the test, so
            // SafeClose must swallow it, abort the channel and write a trace line.
            var lines = CaptureTrace(() => channel.SafeClose());
            Assert.True(channel.Aborted);
            Assert.Contains(lines, l => l.Contains("was aborted because it was not correctly closed"));
        }

        [Fact]
        public void AppConfigValuesAndDefaults()
        {
            // The values come from the test's app configuration: section DefaultSetting, key
            // Label.
            Assert.Equal("Arena", AppConfigHelper.GetKeyValue("DefaultSetting", "Label", "none"));
            // A missing key, or a missing section on the next line, gives back the default passed
            // in, typed by that default (int 7).
            Assert.Equal(7, AppConfigHelper.GetKeyValue("DefaultSetting", "Missing", 7));
            Assert.Equal(7, AppConfigHelper.GetKeyValue("NoSection", "Label", 7));
            // Key "Broken" cannot be converted to int. The default 3 is returned and the failure
            // goes to the trace instead of being thrown.
            var lines = CaptureTrace(() => Assert.Equal(3, AppConfigHelper.GetKeyValue("DefaultSetting", "Broken", 3)));
            Assert.Contains(lines, l => l.Contains("Unable to cast many"));
            // The retry count is expected to read 4 from the same configuration.
            Assert.Equal(4, AppConfigHelper.DeviceStatusUpdateRetryCount);
        }

        /// <summary>
        /// A monitor whose interval may range from 1 to 2. Each Update only bumps a counter, so the
        /// test can count polls.
        /// </summary>
        sealed class CountingMonitor : PollingMonitor
        {
            public int Updates;
            public override int DefaultRefreshInterval => 1;
            public override int MinRefreshInterval => 1;
            public override int MaxRefreshInterval => 2;
            public override void Update() => Interlocked.Increment(ref Updates);
        }

        [Fact]
        public void PollingMonitorPollsCountsDownAndStops()
        {
            using (var monitor = new CountingMonitor())
            {
                var ticks = new List<long>();
                monitor.CountdownTick += (s, e) => { lock (ticks) ticks.Add(e.Ticks); };
                // Polls at once and raises CountdownTick with the time left until the next poll.
                monitor.StartMonitorImmediateWithCountdown();
                // The interval is in seconds: one poll at once, the next a second later.
                Assert.True(Wait.Until(() => monitor.Updates >= 2));
                // Exactly 2 just after the wait, because a third poll would not be due until a
                // second later.
                Assert.Equal(2, monitor.Updates);
                // Ticks are TimeSpan ticks. At least one tick is above half a second, and all lie
                // between 1 and one second (10,000,000 ticks), so the countdown never reports zero
                // or more than the interval.
                lock (ticks) Assert.Contains(ticks, t => t > TimeSpan.FromMilliseconds(500).Ticks);
                Assert.All(ticks.ToArray(), t => Assert.InRange(t, 1, TimeSpan.FromSeconds(1).Ticks));

                // A 100 ms grace lets any running callback finish. The 1.1 s that follows is
                // longer than one interval and must bring no new polls or ticks.
                monitor.StopMonitor();
                Thread.Sleep(100);
                int stopped = monitor.Updates;
                int stoppedTicks;
                lock (ticks) stoppedTicks = ticks.Count;
                Thread.Sleep(1100);
                Assert.Equal(stopped, monitor.Updates);
                lock (ticks) Assert.Equal(stoppedTicks, ticks.Count);
                // A value above MaxRefreshInterval is clamped to 2.
                monitor.RefreshInterval = 5;
                Assert.Equal(2, monitor.RefreshInterval);
            }
        }

        [Fact]
        public void CountdownStartedTwiceEndsOnStop()
        {
            // Start is called twice with the same 1000. Elapsed must fire, and after Stop (plus 50
            // ms of grace) no event may arrive in the next 200 ms, so a second Start leaves
            // nothing running past Stop.
            using (var countdown = new CountdownTimer())
            {
                int events = 0;
                countdown.Elapsed += (s, e) => Interlocked.Increment(ref events);
                countdown.Start(1000);
                countdown.Start(1000);
                Assert.True(Wait.Until(() => events > 0));
                countdown.Stop();
                Thread.Sleep(50);
                int stopped = events;
                Thread.Sleep(200);
                Assert.Equal(stopped, events);
            }
        }

        [Fact]
        public void LoggingWritesEntriesToTheTrace()
        {
            // Set inside the lambda. ClientActionLogger.Log returns an id that must appear in its
            // own entry.
            string id = null;
            var lines = CaptureTrace(() =>
            {
                // "state" is passed as extra state, and the error entry lists it as State0=state.
                LogHelper.LogError(new InvalidOperationException("boom"), "state");
                id = ClientActionLogger.Log("Open", "Game", "7", "C:\\games", 0, true);
            });
            Assert.Contains(lines, l => l.StartsWith("Error") && l.Contains("InvalidOperationException: boom") && l.Contains("State0=state"));
            // Single requires exactly one Information entry, so LogError adds none at that level.
            var info = lines.Single(l => l.StartsWith("Information"));
            Assert.Contains("[Client]", info);
            // A client action entry uses bracketed fields, a quoted path and a trailing "---";
            // this check does not cover the arguments 0 and true.
            Assert.Contains("Action=[Open] Title=[Game] Id=[7] Path=[\"C:\\games\"] ---", info);
            Assert.Contains("LogId=" + id, info);
        }

        public interface IScoreSource { }
        public class ScoreSource : IScoreSource { }

        [Fact]
        public void FrameworkContainerResolvesThroughUnity()
        {
            // The registration lands on the shared static container and outlives this test.
            FrameworkContainer.Container.RegisterType<IScoreSource, ScoreSource>();
            Assert.IsType<ScoreSource>(FrameworkContainer.TryResolve<IScoreSource>());
            // An unregistered interface resolves to null, with a traced message instead of an
            // exception.
            var lines = CaptureTrace(() => Assert.Null(FrameworkContainer.TryResolve<IDisposable>()));
            Assert.Contains(lines, l => l.Contains("Unable to resolve System.IDisposable"));
        }

        [Fact]
        public void ResizeCalculatorShrinksToItsBounds()
        {
            // 480x240 halves to 240x120, keeping the 2:1 ratio.
            int width = 480, height = 240;
            ResizeCalculator.ResizeDimensions(ref width, ref height);
            Assert.Equal((240, 120), (width, height));

            // A 30:1 strip counts as ribbon-like and its height ends at 60; the width is not
            // checked.
            width = 3000; height = 100;
            ResizeCalculator.ResizeDimensions(ref width, ref height);
            Assert.True(ResizeCalculator.IsRibbonLike(3000, 100));
            Assert.Equal(60, height);

            // 100x50 already fits and is left unchanged.
            width = 100; height = 50;
            ResizeCalculator.ResizeDimensions(ref width, ref height);
            Assert.Equal((100, 50), (width, height));
        }
    }
}
