using System;
using System.Collections.Generic;
using System.IO;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    /// <summary>
    /// Reads or replaces the list of assigned endpoint serial numbers, using message types 0x2A and
    /// 0x2B.
    /// </summary>
    public class AssignedEndpointsCommand
    {
        private const byte GetMessageType = 0x2A;
        private const byte SetMessageType = 0x2b;

        private readonly IRawCommunications comLayer;

        public AssignedEndpointsCommand( IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        /// <summary>
        /// Get the list of assigned end-point serial numbers
        /// </summary>
        public IList<uint> Get()
        {
            // Create the request
            OrionMeIRRequest request = new OrionMeIRRequest(this.comLayer);
            request.MessageType = GetMessageType;
            var response = request.GetResponse(); // Get the response

            // A mismatched reply type throws before the list is parsed.
            if (response.MessageType != GetMessageType)
                throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch, GetMessageType));

            // Build a list of end-point serial numbers - response will be a collection of 32-bit integers
            List<uint> endpoints = new List<uint>();

            Stream responseStream = response.GetResponseStream();
            // Each serial number takes 4 bytes, so any length that is not a multiple of 4 is
            // rejected. For example, 12 bytes give 3 entries. An empty reply is accepted and gives
            // an empty list.
            if ((responseStream.Length % 4) != 0) // must be a multiple of 4
                throw new ApplicationException(Resources.Invalid_list_length);

            // The loop ends exactly at the end of the stream, because the length check above
            // guarantees whole 4-byte entries.
            while (responseStream.Position != responseStream.Length)
            {
                // Carefully remember that the response is always encoded in little-endian byte order.
                endpoints.Add(responseStream.ReadLittleEndianUInt32());
            }

            return endpoints;
        }

        /// <summary>
        /// Set the list of assigned end-point serial numbers
        /// </summary>
        public SetResponse Set( IList<uint> endpoints)
        {
            // Create the request
            OrionMeIRRequest request = new OrionMeIRRequest(this.comLayer);
            request.MessageType = SetMessageType;

            var writeStream = request.GetRequestStream();

            // Serial numbers are written back-to-back with no count prefix. An empty list sends an
            // empty payload.
            foreach (uint endpoint in endpoints)
            {
                // Carefully remember that the request is always encoded in little-endian byte order.
                writeStream.WriteLittleEndian(endpoint);
            }

            // Get the response
            var response = request.GetResponse();

            if (response.MessageType != SetMessageType)
                throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch, SetMessageType));

            var responseStream = response.GetResponseStream();
            // The status is the first reply byte. An empty reply gives -1, which is cast
            // unchanged.
            int responseCode = responseStream.ReadByte();
            return (SetResponse)responseCode;
        }
    }
}
