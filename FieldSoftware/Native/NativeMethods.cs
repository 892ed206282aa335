/*
 * Declares P/Invoke entry points into device system libraries for radios, network adapters,
 * drawing, events, mutexes, memory, power status, GPS and device identity. Several imports bind by
 * ordinal instead of by name. GradientFill is mapped twice, once to each of two libraries. Handles
 * and buffers obtained here are released through the paired imports FreeDevicesList, LocalFree,
 * CloseHandle, ReleaseMutex and GPSCloseDevice.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CalvaVo.FieldSoftware.Native
{
    public static partial class NativeMethods
    {
        /// <summary>
        /// HRESULT success value, used to compare return codes.
        /// </summary>
        internal const Int32 S_OK = 0;
        //Network adapter max name length
        public const Int32 MAX_ADAPTER_NAME_LENGTH = 256;

        // The relevant Tsp methods
        [DllImport("ossvcs.dll", EntryPoint = "#276")]
        public static extern int GetWirelessDevices(ref IntPtr pDevices, Int32 dwFlags);

        /// <summary>
        /// Frees the device list that GetWirelessDevices wrote through its ref pointer.
        /// </summary>
        [DllImport("ossvcs.dll", EntryPoint = "#280")]
        public static extern int FreeDevicesList(IntPtr pDevices);

        [DllImport("ossvcs.dll", EntryPoint = "#273")]
        public static extern int ChangeRadioState(IntPtr pDevices, Int32 dwState, Int32 sa);

        /// <summary>
        /// Two-call pattern: a call with a too-small buffer reports the needed size in pOutBufLen,
        /// then the caller allocates that many bytes and calls again.
        /// </summary>
        [DllImport("iphlpapi.dll", SetLastError = true)]
        public static extern int GetAdaptersInfo(IntPtr pAdapterInfo, ref UInt32 pOutBufLen);

        // Overload for non-unsafe operations that hand in a byte array because we're too lazy to set unsafe context.
        [DllImport("iphlpapi.dll", SetLastError = true)]
        public static extern int GetAdaptersInfo(byte[] pAdapterInfo, ref UInt32 pOutBufLen);


        /// <summary>
        /// Returns nonzero on success; the blend settings travel by value as four packed bytes.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern int AlphaBlend(IntPtr hdcDest, int xDest, int yDest, int cxDest, int cyDest, IntPtr hdcSrc, int xSrc, int ySrc, int cxSrc, int cySrc, BlendFunction blendFunction);

        [DllImport("coredll.dll")]
        public static extern int CloseHandle(IntPtr hObject);

        /// <summary>
        /// The returned event handle must later be closed with CloseHandle; a null name gives an
        /// unnamed event.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern IntPtr CreateEvent(IntPtr lpEventAttributes, int bManualReset, int bInitialState, StringBuilder lpName);

        /// <summary>
        /// Win32 error code left in the last-error value when a named object already existed before
        /// the create call.
        /// </summary>
        public const int ERROR_ALREADY_EXISTS = 183;

        /// <summary>
        /// SetLastError is enabled so Marshal.GetLastWin32Error can read ERROR_ALREADY_EXISTS after
        /// this call.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern IntPtr CreateMutex(IntPtr lpMutexAttributes, bool InitialOwner, string MutexName);


        /// <summary>
        /// waitFailed matches the wait functions' failure return; eventSet is the EventModify code
        /// that sets an event.
        /// </summary>
        public const int waitFailed = -1;
        public const int eventSet = 3;

        [DllImport("coredll.dll")]
        public static extern int EventModify(IntPtr hHandle, int dwFunc);


        #region External References
        /// <summary>
        /// LocalAlloc flag that zero-fills the allocated block.
        /// </summary>
        public const int LMEM_ZEROINIT = 0x0040;

        /// <summary>
        /// Imported by ordinal; memory allocated here must be freed with LocalFree.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "#33", SetLastError = true)]
        public static extern IntPtr LocalAlloc(Int32 flags, Int32 byteCount);

        [DllImport("coredll.dll", EntryPoint = "#36", SetLastError = true)]
        public static extern IntPtr LocalFree(IntPtr hMem);

        /// <summary>
        /// dwLen must be the marshaled size of the status structure; when fUpdate is true, fresh
        /// readings are fetched instead of cached ones.
        /// </summary>
        [DllImport("coredll.dll", SetLastError = true)]
        public static extern int GetSystemPowerStatusEx2(SystemPowerStatus pSystemPowerStatusEx2, [In, MarshalAs(UnmanagedType.U4)] Int32 dwLen, [In, MarshalAs(UnmanagedType.Bool)] bool fUpdate);

        /// <summary>
        /// Binds the same native GradientFill as GradientFillDesktop, but from coredll instead of
        /// msimg32.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "GradientFill", SetLastError = true)]
        public static extern bool GradientFillDevice(IntPtr hdc, TRIVERTEX[] pVertex, uint dwNumVertex, GRADIENT_RECT[] pMesh, uint dwNumMesh, uint dwMode);


        [DllImport("coredll.dll", SetLastError = true)]
        public static extern bool ReleaseMutex(IntPtr hMutex);

        [DllImport("coredll.dll")]
        public static extern int SendMessage(IntPtr hWnd, int wMsg, bool wParam, int lParam);

        /// <summary>
        /// lpHandles points to an array of nCount handles; a return of waitFailed (-1) signals an
        /// error.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern int WaitForMultipleObjects(int nCount, IntPtr lpHandles, int fWaitAll, int dwMilliseconds);

        /// <summary>
        /// Opens the GPS intermediate driver, which signals the two event handles on new location
        /// data and on state changes; the handle must be closed with GPSCloseDevice.
        /// </summary>
        [DllImport("gpsapi.dll")]
        public static extern IntPtr GPSOpenDevice(IntPtr hNewLocationData, IntPtr hDeviceStateChange, string szDeviceName, Int32 dwFlags);

        [DllImport("gpsapi.dll")]
        public static extern int GPSCloseDevice(IntPtr hGPSDevice);

        /// <summary>
        /// Fills caller-allocated position memory; dwMaximumAge is the oldest age, in milliseconds,
        /// that a cached fix may have.
        /// </summary>
        [DllImport("gpsapi.dll")]
        public static extern int GPSGetPosition(IntPtr hGPSDevice, IntPtr pGPSPosition, Int32 dwMaximumAge, Int32 dwFlags);

        [DllImport("gpsapi.dll")]
        public static extern Int32 GPSGetDeviceState(IntPtr pGPSDevice);

        [DllImport("msimg32.dll", EntryPoint = "GradientFill", SetLastError = true)]
        public static extern bool GradientFillDesktop(IntPtr hdc, TRIVERTEX[] pVertex, uint dwNumVertex, GRADIENT_RECT[] pMesh, uint dwNumMesh, uint dwMode);

        /// <summary>
        /// Called first to learn the required size in pcBufferSize, then again with an allocated
        /// buffer.
        /// </summary>
        [DllImport("cellcore.dll", SetLastError = true)]
        public static extern int ConnMgrQueryDetailedStatus(IntPtr pStatusBuffer, ref UInt32 pcBufferSize);

        /// <summary>
        /// Returns the device's raw model number as an unsigned code.
        /// </summary>
        [DllImport("awclib.dll", SetLastError = true)]
        public static extern uint GetModelNumber();

        /// <summary>
        /// Writes the serial number into the caller's StringBuilder, which needs a capacity of at
        /// least nSize characters.
        /// </summary>
        [DllImport("AWCLib.dll")]
        public static extern bool GetSerialNumber(StringBuilder strUnitSerialNumber, Int32 nSize);

        #endregion
    }
}
