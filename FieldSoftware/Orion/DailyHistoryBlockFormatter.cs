using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Writes a daily history block back in the layout DailyHistoryBlockParser reads: 23 words of
    /// a 28-bit count with four status bits on top, an invalid reading as all ones.
    /// </summary>
    public class DailyHistoryBlockFormatter : IHistoryBlockFormatter
    {
        public void WriteTo(Stream stream, HistoryBlock block)
        {
            foreach (var reading in block.Reads)
            {
                if (!reading.Valid)
                {
                    stream.WriteLittleEndian(0xffffffff);
                    continue;
                }

                uint statusReading = (uint)(reading.RawReading & 0x0FFFFFFF);
                if (reading.Programming) statusReading |= 0x10000000;
                if (reading.DeviceError) statusReading |= 0x20000000;
                if (reading.Tamper) statusReading |= 0x40000000;
                if (reading.ReverseFlow) statusReading |= 0x80000000;
                stream.WriteLittleEndian(statusReading);
            }
        }
    }
}
