// Device stand-in: the host's dimmer drivers, as a provider of in-memory dimmers. Each keeps the
// level and on/off state sent to it, as a device would, and counts how often it is read.
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Privifen.Aurora.Plugin.ProtocolContract;

namespace Privifen.Stubs
{
    public class StubDimmer : ILevelDriver
    {
        private double level;
        private bool state;
        private int reads;

        public StubDimmer(string id, double level, int refreshRateFactor = 1)
        {
            Id = id;
            this.level = level;
            RefreshRateFactor = refreshRateFactor;
        }

        public string Id { get; }
        public string Title => "Dimmer " + Id;
        public string Description => "Stand-in dimmer " + Id;
        public bool IsEnabled => true;
        public double Minimum => 0;
        public double Maximum => 100;
        public int RefreshRateFactor { get; }

        /// <summary>
        /// How often the level was read.
        /// </summary>
        public int Reads => reads;

        public double Level
        {
            get { lock (this) return level; }
            set { lock (this) level = value; }
        }

        public bool State
        {
            get { lock (this) return state; }
            set { lock (this) state = value; }
        }

        public double GetLevelAsPercentage()
        {
            Interlocked.Increment(ref reads);
            return Level;
        }

        public void SendLevelAsPercentage(double level) => Level = level;

        public bool GetState() => State;

        public void SendState(bool state) => State = state;
    }

    public class StubDimmerProvider : ILevelDriverProvider
    {
        public StubDimmerProvider(params StubDimmer[] dimmers)
        {
            Dimmers = dimmers.ToList();
        }

        public List<StubDimmer> Dimmers { get; }

        public IEnumerable<(string Id, string Name)> GetDrivableDevices() => Dimmers.Select(d => (d.Id, d.Title)).ToList();

        public ILevelDriver GetDriver(string id, string name) => Dimmers.FirstOrDefault(d => d.Id == id);
    }
}
