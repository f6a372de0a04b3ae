/*
 * Tests each CommLib transport against a peer on this machine, sending through the stream's own
 * API. Arrival is seen through RxDataEvent handlers, a plain socket, the file itself or an HTTP
 * listener. Collect appends each payload as ASCII under a lock, since the handler may run on
 * another thread while the test polls. Got then polls through Wait.Until until the joined text
 * contains the expected string. Ports come from Ports.Next, each one free just before the test
 * binds it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Privifen.CommLib;
using Xunit;

namespace Privifen.Tests
{
    /// <summary>
    /// Each transport carries data to its peer on this machine: loopback, a temp file, a local web server.
    /// </summary>
    public class TransportTests
    {
        static List<string> Collect(CommStreamBase stream)
        {
            var received = new List<string>();
            stream.RxDataEvent += (s, e) => { lock (received) received.Add(Encoding.ASCII.GetString(e.Data)); };
            return received;
        }

        /// <summary>
        /// Joining the chunks before searching lets text split across receives still match, so
        /// "SCO" then "RE 1" gives "SCORE 1".
        /// </summary>
        static bool Got(List<string> received, string text) => Wait.Until(() => { lock (received) return string.Concat(received).Contains(text); });

        [Fact]
        public void UdpFromFactoryReachesLoopbackListener()
        {
            int port = Ports.Next();
            using (var listener = new UdpCommStream(port) { AddressBind = "127.0.0.1" })
            using (var sender = new TransportStreamFactory().Create(new NetworkOptions { Protocol = Protocols.UDP, AddressOrName = "localhost", Port = port }))
            {
                // A handler that throws once must not stop the data that follows.
                int errors = 0;
                // Byte 6 is the digit after "SCORE ", so only the "SCORE 0" datagram makes this
                // handler throw.
                listener.RxDataEvent += (s, e) => { if (e.Data[6] == (byte)'0') throw new InvalidOperationException(); };
                listener.ErrorEvent += (s, e) => errors++;
                var received = Collect(listener);
                Assert.True(listener.Open());
                Assert.True(sender.Open());
                // The factory turned "localhost" into the IPv4 loopback address the UDP stream
                // sends to.
                Assert.Equal("127.0.0.1", ((UdpCommStream)sender).AddressSend);
                Assert.True(sender.SendData(Encoding.ASCII.GetBytes("SCORE 0")));
                // Exactly one ErrorEvent must come from the throw before the second datagram is
                // sent and expected to arrive.
                Assert.True(Wait.Until(() => errors == 1));
                Assert.True(sender.SendData(Encoding.ASCII.GetBytes("SCORE 1")));
                Assert.True(Got(received, "SCORE 1"));
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TcpClientAndHostTalkBothWays(bool longLived)
        {
            int port = Ports.Next();
            using (var host = new TcpHostCommStream(port, "127.0.0.1"))
            using (CommStreamBase client = longLived ? new TcpClientLongLivedCommStream(port, "127.0.0.1") : (CommStreamBase)new TcpClientCommStream(port, "127.0.0.1"))
            {
                var atHost = Collect(host);
                var atClient = Collect(client);
                Assert.True(host.Open());
                // Open is called again and again until it returns true or five seconds pass,
                // rather than once.
                Assert.True(Wait.Until(() => client.Open()));
                // The host must list the accepted client in HostItems before it sends, so that
                // "DOWN" has a client to reach.
                Assert.True(Wait.Until(() => host.HostItems.Count == 1));

                Assert.True(client.SendData(Encoding.ASCII.GetBytes("UP")));
                Assert.True(Got(atHost, "UP"));
                Assert.True(host.SendData(Encoding.ASCII.GetBytes("DOWN")));
                Assert.True(Got(atClient, "DOWN"));
            }
        }

        [Fact]
        public void TcpClientConnectsAgainAfterThePeerCloses()
        {
            int port = Ports.Next();
            // A plain TcpListener acts as the peer, so the test decides when the connection is
            // accepted and closed.
            var peer = new TcpListener(IPAddress.Loopback, port);
            peer.Start();
            try
            {
                using (var client = new TcpClientCommStream(port, "127.0.0.1"))
                {
                    Assert.True(client.Open());
                    // Accepting and at once closing the server side is what the client must detect
                    // as the peer closing.
                    peer.AcceptTcpClient().Close();
                    Assert.True(Wait.Until(() => !client.IsOpen()));

                    // SendData on the closed client must connect again, and the second
                    // AcceptTcpClient takes that new connection.
                    Assert.True(client.SendData(Encoding.ASCII.GetBytes("AGAIN")));
                    using (var second = peer.AcceptTcpClient())
                    {
                        var buffer = new byte[5];
                        Assert.Equal(5, second.GetStream().Read(buffer, 0, 5));
                        Assert.Equal("AGAIN", Encoding.ASCII.GetString(buffer));
                    }
                }
            }
            finally
            {
                // Stopping in finally frees the port even when an assertion fails.
                peer.Stop();
            }
        }

        [Fact]
        public void MulticastHostReachesClient()
        {
            int port = Ports.Next();
            using (var client = new MulticastClientCommStream(port, "239.255.1.2") { AddressBind = "0.0.0.0" })
            using (var host = new MulticastHostCommStream(port, "239.255.1.2"))
            {
                var received = Collect(client);
                // The client opens before the host sends, so it is in the group when "GROUP" goes
                // out.
                Assert.True(client.Open());
                Assert.True(host.Open());
                Assert.True(host.SendData(Encoding.ASCII.GetBytes("GROUP")));
                Assert.True(Got(received, "GROUP"));
            }
        }

        [Fact]
        public void FileStreamWritesAndReads()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            using (var writer = new FileCommStream(new Uri(path)) { ReadingFile = false })
            using (var reader = new FileCommStream(new Uri(path)) { ReadingFile = true, RefreshRate = 50 })
            {
                var received = Collect(reader);
                Assert.True(writer.Open());
                Assert.True(writer.SendData(Encoding.ASCII.GetBytes("CLOCK 12:00")));
                // The text is already on disk when SendData returns.
                Assert.Equal("CLOCK 12:00", File.ReadAllText(path));
                // The reader opens after the file has content and must deliver it, polling every
                // 50 ms as RefreshRate sets.
                Assert.True(reader.Open());
                Assert.True(Got(received, "CLOCK 12:00"));

                // Write-on-change compares contents, so a refilled array is written again.
                var clock = Encoding.ASCII.GetBytes("CLOCK 12:00");
                Assert.True(writer.SendData(clock));
                // Overwrites bytes 6 to 10 of the same array in place, turning "CLOCK 12:00" into
                // "CLOCK 12:01" with no new array.
                Encoding.ASCII.GetBytes("12:01", 0, 5, clock, 6);
                Assert.True(writer.SendData(clock));
                Assert.Equal("CLOCK 12:01", File.ReadAllText(path));
            }
            File.Delete(path);
        }

        [Fact]
        public void FileStreamWithMissingFolderRetries()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            using (var reader = new FileCommStream(new Uri(Path.Combine(folder, "data.txt"))) { ReadingFile = true, ReOpenOnError = true })
            {
                var states = new List<bool>();
                reader.PathExistsStateChangedEvent += (s, e) => states.Add(e.Exists);
                // Open fails for the missing folder and raises one "not exists" state change.
                Assert.False(reader.Open());
                Assert.False(reader.DirectoryExists);
                Assert.Equal(new[] { false }, states);
                // The retry is pending: the stream waits to re-open.
                Assert.True(reader.IsOpen());
            }
        }

        [Fact]
        public void WebClientUploadsToLocalServer()
        {
            int port = Ports.Next();
            WebRequest.DefaultWebProxy = new WebProxy();
            using (var server = new HttpListener())
            {
                server.Prefixes.Add($"http://127.0.0.1:{port}/");
                server.Start();
                // The context is requested before the stream opens, so the listener is waiting
                // when the upload comes.
                var request = server.GetContextAsync();
                using (var stream = new WebClientCommStream(new Uri($"http://127.0.0.1:{port}/rtd.txt")) { ReadingFile = false })
                {
                    Assert.True(stream.Open());
                    Assert.True(stream.SendData(Encoding.ASCII.GetBytes("HOME 3")));
                    // Waits at most 5000 ms for the request to arrive.
                    Assert.True(request.Wait(5000));
                    var context = request.Result;
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    context.Response.Close();
                    Assert.Equal("/rtd.txt", context.Request.Url.AbsolutePath);
                    Assert.Equal("HOME 3", body);
                }
            }
        }

        [Fact]
        public async Task CompositeFansOut()
        {
            var a = new MockCommStream { SourceName = "a" };
            var b = new MockCommStream { SourceName = "b" };
            a.Open();
            b.Open();
            using (var composite = new CompositeCommStream(new CommStreamBase[] { a, b }, "both"))
            {
                var sent = new List<string>();
                composite.TxDataEvent += (s, e) => sent.Add(e.Source);
                // LastTxData keeps only the newest payload, so both mocks holding { 2 } after the
                // async send shows each inner stream got it.
                Assert.True(composite.SendData(new byte[] { 1 }));
                Assert.True(await composite.SendDataAsync(new byte[] { 2 }));
                Assert.Equal(new byte[] { 2 }, a.LastTxData);
                Assert.Equal(new byte[] { 2 }, b.LastTxData);
                // TxDataEvent fires once per send with the composite's own name: two sends give
                // two "both" entries, not one per inner stream.
                Assert.Equal(new[] { "both", "both" }, sent);
            }
        }

        [Fact]
        public void FactoryBuildsEachTransport()
        {
            var factory = new TransportStreamFactory();
            // A TCP protocol yields a client stream whose AddressConnect is the given address.
            var tcp = (TcpClientCommStream)factory.Create(new NetworkOptions { Protocol = Protocols.TCP, AddressOrName = "127.0.0.1", Port = 5000 });
            Assert.Equal("127.0.0.1", tcp.AddressConnect);
            Assert.IsType<TcpHostCommStream>(factory.Create(new NetworkOptions { Protocol = Protocols.TCP_Host, Port = 5000 }));
            // SerialOptions.BaudRate shows up as the stream's Baud.
            var serial = (SerialCommStream)factory.Create(new SerialOptions { ComPort = "COM3", BaudRate = 9600 });
            Assert.Equal(9600, serial.Baud);
        }

        [Fact]
        public void MockStreamsNumberTheirPorts()
        {
            var first = new MockCommStream { SourceName = "m" };
            var second = new MockCommStream { SourceName = "m" };
            // Two mocks with the same SourceName still get different simulated port numbers.
            Assert.NotEqual(first.SimulatedPortNumber, second.SimulatedPortNumber);
            var sources = new List<string>();
            second.RxDataEvent += (s, e) => sources.Add(e.Source);
            second.Open();
            second.EmulateRxData(new byte[] { 1 });
            // The event source joins name and number, so "m" and port n give "m:n".
            Assert.Equal("m:" + second.SimulatedPortNumber, sources.Single());
        }

        [Fact]
        public void PortStateFollowsOpenActivityAndErrors()
        {
            string missing = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "data.txt");
            using (var file = new FileCommStream(new Uri(missing)) { ReadingFile = true })
            {
                Assert.Equal(ErtdPortState.Idle, file.CurrentPortState);
                Assert.False(file.Open());
                // With its folder missing, a reading file stream goes from Idle to ErrorConnecting
                // on Open, with a message explaining why.
                Assert.Equal(ErtdPortState.ErrorConnecting, file.CurrentPortState);
                Assert.StartsWith("The directory does not exist", file.CurrentErrorMessage);
            }

            // A UDP stream with only AddressSend set opens as a sender.
            using (var udp = new UdpCommStream(Ports.Next()) { AddressSend = "127.0.0.1" })
            {
                var states = new List<ErtdPortState>();
                int txActivity = 0;
                udp.PortStateEvent += (s, e) => states.Add(e.State);
                udp.TxActivityEvent += (s, e) => txActivity++;
                Assert.True(udp.Open());
                Assert.True(udp.SendData(new byte[] { 1 }));
                udp.Close();
                // Distinct drops repeated states, so the check is only that Senders came before
                // PortClosed with nothing else between.
                Assert.Equal(new[] { ErtdPortState.Senders, ErtdPortState.PortClosed }, states.Distinct().ToArray());
                // One send raises exactly one TxActivityEvent.
                Assert.Equal(1, txActivity);
            }
        }
    }
}
