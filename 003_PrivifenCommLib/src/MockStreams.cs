/*
 * Wires in-memory MockCommStream objects together so that data sent on one stream shows up as
 * received data on others. MockClientHostStreams pairs a client and a host stream. Its constructor
 * links each stream's TxDataEvent to the other's EmulateRxData and then opens both streams.
 * MockMultiDropStreams sends control-stream data to every registered drop. It sends each drop's
 * data back to the control stream and, when its flags allow, to the other drops or to the sender.
 * Both classes dispose the streams they hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Privifen.CommLib
{
    public class MockClientHostStreams : IDisposable
    {
        public MockCommStream ClientMock { get; private set; } = new MockCommStream() { SourceName = "client", EchoMode = false };


        public MockCommStream HostMock { get; private set; } = new MockCommStream() { SourceName = "host", EchoMode = false };


        public MockClientHostStreams()
        {
            // setup the tx/rx data events
            HostMock.TxDataEvent += (object s, CommDataEventArgs e) =>
            {
                // The handler forwards the bytes directly and keeps no buffer of its own.
                ClientMock.EmulateRxData(e.Data);
            };
            ClientMock.TxDataEvent += (object s, CommDataEventArgs e) =>
            {
                HostMock.EmulateRxData(e.Data);
            };

            // open the mocks
            ClientMock.Open();
            HostMock.Open();
        }


        #region IDisposable Support


        private bool _isDisposed = false;


        /// <summary>
        /// _isDisposed makes a second Dispose call do nothing. The streams are disposed only when
        /// disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    ClientMock.Dispose();
                    HostMock.Dispose();
                }

                _isDisposed = true;
            }
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        #endregion
    }



    public class MockMultiDropStreams : IDisposable
    {
        /// <summary>
        /// Works only while EchoOtherDropStreams is true; then a drop also receives its own
        /// transmission.
        /// </summary>
        public bool EchoDropStream { get; set; }


        /// <summary>
        /// Defaults to true, so drops hear one another the way devices do on a shared bus.
        /// </summary>
        public bool EchoOtherDropStreams { get; set; } = true;


        public MockCommStream ControlStream { get; private set; } = new MockCommStream() { SourceName = "host", EchoMode = false };


        private List<MockCommStream> DropStreams { get; set; } = new List<MockCommStream>();


        public MockMultiDropStreams()
        {
            // set up tx event
            ControlStream.TxDataEvent += ControlStream_TxDataEvent;
        }
        private void ControlStream_TxDataEvent(object sender, CommDataEventArgs e)
        {
            foreach (var s in DropStreams)
            {
                s.EmulateRxData(e.Data);
            }
        }
        /// <summary>
        /// Example with drops A, B and C: when A transmits, the control stream always receives it.
        /// With the defaults, B and C receive it too. With EchoDropStream set, A also receives it.
        /// With EchoOtherDropStreams cleared, only the control stream receives it.
        /// </summary>
        private void Drop_TxDataEvent(object sender, CommDataEventArgs e)
        {
            // data cast okay?
            var s = sender as MockCommStream;
            // A sender that is not a MockCommStream is ignored, so nothing is forwarded.
            if (s == null)
            {
                return;
            }

            ControlStream.EmulateRxData(e.Data);

            // also pass back to drop streams if enabled...
            if (!EchoOtherDropStreams)
            {
                return;
            }
            foreach (var drop in DropStreams)
            {
                if (EchoDropStream || !(drop == s))
                {
                    drop.EmulateRxData(e.Data);
                }
            }
        }
        public MockCommStream FindDropByName(string name)
        {
            return DropStreams.FirstOrDefault(s => s.SourceName == name);
        }


        /// <summary>
        /// Rejects the same instance and any drop whose SourceName is already registered, so
        /// FindDropByName stays unambiguous. Returns true only after the drop is added and
        /// subscribed.
        /// </summary>
        public bool AddDropStream(MockCommStream drop)
        {
            // already exists?
            if (DropStreams.Contains(drop))
            {
                return false;
            }

            // already exists by name?
            var existing = FindDropByName(drop.SourceName);
            if (existing != null)
            {
                return false;
            }

            // no?  add it now...
            DropStreams.Add(drop);

            // setup events...
            drop.TxDataEvent += Drop_TxDataEvent;

            // done
            return true;
        }


        /// <summary>
        /// Only unsubscribes the drop and does not dispose it, so the caller owns a removed drop.
        /// </summary>
        public bool RemoveDropStream(MockCommStream drop)
        {
            // not exists?
            if (!DropStreams.Contains(drop))
            {
                return false;
            }

            // remove from collection
            DropStreams.Remove(drop);

            // release events...
            drop.TxDataEvent -= Drop_TxDataEvent;

            // done
            return true;
        }


        #region IDisposable Support


        private bool _isDisposed = false;


        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // release events N dispose of...
                    ControlStream.TxDataEvent -= ControlStream_TxDataEvent;
                    ControlStream.Dispose();

                    // Registered drops are disposed along with this object, so callers must not
                    // use them after disposal.
                    foreach (var drop in DropStreams)
                    {
                        drop.TxDataEvent -= Drop_TxDataEvent;
                        drop.Dispose();
                    }
                    DropStreams.Clear();
                }

                _isDisposed = true;
            }
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        #endregion
    }
}
