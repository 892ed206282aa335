/*
 * Parses a fwbin firmware image in one pass. It reads a header of product code, version string, a
 * skipped flash size, CRC and a 16-byte MD5 hash, then copies all remaining bytes into an
 * in-memory data stream and rewinds it to the start.
 */
namespace CalvaVo.FieldSoftware.Orion
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Text;
	using CalvaVo;
	using CalvaVo.IO;
	
	public class FwbinBootloaderFileParser : IBootloaderFileParser
	{
		public BootloaderFile Parse(Stream stream)
		{
			BootloaderFile file = new BootloaderFile();
			file.Type = BootloaderFileType.Fwbin;
			
			file.Set("ProductCode", stream.ReadLittleEndianUInt32());
			
			string version = file.Set("FirmwareVersion", stream.ReadVarstring(15, Encoding.ASCII));			
			// Revision is the last dot-separated number of the version once every v is removed, so
			// "v1.2.7" gives 7; if that segment converts to no number, the revision is 0.
			file.Revision = version.Replace("v", string.Empty).Replace("V", string.Empty)
					.Split(new char[]{'.'}).Select(verSeg => verSeg.ToInt32()).LastOrDefault()??0;
			
			stream.Seek(4, SeekOrigin.Current); // FLASH totoal bytes
			file.Set("CRC", stream.ReadLittleEndianUInt32());
			
			byte[] md5 = new byte[16];
			stream.Read(md5, 0 , md5.Length);
			file.Set("Hash", md5);
			
			file.Data = new MemoryStream();
			byte[] buffer = new byte[4096];
			// The copy runs until Position reaches Length, so the input stream must support both.
			while(stream.Position!=stream.Length)
			{
				long remainingBytes = (stream.Length - stream.Position);
                int count = stream.Read(buffer, 0, (int)Math.Min(remainingBytes, buffer.Length));
                file.Data.Write(buffer, 0, count); 
			}
			file.Data.Seek(0, SeekOrigin.Begin);
			
			return file;
		}
	}
}
