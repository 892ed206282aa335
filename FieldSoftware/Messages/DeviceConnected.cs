/*
 * Message object pairing a device manager with a type string; both are fixed at construction and
 * read-only afterwards.
 */
using System;

namespace CalvaVo.FieldSoftware.Messages
{
    public class DeviceConnected
    {
        public DeviceConnected(IDeviceManager device, string type)
        {
            Device = device;
            Type = type;
        }

        public IDeviceManager Device { get; private set; }
        public string Type { get; private set; }
    }
}
