/*
 * Describes one wireless radio and switches its power through a native call.
 */
using System;

namespace CalvaVo.FieldSoftware.Native {
    public class WirelessDevice {
        public WirelessDeviceStatus Status { get; set; }
        public String DeviceName { get; set; }
        public WirelessDeviceType DeviceType { get; set; }
        public String DisplayName { get; set; }
        public IntPtr Pointer { get; set; }
        public void ChangePower(Boolean on) {
            int istate = on ? 1 : 0;
            // A nonzero return means the native call failed, and Status is left unchanged.
            if (NativeMethods.ChangeRadioState(this.Pointer, istate, 2) != 0) {
                throw new ApplicationException("Unable to the chnage wireless device status"); 
            }
            // Status takes the same 1 or 0 that was sent to the device.
            this.Status = (WirelessDeviceStatus)(istate);
        }

    }
}
