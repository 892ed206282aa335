/*
 * Builds transceiver frames by hand and checks what the protocol makes of them. Scan feeds byte
 * chunks through one scanner from TransceiverProtocol.CreateScanner, which passes each complete
 * frame to TransceiverProtocol.Parse, and the tests check the typed packets that come out. Other
 * tests run over a TransceiverLink whose core sends mobile messages and answers commands, covering
 * callbacks, acknowledgements, the RF version request and the callback timeout. The last test uses
 * a loopback listener that accepts the connection but never writes, so SendCommand has to time
 * out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion;
using TransceiverStandIn;
using Xunit;

namespace CalvaVo.FieldSoftware.Tests.Radio
{
    public class TransceiverProtocolTests
    {
        // ME frame: 'R' 00 L dest source type payload RSSI CS channel (L = 9 + payload).
        private static byte[] MeFrame(uint source, byte type, byte[] payload, bool breakChecksum = false)
        {
            // L counts the 4-byte destination, the 4-byte source, the type byte and the payload;
            // with the 10-byte MobilePayload, L is 19.
            var bytes = new List<byte> { 0x52, 0x00, (byte)(9 + payload.Length) };
            // The destination is zero; BitConverter writes both addresses in the machine's byte
            // order.
            bytes.AddRange(BitConverter.GetBytes(0u));
            bytes.AddRange(BitConverter.GetBytes(source));
            bytes.Add(type);
            bytes.AddRange(payload);
            // The RSSI slot always holds 0x14; it is included in the checksum below.
            bytes.Add(0x14);
            // The checksum is the low byte of the sum of every byte before it, header included;
            // breakChecksum adds one so the frame fails validation.
            var sum = (byte)bytes.Sum(b => b);
            bytes.Add(breakChecksum ? (byte)(sum + 1) : sum);
            // The channel byte comes after the checksum, is not summed, and is read back as
            // ReceiveChannel.
            bytes.Add(3);
            return bytes.ToArray();
        }

        // ME mobile message payload: status (flags, endpoint type), reading, midnight reading.
        private static readonly byte[] MobilePayload = { 0x40, 0x01, 0x39, 0x30, 0, 0, 0x10, 0x27, 0, 0 };

        /// <summary>
        /// A single scanner receives every chunk, so a frame cut across two chunks has to be joined
        /// by the scanner itself.
        /// </summary>
        private static List<ParsedTransceiverReceivedPacket> Scan(params byte[][] chunks)
        {
            var packets = new List<ParsedTransceiverReceivedPacket>();
            var scanner = TransceiverProtocol.CreateScanner(frame => TransceiverProtocol.Parse(frame, packets.Add));
            foreach (var chunk in chunks)
            {
                scanner.Process(chunk);
            }
            return packets;
        }

        [Fact]
        public void FramesAreFoundWhetherSplitJoinedOrAfterNoise()
        {
            var frame = MeFrame(40123456, 0x0B, MobilePayload);

            // Split: nothing until the last byte arrives.
            Assert.Empty(Scan(frame.Take(7).ToArray()));
            // The first 7 bytes are only the 3 header bytes and part of the destination, so on
            // their own they yield no packet.
            var split = Scan(frame.Take(7).ToArray(), frame.Skip(7).ToArray());
            var mobile = Assert.IsType<MobileMessageReceivedPacket>(Assert.Single(split));
            Assert.Equal(40123456u, mobile.Source);
            // The readings are little-endian: payload bytes 39 30 00 00 give 0x3039 = 12345, and
            // 10 27 00 00 give 0x2710 = 10000.
            Assert.Equal(12345u, mobile.CurrentReading);
            Assert.Equal(10000u, mobile.MidnightReading);
            Assert.Equal((byte)3, mobile.ReceiveChannel);
            Assert.Equal(EndpointType.ADE, mobile.Status.EndpointType);

            // Joined with noise in front, a keep-alive and a CE message in one chunk.
            var keepAlive = new byte[] { 0x4B, 0x00, 0x00 };
            var cePayload = new byte[] { 0x07, 0xF4, 0x3E, 0x01, 0x80, 0x0D, 0x00, 0x04, 0, 0, 0xBA, 0xFF };
            // A CE frame is 'C', a zero byte and the payload length, then the payload and a
            // checksum that sums every byte before it.
            var ce = new List<byte> { 0x43, 0x00, (byte)cePayload.Length };
            ce.AddRange(cePayload);
            ce.Add((byte)ce.Sum(b => b));
            // The three leading bytes match no header and must be skipped before the ME frame is
            // found.
            var joined = Scan(new byte[] { 0x00, 0x13, 0x37 }.Concat(frame).Concat(keepAlive).Concat(ce).ToArray());

            // The noise produces no packet, so exactly three remain.
            Assert.Equal(3, joined.Count);
            Assert.IsType<MobileMessageReceivedPacket>(joined[0]);
            Assert.IsType<KeepAliveReceivedPacket>(joined[1]);
            var ceMessage = Assert.IsType<MobileMessageReceivedPacket>(joined[2]);
            Assert.IsType<CeStatus>(ceMessage.Status);
            Assert.Equal(71234567u, ceMessage.Source);
            Assert.Equal(3456u, ceMessage.CurrentReading);
        }

        [Fact]
        public void AFrameWithABadChecksumIsPassedOnUntypedAndTheNextFrameStillParses()
        {
            var packets = Scan(MeFrame(40123456, 0x0B, MobilePayload, breakChecksum: true), MeFrame(40123458, 0x0B, MobilePayload));

            Assert.Equal(2, packets.Count);
            // A frame that fails its checksum still comes out, but as the base packet type with
            // IsValid false, and scanning continues with the next frame.
            Assert.Equal(typeof(ParsedTransceiverReceivedPacket), packets[0].GetType());
            Assert.False(packets[0].RawPacket.IsValid);
            Assert.IsType<MobileMessageReceivedPacket>(packets[1]);
            Assert.True(packets[1].RawPacket.IsValid);
            Assert.Equal(40123458u, packets[1].Source);
        }

        [Fact]
        public void AMobileMessageFromTheTransceiverArrivesAsATypedPacket()
        {
            using (var link = new TransceiverLink())
            {
                var heard = new List<MobileMessageReceivedPacket>();
                // Counts down once for each mobile packet; the wait below succeeds only after
                // three arrive.
                var all = new CountdownEvent(3);
                link.Protocol.RegisterCallback(packet =>
                {
                    var mobile = packet as MobileMessageReceivedPacket;
                    if (mobile != null)
                    {
                        // The callback can run on another thread than the test, so the list is
                        // locked.
                        lock (heard) heard.Add(mobile);
                        all.Signal();
                    }
                });

                link.Core.SendMobileMessages();

                // Fails instead of hanging if fewer than three mobile packets arrive within 5
                // seconds.
                Assert.True(all.Wait(5000));
                Assert.Contains(heard, p => p.Source == 40123456 && p.Status is MeStatus && p.CurrentReading == 45679);
                Assert.Contains(heard, p => p.Source == 71234567 && p.Status is CeStatus);
            }
        }

        [Fact]
        public void ACommandGetsItsAcknowledgementAndTheEndpointsAnswerComesThrough()
        {
            using (var link = new TransceiverLink())
            {
                var command = new TCommandGenerator(40123456, 0x31);
                // Four zero bytes of padding form the command's payload.
                command.Payload.AddPadding(0, 4);

                // SendCommand blocks until the transceiver's acknowledgement arrives and returns
                // it.
                var ack = Assert.IsType<TransceiverAcknowledgeReceivedPacket>(link.Protocol.SendCommand(command.ToPacket(), 0xFE));
                Assert.Equal(TransceiverAcknowledgementResponse.Ok, ack.Response);

                // The RF details path: the firmware version request through OrionMeRFCommunications.
                var version = new OrionMeRFCommunications(link.Protocol).GetVersion(40123456);
                Assert.NotNull(version);
                Assert.Equal(3, version.Major);
                Assert.Equal(12, version.Minor);

                // No endpoint answers: the caller's timeout action runs after CallbackTimeout.
                var timedOut = new ManualResetEvent(false);
                // No endpoint has this serial, so only the timeout action can run; the value
                // callback is left empty.
                new OrionMeRFCommunications(link.Protocol).GetVersion(40999999, value => { }, () => timedOut.Set());
                // WaitOne takes milliseconds; the extra 4000 allows for delay past
                // CallbackTimeout.
                Assert.True(timedOut.WaitOne(TransceiverProtocol.CallbackTimeout + 4000));
            }
        }

        [Fact]
        public void SendCommandThrowsTimeoutWhenNoAnswerComes()
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                // The accept is started before connecting; the accepted client is disposed at the
                // end and never written to.
                var accept = listener.BeginAcceptTcpClient(null, null);
                using (var protocol = new TransceiverProtocol(new TcpCommunications(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port)))
                using (listener.EndAcceptTcpClient(accept))
                {
                    // The third argument is the wait for an answer; since none comes, a
                    // TimeoutException is expected.
                    Assert.Throws<TimeoutException>(() => protocol.SendCommand(new TCommandGenerator(1, 0x31).ToPacket(), 0xFE, 300));
                }
            }
            finally
            {
                // Stops the listener even when an assertion fails.
                listener.Stop();
            }
        }
    }
}
