// Stands in for: an ME radio endpoint's interval (profile) history, the readings it records every
// 15 minutes and sends back over the radio in blocks (MeRFCommands/IntervalHistoryCommand,
// IntervalHistoryReceivedPacket, IntervalHistoryBlockParser).
using System;
using System.Collections.Generic;
using System.IO;

namespace TransceiverStandIn
{
    public partial class RadioEndpoint
    {
        /// <summary>Minutes between two recorded readings.</summary>
        public const int ProfileInterval = 15;

        /// <summary>Days of made-up history an endpoint holds when first asked; also the most it keeps.</summary>
        public const int HistoryDays = 30;

        /// <summary>Readings per radio block: the newest in full and 63 packed older ones.</summary>
        public const int ReadingsPerBlock = 64;

        private readonly object historyLock = new object();
        private List<uint> history;   // oldest first: 28-bit reading, status nibble on top
        private DateTime historyNewest;   // UTC time of the newest entry, on the interval

        /// <summary>
        /// Interval block n (0 = newest): block number, time u32 (OrionMeTime of its newest
        /// reading), that reading u32, then 63 older ones as u24 (low 20 bits, status nibble on
        /// top). The readings are the recorded ones spaced by the requested interval (a multiple of
        /// the 15-minute recording interval); readings the endpoint does not hold are FF.
        /// </summary>
        public byte[] IntervalBlock(byte blockNumber, ushort interval)
        {
            lock (historyLock)
            {
                return HistoryBlock(blockNumber, interval);
            }
        }

        private byte[] HistoryBlock(byte blockNumber, ushort interval)
        {
            CatchUpHistory();
            var step = Math.Max(1, (int)Math.Round(interval / (double)ProfileInterval));
            var ms = new MemoryStream();
            ms.WriteByte(blockNumber);
            var newest = history.Count - 1 - blockNumber * ReadingsPerBlock * step;
            if (newest < 0)
            {
                for (int i = 0; i < 8 + 3 * (ReadingsPerBlock - 1); i++) ms.WriteByte(0xFF);
                return ms.ToArray();
            }
            RadioFrames.WriteU32(ms, RadioFrames.OrionMeTime(historyNewest.AddMinutes(-(double)blockNumber * ReadingsPerBlock * step * ProfileInterval)));
            RadioFrames.WriteU32(ms, history[newest]);
            for (int i = 1; i < ReadingsPerBlock; i++)
            {
                var index = newest - i * step;
                RadioFrames.WriteU24(ms, index < 0 ? 0xFFFFFF : (history[index] & 0xFFFFF) | (history[index] >> 28) << 20);
            }
            return ms.ToArray();
        }

        /// <summary>
        /// Makes up HistoryDays of readings ending at Reading on first use; afterwards records the
        /// endpoint's Reading once for every interval passed.
        /// </summary>
        private void CatchUpHistory()
        {
            var now = DateTime.UtcNow;
            var aligned = new DateTime(now.Ticks - now.Ticks % TimeSpan.FromMinutes(ProfileInterval).Ticks, DateTimeKind.Utc);
            if (history == null)
            {
                var count = HistoryDays * 1440 / ProfileInterval;
                var readings = new uint[count];
                long value = Reading;
                for (int i = count - 1; i >= 0; i--)
                {
                    readings[i] = (uint)Math.Max(0, value) & 0x0FFFFFFF;
                    value -= Usage(aligned.AddMinutes(-(double)(count - 1 - i) * ProfileInterval));
                }
                history = new List<uint>(readings);
                historyNewest = aligned;
                return;
            }
            while (historyNewest.AddMinutes(ProfileInterval) <= now)
            {
                historyNewest = historyNewest.AddMinutes(ProfileInterval);
                history.Add(Reading & 0x0FFFFFFF);
            }
            var capacity = HistoryDays * 1440 / ProfileInterval;
            if (history.Count > capacity) history.RemoveRange(0, history.Count - capacity);
        }

        /// <summary>Made-up consumption of the interval ending at the time, by local hour of day.</summary>
        private static long Usage(DateTime utc)
        {
            var hour = utc.ToLocalTime().Hour;
            int perHour = hour < 6 ? 0 : hour < 9 ? 24 : hour < 18 ? 4 : hour < 22 ? 16 : 2;
            return perHour * ProfileInterval / 60;
        }
    }
}
