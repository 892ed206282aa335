using CalvaVo.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// The V5 endpoint's NetworkCommunicationStatus parameter. Its layout is not known here: the
    /// first byte is taken as the status code (the interface calls it "a byte indicating current
    /// communication status") and all bytes are kept.
    /// </summary>
    public class NetworkCommunicationStatus
    {
        public NetworkCommunicationStatus(StreamBase data)
        {
            this.RawData = data.Read((int)(data.BaseStream.Length - data.BaseStream.Position));
            this.Status = this.RawData.Length > 0 ? this.RawData[0] : (byte)0;
        }

        public byte Status { get; private set; }

        public byte[] RawData { get; private set; }
    }
}
