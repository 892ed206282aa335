using System;
using System.Diagnostics;
using CalvaVo.FieldSoftware.Communications;
using Res = CalvaVo.FieldSoftware.Properties.Resources;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Reads one fixed-length Orion CE IR reply: the header byte (0x78), then responseLength bytes,
    /// the first two of which are the CE CRC16 (high byte, low byte) over the bytes after them.
    /// The bytes come back with the CRC, which OrionCeIRResponse skips. A reply length under 2
    /// (the Set commands) is only the header.
    /// </summary>
    public class OrionCeIRResponseReader : IResponseReader
    {
        private readonly IRawCommunications comLayer;
        private readonly byte responseHeader;
        private readonly int responseLength;

        public OrionCeIRResponseReader(IRawCommunications comLayer, byte responseHeader, int responseLength)
        {
            this.comLayer = comLayer;
            this.responseHeader = responseHeader;
            this.responseLength = responseLength;
        }

        public byte[] ReadResponse()
        {
            WaitForHeader(comLayer, responseHeader);

            byte[] data = ReadBytes(comLayer, responseLength);

            if (data.Length >= 2 && !IsCrcValid(data))
            {
                throw new ApplicationException(String.Format(Res.Checksum_Mismatch, ComputeCrc(data), (data[0] << 8) | data[1]));
            }

            return data;
        }

        /// <summary>
        /// Skips bytes until the header; 2 second timeout, as IRResponseReader. A serial port read
        /// timeout comes out as a TimeoutException.
        /// </summary>
        internal static void WaitForHeader(IRawCommunications comLayer, byte responseHeader)
        {
            int response;
            Stopwatch resetTimer = Stopwatch.StartNew();
            do
            {
                response = comLayer.ReadByte();
            } while (response != (int)responseHeader && resetTimer.ElapsedMilliseconds < 2000);

            if (response != (int)responseHeader)
                throw new ApplicationException(Res.Unexpected_data_stream_encountered__Please_ensure_the_correct_com_port_is_selected_for_the_IR_head);
        }

        internal static byte[] ReadBytes(IRawCommunications comLayer, int length)
        {
            byte[] data = new byte[Math.Max(length, 0)];
            int tracker = 0;
            while (tracker < data.Length)
            {
                int delta = comLayer.Read(data, tracker, data.Length - tracker);
                if (delta > 0)
                    tracker += delta;
            }
            return data;
        }

        /// <summary>
        /// The CE CRC16 of the bytes after the first two, as a number (high byte first on the wire).
        /// </summary>
        internal static ushort ComputeCrc(byte[] data)
        {
            byte[] crc = CRC16.Create("CE").ComputeHash(data, 2, data.Length - 2);
            return (ushort)((crc[1] << 8) | crc[0]);
        }

        internal static bool IsCrcValid(byte[] data)
        {
            return ComputeCrc(data) == (ushort)((data[0] << 8) | data[1]);
        }
    }
}
