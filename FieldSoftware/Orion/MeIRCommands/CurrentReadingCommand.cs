/*
 * Reads or sets one unit's meter reading over the IR layer. Each call builds a fresh
 * OrionMeIRRequest, writes the body, waits for the reply, and throws ApplicationException unless
 * the reply's message type echoes the one sent.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    /// <summary>
    /// Reads and sets the meter reading of a unit over IR: 0x0F reads (unit byte in, 32-bit reading
    /// out), 0x10 sets (unit byte and 32-bit reading in, result byte out).
    /// </summary>
    public class CurrentReadingCommand
    {
        private const byte GetCurrentReadingCommand = 0x0F;
        private const byte SetCurrentReadingCommand = 0x10;

        /// <summary>
        /// Shared by every request this object builds; it is set only in the constructor.
        /// </summary>
        private IRawCommunications comLayer;

        public CurrentReadingCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public uint Get(Unit unit)
        {
            var request = new OrionMeIRRequest(comLayer) { MessageType = GetCurrentReadingCommand };
            request.GetRequestStream().WriteByte((byte)unit);
            var response = request.GetResponse();
            // A reply that answers some other command is rejected here rather than parsed as a
            // reading.
            if (response.MessageType != GetCurrentReadingCommand)
            {
                throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch, GetCurrentReadingCommand));
            }

            // The four bytes come low byte first, so 10 27 00 00 gives 0x2710, which is 10000.
            return response.GetResponseStream().ReadLittleEndianUInt32();
        }

        public SetResponse Set(Unit unit, uint reading)
        {
            var request = new OrionMeIRRequest(comLayer) { MessageType = SetCurrentReadingCommand };
            var stream = request.GetRequestStream();
            stream.WriteByte((byte)unit);
            // Order matters: the unit byte comes first, then the reading low byte first, so
            // setting 10000 sends the unit byte followed by 10 27 00 00.
            stream.WriteLittleEndian(reading);
            var response = request.GetResponse();
            if (response.MessageType != SetCurrentReadingCommand)
            {
                throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch, SetCurrentReadingCommand));
            }

            // The single result byte is cast to SetResponse as received; its value is not checked
            // here.
            return (SetResponse)response.GetResponseStream().ReadByte();
        }
    }
}
