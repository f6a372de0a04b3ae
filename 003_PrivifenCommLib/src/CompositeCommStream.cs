/*
 * Presents several child streams as one CommStreamBase. Open subscribes to each child's receive,
 * state and error events and re-raises them as its own, and Close unsubscribes. Each send goes to
 * every child, while the composite raises a single Tx activity and a single Tx data event under
 * its SourceName. Results are combined with AND, so one failing child makes the call return false,
 * but IsOpen is true when any child is open.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Privifen.CommLib
{
    public class CompositeCommStream : CommStreamBase
    {
        public CommStreamBase[] Streams { get; }

        public CompositeCommStream(CommStreamBase[] streams, string sourceName = null)
        {
            Streams = streams;
            SourceName = sourceName ?? nameof(CompositeCommStream);
        }

        public override bool Open()
        {
            var retVal = true;
            foreach (var stream in Streams)
            {
                stream.RxDataEvent += OnRxDataEvent;
                stream.StateChangeEvent += OnStateChange;
                stream.ErrorEvent += OnErrorEvent;
                // Events are subscribed before Open, so events raised while opening are relayed.
                // Every child is opened even after one fails, because &= does not short-circuit.
                retVal &= stream.Open();
            }

            return retVal;
        }

        private void OnErrorEvent(object sender, CommErrorEventArgs e)
        {
            OnError(e.Message, e.Source, e.Error);
        }

        private void OnStateChange(object sender, CommStateEventArgs e)
        {
            OnStateChange(e.IsOpen, e.IsConnected, e.Source);
        }

        private void OnRxDataEvent(object sender, CommDataEventArgs e)
        {
            // Relayed data keeps the child's Source rather than the composite's SourceName.
            OnRxData(e.Data, e.Source);
        }

        private void OnTxDataEvent(object sender, CommDataEventArgs e)
        {
            OnTxDataEvent(e.Data, e.Source);
        }

        private void OnActivityEvent(object sender, CommActivityEventArgs e)
        {
            OnRxActivity(e.Source);
        }

        /// <inheritdoc />
        public override bool Close()
        {
            var retVal = true;
            foreach (var stream in Streams)
            {
                retVal &= stream.Close();

                // Handlers are removed only after Close, so state or error events raised while
                // closing still reach subscribers.
                stream.RxDataEvent -= OnRxDataEvent;
                stream.StateChangeEvent -= OnStateChange;
                stream.ErrorEvent -= OnErrorEvent;
            }

            return retVal;
        }

        public override bool IsOpen()
        {
            return Streams.Any(s => s.IsOpen());
        }

        public override string ConnectionInfo => string.Join("; ", Streams.Select(s => s.ConnectionInfo));

        public override bool SendData(byte[] data)
        {
            // The time is taken before any child sends, so the Tx event carries the moment sending
            // began.
            var now = DateTimeOffset.Now;

            var retVal = true;
            foreach (var stream in Streams)
                retVal &= stream.SendData(data);
            OnTxActivity(SourceName);
            OnTxDataEvent(data, SourceName, now);

            return retVal;
        }

        public override bool SendData(byte[] data, string destination)
        {
            var now = DateTimeOffset.Now;

            var retVal = true;
            foreach (var stream in Streams)
                retVal &= stream.SendData(data, destination);
            OnTxActivity(SourceName);
            OnTxDataEvent(data, SourceName, now);

            return retVal;
        }

        public override async Task<bool> SendDataAsync(byte[] data)
        {
            var now = DateTimeOffset.Now;

            // ToArray starts every child send at once. The Tx events fire before the sends finish,
            // so they mark an attempt, not a completion.
            var tasks = Streams.Select(s => s.SendDataAsync(data)).ToArray();
            OnTxActivity(SourceName);
            OnTxDataEvent(data, SourceName, now);

            await Task.WhenAll(tasks);

            // Result does not block here because WhenAll has completed. A faulted child makes the
            // await throw before this line.
            return tasks.All(task => task.Result);
        }

        public override async Task<bool> SendDataAsync(byte[] data, string destination)
        {
            var now = DateTimeOffset.Now;

            var t = Streams.Select(s => s.SendDataAsync(data, destination)).ToArray();
            OnTxActivity(SourceName);
            OnTxDataEvent(data, SourceName, now);

            await Task.WhenAll(t);

            return t.All(task => task.Result);
        }
    }
}
