namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Values corresponding to file types available in the Orion bootloader file format.
    /// </summary>
    public enum BootloaderFileType
    {
        /// <summary>
        /// A .gw.bin file contains the network firmware for Orion CE devices.
        /// </summary>
        Gwbin = 0x00,

        /// <summary>
        /// A .fw.bin file contains the embedded device firmware for Orion CE devices.
        /// </summary>
        Fwbin = 0x01
    }
}
