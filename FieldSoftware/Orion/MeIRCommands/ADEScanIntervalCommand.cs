/*
 * Reads and writes the ADE scan interval over IR. Get sends message type 0x0B without payload and
 * returns the reply's first two bytes as a little-endian 16-bit value; Set sends 0x0C with the
 * interval and casts the reply's first byte to SetResponse. Either method throws
 * ApplicationException when the reply's message type differs from the one sent.
 */
using System.IO;
using System;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;
using CalvaVo.FieldSoftware.Presenter;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    public class ADEScanIntervalCommand
    {
        private const byte GetADEScanInterval = 0x0B;

        private const byte SetADEScanInterval = 0x0C;

        private readonly IRawCommunications comLayer;

        public ADEScanIntervalCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public ushort Get()
        {

            var request = new OrionMeIRRequest(comLayer)
            {
                MessageType = GetADEScanInterval
            };

            var response = request.GetResponse();
            if (response.MessageType != GetADEScanInterval)
                throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch, GetADEScanInterval));

            var stream = response.GetResponseStream();
            return stream.ReadLittleEndianUInt16();
        }

        public SetResponse Set(ushort interval)
        {
            var request = new OrionMeIRRequest(comLayer)
            {
                MessageType = SetADEScanInterval
            };

            var dataStream = request.GetRequestStream();

            // The interval is the whole payload, written as two little-endian bytes, so the range
            // is 0 to 65535 with no further check here.
            dataStream.WriteLittleEndian(interval);

            var response = request.GetResponse();
            if (response.MessageType != SetADEScanInterval)
                throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch, SetADEScanInterval));

            var stream = response.GetResponseStream();
            var r = stream.ReadByte();
            return (SetResponse) r;
        }
    }
}
