// Stand-in for an Orion ME endpoint's IR side: reads ME IR requests from one stream and writes
// the replies to another, answering from MeEndpointState. Command type bytes, request bodies and
// reply layouts follow MeIRCommands/*.cs (and, where those have none, the same-numbered
// commands of OrionCellularIRCommunications / CellularIRCommand).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace EndpointStandIn
{
    /// <summary>
    /// The endpoint. Run() serves one input/output stream pair until the input ends or Stop() is
    /// called; Process() answers one request (type and body) and is what tests can call directly.
    /// </summary>
    public partial class MeEndpoint
    {
        // SetResponse values (Enumerations.cs).
        public const byte Ok = 0;
        public const byte ChecksumError = 254;
        public const byte CommandFailed = 255;

        private readonly MeEndpointState state;
        private readonly Dictionary<byte, Func<byte[], byte[]>> handlers = new Dictionary<byte, Func<byte[], byte[]>>();
        private readonly HashSet<byte> setCommands = new HashSet<byte>();
        private volatile bool stopped;
        private DateTime awakeUntil = DateTime.MinValue;

        public MeEndpoint(MeEndpointState state)
        {
            this.state = state;
            this.InterByteTimeout = TimeSpan.FromSeconds(1);
            this.AwakeTime = TimeSpan.FromSeconds(10);
            this.Register();
            // 0x71 historical data, and the clear SleepMode does (MeIntervalHistory.cs).
            this.RegisterHistory();
        }

        /// <summary>Longest gap between two bytes of one request before the partial frame is dropped.</summary>
        public TimeSpan InterByteTimeout { get; set; }

        /// <summary>When true, requests are ignored unless a wake-up came within AwakeTime.</summary>
        public bool RequireWakeup { get; set; }

        public TimeSpan AwakeTime { get; set; }

        /// <summary>Receives one line per request/reply; null for silence.</summary>
        public TextWriter Log { get; set; }

        public MeEndpointState State { get { return this.state; } }

        /// <summary>Type bytes this endpoint answers.</summary>
        public IEnumerable<byte> Commands { get { return this.handlers.Keys; } }

        public void Stop()
        {
            this.stopped = true;
        }

        #region Serving a stream pair

        /// <summary>
        /// Serves requests from input, writing replies to output, until the input ends or Stop()
        /// is called. Bytes outside a frame are skipped, except 95 which is the wake-up.
        /// </summary>
        public void Run(Stream input, Stream output)
        {
            var bytes = EndpointIO.StartReader(input, () => this.stopped, this.Write, "EndpointStandIn reader");

            while (!this.stopped)
            {
                int b;
                if (!bytes.TryTake(out b, 200)) continue;
                if (b < 0) break;
                if (b == MeIRFrame.WakeUpByte)
                {
                    this.awakeUntil = DateTime.UtcNow + this.AwakeTime;
                    this.Reply(output, MeIRFrame.WakeUpReplyType, new byte[0], "wake-up");
                    continue;
                }
                if (b != MeIRFrame.RequestHeader) continue;   // zeros of the wake-up burst, line noise

                // B4 L T body CS: L more bytes follow the length byte.
                int length = this.Next(bytes);
                if (length < 0) { if (length == -1) break; this.Write("timeout after header"); continue; }
                if (length < 2) { this.Write("bad length " + length); continue; }
                var frame = new byte[length + 2];
                frame[0] = MeIRFrame.RequestHeader;
                frame[1] = (byte)length;
                bool complete = true;
                for (int i = 0; i < length; i++)
                {
                    int next = this.Next(bytes);
                    if (next < 0) { complete = false; if (next == -1) this.stopped = true; break; }
                    frame[2 + i] = (byte)next;
                }
                if (!complete)
                {
                    this.Write("incomplete frame dropped: " + MeEndpointState.Hex(frame));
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
            byte type = frame[2];
            int bodyLength = frame.Length - 4;
            var body = new byte[bodyLength];
            Array.Copy(frame, 3, body, 0, bodyLength);
            byte expected = MeIRFrame.Checksum(frame, 0, frame.Length - 1);
            byte got = frame[frame.Length - 1];
            string request = "request " + MeEndpointState.Hex(frame);

            if (this.RequireWakeup && DateTime.UtcNow > this.awakeUntil)
            {
                this.Write(request + " -> asleep, no answer");
                return;
            }
            if (expected != got)
            {
                // The only NAK form in the program's code is SetResponse.ChecksumError, which only
                // a Set command's one-byte reply can carry.
                if (this.setCommands.Contains(type))
                {
                    this.Reply(output, type, new[] { ChecksumError }, request + " (checksum " + got.ToString("X2") + ", expected " + expected.ToString("X2") + ")");
                }
                else
                {
                    this.Write(request + " -> checksum " + got.ToString("X2") + " expected " + expected.ToString("X2") + ", no answer");
                }
                return;
            }

            byte[] reply = this.Process(type, body);
            if (reply == null)
            {
                this.Write(request + " -> no answer");
                return;
            }
            this.awakeUntil = DateTime.UtcNow + this.AwakeTime;
            this.Reply(output, type, reply, request);
        }

        private void Reply(Stream output, byte type, byte[] body, string what)
        {
            var reply = MeIRFrame.BuildReply(type, body);
            EndpointIO.Send(output, reply);
            this.Write(what + " -> reply " + MeEndpointState.Hex(reply));
        }

        private void Write(string line)
        {
            EndpointIO.Log(this.Log, line);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Answers one request: the reply body (without type and checksum), or null for no answer
        /// (unknown command, or a Get for a unit the endpoint does not have).
        /// </summary>
        public byte[] Process(byte type, byte[] body)
        {
            Func<byte[], byte[]> handler;
            if (!this.handlers.TryGetValue(type, out handler)) return null;
            lock (this.state.Locker)
            {
                return handler(body ?? new byte[0]);
            }
        }

        private void Get(byte type, Func<byte[], byte[]> handler)
        {
            this.handlers[type] = handler;
        }

        /// <summary>A Set: the handler returns the SetResponse byte; the state file is saved after Ok.</summary>
        private void Set(byte type, Func<byte[], byte> handler)
        {
            this.setCommands.Add(type);
            this.handlers[type] = body =>
            {
                byte result = handler(body);
                if (result == Ok) this.Save();
                return new[] { result };
            };
        }

        private void Save()
        {
            try
            {
                this.state.Save();
            }
            catch (Exception ex)
            {
                this.Write("state file not saved: " + ex.Message);
            }
        }

        /// <summary>Unit byte (Unit: First = 0, Second = 1) to the unit's state, or null.</summary>
        private MeUnitState Unit(byte[] body, int index)
        {
            if (body.Length <= index) return null;
            int unit = body[index];
            return unit < this.state.Units.Count ? this.state.Units[unit] : null;
        }

        /// <summary>A setting read and written whole: Get replies its bytes, Set (body of the given size) replaces them.</summary>
        private void Setting(byte getType, byte setType, string name, int size)
        {
            this.Get(getType, body => (byte[])this.state.Registers[name].Clone());
            this.Set(setType, body =>
            {
                if (body.Length != size) return CommandFailed;
                this.state.Registers[name] = (byte[])body.Clone();
                return Ok;
            });
        }

        private void Register()
        {
            // 0x01 Get Firmware Version (MeIRCommands/FirmwareVersionCommand): empty body; the reply
            // body is read by `new FirmwareVersion(stream)`.
            this.Get(0x01, body => (byte[])this.state.FirmwareVersion.Clone());

            // 0x03 / 0x04 Current Time (base interface GetCurrentTime/SetCurrentTime; numbers and
            // the u32 LE seconds since 2000-01-01 UTC from CellularIRCommand and OrionMeTime).
            this.Get(0x03, body => LE(this.state.CurrentTime));
            this.Set(0x04, body =>
            {
                if (body.Length != 4) return CommandFailed;
                this.state.SetCurrentTime(U32(body, 0));
                return Ok;
            });

            // 0x05 / 0x06 Serial Number (SerialNumberCommand): unit [+ u32 LE]; reply u32 LE / status.
            this.Get(0x05, body =>
            {
                var unit = this.Unit(body, 0);
                return unit == null ? null : LE(unit.SerialNumber);
            });
            this.Set(0x06, body =>
            {
                var unit = this.Unit(body, 0);
                if (unit == null || body.Length != 5) return CommandFailed;
                unit.SerialNumber = U32(body, 1);
                return Ok;
            });

            // 0x07 / 0x08 Transmit Time Slot (TransmitTimeSlotCommand): u16 LE, max 28799.
            this.Get(0x07, body => (byte[])this.state.Registers["TransmitTimeSlot"].Clone());
            this.Set(0x08, body =>
            {
                if (body.Length != 2 || U16(body, 0) > 28799) return CommandFailed;
                this.state.Registers["TransmitTimeSlot"] = (byte[])body.Clone();
                return Ok;
            });

            // 0x09 / 0x0A Profile Interval (ProfileIntervalCommand): one byte.
            this.Setting(0x09, 0x0A, "ProfileInterval", 1);
            // 0x0B / 0x0C ADE Scan Interval (ADEScanIntervalCommand): u16 LE.
            this.Setting(0x0B, 0x0C, "ADEScanInterval", 2);

            // 0x0F / 0x10 Current Reading (base interface GetCurrentReading/SetCurrentReading;
            // numbers and bodies from CellularIRCommand and OrionCellularIRCommunications:
            // unit [+ u32 LE]; reply u32 LE / status).
            this.Get(0x0F, body =>
            {
                var unit = this.Unit(body, 0);
                return unit == null ? null : LE(unit.Reading);
            });
            this.Set(0x10, body =>
            {
                var unit = this.Unit(body, 0);
                if (unit == null || body.Length != 5) return CommandFailed;
                unit.Reading = U32(body, 1);
                return Ok;
            });

            // 0x13 / 0x14 Extended Status (ExtendedStatusCommand): unit; reply the 10 status
            // bytes. Set: unit + the status bytes (Status.WriteTo).
            this.Get(0x13, body =>
            {
                var unit = this.Unit(body, 0);
                return unit == null ? null : (byte[])unit.ExtendedStatus.Clone();
            });
            this.Set(0x14, body =>
            {
                var unit = this.Unit(body, 0);
                if (unit == null || body.Length != 11) return CommandFailed;
                var status = new byte[10];
                Array.Copy(body, 1, status, 0, 10);
                unit.ExtendedStatus = status;
                return Ok;
            });

            // 0x15 / 0x16 Mobile Power Level, 0x17 / 0x18 Fixed Power Level: one byte each.
            this.Setting(0x15, 0x16, "MobilePowerLevel", 1);
            this.Setting(0x17, 0x18, "FixedPowerLevel", 1);

            // 0x1B / 0x1C Operating Mode (OperatingModeCommand): one byte (OperatingMode), kept as sent.
            this.Get(0x1B, body => new[] { this.state.OperatingMode });
            this.Set(0x1C, body =>
            {
                if (body.Length != 1) return CommandFailed;
                this.state.OperatingMode = body[0];
                return Ok;
            });

            // 0x21 / 0x22 RF Config Registers (41 bytes), 0x23 / 0x24 RF Volatile Config Registers.
            this.Setting(0x21, 0x22, "RFConfigRegisters", 41);
            this.Get(0x23, body => (byte[])this.state.Registers["RFVolatileConfigRegisters"].Clone());
            this.Set(0x24, body =>
            {
                if (body.Length == 0) return CommandFailed;
                this.state.Registers["RFVolatileConfigRegisters"] = (byte[])body.Clone();
                return Ok;
            });

            // 0x2A / 0x2B Assigned Endpoints (AssignedEndpointsCommand): u32 LE list, no count.
            this.Get(0x2A, body => (byte[])this.state.Registers["AssignedEndpoints"].Clone());
            this.Set(0x2B, body =>
            {
                if (body.Length % 4 != 0) return CommandFailed;
                this.state.Registers["AssignedEndpoints"] = (byte[])body.Clone();
                return Ok;
            });

            // 0x51 / 0x52 Battery Fuel Gauge (BatteryFuelGaugeCommand): u32 LE.
            this.Setting(0x51, 0x52, "BatteryFuelGauge", 4);

            // 0x57 Next Scheduled Transmit Time (NextScheduledTransmitTimeCommand): u32 LE seconds
            // until the next transmission, here the next quarter hour of the endpoint clock.
            this.Get(0x57, body => LE(900 - this.state.CurrentTime % 900));

            // 0x59 / 0x5A Cover Tamper setting: one byte.
            this.Setting(0x59, 0x5A, "CoverTamper", 1);

            // 0x5B Mobile Time Sleep (MobileTimeSleepCommand): u32 LE.
            this.Get(0x5B, body => (byte[])this.state.Registers["MobileTimeSleep"].Clone());

            // 0x60 Force Meter Read (ForceMeterReadCommand): unit; reply u32 LE, the unit's reading.
            this.Get(0x60, body =>
            {
                var unit = this.Unit(body, 0);
                return unit == null ? null : LE(unit.Reading);
            });

            // 0x62 Force Network Transmit (ForceNetworkTransmitCommand): empty body; status.
            this.Set(0x62, body => body.Length == 0 ? Ok : CommandFailed);

            // 0x64 Enter Discovery Mode (EnterDiscoveryModeCommand): empty body; the endpoint goes
            // to OperatingMode.DiscoveryMode (4).
            this.Set(0x64, body =>
            {
                if (body.Length != 0) return CommandFailed;
                this.state.OperatingMode = 4;
                return Ok;
            });

            // 0x66 Force Tamper (ForceTamperCommand): empty body; sets the Tamper flag (status
            // byte 0, bit 2, MeStatus) of every unit.
            this.Set(0x66, body =>
            {
                if (body.Length != 0) return CommandFailed;
                foreach (var unit in this.state.Units) unit.ExtendedStatus[0] |= 0x04;
                return Ok;
            });

            // 0x73 / 0x74 RAM (RAMCommand). Get: size (0 byte, 1 word), address u16 LE.
            // Set: address u16 LE, size, value (byte or u16 LE).
            this.Get(0x73, body =>
            {
                if (body.Length != 3 || body[0] > 1) return null;
                int address = U16(body, 1);
                return body[0] == 0
                    ? new[] { this.state.Ram[address] }
                    : new[] { this.state.Ram[address], this.state.Ram[(address + 1) & 0xFFFF] };
            });
            this.Set(0x74, body =>
            {
                if (body.Length < 4) return CommandFailed;
                int address = U16(body, 0);
                if (body[2] == 0 && body.Length == 4)
                {
                    this.state.Ram[address] = body[3];
                    return Ok;
                }
                if (body[2] == 1 && body.Length == 5)
                {
                    this.state.Ram[address] = body[3];
                    this.state.Ram[(address + 1) & 0xFFFF] = body[4];
                    return Ok;
                }
                return CommandFailed;
            });

            // 0x75 Flash (FlashCommand): address u24 LE, length (<= 250); erased flash reads FF.
            this.Get(0x75, body =>
            {
                if (body.Length != 4 || body[3] > 250) return null;
                var data = new byte[body[3]];
                for (int i = 0; i < data.Length; i++) data[i] = 0xFF;
                return data;
            });

            // 0x84 Low Power Test (LowPowerTestCommand): address 0, seconds; status.
            this.Set(0x84, body => body.Length == 2 ? Ok : CommandFailed);

            // 0x88 / 0x89 Narrowband Power Level: one byte. 0x8C / 0x8D Data Profile Mode: 1 = on.
            this.Setting(0x88, 0x89, "NarrowbandPowerLevel", 1);
            this.Get(0x8C, body => (byte[])this.state.Registers["DataProfileMode"].Clone());
            this.Set(0x8D, body =>
            {
                if (body.Length != 1 || body[0] > 1) return CommandFailed;
                this.state.Registers["DataProfileMode"] = new[] { body[0] };
                return Ok;
            });

            // 0x19 / 0x1A GPS Location (MeIRCommands/LocationCommand, GPSCoordinates): latitude
            // then longitude, six bytes each, two characters per byte (digits, D '.', F '-');
            // twelve AA bytes = not set.
            this.Setting(0x19, 0x1A, "Location", 12);

            // 0x54 Start / 0x55 Get Flow Rate Study (MeIRCommands/FlowRateStudyResultsCommand):
            // Start has no body and replies a status byte; Get takes the unit byte and replies
            // (IRFlowRateResultParser) start time u32 (OrionMeTime seconds), interval count
            // u16, minimum, maximum, total read u32, all LE. The study counts one 15-minute
            // interval per quarter hour since its start (at most 96); its reads are made up from
            // the unit: minimum unit+1, maximum 3(unit+1), total 2(unit+1) per interval. Never
            // started: all zeros.
            this.Set(0x54, body =>
            {
                if (body.Length != 0) return CommandFailed;
                this.state.Registers["FlowStudyStart"] = LE(this.state.CurrentTime);
                return Ok;
            });
            this.Get(0x55, body =>
            {
                var unit = this.Unit(body, 0);
                if (unit == null) return null;
                uint factor = (uint)body[0] + 1;
                uint start = U32(this.state.Registers["FlowStudyStart"], 0);
                uint intervals = start == 0 ? 0 : Math.Min(96u, (this.state.CurrentTime - start) / 900);
                var reply = new List<byte>();
                reply.AddRange(LE(start));
                reply.Add((byte)intervals);
                reply.Add((byte)(intervals >> 8));
                reply.AddRange(LE(start == 0 ? 0 : factor));
                reply.AddRange(LE(start == 0 ? 0 : 3 * factor));
                reply.AddRange(LE(2 * factor * intervals));
                return reply.ToArray();
            });
        }

        private static byte[] LE(uint value)
        {
            return new[] { (byte)value, (byte)(value >> 8), (byte)(value >> 16), (byte)(value >> 24) };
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
