/*
 * Codes stopping as 0x00 and two start choices as 0x01 and 0x02.
 */
namespace CalvaVo.FieldSoftware.Orion
{
    public enum ContinualTransmitMode
    {
        Stop = 0x00,
        Start850 = 0x01,
        Start1900 = 0x02

    }
}
