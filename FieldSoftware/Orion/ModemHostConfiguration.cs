/*
 * Reads and writes a modem's host endpoint: an ASCII host name in a variable-length string field
 * limited to 63, then a little-endian 16-bit port.
 */
using System.IO;
using System.Text;

namespace CalvaVo.FieldSoftware.Orion
{
    public class ModemHostConfiguration
    {
        public ModemHostConfiguration(Stream stream)
        {
            this.HostName = stream.ReadVarstring(63, Encoding.ASCII);
            this.HostPort = stream.ReadLittleEndianUInt16();
        }

        public string HostName { get; set; }
        public ushort HostPort { get; set; }

        public void WriteTo(Stream stream)
        {
            // Uses the same limit and encoding the constructor reads with, so written data parses
            // back the same.
            stream.WriteVarstring(this.HostName, 63, Encoding.ASCII);
            stream.WriteLittleEndian(this.HostPort);
        }
    }
}
