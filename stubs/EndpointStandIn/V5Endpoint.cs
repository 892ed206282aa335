// Stand-in for an Orion cellular V5 (LTE) endpoint's IR side: reads Aquarius packets from one
// stream and writes the replies to another, answering from V5EndpointState as
// OrionCellularV5IRCommunications expects (a Get is a key with no value and is answered with the
// key and its value; a Set is a key with a value and is answered with an ExtendedAcknowledge entry
// of key and status), and sends the modem status lines of a network test as DebugOutput packets
// (the lines NetworkTestDialogPresenter reads).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace EndpointStandIn
{
    /// <summary>
    /// The V5 endpoint. Run() serves one input/output stream pair until the input ends or Stop()
    /// is called; Process() answers one request's parameters and is what tests can call directly.
    /// </summary>
    public class V5Endpoint
    {
        private readonly V5EndpointState state;
        private readonly Queue<string> pendingLines = new Queue<string>();
        private volatile bool stopped;
        private volatile bool muted;
        private DateTime nextLineAt = DateTime.MaxValue;
        private V5Integrity lastIntegrity = V5Integrity.Crc16;
        private bool lastLittleEndian = true;
        private int answered;

        public V5Endpoint(V5EndpointState state)
        {
            this.state = state;
            this.InterByteTimeout = TimeSpan.FromSeconds(1);
            this.LineInterval = TimeSpan.FromSeconds(1);
            this.TestStartDelay = TimeSpan.FromSeconds(2);
        }

        public V5EndpointState State { get { return this.state; } }

        /// <summary>Longest gap between two bytes of one packet before the partial packet is dropped.</summary>
        public TimeSpan InterByteTimeout { get; set; }

        /// <summary>Gap between two network test lines.</summary>
        public TimeSpan LineInterval { get; set; }

        /// <summary>Wait between the start of a network test and its first line.</summary>
        public TimeSpan TestStartDelay { get; set; }

        /// <summary>Integrity of replies; null answers with the request's own kind.</summary>
        public V5Integrity? ReplyIntegrity { get; set; }

        /// <summary>After this many answered packets the endpoint goes mute (0: never).</summary>
        public int MuteAfter { get; set; }

        /// <summary>A mute endpoint answers nothing (no wake-up reply, no packets, no test lines).</summary>
        public bool Muted
        {
            get { return this.muted; }
            set { this.muted = value; this.Write(value ? "muted" : "answering again"); }
        }

        /// <summary>Receives one line per request/reply; null for silence.</summary>
        public TextWriter Log { get; set; }

        public void Stop()
        {
            this.stopped = true;
        }

        #region Serving a stream pair

        /// <summary>
        /// Serves packets from input, writing replies to output, until the input ends or Stop() is
        /// called. Outside a packet, 95 is the wake-up (answered with V5Frame.WakeUpReply) and
        /// other bytes (the wake-up's zeros, line noise) are skipped.
        /// </summary>
        public void Run(Stream input, Stream output)
        {
            var bytes = EndpointIO.StartReader(input, () => this.stopped, this.Write, "V5 stand-in reader");

            while (!this.stopped)
            {
                int b;
                if (!bytes.TryTake(out b, 100))
                {
                    this.SendDueLine(output);
                    continue;
                }
                if (b < 0) break;
                if (b == MeIRFrame.WakeUpByte)
                {
                    if (this.muted) { this.Write("wake-up -> mute, no answer"); continue; }
                    this.Send(output, V5Frame.WakeUpReply(), "wake-up");
                    continue;
                }
                if (b != V5Frame.Header) continue;

                // A5, endian byte, two length bytes, then (length word & 0xFFF) bytes.
                var head = new byte[4];
                head[0] = V5Frame.Header;
                bool complete = true;
                for (int i = 1; i < 4 && complete; i++)
                {
                    int next = this.Next(bytes);
                    if (next < 0) { complete = false; if (next == -1) this.stopped = true; }
                    else head[i] = (byte)next;
                }
                if (!complete || (head[1] != V5Frame.LittleEndianMark && head[1] != V5Frame.BigEndianMark))
                {
                    this.Write("not a packet start: " + MeEndpointState.Hex(head));
                    continue;
                }
                bool little = head[1] == V5Frame.LittleEndianMark;
                int length = (int)(V5Frame.ReadNumber(head, 2, 2, little) & 0xFFF);
                var frame = new byte[4 + length];
                Array.Copy(head, frame, 4);
                for (int i = 0; i < length; i++)
                {
                    int next = this.Next(bytes);
                    if (next < 0) { complete = false; if (next == -1) this.stopped = true; break; }
                    frame[4 + i] = (byte)next;
                }
                if (!complete)
                {
                    this.Write("incomplete packet dropped: " + MeEndpointState.Hex(frame));
                    continue;
                }
                this.HandleFrame(frame, output);
            }
        }

        /// <summary>Next byte, -1 at end of input, -2 on inter-byte timeout.</summary>
        private int Next(BlockingCollection<int> bytes)
        {
            int b;
            if (!bytes.TryTake(out b, this.InterByteTimeout)) return -2;
            return b;
        }

        private void HandleFrame(byte[] frame, Stream output)
        {
            string request = "request " + MeEndpointState.Hex(frame);
            var packet = V5Frame.Parse(frame);
            if (packet == null)
            {
                this.Write(request + " -> unknown integrity kind or length, no answer");
                return;
            }
            if (this.muted)
            {
                this.Write(request + " -> mute, no answer");
                return;
            }
            this.lastIntegrity = packet.Integrity;
            this.lastLittleEndian = packet.LittleEndian;

            List<V5Parameter> reply;
            if (!packet.IntegrityValid)
            {
                reply = new List<V5Parameter> { new V5Parameter(V5Keys.PacketAcknowledge, V5EndpointState.U16(V5Keys.IntegrityError)) };
                request += " (bad " + packet.Integrity + ")";
            }
            else if (!packet.ParametersValid)
            {
                reply = new List<V5Parameter> { new V5Parameter(V5Keys.PacketAcknowledge, V5EndpointState.U16(V5Keys.PacketFormatError)) };
                request += " (parameter runs past the payload)";
            }
            else
            {
                request += " [" + string.Join(" ", packet.Parameters.Select(p => p.ToString()).ToArray()) + "]";
                reply = this.Process(packet.Parameters);
            }
            if (reply.Count == 0)
            {
                this.Write(request + " -> no answer");
                return;
            }
            this.SendPacket(output, reply, packet.Integrity, packet.LittleEndian, packet.FullMode, request);
            if (this.MuteAfter > 0 && ++this.answered >= this.MuteAfter)
            {
                this.Muted = true;
            }
        }

        private void SendPacket(Stream output, List<V5Parameter> parameters, V5Integrity integrity, bool littleEndian, bool fullMode, string what)
        {
            var bytes = V5Frame.Build(parameters, this.ReplyIntegrity ?? integrity, littleEndian, fullMode);
            this.Send(output, bytes, what);
            lock (this.pendingLines)
            {
                // Keep a test line from landing between a request and the reply the program waits for.
                if (this.pendingLines.Count > 0 && this.nextLineAt < DateTime.UtcNow.AddMilliseconds(500))
                {
                    this.nextLineAt = DateTime.UtcNow.AddMilliseconds(500);
                }
            }
        }

        private void Send(Stream output, byte[] bytes, string what)
        {
            EndpointIO.Send(output, bytes);
            this.Write(what + " -> reply " + MeEndpointState.Hex(bytes));
        }

        private void SendDueLine(Stream output)
        {
            string line = null;
            lock (this.pendingLines)
            {
                if (this.pendingLines.Count == 0 || DateTime.UtcNow < this.nextLineAt) return;
                line = this.pendingLines.Dequeue();
                this.nextLineAt = this.pendingLines.Count > 0 ? DateTime.UtcNow + this.LineInterval : DateTime.MaxValue;
            }
            if (this.muted) return;
            var parameters = new List<V5Parameter> { new V5Parameter(V5Keys.DebugOutput, V5EndpointState.Text(line)) };
            this.SendPacket(output, parameters, this.lastIntegrity, this.lastLittleEndian, true, "network test line \"" + line + "\"");
        }

        private void Write(string line)
        {
            EndpointIO.Log(this.Log, line);
        }

        #endregion

        #region Network test

        /// <summary>Lines waiting to be sent by Run().</summary>
        public int PendingLineCount
        {
            get { lock (this.pendingLines) return this.pendingLines.Count; }
        }

        /// <summary>
        /// Queues the modem status lines of one network session, sent by Run() one per
        /// LineInterval after TestStartDelay.
        /// </summary>
        public void StartNetworkTest(string outcome)
        {
            var lines = this.NetworkTestLines(outcome ?? this.state.NetworkTestOutcome);
            lock (this.pendingLines)
            {
                this.pendingLines.Clear();
                foreach (var line in lines) this.pendingLines.Enqueue(line);
                this.nextLineAt = DateTime.UtcNow + this.TestStartDelay;
            }
            this.Write("network test started (" + (outcome ?? this.state.NetworkTestOutcome) + "), " + lines.Count + " lines");
        }

        /// <summary>
        /// The status lines of a network session. NetworkTestDialogPresenter moves on by these
        /// words: "Meter Read:" then NETWORK_STATE_POWER_ON (encoder checked; "Bad Data" fails it),
        /// NETWORK_STATE_REGISTER (modem started; ERROR or AT#SHDN fails), NETWORK_STATE_CONNECT
        /// (registered; ERROR fails), NETWORK_STATE_SHUT_DOWN (data sent; ERROR fails).
        /// Outcomes: ok, encoder, modem, register, send, silent (no lines).
        /// </summary>
        public IList<string> NetworkTestLines(string outcome)
        {
            var lines = new List<string>();
            outcome = (outcome ?? "ok").ToLowerInvariant();
            switch (outcome)
            {
                case "silent":
                    return lines;
                case "encoder":
                    lines.Add("Meter Read: Bad Data");
                    break;
                default:
                    lines.Add("Meter Read: " + this.state.Reading.ToString(CultureInfo.InvariantCulture));
                    break;
            }
            lines.Add("NETWORK_STATE_POWER_ON");
            lines.Add("AT+CFUN=1 OK");
            if (outcome == "modem")
            {
                lines.Add("AT#SHDN");
                return lines;
            }
            lines.Add("NETWORK_STATE_REGISTER");
            lines.Add("+CEREG: 0,2");
            if (outcome == "register")
            {
                lines.Add("+CEREG: 0,3 ERROR registration denied");
                lines.Add("AT#SHDN");
                return lines;
            }
            lines.Add("+CEREG: 0,1");
            lines.Add("NETWORK_STATE_CONNECT");
            lines.Add("Sending 1 data record");
            if (outcome == "send")
            {
                lines.Add("Socket ERROR");
                return lines;
            }
            lines.Add("NETWORK_STATE_SHUT_DOWN");
            return lines;
        }

        #endregion

        #region Requests

        /// <summary>
        /// Answers one request's parameters: for each key with no value (a Get) the key with its
        /// value, for each Set and command an entry in one ExtendedAcknowledge parameter (u16 key,
        /// u16 status; 0 Ok, 0100 unknown or read-only key, 0101 wrong value size), placed first.
        /// </summary>
        public List<V5Parameter> Process(IList<V5Parameter> request)
        {
            var acks = new List<byte>();
            var values = new List<V5Parameter>();
            lock (this.state.Locker)
            {
                foreach (var parameter in request)
                {
                    ushort status = this.Handle(parameter, values);
                    if (status != NoAck)
                    {
                        acks.AddRange(V5EndpointState.U16(parameter.Key));
                        acks.AddRange(V5EndpointState.U16(status));
                    }
                }
            }
            if (acks.Count > 0)
            {
                values.Insert(0, new V5Parameter(V5Keys.ExtendedAcknowledge, acks.ToArray()));
            }
            return values;
        }

        private const ushort NoAck = 0xFFFF;

        private ushort Handle(V5Parameter parameter, List<V5Parameter> values)
        {
            ushort key = parameter.Key;
            var value = parameter.Value;
            switch (key)
            {
                case V5Keys.ForceMeterRead:
                    values.Add(new V5Parameter(V5Keys.CurrentMeterReading, this.state.Values[V5Keys.CurrentMeterReading]));
                    return V5Keys.Ok;
                case V5Keys.DeviceSoftReset:
                    return V5Keys.Ok;
                case V5Keys.RunNetworkSession:
                    this.StartNetworkTest(null);
                    return V5Keys.Ok;
                case V5Keys.ModemATCommand:
                    // u16 timeout, then the command text ending in a carriage return.
                    if (value.Length < 3) return V5Keys.PacketFormatError;
                    values.Add(new V5Parameter(V5Keys.ModemATResponse, V5EndpointState.Text(this.AtResponse(V5EndpointState.ReadText(value, 2).TrimEnd('\r', '\n')))));
                    return V5Keys.Ok;
                case V5Keys.DeviceMemoryReadCommand:
                    {
                        // u32 address, u16 length; the response repeats the address before the bytes.
                        if (value.Length != 6) return V5Keys.PacketFormatError;
                        uint address = V5EndpointState.ToU32(value);
                        int length = value[4] | value[5] << 8;
                        var data = new List<byte>(V5EndpointState.U32(address));
                        for (uint i = 0; i < length; i++)
                        {
                            byte b;
                            data.Add(this.state.Memory.TryGetValue(address + i, out b) ? b : (byte)0xFF);
                        }
                        values.Add(new V5Parameter(V5Keys.DeviceMemoryReadResponse, data.ToArray()));
                        return NoAck;
                    }
                case V5Keys.DeviceMemoryWriteCommand:
                    {
                        if (value.Length < 4) return V5Keys.PacketFormatError;
                        uint address = V5EndpointState.ToU32(value);
                        for (int i = 4; i < value.Length; i++) this.state.Memory[address + (uint)(i - 4)] = value[i];
                        return V5Keys.Ok;
                    }
                case V5Keys.FirmwareUpdateStart:
                    return this.FirmwareUpdateStart(value, values);
                case V5Keys.FirmwareUpdateProgram:
                    return this.FirmwareUpdateProgram(value, values);
            }

            if (value.Length == 0)
            {
                // A Get.
                byte[] current;
                if (key == V5Keys.CalendarTime) current = V5EndpointState.U32(this.state.CurrentTime);
                else if (key == V5Keys.ModemNetworkTime) current = this.state.ModemNetworkTime();
                else if (key == V5Keys.DeviceIDString) current = V5EndpointState.Text(this.state.SerialNumber.ToString(CultureInfo.InvariantCulture));
                else if (!this.state.Values.TryGetValue(key, out current)) return V5Keys.ServerError;
                values.Add(new V5Parameter(key, (byte[])current.Clone()));
                return NoAck;
            }

            // A Set.
            int size;
            if (!this.state.Settable.TryGetValue(key, out size)) return V5Keys.ServerError;
            if (size >= 0 && value.Length != size) return V5Keys.PacketFormatError;
            if (key == V5Keys.CalendarTime)
            {
                this.state.SetCurrentTime(V5EndpointState.ToU32(value));
                return V5Keys.Ok;
            }
            ushort oldMode = this.state.OperatingMode;
            if (key == V5Keys.LegacyExtendedStatus)
            {
                // The endpoint keeps its own type and cellular bits.
                var status = (byte[])value.Clone();
                status[1] = (byte)((status[1] & 0xC0) | (this.state.Values[key][1] & 0x3F));
                value = status;
            }
            this.state.Values[key] = (byte[])value.Clone();
            if (key == V5Keys.MeterMode)
            {
                this.state.ApplyMeterType();
            }
            if (key == V5Keys.OperatingMode && oldMode != V5EndpointState.ModeNetworkSearch && this.state.OperatingMode == V5EndpointState.ModeNetworkSearch)
            {
                // Entering network search starts a network session, whose lines the program's
                // network test listens to.
                this.StartNetworkTest(null);
            }
            return V5Keys.Ok;
        }

        private string AtResponse(string command)
        {
            switch (command.ToUpperInvariant())
            {
                case "AT": return "OK";
                case "AT+CSQ": return "+CSQ: 18,99\r\nOK";
                case "AT+CGSN": return V5EndpointState.ReadText(this.state.Values[V5Keys.ModemIMEI]) + "\r\nOK";
                case "AT+CCLK?": return V5EndpointState.ReadText(this.state.ModemNetworkTime(), 4) + "\r\nOK";
                default: return "ERROR";
            }
        }

        /// <summary>
        /// Sub-keys (one-byte key, one-byte length): 1 product id u32, 2 firmware version string,
        /// 3 image length u32, 4 image format, 5 image CRC32, 6 MD5. Replies FirmwareUpdateStatus:
        /// state byte (1 loading), u32 index to send next (0).
        /// </summary>
        private ushort FirmwareUpdateStart(byte[] value, List<V5Parameter> values)
        {
            uint length = 0;
            string version = null;
            for (int i = 0; i + 2 <= value.Length; )
            {
                int subKey = value[i], subLength = value[i + 1];
                if (i + 2 + subLength > value.Length) return V5Keys.PacketFormatError;
                if (subKey == 2) version = V5EndpointState.ReadText(value, i + 2);
                if (subKey == 3 && subLength == 4) length = V5EndpointState.ToU32(value, i + 2);
                i += 2 + subLength;
            }
            if (version == null || length == 0) return V5Keys.PacketFormatError;
            this.state.UpdateVersion = version;
            this.state.UpdateLength = length;
            this.state.UpdateIndex = 0;
            values.Add(this.UpdateStatus(1));
            return V5Keys.Ok;
        }

        /// <summary>
        /// u32 file index, i32 length, then the block. A block at the expected index moves the
        /// index on; the reply names the index wanted next. After the last block the endpoint
        /// reports the new firmware version.
        /// </summary>
        private ushort FirmwareUpdateProgram(byte[] value, List<V5Parameter> values)
        {
            if (value.Length < 8 || this.state.UpdateVersion == null) return V5Keys.ServerError;
            uint index = V5EndpointState.ToU32(value);
            int length = (int)V5EndpointState.ToU32(value, 4);
            if (length < 0 || value.Length < 8 + length) return V5Keys.PacketFormatError;
            if (index == this.state.UpdateIndex)
            {
                this.state.UpdateIndex = Math.Min(this.state.UpdateLength, index + (uint)length);
            }
            byte stateByte = 1;
            if (this.state.UpdateIndex >= this.state.UpdateLength)
            {
                stateByte = 2;
                this.state.Values[V5Keys.FirmwareVersionString] = V5EndpointState.Text(this.state.UpdateVersion);
                this.Write("firmware update complete: " + this.state.UpdateVersion);
            }
            values.Add(this.UpdateStatus(stateByte));
            return V5Keys.Ok;
        }

        private V5Parameter UpdateStatus(byte stateByte)
        {
            var data = new List<byte> { stateByte };
            data.AddRange(V5EndpointState.U32(this.state.UpdateIndex));
            return new V5Parameter(V5Keys.FirmwareUpdateStatus, data.ToArray());
        }

        #endregion
    }
}
