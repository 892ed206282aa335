using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Settings of the communications test mode: test type and duration in seconds.
    /// </summary>
    public class CommunicationTestModeData
    {
        public CommunicationTestModeData(byte testType, ushort duration)
        {
            this.TestType = testType;
            this.Duration = duration;
        }

        public byte TestType { get; set; }
        public ushort Duration { get; set; }

        public void WriteTo(Stream stream)
        {
            stream.WriteByte(this.TestType);
            stream.WriteLittleEndian(this.Duration);
        }
    }
}
