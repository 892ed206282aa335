using CalvaVo.FieldSoftware.Communications;
using System;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
	/// <summary>
	/// Class that models the IR commands for setting the Cover Removal
	/// Status on the ERT
	/// </summary>
	public class CoverTamperCommand
	{
		/// <summary>
		/// The get and set commands use adjacent message types, 0x59 and 0x5A.
		/// </summary>
		private const byte GetCoverRemovalCommand = 0x59;
		private const byte SetCoverRemovalCommand = 0x5A; //90

		private IRawCommunications comLayer;

		public CoverTamperCommand(IRawCommunications comLayer)
		{ this.comLayer = comLayer; }

		/// <summary>
		/// Gets the Cover Removal Status
		/// </summary>
		public byte Get()
		{

			var request = new OrionMeIRRequest(comLayer);
			request.MessageType = GetCoverRemovalCommand;
			// No payload is written, but the stream is still opened so the request is built.
			request.GetRequestStream(); //need to pass in the empty stream

			var response = request.GetResponse();
			if (response.MessageType != GetCoverRemovalCommand)
				throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch,
					GetCoverRemovalCommand));
			var stream = response.GetResponseStream();

			// Only the first reply byte is returned; if the stream is empty, the cast turns the -1
			// from ReadByte into 0xFF.
			byte customerMfgCodes = (byte)stream.ReadByte();
	
			return customerMfgCodes;
		}

		/// <summary>
		/// Sets the Cover Removal value
		/// </summary>
		public SetResponse Set(byte PowerByte)
		{
			var request = new OrionMeIRRequest(comLayer);
			request.MessageType = SetCoverRemovalCommand;
			var stream = request.GetRequestStream();

			// The single payload byte is sent to the meter as given, without any check.
			stream.WriteByte(PowerByte);

			var response = request.GetResponse();

			if (response.MessageType != SetCoverRemovalCommand)
				throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch,
					SetCoverRemovalCommand));

			var responseStream = response.GetResponseStream();
			var b = responseStream.ReadByte();

			return (SetResponse)b;
		}
	}
}
