// Stand-in for an Orion CE endpoint's IR side: reads CE IR requests from one stream and writes the
// replies to another, answering from CeEndpointState. Command types, request bodies and reply
// lengths follow OrionCeIRCommunications (and OrionCeWakeUpSender for the wake-up).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace EndpointStandIn
{
    /// <summary>
    /// The CE endpoint. Run() serves one input/output stream pair until the input ends or Stop()
    /// is called; Process() answers one request (type and body) with the bytes to send.
    /// </summary>
    /// <remarks>
    /// Commands (body addresses are u32 LE):
    /// 01 identity, no body: 10 bytes = 00 00, serial u24, status, reading u24, serial high byte.
    /// 08 read memory: address, count: count bytes.
    /// 09 write memory: address, data: 78 alone (Set reply).
    /// 0B pause radio, no body: mode 88 (wake on consumption); 78 alone.
    /// 0C profile: start u16, count u16: a header reply (L=4, interval word, entry count), then
    ///    for count &gt; 0 frames of entries start, start-1, ... down to 1 (at most count).
    /// The wake-up is a burst of zeros ahead of an ordinary request (the status read).
    /// </remarks>
    public class CeEndpoint
    {
        /// <summary>Most entries per profile frame; L = 6 + 3 * (n - 1) stays in one byte.</summary>
        public const int EntriesPerFrame = 24;

        /// <summary>A run of this many zero bytes counts as a wake-up (OrionCeWakeUpSender sends 1000).</summary>
        public const int WakeUpZeros = 100;

        private readonly CeEndpointState state;
        private volatile bool stopped;
        private DateTime awakeUntil = DateTime.MinValue;

        public CeEndpoint(CeEndpointState state)
        {
            this.state = state;
            this.FrameGap = TimeSpan.FromMilliseconds(50);
            this.AwakeTime = TimeSpan.FromSeconds(10);
        }

        /// <summary>A request ends when no byte came for this long (CE requests carry no length).</summary>
        public TimeSpan FrameGap { get; set; }

        /// <summary>When true, requests are ignored unless a wake-up came within AwakeTime.</summary>
        public bool RequireWakeup { get; set; }

        public TimeSpan AwakeTime { get; set; }

        /// <summary>The CRC of this many next replies with data is sent wrong (one bit flipped).</summary>
        public int BadCrcReplies { get; set; }

        /// <summary>Receives one line per request/reply; null for silence.</summary>
        public TextWriter Log { get; set; }

        public CeEndpointState State { get { return this.state; } }

        public void Stop()
        {
            this.stopped = true;
        }

        #region Serving a stream pair

        public void Run(Stream input, Stream output)
        {
            var bytes = EndpointIO.StartReader(input, () => this.stopped, this.Write, "EndpointStandIn CE reader");

            int zeros = 0;
            while (!this.stopped)
            {
                int b;
                if (!bytes.TryTake(out b, 200)) continue;
                if (b < 0) break;
                if (b == 0)
                {
                    if (++zeros == WakeUpZeros)
                    {
                        this.awakeUntil = DateTime.UtcNow + this.AwakeTime;
                        this.Write("wake-up (" + WakeUpZeros + " zeros)");
                    }
                    continue;
                }
                zeros = 0;
                if (b != CeIRFrame.RequestHeader) continue;   // line noise

                var frame = new List<byte> { (byte)b };
                int next;
                while (bytes.TryTake(out next, this.FrameGap))
                {
                    if (next < 0) { this.stopped = true; break; }
                    frame.Add((byte)next);
                }
                this.HandleFrame(frame.ToArray(), output);
            }
        }

        private void HandleFrame(byte[] frame, Stream output)
        {
            string request = "request " + MeEndpointState.Hex(frame);
            if (frame.Length < 4)
            {
                this.Write(request + " -> too short, no answer");
                return;
            }
            ushort expected = CeIRFrame.Crc(frame, 3, frame.Length - 3);
            ushort got = (ushort)(frame[1] << 8 | frame[2]);
            if (expected != got)
            {
                // The program has no NAK for CE: it times out and sends the request again.
                this.Write(request + " -> CRC " + got.ToString("X4") + " expected " + expected.ToString("X4") + ", no answer");
                return;
            }
            if (this.RequireWakeup && DateTime.UtcNow > this.awakeUntil)
            {
                this.Write(request + " -> asleep, no answer");
                return;
            }

            var body = new byte[frame.Length - 4];
            Array.Copy(frame, 4, body, 0, body.Length);
            byte[] reply = this.Process(frame[3], body);
            if (reply == null)
            {
                this.Write(request + " -> no answer");
                return;
            }
            this.awakeUntil = DateTime.UtcNow + this.AwakeTime;
            if (this.BadCrcReplies > 0 && reply.Length > 3)
            {
                this.BadCrcReplies--;
                reply[2] ^= 0x01;
                request += " (CRC spoiled)";
            }
            EndpointIO.Send(output, reply);
            this.Write(request + " -> reply " + MeEndpointState.Hex(reply));
        }

        private void Write(string line)
        {
            EndpointIO.Log(this.Log, line);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Answers one request: every byte to send (one or more replies), or null for no answer
        /// (unknown command, wrong body, address outside memory).
        /// </summary>
        public byte[] Process(byte type, byte[] body)
        {
            body = body ?? new byte[0];
            lock (this.state.Locker)
            {
                switch (type)
                {
                    case 0x01: return body.Length == 0 ? CeIRFrame.BuildReply(this.Identity()) : null;
                    case 0x08: return this.ReadMemory(body);
                    case 0x09: return this.WriteMemory(body);
                    case 0x0B:
                        if (body.Length != 0) return null;
                        this.state.Mode = 0x88;
                        this.Saved("radio paused");
                        return CeIRFrame.SetReply();
                    case 0x0C: return body.Length == 4 ? this.Profile(U16(body, 0), U16(body, 2)) : null;
                    default: return null;
                }
            }
        }

        /// <summary>GetSerialNumber / GetReading: serial low 24 bits at 2, reading at 6, serial high byte at 9.</summary>
        private byte[] Identity()
        {
            uint serial = this.state.SerialNumber, reading = this.state.Reading;
            return new byte[]
            {
                0, 0,
                (byte)serial, (byte)(serial >> 8), (byte)(serial >> 16),
                this.state.Status,
                (byte)reading, (byte)(reading >> 8), (byte)(reading >> 16),
                (byte)(serial >> 24),
            };
        }

        private byte[] ReadMemory(byte[] body)
        {
            if (body.Length != 5) return null;
            uint address = U32(body, 0);
            if (!this.state.InRange(address, body[4])) return null;
            return CeIRFrame.BuildReply(this.state.Read(address, body[4]));
        }

        private byte[] WriteMemory(byte[] body)
        {
            if (body.Length < 5) return null;
            uint address = U32(body, 0);
            var data = new byte[body.Length - 4];
            Array.Copy(body, 4, data, 0, data.Length);
            if (!this.state.InRange(address, data.Length)) return null;
            this.state.Write(address, data);
            string what = address == CeEndpointState.HighPowerAddress ? "high power on" : "memory written";
            this.Saved(what + " at " + address.ToString("X3") + ": " + MeEndpointState.Hex(data));
            return CeIRFrame.SetReply();
        }

        /// <summary>
        /// The header (what GetProfileInterval / GetProfileReadsCount read), then for count &gt; 0
        /// frames of CRC, L, start entry number u16, entry start as u32 (bits 0..27 reading,
        /// 31 tamper, 30 leak), then 3-byte deltas (20-bit signed consumption) for start-1, ...
        /// </summary>
        private byte[] Profile(int start, int count)
        {
            var all = new MemoryStream();
            ushort word = this.state.ProfileIntervalWord, entries = this.state.ProfileCount;
            var header = CeIRFrame.BuildReply(new byte[] { 4, (byte)word, (byte)(word >> 8), (byte)entries, (byte)(entries >> 8) });
            all.Write(header, 0, header.Length);

            int last = Math.Max(1, start - count + 1);
            if (start > entries) start = entries;
            for (int first = start; count > 0 && first >= last; first -= EntriesPerFrame)
            {
                int n = Math.Min(EntriesPerFrame, first - last + 1);
                var data = new MemoryStream();
                data.WriteByte((byte)(6 + 3 * (n - 1)));
                data.WriteByte((byte)first);
                data.WriteByte((byte)(first >> 8));
                uint absolute = this.state.ProfileReading(first) & 0x0FFFFFFF;
                data.Write(new[] { (byte)absolute, (byte)(absolute >> 8), (byte)(absolute >> 16), (byte)(absolute >> 24) }, 0, 4);
                for (int k = first - 1; k > first - n; k--)
                {
                    int delta = (int)this.state.ProfileReading(k) - (int)this.state.ProfileReading(k + 1);
                    uint raw = (uint)delta & 0x000FFFFF;
                    data.WriteByte((byte)raw);
                    data.WriteByte((byte)(raw >> 8));
                    data.WriteByte((byte)(raw >> 16));
                }
                var frame = CeIRFrame.BuildReply(data.ToArray());
                all.Write(frame, 0, frame.Length);
            }
            return all.ToArray();
        }

        private void Saved(string what)
        {
            this.Write(what);
            this.state.Save();
        }

        private static uint U32(byte[] data, int index)
        {
            return (uint)(data[index] | data[index + 1] << 8 | data[index + 2] << 16 | data[index + 3] << 24);
        }

        private static int U16(byte[] data, int index)
        {
            return data[index] | data[index + 1] << 8;
        }

        #endregion
    }
}
