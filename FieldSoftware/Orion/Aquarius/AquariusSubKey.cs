namespace CalvaVo.FieldSoftware.Orion.Aquarius
{
    /// <summary>
    /// A sub-key inside a parameter's value: one byte on the wire (see AquariusSubKeyBuilder),
    /// held as a ushort like the data keys.
    /// </summary>
    public struct AquariusSubKey
    {
        public AquariusSubKey(ushort value)
            : this()
        {
            this.Value = value;
        }

        public ushort Value { get; private set; }

        public static explicit operator ushort(AquariusSubKey key)
        {
            return key.Value;
        }
    }

    /// <summary>
    /// Sub-keys of the FirmwareUpdateStart parameter, numbered from 1 in the order
    /// OrionCellularV5IRCommunications.EnterBootloader writes them.
    /// </summary>
    public static class FirmwareUpdateStartSubKey
    {
        public static readonly AquariusSubKey ProductID = new AquariusSubKey(0x01);
        public static readonly AquariusSubKey FirmwareVersionString = new AquariusSubKey(0x02);
        public static readonly AquariusSubKey ImageLength = new AquariusSubKey(0x03);
        public static readonly AquariusSubKey ImageFormat = new AquariusSubKey(0x04);
        public static readonly AquariusSubKey ImageCRC32 = new AquariusSubKey(0x05);
        public static readonly AquariusSubKey ImageMD5Hash = new AquariusSubKey(0x06);
    }
}
