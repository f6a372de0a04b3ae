/*
 * Each test binds a sending protocol instance to ClientMock and a receiving one to HostMock of a
 * shared mock pair, so bytes written by one side arrive as received data on the other. Two tests
 * use a loopback TCP host stream and an endpoint from a factory instead. Handlers collect event
 * arguments into lists or fields, and asserts compare the decoded values with what was sent. Most
 * asserts run straight after the send call and so expect the receiver's events to have been raised
 * before it returns. The SRTD, closed-captioning and TCP tests poll with Wait.Until, because their
 * events come later on another thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Privifen.CommLib;
using Privifen.CommLib.BodetScorepad;
using Privifen.CommLib.ClosedCaptioning;
using Privifen.CommLib.Kstats;
using Privifen.CommLib.OES;
using Privifen.CommLib.PBus;
using Privifen.CommLib.TvFeed;
using Privifen.CommLib.V1500;
using Xunit;

namespace Privifen.Tests
{
    /// <summary>
    /// Each protocol sends from one instance to another over the cross-wired mock streams.
    /// </summary>
    public class ProtocolTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets a fresh pair,
        /// released in Dispose.
        /// </summary>
        readonly MockClientHostStreams mocks = new MockClientHostStreams();

        public void Dispose() => mocks.Dispose();

        [Fact]
        public void ErtdSignControlRealTimeAndEncryptedData()
        {
            var sender = new ErtdProtocol(mocks.ClientMock);
            var sign = new ErtdProtocol(mocks.HostMock);
            var frames = new List<ErtdFrameArgs>();
            var data = new List<ErtdDataArgs>();
            var raw = new List<ErtdRawCmdArgs>();
            var blanks = new List<ErtdBlankArgs>();
            sign.EventSelectedFrame += (s, e) => frames.Add(e);
            sign.EventRealTimeData += (s, e) => data.Add(e);
            sign.EventRawCommand += (s, e) => raw.Add(e);
            sign.EventBlankSign += (s, e) => blanks.Add(e);

            Assert.True(sender.ERTDSelectFrame(3, 42));
            Assert.True(sender.ERTDSendData(BufferDestination.DisplayBuffer, UpdateMode.UpdateDisplays, 10, "HOME 12"));
            // The encrypted payload arrives as plain "SECRET" through the same real-time event, so
            // the data list holds both strings in send order, with offsets 10 and 20.
            Assert.True(sender.ERTDSendAESEncryptedData(BufferDestination.DisplayBuffer, UpdateMode.UpdateDisplays, 20, "SECRET"));
            Assert.True(sender.ERTDBlank(3, true));

            Assert.Equal(42u, frames.Single().FrameNumber);
            Assert.Equal(3u, frames.Single().SignNumber);
            Assert.Equal(new[] { "HOME 12", "SECRET" }, data.Select(d => d.Data));
            Assert.Equal(new[] { 10u, 20u }, data.Select(d => d.Offset));
            // The raw command of each packet names that packet's command.
            Assert.Equal(ErtdCmd.ErtdCmdSelectFrame, raw[0].ErtdCmd);
            // The last packet sent is the blank command, so the final raw-command event must name
            // the same command as the blank event; raw events fire for every packet.
            Assert.Equal(raw.Last().ErtdCmd, blanks.Single().ErtdCmd);
            Assert.True(blanks.Single().PlayDefault);
        }

        [Fact]
        public void ErtdCaptureSequenceKeepsItsDeleteFlag()
        {
            var sender = new ErtdProtocol(mocks.ClientMock);
            var sign = new ErtdProtocol(mocks.HostMock);
            ErtdCaptureRTDArgs capture = null;
            sign.EventCaptureSequence += (s, e) => capture = e;

            var source = new ErtdCaptureFileSpec { DriveLetter = 'C', Library = "LIB", Filename = "SRC", FrameNumber = 2 };
            var destination = new ErtdCaptureFileSpec { DriveLetter = 'D', Library = "OUT", Filename = "DST", FrameNumber = 7 };
            // The final true argument must come through as DeleteExistingDestinationSequence on
            // the receiver.
            Assert.True(sender.ERTDCaptureSequence(1, source, destination, true));

            Assert.Equal("DST", capture.DestinationFile.Filename);
            Assert.Equal(7u, capture.DestinationFile.FrameNumber);
            Assert.True(capture.DeleteExistingDestinationSequence);
        }

        [Fact]
        public void SrtdPacketsEndedByTimeoutArriveOnce()
        {
            var sign = new SrtdProtocol(mocks.HostMock);
            var data = new List<string>();
            sign.EventRealTimeData += (s, e) => { lock (data) data.Add(e.Data); };

            // Raw bytes are written straight to the client mock with no terminator, so the
            // receiver can only close the packet after a quiet gap.
            mocks.ClientMock.SendData(Encoding.ASCII.GetBytes("\r00020  DATA1"));
            // The 400 ms pause keeps the first packet apart from the second one.
            Thread.Sleep(400);
            mocks.ClientMock.SendData(Encoding.ASCII.GetBytes("\r10020  DATA2"));
            // The lock is needed because the events come from another thread; that thread fills
            // the list while the test polls it.
            Assert.True(Wait.Until(() => { lock (data) return data.Count >= 2; }));
            // The extra 300 ms after both packets arrive catches a late duplicate event; the
            // exact-list assert would fail on a third entry.
            Thread.Sleep(300);
            Assert.Equal(new[] { "DATA1", "DATA2" }, data);
        }

        [Fact]
        public void SrtdSendsFramesAndData()
        {
            var sender = new SrtdProtocol(mocks.ClientMock);
            var sign = new SrtdProtocol(mocks.HostMock);
            var frames = new List<uint>();
            var data = new List<string>();
            sign.EventSelectedFrame += (s, e) => frames.Add(e.FrameNumber);
            sign.EventRealTimeData += (s, e) => { lock (data) data.Add(e.Data); };

            Assert.True(sender.SendFrameDimmingData(5, DimmingMode.ManualBright, "SCORE"));
            // The frame event is read only after the data event, which arrives late like any SRTD
            // packet.
            Assert.True(Wait.Until(() => { lock (data) return data.Count == 1; }));
            Assert.Equal("SCORE", data.Single());
            Assert.Equal(5u, frames.Single());
        }

        [Fact]
        public void KstatsValuesNamesAndPossession()
        {
            var console = new KstatsProtocol(mocks.ClientMock);
            var board = new KstatsProtocol(mocks.HostMock);
            KstatValueArgs period = null;
            KstatPlayerNameArgs name = null;
            KstatPlayerValueArgs points = null;
            KstatPossessionArgs arrow = null;
            int periods = 0;
            board.EventPeriod += (s, e) => { period = e; periods++; };
            board.EventHomePlayerName += (s, e) => name = e;
            board.EventHomePlayerPoints += (s, e) => points = e;
            board.EventAlternatingPossessionArrow += (s, e) => arrow = e;

            Assert.True(console.SendPeriod(3));
            // The name is padded to 16 characters, and the receiver's copy is trimmed before it is
            // compared.
            Assert.True(console.SendHomePlayerName(2, "SMITH".PadRight(16)));
            Assert.True(console.SendHomePlayerIndividualPoints(4, 17));
            Assert.True(console.SendAlternatingPossessionArrow(PossessionArrow.VisitingTeam));

            Assert.Equal(3, period.Value);
            // Exactly one period event for the single SendPeriod call; no other send may raise it.
            Assert.Equal(1, periods);
            Assert.Equal(2, name.Player);
            Assert.Equal("SMITH", name.Name.Trim());
            Assert.Equal(4, points.Player);
            Assert.Equal(17, points.Value);
            Assert.Equal(PossessionArrow.VisitingTeam, arrow.Value);
        }

        [Fact]
        public void PBusAddressesAboveNineReachTheirDevice()
        {
            var controller = new PBusProtocol(mocks.ClientMock);
            // Address 12 has two digits; the test name ties this to addresses above nine.
            var device = new PBusProtocol(mocks.HostMock) { Address = 12 };
            var queries = new List<PBusQueryArgs>();
            var reads = new List<PBusReadArgs>();
            var writes = new List<PBusWriteArgs>();
            device.QueryEvent += (s, e) => queries.Add(e);
            device.ReadEvent += (s, e) => reads.Add(e);
            device.WriteEvent += (s, e) => writes.Add(e);

            Assert.True(controller.Query(12));
            Assert.True(controller.Read(12, 0x1A));
            // The device reports a read response through WriteEvent, and writes.Single requires
            // exactly one.
            Assert.True(controller.ReadResponce(12, 0x1A, "124.6"));
            // A query to address 11 must not reach device 12, so queries.Single holds only the
            // first query.
            Assert.True(controller.Query(11));

            Assert.Equal(12, queries.Single().Address);
            Assert.Equal(0x1A, reads.Single().Registry);
            Assert.Equal("124.6", writes.Single().Data);
        }

        [Fact]
        public void PBusEndpointOverTcp()
        {
            // Ports.Next picks a loopback port that was free when asked, so tests do not collide
            // on a fixed port.
            using (var host = new TcpHostCommStream(Ports.Next(), "127.0.0.1"))
            {
                host.Open();
                var device = new PBusProtocol(host) { Address = 3 };
                var writes = new List<PBusWriteArgs>();
                device.WriteEvent += (s, e) => { lock (writes) writes.Add(e); };

                using (IPBusEndpoint endpoint = new PBusEndpointFactory().Create(new NetworkOptions { Protocol = Protocols.TCP, AddressOrName = "127.0.0.1", Port = host.Port }))
                {
                    // Waits until the host has accepted the endpoint's connection before anything
                    // is sent.
                    Assert.True(Wait.Until(() => host.HostItems.Count == 1));
                    Assert.True(endpoint.ReadResponce(3, 5, "ON"));
                    Assert.True(Wait.Until(() => { lock (writes) return writes.Count == 1; }));
                    Assert.Equal("ON", writes[0].Data);
                    // Disposing inside the using means Dispose runs twice, so a second call must
                    // not throw; a call after Dispose must throw ObjectDisposedException.
                    endpoint.Dispose();
                    Assert.Throws<ObjectDisposedException>(() => endpoint.Query(3));
                }
            }
        }

        [Fact]
        public void RossTalkCommandsAndEndpoint()
        {
            var switcher = new RossTalkProtocol(mocks.ClientMock);
            var xpression = new RossTalkProtocol(mocks.HostMock);
            var takes = new List<RossTakeidBufferLayerCmdArgs>();
            var nexts = new List<RossParamItemsArgs>();
            xpression.EventCue += (s, e) => takes.Add(e);
            xpression.EventNext += (s, e) => nexts.Add(e);

            // The arguments come back as TakeId 101 and Buffer 2; the third is not checked.
            Assert.True(switcher.SendCue(101, 2, 3));
            Assert.True(switcher.SendNext());
            Assert.Equal(101, takes.Single().TakeId);
            Assert.Equal(2, takes.Single().Buffer);
            Assert.Single(nexts);

            using (var host = new TcpHostCommStream(Ports.Next(), "127.0.0.1"))
            {
                host.Open();
                var graphics = new RossTalkProtocol(host);
                int seen = 0;
                // Interlocked, because the socket thread raises the event while the test thread
                // polls seen.
                graphics.EventNext += (s, e) => Interlocked.Increment(ref seen);
                using (var endpoint = new RossTalkEndpointFactory().Create(new NetworkOptions { Protocol = Protocols.TCP, AddressOrName = "127.0.0.1", Port = host.Port }))
                {
                    Assert.True(Wait.Until(() => host.HostItems.Count == 1));
                    Assert.True(endpoint.SendNext());
                    Assert.True(Wait.Until(() => seen == 1));
                }
            }
        }

        [Fact]
        public void V1500CommandsAndHeaderOnlyAcks()
        {
            // The controller's own address is 1; SendRunMsg names 5, the sign's address, and a NAK
            // reply is sent back to 1.
            var controller = new V1500Protocol(mocks.ClientMock) { Address = 1 };
            var sign = new V1500Protocol(mocks.HostMock) { Address = 5 };
            V1500RunEventArgs run = null;
            var naks = new List<V1500CommandEventArgs>();
            sign.RunCommandEvent += (s, e) => run = e;
            controller.V1500NakEvent += (s, e) => naks.Add(e);

            Assert.True(controller.SendRunMsg(5, "MSG1", 2, 1));
            Assert.Equal("MSG1", run.MessageName);
            Assert.Equal(2, run.NumRunTimes);

            // A header-only packet, as SendAckNak sends, arrives at once.
            Assert.True(sign.SendData(1, (byte)V1500L1Command.Nak, new byte[0]));
            // An empty payload must decode as empty Data, not null or leftover bytes.
            Assert.Empty(naks.Single().Data);
        }

        [Fact]
        public void OesBasketballPartialTimeoutsDecode()
        {
            var console = new OesProtocol(mocks.ClientMock);
            var board = new OesProtocol(mocks.HostMock);
            var received = new List<OesDataEventArgs>();
            board.EventRxData += (s, e) => received.Add(e);

            // Only the sport code and the "*POSS*BONUS2" part of the decoded text are checked; the
            // other arguments are not asserted one by one.
            Assert.True(console.SendBasketball(false, 5, 30, 2, 45, 40, 3, 2, false, false, 2, 0, 4, 6, 3, 0, 24, false, 0));

            var data = received.Single();
            Assert.Equal(OesSportCode.Basketball, data.SportCode);
            Assert.Contains("*POSS*BONUS2", data.Data);
        }

        [Fact]
        public void ClosedCaptioningBuildsLines()
        {
            var sender = new ClosedCaptioningProtocol(mocks.ClientMock);
            // Short word and line timeouts let the timer-built lines appear well within
            // Wait.Until's five seconds.
            var display = new ClosedCaptioningProtocol(mocks.HostMock) { LineSize = 20, NumberOfLines = 2, WordTimeoutMS = 50, LineTimeoutMS = 100 };
            var lines = new List<string[]>();
            display.EventRxData += (s, e) => { lock (lines) lines.Add(e.Lines); };

            Assert.True(sender.SendData("HELLO WORLD "));
            Assert.True(Wait.Until(() => { lock (lines) return lines.Any(l => string.Join(" ", l).Contains("HELLO WORLD")); }));

            // After the display is disposed, the sender must still report a successful send, and
            // late data must cause no exception.
            display.Dispose();
            Assert.True(sender.SendData("LATE "));
        }

        [Fact]
        public void TvFeedAndBodetDeliverTheirData()
        {
            var feed = new TvFeedProtocol(mocks.ClientMock);
            var tv = new TvFeedProtocol(mocks.HostMock);
            string tvData = null;
            tv.EventRxData += (s, e) => tvData = e.Data;
            feed.SendData("12:00 HOME 3");
            // Contains rather than Equal, so the received text may carry more than the sent
            // string.
            Assert.Contains("12:00 HOME 3", tvData);

            // A separate pair keeps the Bodet bytes away from the TvFeed instances bound to the
            // class's mocks.
            using (var pair = new MockClientHostStreams())
            {
                var scorepad = new BodetProtocol(pair.ClientMock);
                var board = new BodetProtocol(pair.HostMock);
                BodetTxDataEventArgs message = null;
                board.EventRxData += (s, e) => message = e;
                Assert.True(scorepad.SendMessage(7, "SCORE 3-1"));
                Assert.Equal(7, message.MessageId);
                // EndsWith allows the received data to carry a prefix in front of the message
                // text.
                Assert.EndsWith("SCORE 3-1", message.Data);
            }
        }
    }
}
