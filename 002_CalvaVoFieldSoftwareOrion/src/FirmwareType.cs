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

        OrionSETest=255,

    }
}
