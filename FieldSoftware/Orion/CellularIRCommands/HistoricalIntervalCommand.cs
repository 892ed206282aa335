namespace CalvaVo.FieldSoftware.Orion.CellularIRCommands
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Communications;
    using Properties;

    /// <summary>
    /// Handles building and sending the historical interval commands.
    /// Decodes the response and returns an enumerator reading over
    /// the received interval data.
    /// </summary>
    public class HistoricalIntervalCommand : CellularCommandSender
    {
        private const byte CountCommand = 0x70;
        private const byte GetCommand = 0x71;
        private const byte ClearCommand = 0x72;

        /// <summary>
        /// Initializes a new instance of the <see cref="HistoricalIntervalCommand"/>
        /// class with the given communications object.
        /// </summary>
        /// <param name="coms">Communications layer to use when sending the command to the meter.</param>
        public HistoricalIntervalCommand(IRawCommunications coms)
            : base(coms)
        {
        }

        /// <summary>
        /// Clears the stored interval records for the given unit; the meter's set result is
        /// returned.
        /// </summary>
        public SetResponse Clear(Unit unit)
        {
            return SendRequest((CellularIRCommand)ClearCommand, body =>
            {
                body.WriteByte((byte)unit);
            });
        }

        /// <summary>
        /// The meter answers with a 16-bit little-endian count, so the result never exceeds 65535
        /// despite the uint return type.
        /// </summary>
        public uint Count(Unit unit)
        {
            return SendRequest((CellularIRCommand)CountCommand, body =>
            {
                body.WriteByte((byte)unit);
            },
            response => response.ReadLittleEndianUInt16());
        }

        /// <summary>
        /// This is an iterator, so nothing is sent until the caller starts enumerating, and
        /// enumerating twice sends the request twice.
        /// </summary>
        public IEnumerable<OrionCellularProfileRead> Get(Unit unit, ushort startIndex, byte count)
        {
            OrionCellularIRRequest request = new OrionCellularIRRequest(Coms);
            request.MessageType = GetCommand;
            var payload = request.GetRequestStream();
            payload.WriteByte((byte)unit);
            payload.WriteLittleEndian(startIndex);
            payload.WriteByte(count);

            var response = request.GetResponse();

            if (response.MessageType != GetCommand)
            {
                throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch, GetCommand));
            }

            var responseStream = response.GetResponseStream();
            // The count in the reply replaces the requested count, because the meter may return
            // fewer records than asked for.
            count = (byte)responseStream.ReadByte();

            // Stops at whichever comes first, the end of the body or the reported count, so a
            // short body yields fewer records.
            while (responseStream.NotAtEnd() && count > 0)
            {
                    var cu = new OrionCellularProfileRead(responseStream);
                    yield return cu;
                count--;
            }
        }
    }
}
