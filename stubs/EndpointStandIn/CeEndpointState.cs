// Stand-in for an Orion CE endpoint's state: the memory the program reads and writes through the
// CE IR commands 08/09 (addresses and widths from OrionCeIRCommunications), the serial number
// and the stored profile.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace EndpointStandIn
{
    /// <summary>
    /// Memory map as OrionCeIRCommunications uses it: 0x213 status (bits 0..2 endpoint type),
    /// 0x214 reading (u24 LE, 0x217 its high byte on WMM), 0x218 minute counter, 0x219 radio mode
    /// (00 mobile, 0F stopped, 88 paused), 0x21A profile interval word (u16 LE: bits 0..11 minutes,
    /// top nibble 8/9/A = profiling on), 0x21C minutes since the last profile entry (u16),
    /// 0x27A ratio numerator, 0x27B denominator, 0x27C rollover (u32 LE), 0x2D3 high power,
    /// 0x2FC profile memory word (u16; 0 = one range).
    /// </summary>
    public class CeEndpointState
    {
        public const int MemorySize = 0x400;
        public const int StatusAddress = 0x213;
        public const int ReadingAddress = 0x214;
        public const int ModeAddress = 0x219;
        public const int ProfileIntervalAddress = 0x21A;
        public const int NumeratorAddress = 0x27A;
        public const int DenominatorAddress = 0x27B;
        public const int RolloverAddress = 0x27C;
        public const int HighPowerAddress = 0x2D3;

        private readonly object locker = new object();

        public CeEndpointState()
        {
            this.Memory = new byte[MemorySize];
        }

        public object Locker { get { return this.locker; } }

        public byte[] Memory { get; private set; }

        public uint SerialNumber { get; set; }

        /// <summary>Number of stored profile entries (the count in the profile header reply).</summary>
        public ushort ProfileCount { get; set; }

        /// <summary>Consumption per profile interval: entry k (1 = newest) = reading - (k-1) * step.</summary>
        public uint ProfileStep { get; set; }

        /// <summary>Path of the state file, or null to keep the state in memory only.</summary>
        public string StateFile { get; set; }

        /// <summary>Low three bits of the status byte (Status.Parse for one and seven byte statuses).</summary>
        public int EndpointType { get { return this.Memory[StatusAddress] & 0x07; } }

        public byte Status
        {
            get { return this.Memory[StatusAddress]; }
            set { this.Memory[StatusAddress] = value; }
        }

        public uint Reading
        {
            get { return (uint)(this.Memory[ReadingAddress] | this.Memory[ReadingAddress + 1] << 8 | this.Memory[ReadingAddress + 2] << 16); }
            set { this.Write(ReadingAddress, new[] { (byte)value, (byte)(value >> 8), (byte)(value >> 16) }); }
        }

        public byte Mode
        {
            get { return this.Memory[ModeAddress]; }
            set { this.Memory[ModeAddress] = value; }
        }

        public ushort ProfileIntervalWord
        {
            get { return (ushort)(this.Memory[ProfileIntervalAddress] | this.Memory[ProfileIntervalAddress + 1] << 8); }
            set { this.Write(ProfileIntervalAddress, new[] { (byte)value, (byte)(value >> 8) }); }
        }

        public uint Rollover
        {
            get { return (uint)(this.Memory[RolloverAddress] | this.Memory[RolloverAddress + 1] << 8 | this.Memory[RolloverAddress + 2] << 16 | this.Memory[RolloverAddress + 3] << 24); }
            set { this.Write(RolloverAddress, new[] { (byte)value, (byte)(value >> 8), (byte)(value >> 16), (byte)(value >> 24) }); }
        }

        /// <summary>Types with a three-bit code (EndpointType 0..7).</summary>
        public static int ParseType(string text)
        {
            int type = MeEndpointState.ParseType(text);
            if (type > 7) throw new ArgumentException("A CE endpoint type is one of 0..7 (RTR .. ReedSwitch), not '" + text + "'.");
            return type;
        }

        /// <summary>
        /// A fresh endpoint: radio in mobile mode, profiling every 15 minutes with 96 entries
        /// (a day), ratio 1/1 and rollover 1000000.
        /// </summary>
        public static CeEndpointState CreateDefault(int endpointType, uint serialNumber, uint reading)
        {
            var state = new CeEndpointState();
            state.SerialNumber = serialNumber;
            state.Status = (byte)(endpointType & 0x07);
            state.Reading = reading;
            state.Mode = 0x00;
            state.ProfileIntervalWord = 0x8000 | 15;
            state.Memory[NumeratorAddress] = 1;
            state.Memory[DenominatorAddress] = 1;
            state.Rollover = 1000000;
            state.ProfileCount = 96;
            state.ProfileStep = 3;
            return state;
        }

        public bool InRange(uint address, int count)
        {
            return address + (ulong)count <= MemorySize;
        }

        public byte[] Read(uint address, int count)
        {
            var data = new byte[count];
            Array.Copy(this.Memory, (int)address, data, 0, count);
            return data;
        }

        public void Write(uint address, byte[] data)
        {
            Array.Copy(data, 0, this.Memory, (int)address, data.Length);
        }

        /// <summary>Profile entry k (1 = newest, at the current reading).</summary>
        public uint ProfileReading(int k)
        {
            long value = (long)this.Reading - (long)(k - 1) * this.ProfileStep;
            return value < 0 ? 0u : (uint)value;
        }

        public string Describe()
        {
            return string.Format(CultureInfo.InvariantCulture,
                "CE {0} (type {1}), serial {2}, reading {3}, status {4:X2}, mode {5:X2}, profile word {6:X4} ({7} entries), ratio {8}/{9}, rollover {10}",
                MeEndpointState.TypeName(this.EndpointType), this.EndpointType, this.SerialNumber, this.Reading, this.Status, this.Mode,
                this.ProfileIntervalWord, this.ProfileCount, this.Memory[NumeratorAddress], this.Memory[DenominatorAddress], this.Rollover);
        }

        #region State file

        /// <summary>Writes serial, profile settings and the memory (hex) as key=value lines.</summary>
        public void Save()
        {
            if (string.IsNullOrEmpty(this.StateFile)) return;
            var lines = new List<string>();
            lines.Add("# CE endpoint stand-in state (stubs/EndpointStandIn, --family ce)");
            lines.Add("serial=" + this.SerialNumber.ToString(CultureInfo.InvariantCulture));
            lines.Add("profileCount=" + this.ProfileCount.ToString(CultureInfo.InvariantCulture));
            lines.Add("profileStep=" + this.ProfileStep.ToString(CultureInfo.InvariantCulture));
            lines.Add("memory=" + MeEndpointState.Hex(this.Memory));
            var temp = this.StateFile + ".tmp";
            File.WriteAllLines(temp, lines.ToArray());
            if (File.Exists(this.StateFile)) File.Delete(this.StateFile);
            File.Move(temp, this.StateFile);
        }

        /// <summary>Reads a state file written by Save over the defaults; missing keys keep them.</summary>
        public static CeEndpointState Load(string path, CeEndpointState defaults)
        {
            foreach (var raw in File.ReadAllLines(path))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int eq = line.IndexOf('=');
                if (eq <= 0) continue;
                string key = line.Substring(0, eq).Trim(), text = line.Substring(eq + 1).Trim();
                switch (key)
                {
                    case "serial": defaults.SerialNumber = uint.Parse(text, CultureInfo.InvariantCulture); break;
                    case "profileCount": defaults.ProfileCount = ushort.Parse(text, CultureInfo.InvariantCulture); break;
                    case "profileStep": defaults.ProfileStep = uint.Parse(text, CultureInfo.InvariantCulture); break;
                    case "memory":
                        var memory = MeEndpointState.ParseHex(text);
                        Array.Copy(memory, defaults.Memory, Math.Min(memory.Length, MemorySize));
                        break;
                }
            }
            defaults.StateFile = path;
            return defaults;
        }

        #endregion
    }
}
