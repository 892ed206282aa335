namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Result of a V5 FirmwareUpdateStart or FirmwareUpdateProgram request: the key's
    /// acknowledge, and from the FirmwareUpdateStatus parameter the state byte and the file index
    /// the endpoint expects next.
    /// </summary>
    public class AquariusBootloadCommandResponse
    {
        public SetResponse Response { get; set; }

        public byte State { get; set; }

        public uint FileIndex { get; set; }
    }
}
