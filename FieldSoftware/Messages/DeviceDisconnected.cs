using System;

namespace CalvaVo.FieldSoftware.Messages
{
    /// <summary>
    /// Message published when a device disconnects, with the manager and a type string.
    /// </summary>
    public class DeviceDisconnected
    {
        public DeviceDisconnected(IDeviceManager device, string type)
        {
            Device = device;
            Type = type;
        }

        public IDeviceManager Device { get; private set; }
        public string Type { get; private set; }
    }
}
