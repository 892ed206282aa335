/*
 * Managed copy of the native SYSTEMTIME layout: eight 16-bit fields in sequence, packed on 2-byte
 * boundaries so that no padding sits between them.
 */
using System.Runtime.InteropServices;

namespace CalvaVo.FieldSoftware.Communications
{
    /// <summary>
    /// Native system time structure
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal struct SystemTime
    {
        internal short year;
        internal short month;
        internal short dayOfWeek;
        internal short day;
        internal short hour;
        internal short minute;
        internal short second;
        internal short millisecond;
    }
}
