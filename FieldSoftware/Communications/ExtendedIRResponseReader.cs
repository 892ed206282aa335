using System;
using System.Diagnostics;
using CalvaVo.FieldSoftware.Properties;

namespace CalvaVo.FieldSoftware.Communications
{
    /// <summary>
    /// Reads one extended reply, the form ExtendedIRRequest sends: a header byte, a little-endian
    /// 16-bit length, then that many bytes (a zero byte, the message type, the body and a
    /// checksum, the low byte of the sum of every byte before it).
    /// </summary>
    public class ExtendedIRResponseReader : IRResponseReader
    {
        public ExtendedIRResponseReader(IRawCommunications comLayer, byte responseHeader) : base(comLayer, responseHeader) { }

        public ExtendedIRResponseReader(IRawCommunications comLayer, byte responseHeader, int readAttempts) : base(comLayer, responseHeader, readAttempts) { }

        /// <summary>As IRResponseReader reads a reply, with the two length bytes; the retries are its own.</summary>
        public override byte[] ReadResponseCore()
        {
            int response;

            Stopwatch resetTimer = Stopwatch.StartNew();
            // Wait for the response header, 2 second timeout.
            do
            {
                response = comLayer.ReadByte();
            } while (response != (int)responseHeader && resetTimer.ElapsedMilliseconds < 2000);

            resetTimer.Stop();

            if (response != (int)responseHeader)
                throw new ApplicationException(Resources.Unexpected_data_stream_encountered__Please_ensure_the_correct_com_port_is_selected_for_the_IR_head);

            int low = comLayer.ReadByte();
            int high = comLayer.ReadByte();

            if (low == -1 || high == -1)
                throw new ApplicationException(Resources.Unexpected_serial_port_end_of_stream_while_reading_Length);

            int length = low | (high << 8);
            byte[] data = new byte[length];

            int tracker = 0;
            int delta;
            while (tracker != length)
            {
                delta = comLayer.Read(data, tracker, length - tracker);
                if (delta > 0)
                    tracker += delta;
            }

            int checksum = responseHeader + low + high;
            for (int i = 0; i < length - 1; ++i)
                checksum += data[i];

            byte returnedChecksum = data[length - 1];

            if (returnedChecksum != (byte)checksum)
                throw new ApplicationException(String.Format(Resources.Checksum_Mismatch, checksum, returnedChecksum));

            return data;
        }
    }
}
