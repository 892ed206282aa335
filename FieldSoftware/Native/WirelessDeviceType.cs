/*
 * Radio kinds numbered from 1, so no member equals zero.
 */
namespace CalvaVo.FieldSoftware.Native
{
    public enum WirelessDeviceType
    {
        Wifi = 0x01,
        Phone = 0x02,
        Bluetooth = 0x03
    }
}
