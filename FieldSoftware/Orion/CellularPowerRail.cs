/*
 * Names the two rail codes, V5 as 0x00 and VW as 0x01.
 */
namespace CalvaVo.FieldSoftware.Orion
{
    public enum CellularPowerRail
    {
        V5 = 0x00,
        VW = 0x01,

    }
}
