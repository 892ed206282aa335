namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// The 10-byte extended status of a cellular endpoint (GetStatus 0x13), in the ME extended
    /// status layout that Status.Parse reads.
    /// </summary>
    public class CellularExtendedStatus
    {
        public CellularExtendedStatus(byte[] rawData)
        {
            RawData = rawData;
            Status = Status.Parse(rawData);
        }

        public byte[] RawData { get; private set; }

        public Status Status { get; private set; }
    }
}
