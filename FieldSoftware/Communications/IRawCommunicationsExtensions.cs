/*
 * Fills a buffer of exactly the requested length by repeating Read at the next free offset until
 * every byte has arrived.
 */
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Communications
{
	public static partial class IRawCommunicationsExtensions
	{
		public static byte[] ReadBytes (this IRawCommunications coms, int length)
		{
			var bytes = new byte[length];
			for(int read = coms.Read(bytes, 0 , bytes.Length); read < bytes.Length; read += coms.Read(bytes, read, bytes.Length - read)){
                
			}
			
			return bytes;
		}
	}
}
