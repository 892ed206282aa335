/*
 * Tests the Aquarius packet layer and the cellular V5 IR communications. The first tests check
 * integrity check values, the reading date counted from 2010, and whether packets from
 * AquariusPacketBuilder parse back through AquariusFramingPacket.Create or are rejected when
 * damaged. The last test runs a V5Endpoint on a background thread and drives it with
 * OrionCellularV5IRCommunications over PipeCommunications, which joins the two sides with two
 * PipeStream byte queues, one for each direction. PipeCommunications runs the wake-up sender on
 * any write that comes after a quiet gap, so the first request of a session costs one wake-up.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.Orion.Aquarius;
using CalvaVo.FieldSoftware.Orion.Encryption;
using CalvaVo.FieldSoftware.Orion.Integrity;
using EndpointStandIn;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests.V5
{
    public class AquariusProtocolTests
    {
        /// <summary>
        /// The nine ASCII digits used as the common check input for checksum and CRC algorithms.
        /// </summary>
        private static readonly byte[] CheckInput = Encoding.ASCII.GetBytes("123456789");

        /// <summary>
        /// Worked checksum: the digits are ASCII 49 to 57, which sum to 477; adding one gives 478,
        /// and the byte cast keeps 478 - 256 = 222 (0xDE).
        /// </summary>
        [Fact]
        public void IntegrityKindsCalculateTheirKnownCheckValues()
        {
            // Checksum: byte sum plus one; CRC16 "CE" (CRC-16/EN-13757 check C2B7) and CRC32
            // (standard check CBF43926), each returned low byte first.
            Assert.Equal(new byte[] { (byte)(CheckInput.Sum(b => b) + 1) }, new ChecksumIntegrityStrategy().Calculate(CheckInput));
            Assert.Equal(new byte[] { 0xB7, 0xC2 }, new CRC16IntegrityStrategy().Calculate(CheckInput));
            Assert.Equal(new byte[] { 0x26, 0x39, 0xF4, 0xCB }, new CRC32IntegrityStrategy().Calculate(CheckInput));
        }

        [Fact]
        public void CellularProfileReadsCountTheirTimeFrom2010()
        {
            // The first four bytes hold the reading time in seconds. The other 20 bytes stay zero,
            // which is just enough for the constructor to read a full record.
            var record = new byte[24];
            // On a little-endian host 3600 s is written as 10 0E 00 00, which is one hour after
            // midnight on 1 January 2010.
            BitConverter.GetBytes(3600u).CopyTo(record, 0);
            var read = new OrionCellularProfileRead(new MemoryStream(record));
            Assert.Equal(new DateTime(2010, 1, 1, 1, 0, 0, DateTimeKind.Utc), read.ReadingDate);
        }

        [Fact]
        public void BuiltPacketCarriesModeIntegrityAndLengthAndReadsBackForEachIntegrityKind()
        {
            // Each integrity kind has its own size: 1, 2 and 4 bytes, as the check values above
            // show. This changes both the length byte and the length of the trailer.
            var kinds = new IPacketIntegrityStrategy[] { new ChecksumIntegrityStrategy(), new CRC16IntegrityStrategy(), new CRC32IntegrityStrategy() };
            foreach (var integrity in kinds)
            {
                // Clear-text encryption leaves the payload as written, so the byte-level asserts
                // below can compare it directly.
                var builder = new AquariusPacketBuilder(null, new ClearTextEncryptionStrategy(), integrity);
                builder.Parameters.Add(AquariusDataKey.DeviceID);
                builder.Parameters.Add(AquariusDataKey.CurrentMeterReading, s => s.WriteUInt32(0x01020304));
                var bytes = builder.Build();

                // A5 0F, length word: full mode, integrity id, 4 + 8 payload bytes + integrity.
                int length = 12 + integrity.Size;
                // The fourth byte is the high byte of the word: bit 15 marks full mode and the
                // integrity identifier sits below it.
                Assert.Equal(new byte[] { 0xA5, 0x0F, (byte)length, (byte)((0x8000 | integrity.Identifier) >> 8) }, bytes.Take(4).ToArray());
                // Each full-mode parameter is a two-byte key and a two-byte length, low byte
                // first, followed by the value. DeviceID has no value, so its length is zero, and
                // 0x01020304 is stored as 04 03 02 01.
                Assert.Equal(new byte[] { 0x05, 0x00, 0x00, 0x00, 0x0C, 0x00, 0x04, 0x00, 0x04, 0x03, 0x02, 0x01 }, bytes.Skip(4).Take(12).ToArray());
                // The integrity value is computed over the 16 header and payload bytes and
                // appended as the last bytes of the packet.
                Assert.Equal(integrity.Calculate(bytes.Take(16).ToArray()), bytes.Skip(16).ToArray());

                // Create parses the header, checks the integrity and splits the parameters. The
                // key order must match the order they were added.
                var packet = AquariusFramingPacket.Create(bytes);
                Assert.True(packet.IsValid);
                Assert.False(packet.IsLight);
                Assert.Equal(integrity.Identifier, packet.Integrity.Identifier);
                Assert.Equal(new[] { AquariusDataKey.DeviceID, AquariusDataKey.CurrentMeterReading }, packet.Parameters.Select(p => p.Key).ToArray());
                Assert.Equal(0x01020304u, packet.Parameters[AquariusDataKey.CurrentMeterReading].ReadUInt32());
            }
        }

        [Fact]
        public void BadIntegrityOrOverrunningParameterInvalidatesAndUnknownIntegrityThrows()
        {
            var builder = new AquariusPacketBuilder(null, new ClearTextEncryptionStrategy(), new CRC32IntegrityStrategy());
            builder.Parameters.Add(AquariusDataKey.CurrentMeterReading, s => s.WriteUInt32(45678));
            var bytes = builder.Build();

            // The packet is cloned so that only the corrupted copy changes.
            var corrupt = (byte[])bytes.Clone();
            // Flipping the lowest bit of the last CRC byte is enough to make the stored and
            // computed CRC32 differ.
            corrupt[corrupt.Length - 1] ^= 0x01;
            var bad = AquariusFramingPacket.Create(corrupt);
            Assert.False(bad.CRCValid);
            Assert.False(bad.IsValid);
            // When the integrity fails, the parameters are left unparsed and stay null.
            Assert.Null(bad.Parameters);

            // Light mode (bit 15 clear): one-byte key and length; a value longer than the payload
            // leaves the packet invalid even with a good checksum.
            var light = new byte[] { 0xA5, 0x0F, 0x04, 0x00, 0x0C, 0x09, 0x01, 0x00 };
            // The checksum is computed over the first seven bytes and placed in the last byte, so
            // only the parameter check can fail.
            light[7] = new ChecksumIntegrityStrategy().Calculate(light.Take(7).ToArray())[0];
            var overrun = AquariusFramingPacket.Create(light);
            Assert.True(overrun.CRCValid);
            Assert.True(overrun.IsLight);
            Assert.False(overrun.PayloadParametersValid);
            Assert.False(overrun.IsValid);

            // The high byte 0xB0 sets the full-mode bit together with an identifier that, as the
            // test name states, is an unknown integrity kind, so Create throws instead of
            // returning an invalid packet.
            Assert.Throws<Exception>(() => AquariusFramingPacket.Create(new byte[] { 0xA5, 0x0F, 0x01, 0xB0, 0x00 }));
        }

        [Fact]
        public void CellularV5CommunicationsTalkToTheV5EndpointThroughWakeUpReadsSetsAndANetworkTest()
        {
            var state = V5EndpointState.CreateDefault(70123456, 45678, 1);
            // The short LineInterval and TestStartDelay keep the endpoint's timed output brief
            // enough for a unit test.
            var endpoint = new V5Endpoint(state) { LineInterval = TimeSpan.FromMilliseconds(50), TestStartDelay = TimeSpan.FromMilliseconds(300) };
            using (var link = new PipeCommunications())
            {
                // The endpoint reads what the program writes and writes into the program's read
                // queue. IsBackground lets the test process exit even if Run never returns.
                var server = new Thread(() => endpoint.Run(link.EndpointInput, link.EndpointOutput)) { IsBackground = true };
                server.Start();
                using (var coms = new OrionCellularV5IRCommunications(link))
                {
                    Assert.Equal("70123456", coms.GetSerialNumber(Unit.First));
                    // lastActivity starts at DateTime.MinValue, so the first write is always past
                    // WakeupDelay and triggers exactly one wake-up here.
                    Assert.Equal(1, link.WakeUps);

                    Assert.Equal(SetResponse.Ok, coms.SetCurrentReading(Unit.First, 1234));
                    Assert.Equal(1234u, coms.GetCurrentReading(Unit.First));
                    var status = coms.GetExtendedStatus(Unit.First);
                    Assert.Equal(EndpointType.ADE, status.EndpointType);
                    Assert.True(status.IsCellular());

                    Assert.Equal(SetResponse.Ok, coms.SetNetworkRegistrationTimeout(90));
                    Assert.Equal((ushort)90, coms.GetNetworkRegistrationTimeout());
                    Assert.Equal(SetResponse.Ok, coms.SetOperatingMode(OperatingMode.NetworkSearch));
                    Assert.Equal(OperatingMode.NetworkSearch, coms.GetOperatingMode());

                    // Entering network search starts the session whose status lines the network
                    // test dialog reads.
                    var listener = coms.GetNetworkTestListener();
                    // At most 20 Receive calls are made, null results are skipped, and collection
                    // stops at the shut-down state line.
                    var lines = Enumerable.Range(0, 20).Select(i => listener.Receive()).Where(line => line != null).TakeWhile(line => !line.Contains("NETWORK_STATE_SHUT_DOWN")).ToList();
                    Assert.StartsWith("Meter Read: 1234", lines[0]);
                    Assert.Contains("NETWORK_STATE_POWER_ON", lines);
                    Assert.Contains("NETWORK_STATE_REGISTER", lines);
                    Assert.Contains("NETWORK_STATE_CONNECT", lines);

                    // An endpoint that stops answering leaves the caller without a reply.
                    endpoint.Muted = true;
                    // Once muted, the link's Read gets no bytes within 1500 ms and throws
                    // TimeoutException. ThrowsAny also accepts derived or other exception types.
                    Assert.ThrowsAny<Exception>(() => coms.GetFirmwareVersion());
                }
                // Stop runs after the link's Dispose has closed EndpointInput, which also ends any
                // blocking Read in the endpoint's thread.
                endpoint.Stop();
            }
        }

        /// <summary>
        /// An in-memory link in place of the IR head's serial port: what the program writes is the
        /// endpoint's input and the other way round; reads time out like SerialPort's. A write
        /// after more than WakeupDelay ms of quiet first runs the wake-up sender, as
        /// ConfiguredRawIRSerialCommunications does.
        /// </summary>
        private class PipeCommunications : ISuspendedCommunications
        {
            /// <summary>
            /// This queue is also exposed as EndpointOutput, so the endpoint's writes become the
            /// program's reads.
            /// </summary>
            private readonly PipeStream toProgram = new PipeStream();
            private readonly object locker = new object();
            private IWakeupSender wakeupSender = new NullWakeupSender();
            /// <summary>
            /// Only successful reads update this value, so the wake-up decision measures the time
            /// since the endpoint last sent anything.
            /// </summary>
            private DateTime lastActivity = DateTime.MinValue;

            public PipeCommunications()
            {
                this.EndpointInput = new PipeStream();
                this.EndpointOutput = this.toProgram;
            }

            public PipeStream EndpointInput { get; private set; }
            public Stream EndpointOutput { get; private set; }
            public int WakeUps { get; private set; }

            public string Address { get { return "pipe"; } }
            public object Locker { get { return this.locker; } }
            public int WakeupDelay { get; set; }
            public IWakeupSender WakeupSender { set { this.wakeupSender = value; } }

            /// <summary>
            /// Read throws on a timeout, so this never returns the zero left in an unfilled buffer.
            /// </summary>
            public int ReadByte()
            {
                var buffer = new byte[1];
                this.Read(buffer, 0, 1);
                return buffer[0];
            }

            public int Read(byte[] buffer, int offset, int count)
            {
                // Waits up to 1500 ms for the first byte, then takes whatever is already queued,
                // up to count bytes.
                int n = this.toProgram.Read(buffer, offset, count, 1500);
                if (n == 0) throw new TimeoutException();
                this.lastActivity = DateTime.UtcNow;
                return n;
            }

            public void Write(byte[] buffer)
            {
                // If WakeupDelay is left at 0, any gap of more than one millisecond since the last
                // read causes a wake-up.
                if ((DateTime.UtcNow - this.lastActivity).TotalMilliseconds > this.WakeupDelay)
                {
                    this.WakeUps++;
                    // The sender gets Raw, whose Write skips this check, so the wake-up exchange
                    // cannot trigger another wake-up. Its reads still update lastActivity.
                    if (!this.wakeupSender.Wakeup(new Raw(this))) throw new ApplicationException("no wake-up reply");
                }
                this.EndpointInput.Write(buffer, 0, buffer.Length);
            }

            public event EventHandler ConnectionClosed { add { } remove { } }
            public event EventHandler<EventArgs<byte[]>> DataReceived { add { } remove { } }

            public void Dispose()
            {
                // Only the endpoint's input is closed. The endpoint's blocking Read then returns 0
                // and it can see the end of input.
                this.EndpointInput.Close();
            }

            /// <summary>The link without the wake-up, as the wake-up sender gets it.</summary>
            private class Raw : IRawCommunications
            {
                private readonly PipeCommunications link;
                public Raw(PipeCommunications link) { this.link = link; }
                public string Address { get { return this.link.Address; } }
                public object Locker { get { return this.link.Locker; } }
                public int ReadByte() { return this.link.ReadByte(); }
                public int Read(byte[] buffer, int offset, int count) { return this.link.Read(buffer, offset, count); }
                /// <summary>
                /// This writes straight to the endpoint, without the quiet-gap check in
                /// PipeCommunications.Write.
                /// </summary>
                public void Write(byte[] buffer) { this.link.EndpointInput.Write(buffer, 0, buffer.Length); }
                public event EventHandler ConnectionClosed { add { } remove { } }
                public event EventHandler<EventArgs<byte[]>> DataReceived { add { } remove { } }
                /// <summary>
                /// Does nothing, so a sender that disposes its link leaves the shared pipe open.
                /// </summary>
                public void Dispose() { }
            }
        }

        /// <summary>One-way in-memory byte pipe; Read blocks until data arrives or the pipe is closed.</summary>
        private class PipeStream : Stream
        {
            /// <summary>
            /// The default BlockingCollection is backed by a ConcurrentQueue, so bytes come out in
            /// the order they were written.
            /// </summary>
            private readonly BlockingCollection<byte> bytes = new BlockingCollection<byte>();

            public int Read(byte[] buffer, int offset, int count, int timeout)
            {
                byte b;
                // Returns 0 when no byte arrives within the timeout, which the caller turns into a
                // TimeoutException.
                if (!this.bytes.TryTake(out b, timeout)) return 0;
                int n = 0;
                buffer[offset + n++] = b;
                while (n < count && this.bytes.TryTake(out b)) buffer[offset + n++] = b;
                return n;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                byte b;
                try
                {
                    // Take blocks without a limit. It throws InvalidOperationException once Close
                    // has run and the queue is empty, and that is reported as 0, the end of the
                    // stream.
                    b = this.bytes.Take();
                }
                catch (InvalidOperationException)
                {
                    return 0;
                }
                int n = 0;
                buffer[offset + n++] = b;
                while (n < count && this.bytes.TryTake(out b)) buffer[offset + n++] = b;
                return n;
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                // After Close, Add throws InvalidOperationException, so writes to a closed pipe
                // fail instead of being lost.
                for (int i = offset; i < offset + count; i++) this.bytes.Add(buffer[i]);
            }

            public override void Close()
            {
                // CompleteAdding lets readers drain the bytes still queued before they see the end
                // of the stream.
                this.bytes.CompleteAdding();
                base.Close();
            }

            public override bool CanRead { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return true; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
        }
    }
}
