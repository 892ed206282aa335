using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// One block of profile history as the endpoint returns it. The parser keeps the raw bytes and
    /// turns them into readings on first use of Reads; the formatter writes them back.
    /// </summary>
    public class HistoryBlock
    {
        /// <summary>
        /// Readings are counted in 28 bits, so a reading wraps to zero after 0x0FFFFFFF.
        /// </summary>
        private const uint MaxReadingValue = 0x10000000;

        private readonly IHistoryBlockParser parser;
        private IList<OrionProfileRead> reads;

        public HistoryBlock(IHistoryBlockParser parser, uint blockNumber)
        {
            if (parser == null)
                throw new ArgumentNullException("parser");

            this.parser = parser;
            this.BlockNumber = blockNumber;
        }

        public uint BlockNumber { get; private set; }

        public HistoryBlockType BlockType
        {
            get { return this.parser.BlockType; }
        }

        /// <summary>
        /// Minutes between two readings of the block.
        /// </summary>
        public ushort ProfileInterval { get; set; }

        public MemoryStream RawData
        {
            get { return this.parser.RawData; }
        }

        /// <summary>
        /// The readings, newest first, parsed from the raw data on first use.
        /// </summary>
        public IList<OrionProfileRead> Reads
        {
            get
            {
                if (this.reads == null)
                {
                    this.parser.RawData.Seek(0, SeekOrigin.Begin);
                    this.reads = this.parser.ParseReadings(this).ToList();
                }
                return this.reads;
            }
        }

        /// <summary>
        /// Dates the readings from the first one back by the interval where they carry no date of
        /// their own, and fills in each reading's consumption since the reading before it. The
        /// reading before the oldest of this block is the newest of previousBlock (the block
        /// formatted just before, which holds older data); without it the oldest reading has no
        /// consumption.
        /// </summary>
        public void FormatReadings(Status extendedStatus, ushort profileInterval, HistoryBlock previousBlock)
        {
            this.ProfileInterval = profileInterval;
            var readings = this.Reads;
            if (readings.Count == 0)
                return;

            var readingDate = readings[0].ReadingDate;
            for (var index = 0; index < readings.Count; index++)
            {
                if (!readings[index].ReadingDate.HasValue && readingDate.HasValue && readings[index].Valid)
                {
                    readings[index].ReadingDate = readingDate;
                }
                if (readingDate.HasValue)
                {
                    readingDate = readingDate.Value.AddMinutes(-profileInterval);
                }
            }

            OrionProfileRead older = null;
            if (previousBlock != null && previousBlock.Reads.Count > 0)
            {
                older = previousBlock.Reads[0];
            }

            for (var index = readings.Count - 1; index >= 0; index--)
            {
                var reading = readings[index];
                if (!reading.Valid || !reading.FullReading.HasValue)
                {
                    reading.Consumption = null;
                    continue;
                }

                reading.Consumption = (older != null && older.Valid && older.FullReading.HasValue)
                    ? OrionProfileReadExtensions.CalculateConsumption(older.FullReading.Value, reading.FullReading.Value, MaxReadingValue)
                    : (int?)null;
                older = reading;
            }
        }

        public void WriteTo(Stream stream)
        {
            this.parser.Formatter.WriteTo(stream, this);
        }
    }
}
