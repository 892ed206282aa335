namespace CalvaVo.FieldSoftware.Orion
{
    using System;
    using System.IO;
    using System.Linq;
    using CalvaVo;
    using CalvaVo.IO;

    public class GwbinBootloaderFileParser : IBootloaderFileParser
    {
        public BootloaderFile Parse(Stream stream)
        {
            BootloaderFile file = new BootloaderFile();
            file.Type = BootloaderFileType.Gwbin;

            // There's a 244 byte header that is largely comments (text).
            byte[] headerBytes = new byte[244];
            // The return value of Read is not checked, so a stream shorter than 244 bytes leaves
            // the rest of the header zeroed.
            stream.Read(headerBytes, 0, headerBytes.Length);

            // The header contains comments.  We put the whole thing in the file parametrs buf.
            String headerText = file.Set("HeaderText", System.Text.Encoding.ASCII.GetString(headerBytes, 0, headerBytes.Length));

            // Sniff around for a manifest.  
            string[] headerLines = headerText.Split(new char[] { '\n' });
            // Only the first line containing "Firmware Type" is used; a value like "Firmware Type:
            // X" becomes tokens "Firmware Type" and " X".
            string hardwareTypeLine = headerLines.Where(item => item.Contains("Firmware Type")).FirstOrDefault();

            if (hardwareTypeLine != null)
            {
                string[] tokens = hardwareTypeLine.Split(new char[] { ':' });

                if (tokens.Length == 2 && !String.IsNullOrEmpty(tokens[1]))
                {
                    try
                    {
                        // An unknown hardware name is ignored, leaving no "HardwareType" entry, so
                        // Get for that key will throw.
                        file.Set("HardwareType", (HardwareType)Enum.Parse(typeof(HardwareType), tokens[1].Trim(), true));
                    }
                    catch
                    {
                    }
                }
            }

            // Read in the data block size, starting address and upper address as uint32
            file.Set("DataBlocksize", stream.ReadLittleEndianUInt32());
            // The three header fields are read in this fixed order right after the 244-byte
            // header.
            file.Set("StartingAddress", stream.ReadLittleEndianUInt32());
            file.Set("UpperAddressLimit", stream.ReadLittleEndianUInt32());

            // skip reserved
            stream.Seek(2, SeekOrigin.Current); // FLAGS

            // Get the length of the firmware data in bytes.
            UInt16 byteCount = file.Set("ByteCount", stream.ReadLittleEndianUInt16());

            file.Set("Password", stream.ReadLittleEndianUInt32());
            byte majorVersion = file.Set("MajorVersion", (byte)stream.ReadByte());
            // The minor version is also stored as Revision, so Revision for this format is the
            // minor byte.
            byte minorVersion = (byte)(file.Revision = file.Set("MinorVersion", (byte)stream.ReadByte()));

            // This is the save raw version that is sent to the meter.
            ushort version = file.Set("RawVersion", (ushort)((minorVersion << 8) | majorVersion));

            file.Set("CheckSum", stream.ReadLittleEndianUInt32());

            // Copy the firmware data into a separate stream that is as long as bytecount claims.
            int bytesCopied = 0;
            file.Data = new MemoryStream();

            byte[] buffer = new byte[4096];

            // Copies chunks of up to 4096 bytes; the last chunk is trimmed to the byteCount
            // limit.
            while (stream.NotAtEnd() && bytesCopied < byteCount)
            {
                long remainingBytes = (stream.Length - stream.Position);
                int count = stream.Read(buffer, 0, (int)Math.Min(Math.Min(remainingBytes, buffer.Length), byteCount - bytesCopied));
                file.Data.Write(buffer, 0, count);
                bytesCopied += count;
            }

            // Rewinds so consumers read the firmware from its first byte.
            file.Data.Seek(0, SeekOrigin.Begin);

            return file;
        }
    }
}
