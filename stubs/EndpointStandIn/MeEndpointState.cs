// Stand-in for an Orion ME endpoint: the state the endpoint answers from (serial numbers,
// readings, extended status, operating mode, settings), changed only by the Set commands it gets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace EndpointStandIn
{
    /// <summary>One register channel (unit) of the endpoint; dual endpoints have two.</summary>
    public class MeUnitState
    {
        public uint SerialNumber { get; set; }
        public uint Reading { get; set; }
        /// <summary>The 10-byte extended status (Status.Parse / MeStatus / ADEExtendedStatus layout).</summary>
        public byte[] ExtendedStatus { get; set; }
    }

    /// <summary>
    /// State of the stand-in endpoint. Endpoint type numbers are those of EndpointType.cs
    /// (0..23); the type is carried in extended status byte 1, bits 0..4, where Status.Parse
    /// reads it. Types 10..19 are dual (two units), as Status.IsDual says.
    /// </summary>
    public partial class MeEndpointState
    {
        /// <summary>EndpointType names and numbers, as in EndpointType.cs (non-negative ones).</summary>
        public static readonly IDictionary<string, int> EndpointTypes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "RTR", 0 }, { "ADE", 1 }, { "GasIntegral", 2 }, { "ELCD", 3 }, { "Permalog", 4 },
            { "GasRemote", 5 }, { "MagMeter", 6 }, { "ReedSwitch", 7 }, { "HRE", 8 }, { "Valve", 9 },
            { "DualRTR", 10 }, { "DualADE", 11 }, { "DualELCD", 13 }, { "DualPermalog", 14 },
            { "DualGasRemote", 15 }, { "DualMagMeter", 16 }, { "DualReedSwitch", 17 }, { "DualHRE", 18 },
            { "Repeater", 20 }, { "RepeatedGas", 21 }, { "RepeatedWater", 22 }, { "RepeatedPermalog", 23 },
        };

        /// <summary>OperatingMode.MobileMode in Enumerations.cs.</summary>
        public const byte DefaultOperatingMode = 2;

        private readonly object locker = new object();

        public MeEndpointState()
        {
            this.Units = new List<MeUnitState>();
            this.Registers = new Dictionary<string, byte[]>();
            this.Ram = new byte[0x10000];
        }

        public object Locker { get { return this.locker; } }

        public int EndpointType { get; private set; }

        public bool IsDual { get { return this.EndpointType >= 10 && this.EndpointType < 20; } }

        public IList<MeUnitState> Units { get; private set; }

        public byte OperatingMode { get; set; }

        /// <summary>Reply body of Get Firmware Version (0x01), sent as it is.</summary>
        public byte[] FirmwareVersion { get; set; }

        /// <summary>Endpoint clock = system clock + this many seconds (Set Current Time changes it).</summary>
        public long ClockOffsetSeconds { get; set; }

        /// <summary>Plain get/set settings by name (profile interval, power levels, ...).</summary>
        public IDictionary<string, byte[]> Registers { get; private set; }

        /// <summary>RAM seen through Get/Set RAM (0x73/0x74); not saved.</summary>
        public byte[] Ram { get; private set; }

        /// <summary>Path of the state file, or null to keep the state in memory only.</summary>
        public string StateFile { get; set; }

        public static string TypeName(int endpointType)
        {
            foreach (var pair in EndpointTypes)
            {
                if (pair.Value == endpointType) return pair.Key;
            }
            return endpointType.ToString(CultureInfo.InvariantCulture);
        }

        public static int ParseType(string text)
        {
            int value;
            if (EndpointTypes.TryGetValue(text, out value)) return value;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) && value >= 0 && value < 32) return value;
            throw new ArgumentException("Unknown endpoint type '" + text + "'. Known: " + string.Join(", ", EndpointTypes.Keys.ToArray()));
        }

        /// <summary>
        /// A fresh endpoint of the given type: programmed, in mobile mode, with a plausible serial
        /// number and reading. ADE-like types (ADE, Permalog, HRE and their duals) get the meter
        /// bytes of ADEExtendedStatus: LP meter, gallons, resolution 1, 6 dials, Sensus protocol.
        /// MagMeter and DualMagMeter get mag meter bytes: 15 mm, m3, resolution 1, 6 dials, M5000,
        /// bidirectional, secondary flow total 123, no alarms.
        /// </summary>
        public static MeEndpointState CreateDefault(int endpointType, uint serialNumber, uint reading)
        {
            var state = new MeEndpointState();
            state.EndpointType = endpointType;
            state.OperatingMode = DefaultOperatingMode;
            // Major 3, minor 12, revision 0, firmware type 0 (FirmwareType.OrionSE).
            state.FirmwareVersion = new byte[] { 3, 12, 0, 0 };
            int units = state.IsDual ? 2 : 1;
            for (int i = 0; i < units; i++)
            {
                state.Units.Add(new MeUnitState
                {
                    SerialNumber = serialNumber,
                    Reading = i == 0 ? reading : reading / 3,
                    ExtendedStatus = DefaultStatus(endpointType),
                });
            }
            state.Registers["TransmitTimeSlot"] = new byte[] { 0xD2, 0x04 };   // 1234
            state.Registers["ProfileInterval"] = new byte[] { 15 };
            state.Registers["ADEScanInterval"] = new byte[] { 60, 0 };
            state.Registers["MobilePowerLevel"] = new byte[] { 62 };
            state.Registers["FixedPowerLevel"] = new byte[] { 62 };
            state.Registers["NarrowbandPowerLevel"] = new byte[] { 62 };
            state.Registers["BatteryFuelGauge"] = new byte[] { 0, 0, 0, 0 };
            state.Registers["CoverTamper"] = new byte[] { 0 };
            state.Registers["DataProfileMode"] = new byte[] { 0 };
            state.Registers["AssignedEndpoints"] = new byte[0];
            state.Registers["RFConfigRegisters"] = new byte[41];
            state.Registers["RFVolatileConfigRegisters"] = new byte[41];
            state.Registers["MobileTimeSleep"] = new byte[] { 0, 0, 0, 0 };
            state.Registers["Location"] = new byte[] { 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA, 0xAA };
            state.Registers["FlowStudyStart"] = new byte[] { 0, 0, 0, 0 };
            return state;
        }

        private static byte[] DefaultStatus(int endpointType)
        {
            var status = new byte[10];
            // Byte 0: bit 0 Programmed, bit 6 MobileModeIndicator (MeStatus).
            status[0] = 0x41;
            // Byte 1: bits 0..4 endpoint type.
            status[1] = (byte)(endpointType & 0x1F);
            int single = endpointType >= 10 && endpointType < 20 ? endpointType - 10 : endpointType;
            if (single == 1 || single == 4 || single == 8)
            {
                status[2] = 0x01;                       // MeterSizeAndType.LP
                status[3] = (byte)(2 | (8 << 3));       // UnitOfMeasure.Gallon, resolution code 8 = 1
                status[4] = (byte)(3 | (1 << 3));       // dials 3 + 3 = 6, EncoderProtocol.SensusProtocol
            }
            else if (single == 6)
            {
                // The mag meter layout chosen for MagMeterExtendedStatus (stubs/README.md).
                status[2] = 0x04;                       // MagMeterSize.FifteenMillimeters
                status[3] = (byte)(2 | (8 << 4));       // MagMeterUnitOfMeasure.M3, resolution code 8 = 1
                status[4] = (byte)(3 | (2 << 3) | (1 << 6)); // 6 dials, M5000, Bidirectional
                status[7] = 0x7B;                       // secondary flow total 123
            }
            return status;
        }

        public uint CurrentTime
        {
            get
            {
                var now = DateTime.UtcNow.AddSeconds(this.ClockOffsetSeconds);
                var seconds = (now - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                return seconds < 0 ? 0u : (uint)seconds;
            }
        }

        public void SetCurrentTime(uint orionSeconds)
        {
            var wanted = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(orionSeconds);
            this.ClockOffsetSeconds = (long)(wanted - DateTime.UtcNow).TotalSeconds;
        }

        public string Describe()
        {
            var sb = new StringBuilder();
            sb.AppendFormat(CultureInfo.InvariantCulture, "ME {0} (type {1}), mode {2}, firmware {3}",
                TypeName(this.EndpointType), this.EndpointType, this.OperatingMode, Hex(this.FirmwareVersion));
            for (int i = 0; i < this.Units.Count; i++)
            {
                var unit = this.Units[i];
                sb.AppendFormat(CultureInfo.InvariantCulture, "; unit {0}: serial {1}, reading {2}, status {3}",
                    i, unit.SerialNumber, unit.Reading, Hex(unit.ExtendedStatus));
            }
            return sb.ToString();
        }

        #region State file

        /// <summary>Writes the state as key=value lines (numbers decimal, byte strings hex).</summary>
        public void Save()
        {
            if (string.IsNullOrEmpty(this.StateFile)) return;
            var lines = new List<string>();
            lines.Add("# ME endpoint stand-in state (stubs/EndpointStandIn)");
            lines.Add("type=" + TypeName(this.EndpointType));
            lines.Add("mode=" + this.OperatingMode.ToString(CultureInfo.InvariantCulture));
            lines.Add("firmware=" + Hex(this.FirmwareVersion));
            lines.Add("clockOffset=" + this.ClockOffsetSeconds.ToString(CultureInfo.InvariantCulture));
            for (int i = 0; i < this.Units.Count; i++)
            {
                lines.Add("serial." + i + "=" + this.Units[i].SerialNumber.ToString(CultureInfo.InvariantCulture));
                lines.Add("reading." + i + "=" + this.Units[i].Reading.ToString(CultureInfo.InvariantCulture));
                lines.Add("status." + i + "=" + Hex(this.Units[i].ExtendedStatus));
            }
            foreach (var pair in this.Registers.OrderBy(p => p.Key))
            {
                lines.Add("reg." + pair.Key + "=" + Hex(pair.Value));
            }
            var temp = this.StateFile + ".tmp";
            File.WriteAllLines(temp, lines.ToArray());
            if (File.Exists(this.StateFile)) File.Delete(this.StateFile);
            File.Move(temp, this.StateFile);
        }

        /// <summary>Reads a state file written by Save. Keys it does not hold keep their defaults.</summary>
        public static MeEndpointState Load(string path, MeEndpointState defaults)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var raw in File.ReadAllLines(path))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int eq = line.IndexOf('=');
                if (eq <= 0) continue;
                values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            string text;
            int type = values.TryGetValue("type", out text) ? ParseType(text) : defaults.EndpointType;
            var state = type == defaults.EndpointType
                ? defaults
                : CreateDefault(type, defaults.Units[0].SerialNumber, defaults.Units[0].Reading);
            if (values.TryGetValue("mode", out text)) state.OperatingMode = byte.Parse(text, CultureInfo.InvariantCulture);
            if (values.TryGetValue("firmware", out text)) state.FirmwareVersion = ParseHex(text);
            if (values.TryGetValue("clockOffset", out text)) state.ClockOffsetSeconds = long.Parse(text, CultureInfo.InvariantCulture);
            for (int i = 0; i < state.Units.Count; i++)
            {
                if (values.TryGetValue("serial." + i, out text)) state.Units[i].SerialNumber = uint.Parse(text, CultureInfo.InvariantCulture);
                if (values.TryGetValue("reading." + i, out text)) state.Units[i].Reading = uint.Parse(text, CultureInfo.InvariantCulture);
                if (values.TryGetValue("status." + i, out text)) state.Units[i].ExtendedStatus = ParseHex(text);
            }
            foreach (var pair in values)
            {
                if (pair.Key.StartsWith("reg.", StringComparison.OrdinalIgnoreCase))
                {
                    state.Registers[pair.Key.Substring(4)] = ParseHex(pair.Value);
                }
            }
            state.StateFile = path;
            return state;
        }

        public static string Hex(byte[] data)
        {
            if (data == null) return string.Empty;
            return string.Join(" ", data.Select(b => b.ToString("X2")).ToArray());
        }

        public static byte[] ParseHex(string text)
        {
            var clean = new string(text.Where(Uri.IsHexDigit).ToArray());
            if (clean.Length % 2 != 0) throw new FormatException("Odd number of hex digits: " + text);
            var result = new byte[clean.Length / 2];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = byte.Parse(clean.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return result;
        }

        #endregion
    }
}
