using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Reads one variable-length Orion CE IR reply (the profile frames): the header byte, the CE
    /// CRC16 (high, low), a length byte L and L more bytes. Returns CRC, L and data; the CRC is
    /// not checked here, the caller checks it over everything after the CRC (GetProfileCRCCheck)
    /// and retries the frame's range when it fails.
    /// </summary>
    public class OrionCeVariableIRResponseReader : IResponseReader
    {
        private readonly IRawCommunications comLayer;
        private readonly byte responseHeader;

        public OrionCeVariableIRResponseReader(IRawCommunications comLayer, byte responseHeader)
        {
            this.comLayer = comLayer;
            this.responseHeader = responseHeader;
        }

        public byte[] ReadResponse()
        {
            OrionCeIRResponseReader.WaitForHeader(comLayer, responseHeader);

            byte[] head = OrionCeIRResponseReader.ReadBytes(comLayer, 3);
            byte[] rest = OrionCeIRResponseReader.ReadBytes(comLayer, head[2]);

            byte[] data = new byte[3 + rest.Length];
            head.CopyTo(data, 0);
            rest.CopyTo(data, 3);
            return data;
        }
    }
}
