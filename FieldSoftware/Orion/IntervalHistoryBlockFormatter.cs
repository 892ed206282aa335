/*
 * Serializes an interval history block. The first read becomes a 4-byte Orion time plus a 4-byte
 * word with a 28-bit count and four flags in the top nibble. Each later read becomes a 3-byte word
 * with a 20-bit value and the same flags in its top nibble. Reads must be non-empty and the first
 * read must have a ReadingDate, or the indexing or .Value throws.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    public class IntervalHistoryBlockFormatter : IHistoryBlockFormatter
    {
        public void WriteTo(Stream stream, HistoryBlock block)
        {
            var readingWithStatus = block.Reads[0];
            stream.WriteLittleEndian(OrionMeTime.FormatOrionMeTime(readingWithStatus.ReadingDate.Value));
            uint statusReading = (uint)(readingWithStatus.RawReading & 0x0FFFFFFF);
            // Flag order from bit 28 upward: Programming, DeviceError, Tamper, ReverseFlow.
            if (readingWithStatus.Programming) statusReading |= 0x10000000;
            if (readingWithStatus.DeviceError) statusReading |= 0x20000000;
            if (readingWithStatus.Tamper) statusReading |= 0x40000000;
            if (readingWithStatus.ReverseFlow) statusReading |= 0x80000000;
            stream.WriteLittleEndian(statusReading);

            for (var readingIndex = 1; readingIndex < block.Reads.Count; readingIndex++)
            {
                readingWithStatus = block.Reads[readingIndex];
                // Example: RawReading 0x123456 keeps 0x23456; with Tamper set it becomes 0x423456.
                statusReading = (uint)(readingWithStatus.RawReading & 0xFFFFF); // 3-byte status / count portion
                if (readingWithStatus.Programming) statusReading |= 0x100000;
                if (readingWithStatus.DeviceError) statusReading |= 0x200000;
                if (readingWithStatus.Tamper) statusReading |= 0x400000;
                if (readingWithStatus.ReverseFlow) statusReading |= 0x800000;
                stream.WriteLittleEndianUInt24(statusReading);
            }
        }
    }
}
