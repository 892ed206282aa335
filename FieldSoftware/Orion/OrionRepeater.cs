using System;
using System.Resources;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion
{
	/// <summary>
	/// Sends commands to a repeater through a raw link that this object owns and disposes.
	/// </summary>
	public class OrionRepeater : IOrionRepeaterCommunications, IDisposable
	{
		private IRawCommunications coms;
		private Action<OrionRepeaterPacket> packetAction;
		      
		public OrionRepeater(IRawCommunications coms)
		{
			this.coms = coms;
		}

		public void Dispose()
		{
			// Clearing the field makes a repeat Dispose do nothing.
			if (this.coms != null)
			{
				this.coms.SafeDispose();
				this.coms = null;
			}
		}

		/// <summary>
		/// Builds the 4-byte serial number of a request, least significant byte first
		/// </summary>
		/// <param name="number">Serial number to send as a request</param>
		private byte[] SendSerialNunmber(uint number)
		{
			// Example: 0x12345678 becomes 78 56 34 12.
			return new byte[] {
			   (byte)number, (byte)(number >> 8), (byte)(number >> 16), (byte)(number >> 24)
			};
		}

		/// <summary>
		/// Send the Stop Listen command (0x18)
		/// </summary>
		public void ListenStop()
		{
			// Errors from the write are swallowed, so stopping is best effort and the caller is
			// never told it failed.
			try
			{
				this.coms.Write(new byte[] { 0x18 });
			}
			catch
			{
				// send/recieve failed!!
			} 			
		}
	}
}
