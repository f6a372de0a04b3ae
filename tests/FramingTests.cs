/*
 * Tests feed raw bytes to a receiving protocol through an opened mock stream and check which
 * events it raises. Most tests first let a sender write a valid packet into one mock and take
 * those bytes from LastTxData. They then split, corrupt or re-address the bytes before
 * EmulateRxData hands them to a second instance on another mock. The asserts require that only
 * whole, valid frames for the receiver's address come through, and that a dropped frame does not
 * block the one after it.
 */
using System.Collections.Generic;
using System.Linq;
using Privifen.CommLib;
using Privifen.CommLib.BodetScorepad;
using Privifen.CommLib.V1500;
using Xunit;

namespace Privifen.Tests
{
    /// <summary>
    /// Frames split across reads, corrupted or overlong, as a receiver meets them.
    /// </summary>
    public class FramingTests
    {
        [Fact]
        public void ErtdPacketSplitIntoSingleBytesArrives()
        {
            var wire = Mocks.Open();
            new ErtdProtocol(wire).ERTDSendData(BufferDestination.DisplayBuffer, UpdateMode.UpdateDisplays, 4, "SPLIT");
            var input = Mocks.Open();
            var sign = new ErtdProtocol(input);
            var data = new List<string>();
            sign.EventRealTimeData += (s, e) => data.Add(e.Data);

            // One byte per call forces the receiver to hold a partial packet across reads; Single
            // then requires that exactly one event fires, after the last byte.
            foreach (byte b in wire.LastTxData)
            {
                input.EmulateRxData(new[] { b });
            }
            Assert.Equal("SPLIT", data.Single());
        }

        [Fact]
        public void V1500BadChecksumIsDroppedAndTheNextPacketArrives()
        {
            var wire = Mocks.Open();
            new V1500Protocol(wire).SendStopMsg(5, "MSG1");
            byte[] good = wire.LastTxData;
            byte[] bad = (byte[])good.Clone();
            // XOR with 0xFF flips all eight bits of the final byte (0x3A becomes 0xC5), so the bad
            // copy differs from the good packet only there.
            bad[bad.Length - 1] ^= 0xFF;

            var input = Mocks.Open();
            var sign = new V1500Protocol(input) { Address = 5 };
            var stops = new List<string>();
            sign.StopCommandEvent += (s, e) => stops.Add(e.MessageName);
            input.EmulateRxData(bad);
            // Checked before the good packet is sent, so a later pass cannot be explained by the
            // bad bytes having been accepted.
            Assert.Empty(stops);
            input.EmulateRxData(good);
            Assert.Equal("MSG1", stops.Single());
        }

        [Fact]
        public void V1500PacketForAnotherAddressIsIgnored()
        {
            var wire = Mocks.Open();
            // Sent to address 6 while the receiver below answers to 5, so no stop event may fire.
            new V1500Protocol(wire).SendStopMsg(6, "MSG1");
            var input = Mocks.Open();
            var sign = new V1500Protocol(input) { Address = 5 };
            int stops = 0;
            sign.StopCommandEvent += (s, e) => stops++;
            input.EmulateRxData(wire.LastTxData);
            Assert.Equal(0, stops);
        }

        [Fact]
        public void BodetFrameWithWrongChecksumIsDropped()
        {
            var wire = Mocks.Open();
            new BodetProtocol(wire).SendMessage(12, "HOME 3");
            byte[] bad = (byte[])wire.LastTxData.Clone();
            // XOR 0x01 flips only the lowest bit, the smallest change that must still fail the
            // check.
            bad[bad.Length - 1] ^= 0x01;

            var input = Mocks.Open();
            var board = new BodetProtocol(input);
            var ids = new List<int>();
            board.EventRxData += (s, e) => ids.Add(e.MessageId);
            input.EmulateRxData(bad);
            input.EmulateRxData(wire.LastTxData);
            Assert.Equal(new[] { 12 }, ids);
        }

        [Fact]
        public void PBusOverlongFrameIsDroppedAndTheNextFrameArrives()
        {
            var input = Mocks.Open();
            var device = new PBusProtocol(input) { Address = 1 };
            var writes = new List<string>();
            device.WriteEvent += (s, e) => writes.Add(e.Data);

            // Forty-six characters with no carriage return; the next assert requires this run to
            // be thrown away rather than joined to the frame that follows.
            input.EmulateRxData(System.Text.Encoding.ASCII.GetBytes("W01001" + new string('X', 40)));
            input.EmulateRxData(System.Text.Encoding.ASCII.GetBytes("W01001ON\r"));
            // Three frames in one read: the first has a G where the others have a digit, and the
            // second carries 17 filler characters; only the third may produce a write.
            input.EmulateRxData(System.Text.Encoding.ASCII.GetBytes("W010G1ON\rW01001" + new string('X', 17) + "\rW01002OFF\r"));
            Assert.Equal(new[] { "ON", "OFF" }, writes);
        }

        [Fact]
        public void FrameStillArrivingOutlivesTheCleanupSpanWhenANewSourceAppears()
        {
            var input = Mocks.Open();
            // Parts arrive 150 ms apart, each gap under the 200 ms span, while the whole frame
            // takes about 450 ms.
            var device = new PBusProtocol(input) { Address = 1, CleanupTimespan = System.TimeSpan.FromMilliseconds(200) };
            var writes = new List<string>();
            device.WriteEvent += (s, e) => writes.Add(e.Data);

            foreach (var part in new[] { "W01", "001", "O" })
            {
                input.EmulateRxData(System.Text.Encoding.ASCII.GetBytes(part));
                System.Threading.Thread.Sleep(150);
            }
            // A byte from another source arrives 150 ms after "O"; the partial "W01001O" from
            // "mock" must survive it, so "N\r" completes "ON".
            input.SourceName = "other";
            input.EmulateRxData(System.Text.Encoding.ASCII.GetBytes("Q"));
            input.SourceName = "mock";
            input.EmulateRxData(System.Text.Encoding.ASCII.GetBytes("N\r"));
            Assert.Equal(new[] { "ON" }, writes);
        }
    }
}
