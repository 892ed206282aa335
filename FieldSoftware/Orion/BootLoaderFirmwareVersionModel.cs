/*
 * Reads a two-byte bootloader version, major then minor, and prints it as major.minor; bytes 2 and
 * 5 give 2.5.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Bootloader version the endpoint reports: major and minor bytes.
    /// </summary>
    public class BootLoaderFirmwareVersionModel
    {
        public BootLoaderFirmwareVersionModel(Stream stream)
        {
            // ReadByte returns -1 at the end of the stream, which the cast turns into 255.
            this.Major = (byte)stream.ReadByte();
            this.Minor = (byte)stream.ReadByte();
        }

        public byte Major { get; private set; }
        public byte Minor { get; private set; }

        public override string ToString()
        {
            return string.Format("{0}.{1}", this.Major, this.Minor);
        }
    }
}
