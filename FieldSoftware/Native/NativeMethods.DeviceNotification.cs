using System;
using System.Runtime.InteropServices;

namespace CalvaVo.FieldSoftware.Native
{
    /// <summary>
    /// Desktop Windows device notifications (user32.dll), which TabContainerForm registers for so
    /// that its window receives WM_DEVICECHANGE when a device interface arrives or leaves.
    /// </summary>
    public static partial class NativeMethods
    {
        /// <summary>
        /// dbcc_devicetype of a device interface broadcast (DBT_DEVTYP_DEVICEINTERFACE).
        /// </summary>
        public const int DBT_DEVTYP_DEVICEINTERFACE = 0x00000005;

        /// <summary>
        /// DEV_BROADCAST_DEVICEINTERFACE: the filter passed to RegisterDeviceNotification.
        /// dbcc_name stands for the first character of the variable-length name.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            public short dbcc_name;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, IntPtr notificationFilter, int flags);
    }
}
