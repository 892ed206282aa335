using CalvaVo.FieldSoftware.Communications;
using System;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.CellularIRCommands
{
	/// <summary>
	/// Enters monitor mode on the cellular unit over IR.
	/// </summary>
	public class MonitorCommand
	{
		private const byte EnterCommand = 0xF0;

		private IRawCommunications coms;

		public MonitorCommand(IRawCommunications coms)
		{ this.coms = coms; }

		/// <summary>
		/// Enters Monitor mode on the cellular unit.
		/// </summary>
		/// <returns>The Set Response</returns>
		public SetResponse Enter()
		{ 
			var request = new OrionCellularIRRequest(coms);
			request.MessageType = EnterCommand;
			// No request stream is opened here, so the request carries no payload.
			var response = request.GetResponse();

			if (response.MessageType != EnterCommand)
				throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch,
					EnterCommand));

			var stream = response.GetResponseStream();
			var b = stream.ReadByte();

			return (SetResponse)b;
		}

		/// <summary>
		/// Stops monitoring mode on the cellular unit.
		/// </summary>
		public void Stop()
		{ 
			// Stop writes one raw byte directly, outside the request and response framing, and
			// waits for no reply.
			coms.Write(new byte[] { 0x27 });
		}
	}
}
