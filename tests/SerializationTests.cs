/*
 * Each test saves a configured protocol or stream and restores it, then checks that the copy still
 * works. Binary round trips go through Restore. After restoring, a test subscribes handlers,
 * reopens the mock stream and emulates received bytes, and the events must still fire. Another
 * test checks that the connection settings of a TCP client survive. The XML test serializes
 * through the ProtocolBase type and must get back the concrete protocol and stream with their
 * settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml.Serialization;
using Privifen.CommLib;
using Privifen.CommLib.ClosedCaptioning;
using Privifen.CommLib.Kstats;
using Xunit;

namespace Privifen.Tests
{
    /// <summary>
    /// A configured stream or protocol saved and restored, then used.
    /// </summary>
    public class SerializationTests
    {
        /// <summary>
        /// Writes the object graph into memory and rewinds to position 0 so Deserialize reads from
        /// the start. The returned object is a separate instance, not the one passed in.
        /// </summary>
        static T Restore<T>(T item)
        {
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, item);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        [Fact]
        public void RestoredKstatsRaisesOneEventAFrame()
        {
            var console = Mocks.Open();
            // The console's LastTxData supplies one real Kstats period frame to replay into the
            // restored board.
            new KstatsProtocol(console).SendPeriod(4);

            // A protocol saved with no stream must restore with CommStream still null.
            Assert.Null(Restore(new KstatsProtocol(null)).CommStream);
            var board = Restore(new KstatsProtocol(Mocks.Open()));
            int periods = 0;
            board.EventPeriod += (s, e) => periods++;
            // The restored mock stream is opened again before bytes are emulated into it.
            board.CommStream.Open();
            ((MockCommStream)board.CommStream).EmulateRxData(console.LastTxData);
            // One frame must raise exactly one period event on the restored protocol.
            Assert.Equal(1, periods);
        }

        [Fact]
        public void RestoredSrtdDeliversData()
        {
            var sign = Restore(new SrtdProtocol(Mocks.Open()));
            var data = new List<string>();
            sign.EventRealTimeData += (s, e) => { lock (data) data.Add(e.Data); };
            sign.CommStream.Open();
            ((MockCommStream)sign.CommStream).EmulateRxData(Encoding.ASCII.GetBytes("\r00020  DATA1"));
            Assert.True(Wait.Until(() => { lock (data) return data.Contains("DATA1"); }));
        }

        [Fact]
        public void RestoredClosedCaptioningReceives()
        {
            var display = Restore(new ClosedCaptioningProtocol(Mocks.Open()) { WordTimeoutMS = 50, LineTimeoutMS = 100 });
            var lines = new List<string>();
            display.EventRxData += (s, e) => { lock (lines) lines.AddRange(e.Lines); };
            display.CommStream.Open();
            ((MockCommStream)display.CommStream).EmulateRxData(Encoding.ASCII.GetBytes("GOAL "));
            Assert.True(Wait.Until(() => { lock (lines) return lines.Any(l => l.Contains("GOAL")); }));
        }

        [Fact]
        public void RestoredTcpClientKeepsItsConnectAddress()
        {
            // AddressBind is set as well, but only the connect address and port are checked after
            // the round trip.
            var client = Restore(new TcpClientCommStream(5000, "10.0.0.1") { AddressBind = "127.0.0.1" });
            Assert.Equal("10.0.0.1", client.AddressConnect);
            Assert.Equal(5000, client.Port);
        }

        [Fact]
        public void ProtocolSavedAsXmlThroughItsBaseType()
        {
            // The serializer knows only ProtocolBase, so KstatsProtocol and UdpCommStream must be
            // made known to it through attributes on the base types.
            var serializer = new XmlSerializer(typeof(ProtocolBase));
            var text = new StringWriter();
            serializer.Serialize(text, new KstatsProtocol(new UdpCommStream(27001) { AddressSend = "127.0.0.1" }) { MaxDataSize = 64 });

            // The cast succeeds only if the concrete protocol type was written to the XML and
            // restored from it.
            var back = (KstatsProtocol)serializer.Deserialize(new StringReader(text.ToString()));
            Assert.Equal(64, back.MaxDataSize);
            Assert.Equal("127.0.0.1", ((UdpCommStream)back.CommStream).AddressSend);
        }
    }
}
