/*
 * Radio states as native integers: off 0, on 1, discoverable 2.
 */
namespace CalvaVo.FieldSoftware.Native
{
    public enum WirelessDeviceStatus
    {
        Off = 0,
        On = 1,
        Discoverable = 2
    }
}
