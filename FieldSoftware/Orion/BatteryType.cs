/*
 * Codes two battery cell sizes as 1 and 2, leaving 0 for Undifined.
 */
namespace CalvaVo.FieldSoftware.Orion
{
    public enum BatteryType
    {
        Undifined = 0x00,

        CCell = 0x01,
        DCell = 0x02
    }
}
