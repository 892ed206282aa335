using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Settings of a receive test: the channel to listen on and how long, in seconds.
    /// </summary>
    public class ReceiveTestData
    {
        public ReceiveTestData(byte channel, byte timeout)
        {
            this.Channel = channel;
            this.Timeout = timeout;
        }

        public byte Channel { get; set; }
        public byte Timeout { get; set; }

        public void WriteTo(Stream stream)
        {
            stream.WriteByte(this.Channel);
            stream.WriteByte(this.Timeout);
        }
    }
}
