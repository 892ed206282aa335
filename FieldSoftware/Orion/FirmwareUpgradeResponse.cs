/*
 * Uses the same three codes, 0x00 to 0x02, as AcknowledgementResponse.
 */
namespace CalvaVo.FieldSoftware.Orion
{
    public enum FirmwareUpgradeResponse
    {
        Acknowledge = 0x00,
        Retry = 0x01,
        Abort = 0x02
    }
}
