/*
 * Maps three acknowledgement outcomes to the codes 0x00, 0x01 and 0x02.
 */
namespace CalvaVo.FieldSoftware.Orion
{
    public enum AcknowledgementResponse
    {
        Acknowledged = 0x00,
        Retry = 0x01,
        Abort = 0x02,
    }
}
