using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// The cellular endpoint's profile timing settings (Get/SetProfileTimings, 0x09 / 0x0A). Their
    /// layout is not known here, so the bytes read are kept and written back as they came.
    /// </summary>
    public class ProfileTimings
    {
        public ProfileTimings(Stream data)
        {
            var buffer = new MemoryStream();
            global::System.IO.StreamExtensions.CopyTo(data, buffer);
            RawData = buffer.ToArray();
        }

        public byte[] RawData { get; set; }

        public void WriteTo(Stream stream)
        {
            stream.Write(RawData, 0, RawData.Length);
        }
    }
}
