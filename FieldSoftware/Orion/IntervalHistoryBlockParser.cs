using System;
using System.Collections.Generic;
using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Reads an interval history block in the layout IntervalHistoryBlockFormatter writes: the Orion
    /// time of the newest reading, that reading as a 28-bit count with four status bits on top,
    /// then one 3-byte entry per older reading (the low 20 bits of the count, four status bits).
    /// </summary>
    public class IntervalHistoryBlockParser : IHistoryBlockParser
    {
        /// <summary>
        /// Takes the rest of the stream as the block.
        /// </summary>
        public IntervalHistoryBlockParser(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            var buffer = new byte[Math.Max(0, stream.Length - stream.Position)];
            var read = stream.Read(buffer, 0, buffer.Length);
            this.RawData = new MemoryStream(buffer, 0, read);
        }

        public HistoryBlockType BlockType
        {
            get { return HistoryBlockType.Interval; }
        }

        public IHistoryBlockFormatter Formatter
        {
            get { return new IntervalHistoryBlockFormatter(); }
        }

        public MemoryStream RawData { get; set; }

        public IEnumerable<OrionProfileRead> ParseReadings(HistoryBlock block)
        {
            if (this.RawData.Length - this.RawData.Position < 8)
                yield break;

            var time = this.RawData.ReadLittleEndianUInt32();
            var readingWithStatus = this.RawData.ReadLittleEndianUInt32();

            var first = new OrionProfileRead();
            first.Valid = readingWithStatus != 0xffffffff;
            if (first.Valid)
                first.ReadingDate = time.ToOrionMeTime();
            var fullReading = readingWithStatus & 0x0fffffff;
            first.RawReading = (int)fullReading;
            first.FullReading = fullReading;
            first.ParseMeStatus(readingWithStatus >> 28);
            yield return first;

            while (this.RawData.Length - this.RawData.Position >= 3)
            {
                var reading = new OrionProfileRead();
                var entry = this.RawData.ReadLittleEndianUInt24();
                reading.Valid = entry != 0xffffff;
                var low = entry & 0xfffff;
                reading.RawReading = (int)low;
                // The older reading keeps the high bits of the newer one; when its low bits are
                // above the newer one's, the 20-bit counter wrapped in between.
                var candidate = (fullReading & 0x0ff00000) | low;
                if (candidate > fullReading && candidate >= 0x100000)
                    candidate -= 0x100000;
                reading.FullReading = candidate;
                if (reading.Valid)
                    fullReading = candidate;
                reading.ParseMeStatus(entry >> 20);
                yield return reading;
            }
        }
    }
}
