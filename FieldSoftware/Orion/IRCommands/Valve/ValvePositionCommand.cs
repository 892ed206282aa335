using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;
using System;

namespace CalvaVo.FieldSoftware.Orion.IRCommands.Valve
{
    /// <summary>
    /// A command to request or change the position of the valve.
    /// </summary>
    internal class ValvePositionCommand
    {
        //The following are based on the Orion Cellular Command Table v1.15
        private const byte GetCommand = 0x1F;
        private const byte SetCommand = 0x20;
        private const byte SetHomeCommand = 0x30;

        private readonly IRawCommunications comLayer;

        public ValvePositionCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        /// <summary>
        /// Gets the current position of the valve. These indicate the position of the valve.
        /// 0x00 : Open
        /// 0x57 : Closed
        /// 0x30 - 0x39 : Modulating, percentage value is the position normalized to 0.0 - 99.9% range.
        /// 0x49 : Read on valve starting up or in transitional state.
        /// 0x3A : Read on manual (Debugger) transitional states.
        /// 0x55 : Read if valve event detect mechanism is not properly commanded.
        /// </summary>
        public byte GetPosition()
        {
            OrionMeIRRequest request = new OrionMeIRRequest(this.comLayer);
            request.MessageType = GetCommand;

            var response = request.GetResponse(); // Get the response

            // A mismatched reply type throws.
            if (response.MessageType != GetCommand)
                throw new ApplicationException(
                    string.Format(Resources.IR_Command_Message_Type_Mismatch, GetCommand));

            var responseStream = response.GetResponseStream();
            // An empty reply makes ReadByte return -1, and the cast to byte turns that into 0xFF.
            byte responseCode = (byte) responseStream.ReadByte();

            return responseCode;
        }

        /// <summary>
        /// Sets the position command of the valve. These are the values that the valve will respond to:
        /// 0x00 : Open
        /// 0x57 : Closed
        /// 0x30 - 0x39 : Modulating, percentage value is the position normalized to 0.0 - 99.9% range.
        /// 0x49 : Read on valve starting up or in transitional state.
        /// 0x3A : Read on manual (Debugger) transitional states.
        /// 0x55 : Read if valve event detect mechanism is not properly commanded.
        /// </summary>
        public SetResponse SetPosition(byte value)
        {
            OrionMeIRRequest request = new OrionMeIRRequest(this.comLayer);
            request.MessageType = SetCommand;

            var writeStream = request.GetRequestStream();
            writeStream.WriteByte(value);


            // Get the response
            var response = request.GetResponse();

            // A mismatched reply type throws before the status byte is read.
            if (response.MessageType != SetCommand)
                throw new ApplicationException(
                    string.Format(Resources.IR_Command_Message_Type_Mismatch, SetCommand));

            var responseStream = response.GetResponseStream();
            // The status is the first reply byte. An empty reply gives -1.
            int responseCode = responseStream.ReadByte();


            return (SetResponse) responseCode;
        }

        /// <summary>
        /// Writes and Saves valve position to be used when closing valve.
        /// </summary>
        public SetResponse SetHomePosition(byte value)
        {
            OrionMeIRRequest request = new OrionMeIRRequest(this.comLayer);
            request.MessageType = SetHomeCommand;

            var writeStream = request.GetRequestStream();
            writeStream.WriteByte(value);


            // Get the response
            var response = request.GetResponse();

            // A mismatched reply type throws before the status byte is read.
            if (response.MessageType != SetHomeCommand)
                throw new ApplicationException(
                    string.Format(Resources.IR_Command_Message_Type_Mismatch, SetHomeCommand));

            var responseStream = response.GetResponseStream();
            // The status is the first reply byte. An empty reply gives -1.
            int responseCode = responseStream.ReadByte();

            return (SetResponse) responseCode;
        }
    }
}
