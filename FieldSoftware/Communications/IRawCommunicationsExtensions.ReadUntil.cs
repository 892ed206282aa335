/*
 * Extension helpers for byte-level reads on IRawCommunications. ReadUntil scans and drops incoming
 * bytes until a given byte appears or a time limit passes. Read blocks until an exact count of
 * bytes has been collected.
 */
using System.Diagnostics;

namespace CalvaVo.FieldSoftware.Communications
{
    public static partial class IRawCommunicationsExtensions
    {
        /// <summary>
        /// Uses a default limit of 2000 ms; Receive in the Aquarius session relies on this overload
        /// to find its sync byte.
        /// </summary>
        public static bool ReadUntil(this IRawCommunications coms, byte value)
        {
            return coms.ReadUntil(value, 2000);
        }

        public static bool ReadUntil(this IRawCommunications coms, byte value, int timeout)
        {
            int current;
            var timer = Stopwatch.StartNew();
            // The do-while reads at least one byte even with a zero timeout, and the limit is only
            // checked between reads, so a blocking ReadByte can run past it.
            do
            {
                current = coms.ReadByte();
            } while (current != value && timer.ElapsedMilliseconds < timeout);
            timer.Stop();
            return current == value;
        }

        public static byte[] Read(this IRawCommunications coms, int length)
        {
            var buffer = new byte[length];
            var total = 0;
            // Each pass asks only for the remaining length - total bytes at offset total; a length
            // of 0 returns an empty array at once.
            while (total != length)
            {
                var count = coms.Read(buffer, total, length - total);
                if (count > 0)
                {
                    total += count;
                }
            }
            return buffer;
        }
    }
}
