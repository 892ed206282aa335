/*
 * Reads and writes a one-byte valve stroke count over the IR link. Each call sends one request and
 * checks that the reply carries the same message type before reading its first byte.
 */
using System;
using System.IO;
using CalvaVo.FieldSoftware.Communications;
using SI = System.IO.StreamExtensions;

namespace CalvaVo.FieldSoftware.Orion.IRCommands.Valve
{
	internal class ValveStrokeCountCommand
	{
		private const byte GetCommand = 0x31;
		private const byte SetCommand = 0x32;
		private IRawCommunications comLayer;

		public ValveStrokeCountCommand(IRawCommunications comLayer)
		{
			this.comLayer = comLayer;
		}

		public byte Get()
		{
			OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
			request.MessageType = GetCommand;
			IResponse response = request.GetResponse();
			// A reply with another message type throws rather than being read as a count.
			if (response.MessageType != GetCommand)
				throw new ApplicationException(String.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, GetCommand));
			Stream responseStream = response.GetResponseStream();
			// Stream.ReadByte returns -1 on an empty body, which this cast turns into 255.
			return (byte)responseStream.ReadByte();
		}

		public SetResponse Set(byte value)
		{
			OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
			request.MessageType = SetCommand;
			Stream requestStream = request.GetRequestStream();
			requestStream.WriteByte(value);
			IResponse response = request.GetResponse();
			if (response.MessageType != SetCommand)
				throw new ApplicationException(String.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, SetCommand));
			Stream responseStream = response.GetResponseStream();
			// The first reply byte is taken as the SetResponse status.
			return (SetResponse)responseStream.ReadByte();
		} 
	}
}
