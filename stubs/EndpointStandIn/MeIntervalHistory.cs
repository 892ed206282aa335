// Stand-in for an Orion ME endpoint's interval (profile) history: the readings the endpoint
// records once per profile interval, held per unit, and the IR commands that read and clear them
// (MeIRCommands/HistoricalDataCommand, OrionMeIRCommunications.GetIntervalHistory /
// ClearIntervalHistory), with blocks in the layout IntervalHistoryBlockParser reads.
using System;
using System.Collections.Generic;
using System.IO;

namespace EndpointStandIn
{
    /// <summary>
    /// One unit's interval history: a reading (28-bit count, four status bits on top) every
    /// profile interval, oldest first, the newest taken at NewestTime (OrionMeTime seconds, a
    /// multiple of the interval). It grows by one entry per interval passed (CatchUp), each
    /// holding the unit's reading and status flags of that moment; a new interval starts it
    /// afresh.
    /// </summary>
    public class MeIntervalHistory
    {
        /// <summary>
        /// Readings per IR block. GetIntervalHistory reads 60*days/interval blocks after block 0,
        /// i.e. one block per 24 intervals: the newest reading in full and 23 packed older ones.
        /// </summary>
        public const int ReadingsPerBlock = 24;

        /// <summary>Blocks held: HistoricalDataCommand reads blocks 0 to MaxBlockNumber (90).</summary>
        public const int Blocks = 91;

        public const int Capacity = ReadingsPerBlock * Blocks;

        // Status bits of an entry (OrionProfileReadExtensions.ParseMeStatus, shifted to bit 28).
        public const uint Programming = 0x1, DeviceError = 0x2, Tamper = 0x4, ReverseFlow = 0x8;

        private readonly List<uint> entries = new List<uint>();

        /// <summary>Minutes between two readings; 0 = profiling off (nothing recorded).</summary>
        public int Interval { get; private set; }

        /// <summary>OrionMeTime seconds of the newest entry (or of the start, when empty).</summary>
        public uint NewestTime { get; private set; }

        public int Count { get { return this.entries.Count; } }

        /// <summary>Empties the history; recording restarts from now at the given interval.</summary>
        public void Clear(uint now, int interval)
        {
            this.entries.Clear();
            this.Interval = interval;
            this.NewestTime = Align(now, interval);
        }

        /// <summary>
        /// A history of the given days up to now that ends at the reading: the consumption of each
        /// interval follows the hour of the day (nothing at night, most in the morning and evening).
        /// </summary>
        public void Fill(uint now, int interval, uint reading, int days)
        {
            this.Clear(now, interval);
            if (interval <= 0 || days <= 0) return;
            int count = Math.Min(Capacity, days * 1440 / interval);
            var readings = new uint[count];
            long value = reading;
            for (int i = count - 1; i >= 0; i--)
            {
                readings[i] = (uint)Math.Max(0, value) & 0x0FFFFFFF;
                var time = this.NewestTime - (uint)((count - 1 - i) * interval * 60);
                value -= Usage(time, interval);
            }
            this.entries.AddRange(readings);
        }

        /// <summary>Records one entry for every interval passed since the newest.</summary>
        public void CatchUp(uint now, int interval, uint reading, uint flags)
        {
            if (interval != this.Interval)
            {
                this.Clear(now, interval);
            }
            if (interval <= 0) return;
            var step = (uint)(interval * 60);
            while (now >= this.NewestTime + step)
            {
                this.NewestTime += step;
                this.entries.Add((reading & 0x0FFFFFFF) | flags << 28);
            }
            if (this.entries.Count > Capacity)
            {
                this.entries.RemoveRange(0, this.entries.Count - Capacity);
            }
        }

        /// <summary>
        /// Block n (0 = newest) as IntervalHistoryBlockParser reads it: time of its newest reading
        /// u32, that reading with its status nibble u32, then the 23 older ones as u24 (low 20 bits
        /// of the count, status nibble on top), all LE. Readings the history does not hold are FF.
        /// </summary>
        public byte[] Block(int number)
        {
            var ms = new MemoryStream();
            int newest = this.entries.Count - 1 - number * ReadingsPerBlock;
            if (newest < 0)
            {
                for (int i = 0; i < 8 + 3 * (ReadingsPerBlock - 1); i++) ms.WriteByte(0xFF);
                return ms.ToArray();
            }
            Write(ms, this.NewestTime - (uint)(number * ReadingsPerBlock * this.Interval * 60), 4);
            Write(ms, this.entries[newest], 4);
            for (int i = 1; i < ReadingsPerBlock; i++)
            {
                int index = newest - i;
                uint entry = index < 0 ? 0xFFFFFF : (this.entries[index] & 0xFFFFF) | (this.entries[index] >> 28) << 20;
                Write(ms, entry, 3);
            }
            return ms.ToArray();
        }

        private static uint Align(uint now, int interval)
        {
            if (interval <= 0) return now;
            var step = (uint)(interval * 60);
            return now - now % step;
        }

        /// <summary>Made-up consumption of the interval ending at the time, by local hour of day.</summary>
        private static long Usage(uint orionTime, int interval)
        {
            var hour = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(orionTime).ToLocalTime().Hour;
            int perHour = hour < 6 ? 0 : hour < 9 ? 24 : hour < 18 ? 4 : hour < 22 ? 16 : 2;
            return perHour * interval / 60;
        }

        private static void Write(Stream stream, uint value, int bytes)
        {
            for (int i = 0; i < bytes; i++) stream.WriteByte((byte)(value >> (8 * i)));
        }
    }

    public partial class MeEndpointState
    {
        private List<MeIntervalHistory> histories;

        /// <summary>Days of made-up history a unit holds when first asked (0 = none).</summary>
        public int HistoryDays { get; set; } = 14;

        /// <summary>The profile interval in minutes (Get/Set 09/0A).</summary>
        public int ProfileIntervalMinutes
        {
            get { return this.Registers["ProfileInterval"][0]; }
        }

        /// <summary>
        /// The unit's interval history, brought up to now. The first call makes up HistoryDays of
        /// past readings ending at the unit's reading.
        /// </summary>
        public MeIntervalHistory IntervalHistory(int unit)
        {
            if (this.histories == null) this.histories = new List<MeIntervalHistory>();
            while (this.histories.Count <= unit)
            {
                var history = new MeIntervalHistory();
                history.Fill(this.CurrentTime, this.ProfileIntervalMinutes, this.Units[this.histories.Count].Reading, this.HistoryDays);
                this.histories.Add(history);
            }
            var state = this.Units[unit].ExtendedStatus;
            // MeStatus byte 0: bit 2 tamper, bit 3 reverse flow.
            uint flags = ((state[0] & 0x04) != 0 ? MeIntervalHistory.Tamper : 0)
                | ((state[0] & 0x08) != 0 ? MeIntervalHistory.ReverseFlow : 0);
            this.histories[unit].CatchUp(this.CurrentTime, this.ProfileIntervalMinutes, this.Units[unit].Reading, flags);
            return this.histories[unit];
        }

        /// <summary>Empties every unit's history; recording starts again from now.</summary>
        public void ClearIntervalHistory()
        {
            for (int unit = 0; unit < this.Units.Count; unit++)
            {
                this.IntervalHistory(unit).Clear(this.CurrentTime, this.ProfileIntervalMinutes);
            }
        }
    }

    public partial class MeEndpoint
    {
        /// <summary>OperatingMode.SleepMode (Enumerations.cs).</summary>
        private const byte SleepMode = 0;

        /// <summary>Time each history block takes to answer (a slow link, to watch progress and Cancel).</summary>
        public TimeSpan HistoryReplyDelay { get; set; }

        private void RegisterHistory()
        {
            // 0x71 Get Historical Data (HistoricalDataCommand.Get): unit, block number (0 =
            // newest); reply the block (MeIntervalHistory.Block). No answer for a missing unit.
            this.Get(0x71, body =>
            {
                var unit = this.Unit(body, 0);
                if (unit == null || body.Length != 2) return null;
                if (this.HistoryReplyDelay > TimeSpan.Zero) System.Threading.Thread.Sleep(this.HistoryReplyDelay);
                return this.state.IntervalHistory(body[0]).Block(body[1]);
            });

            // ClearIntervalHistory sends the endpoint to SleepMode (0x1C): that empties the history.
            var setOperatingMode = this.handlers[0x1C];
            this.handlers[0x1C] = body =>
            {
                var reply = setOperatingMode(body);
                if (reply[0] == Ok && body[0] == SleepMode) this.state.ClearIntervalHistory();
                return reply;
            };
        }
    }
}
