/*
 * Turns a daily history block into 23 one-day profile reads, newest first. The constructor copies
 * exactly BufferLength bytes from the caller's stream into RawData. ParseReadings then reads one
 * little-endian 32-bit word per day from RawData in sequence. RawData's position is never reset,
 * so a second enumeration continues where the first stopped. The date of the first read comes from
 * the overridable ComputeStartingTime, which a subclass can make consume bytes from RawData before
 * the readings.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    public class DailyHistoryBlockParser : IHistoryBlockParser
    {
        public DailyHistoryBlockParser(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            // At least BufferLength unread bytes must remain; the check uses Length, so the stream
            // must support seeking.
            if ((stream.Length - stream.Position) < BufferLength)
                throw new ArgumentOutOfRangeException("stream");

            var buffer = new byte[BufferLength];
            stream.Read(buffer, 0, buffer.Length);

            this.RawData = new MemoryStream(buffer);
        }

        /// <summary>
        /// 92 bytes is 23 readings of 4 bytes each, the count ParseReadings consumes.
        /// </summary>
        protected virtual int BufferLength
        {
            get { return 92; }
        }

        public HistoryBlockType BlockType
        {
            get { return HistoryBlockType.Daily; }
        }

        public IHistoryBlockFormatter Formatter
        {
            get { return new DailyHistoryBlockFormatter(); }
        }

        public MemoryStream RawData { get; set; }

        protected virtual DateTime ComputeStartingTime(uint blockNumber)
        {
            var now = DateTime.UtcNow;
            // The day boundary is 06:00 UTC, not midnight.
            var startOfDay = new DateTime(now.Year, now.Month, now.Day, 6, 0, 0, DateTimeKind.Utc);

            // Because we will always keep the local time as UTC for the radio and program we need to move the day before if it's currently before 6 am UTC
            if (now < startOfDay)
            {
                startOfDay = startOfDay.AddDays(-1);
            }

            // each block is 23 days apart
            startOfDay = startOfDay.AddDays(-1 * 23 * blockNumber);
            // Example: at 03:00 UTC with block 1, the start is 06:00 of the previous day minus 23
            // days, so 24 calendar days back at 06:00.
            return startOfDay;
        }

        public IEnumerable<OrionProfileRead> ParseReadings(HistoryBlock block)
        {
            // 1440 minutes, one reading per day.
            block.ProfileInterval = 1440;

            var readingTime = ComputeStartingTime(block.BlockNumber);

            for (int readingIndex = 0; readingIndex < 23; readingIndex++)
            {
                var dailyReading = new OrionProfileRead();

                var readingWithStatus = RawData.ReadLittleEndianUInt32();

                // An all-ones word marks an empty slot; such reads get no ReadingDate, but the
                // date still steps back a day so the following slots keep their dates.
                dailyReading.Valid = (readingWithStatus != 0xffffffff);

                if (dailyReading.Valid)
                    dailyReading.ReadingDate = readingTime;

                readingTime = readingTime.AddDays(-1);

                // The low 28 bits hold the count and the top 4 bits hold status flags; 0x30000010
                // gives reading 16 and status 3.
                var rawReading = readingWithStatus & 0x0fffffff;
                dailyReading.FullReading = (uint)(dailyReading.RawReading = (int)rawReading);

                dailyReading.ParseMeStatus(readingWithStatus >> 28);

                yield return dailyReading;
            }
        }
    }
}
