/*
 * Reads and writes an IR device's transmit time slot. Get sends a request with no payload and
 * reads a little-endian ushort back. Set accepts values from 0 to 28799, writes them as two
 * little-endian bytes, and returns a one-byte result. Both methods throw ApplicationException when
 * the reply's message type differs from the request's.
 */
using System;
using System.IO;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    public class TransmitTimeSlotCommand
    {
        const byte GetTransmitTimeSlotCommand = 0x07;
        const byte SetTransmitTimeSlotCommand = 0x08;
        /// <summary>
        /// Inclusive upper bound checked by Set: 28799 is sent, while 28800 throws before any
        /// request is built.
        /// </summary>
        const ushort MaxTimeSlotValue = 28799;

        IRawCommunications comLayer;

        public TransmitTimeSlotCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public ushort Get()
        {
            var request = new OrionMeIRRequest(comLayer) { MessageType = GetTransmitTimeSlotCommand };
            IResponse response = request.GetResponse();
            if (response.MessageType != GetTransmitTimeSlotCommand)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, GetTransmitTimeSlotCommand));
            }
            return response.GetResponseStream().ReadLittleEndianUInt16();
        }
        public SetResponse Set(ushort transmitTimeSlot)
        {
            if (transmitTimeSlot > MaxTimeSlotValue)
            {
                throw new ApplicationException("Time Slot Value is to large. Max is 28799.");
            }
            var request = new OrionMeIRRequest(comLayer) { MessageType = SetTransmitTimeSlotCommand };
            Stream requestStream = request.GetRequestStream();
            // Low byte first, so a slot of 300 (0x012C) goes out as 0x2C then 0x01.
            requestStream.WriteLittleEndian(transmitTimeSlot);
            IResponse response = request.GetResponse();
            if (response.MessageType != SetTransmitTimeSlotCommand)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, SetTransmitTimeSlotCommand));
            }
            // The first payload byte is cast directly to SetResponse.
            return (SetResponse)response.GetResponseStream().ReadByte();
        }

    }
}
