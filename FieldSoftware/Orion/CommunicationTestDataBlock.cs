using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// One block (up to 256 bytes) of communications test data, kept as the endpoint sent it.
    /// </summary>
    public class CommunicationTestDataBlock
    {
        public CommunicationTestDataBlock(Stream stream)
        {
            var data = new MemoryStream();
            var buffer = new byte[256];
            int count;
            while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                data.Write(buffer, 0, count);
            }
            this.Data = data.ToArray();
        }

        public byte[] Data { get; private set; }
    }
}
