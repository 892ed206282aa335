namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Firmware family codes. The value 4 is unassigned.
    /// </summary>
    public enum FirmwareType
    {
        // OrionSE was previously named Orion, but is redefined 2012-01-27
        OrionSE=0,
        OrionCE=1,
        MBus868Radio=2,
        OrionRepeater=3,
        OrionCellularV5=5,
        // ME firmware on ADE encoder endpoints reports the OrionSE type.
        ADE=OrionSE,
        C10000=6,
        ACS=7,

        OrionSETest=255,

    }
}
