/*
 * Numbers hardware kinds implicitly from zero, so RTR is the default value.
 */
namespace CalvaVo.FieldSoftware.Orion
{
    public enum HardwareType
    {
        RTR,
        Encoder,
        Gas,
        GasRemote,
        ReedSwitch,
        WMBus

    }
}
