/*
 * Puts a meter into discovery mode with a single IR message of type 100. It fails if the reply has
 * another type, and otherwise returns the reply's first byte cast to SetResponse.
 */
using CalvaVo.FieldSoftware.Communications;
using System;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
	public class EnterDiscoveryModeCommand
	{
		private const byte SetEnterDiscoveryModeCommand = 100;

		private IRawCommunications comLayer;

		public EnterDiscoveryModeCommand(IRawCommunications comLayer)
		{ this.comLayer = comLayer; }

		/// <summary>Puts a meter in discovery mode.</summary>
		public SetResponse Go()
		{
			var request = new OrionMeIRRequest(comLayer);
			request.MessageType = SetEnterDiscoveryModeCommand;
			// The request stream is opened here but nothing is written to it, unlike commands that
			// send arguments.
			request.GetRequestStream();

			var response = request.GetResponse();
			if (response.MessageType != SetEnterDiscoveryModeCommand)
				throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch,
					SetEnterDiscoveryModeCommand));

			var stream = response.GetResponseStream();
			var b = stream.ReadByte();

			return (SetResponse)b;
		}

	}
}
