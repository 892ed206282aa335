/*
 * Reads the native list of wireless devices into WirelessDevice objects and keeps that native list
 * allocated until the next Refresh or disposal. Enumeration loads the list on first use, and
 * Refresh walks the linked nodes from the head pointer returned by the native call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace CalvaVo.FieldSoftware.Native {
    /// <summary>
    /// class for getting info about wireless device(s). The class is IEnumerable so that the devices can be
    /// acessed using a for each.
    /// 
    /// Finally it is a good idea to call Dispose when claas has been used. That will release the memory used for the
    /// device list.
    /// </summary>
    public class WirelessDevicePowerManagement : IEnumerable<WirelessDevice>, IDisposable {
        #region RDD 
        /// <summary>
        /// Layout of one native list node; pNext links to the following node and is zero at the
        /// end.
        /// </summary>
        private struct RDD {
            public IntPtr pszDeviceName;
            public IntPtr pszDisplayName;
            public int dwState;
            public int dwDesired;
            public WirelessDeviceType DeviceType;
            public IntPtr pNext;
        }
        #endregion 

        /// <summary>
        /// Head of the native list, released with FreeDevicesList; each WirelessDevice.Pointer
        /// points into it.
        /// </summary>
        private IntPtr listPointer;
        private List<WirelessDevice> devices;

        #region destructor, Dispose 
        ~WirelessDevicePowerManagement() {
            Dispose(false);
        }
        protected bool Disposed {
            get;
            private set;
        }

        /// <summary>
        /// The native list is freed on both paths, including from the finalizer, while the managed
        /// list is dropped only on an explicit Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!Disposed) {
                if (disposing) {
                    this.devices = null;
                }
                if (listPointer != IntPtr.Zero) {
                    NativeMethods.FreeDevicesList(listPointer);
                    listPointer = IntPtr.Zero;
                }
                Disposed = true;
            } // end if (!Disposed) 
        } // Dispose() 
        #endregion 

        #region method 
        public void Refresh() {
            // A loaded list means a native list is held, and it is freed before a new one is
            // fetched, which invalidates the Pointer values of earlier devices.
            if (this.devices != null) {
                NativeMethods.FreeDevicesList(listPointer);
                listPointer = IntPtr.Zero;
            }
            IntPtr devPtr = IntPtr.Zero; 
            try {
                // A nonzero return or an exception leaves devPtr at zero, so the loop below adds
                // nothing.
                if (NativeMethods.GetWirelessDevices(ref devPtr, 0) == 0) {
                    listPointer = devPtr;
                    this.devices = new List<WirelessDevice>();
                } else {
                    devPtr = IntPtr.Zero;
                } 
            } catch {
                devPtr = IntPtr.Zero;
            }
            while (devPtr != IntPtr.Zero) {
                // Each node is copied into an RDD and its name pointers read as UTF-16 strings;
                // the device keeps its node's address.
                RDD rdd = (RDD)Marshal.PtrToStructure(devPtr, typeof(RDD));
                this.devices.Add(
                    new WirelessDevice {
                        Pointer = devPtr,
                        Status  = (WirelessDeviceStatus)rdd.dwState,
                        DeviceName = Marshal.PtrToStringUni(rdd.pszDeviceName),
                        DisplayName = Marshal.PtrToStringUni(rdd.pszDisplayName),
                        DeviceType = rdd.DeviceType
                    }
                );
                devPtr = rdd.pNext;
            } 
        } // Refresh() 
        #endregion 

        #region IEnumerable Members
        public IEnumerator<WirelessDevice> GetEnumerator() {
            // Loads lazily; if the native call fails, devices stays null and an empty sequence is
            // returned.
            if (this.devices == null) {
                Refresh();
            }
            return (this.devices ?? new List<WirelessDevice>()).GetEnumerator();
        } // GetEnumerator() : IEnumerator<WirelessDevice>

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
        #endregion

        #region IDisposable Members

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

    } // class 
} // namespace 
