/*
 * Sequential layout of eight 16-bit fields, year through milliseconds, matching the native
 * SYSTEMTIME structure for interop.
 */
using System.Runtime.InteropServices;

namespace CalvaVo.FieldSoftware.Native
{
    [StructLayout(LayoutKind.Sequential)]
    public struct SYSTEMTIME
    {
        public short wYear;
        public short wMonth;
        public short wDayOfWeek;
        public short wDay;
        public short wHour;
        public short wMinute;
        public short wSecond;
        public short wMilliseconds;
    }
}
