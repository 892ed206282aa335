/*
 * Reads one framed response from the IR head through the raw communications layer: it skips bytes
 * until the header byte arrives, reads a length byte, reads that many bytes, and checks the last
 * of them as a checksum. ReadResponse repeats the core read only when it throws TimeoutException,
 * up to readAttempts times (three by default); any other exception passes straight out.
 */
using System;
using System.IO.Ports;
using System.Diagnostics;
using CalvaVo.FieldSoftware.Properties;

namespace CalvaVo.FieldSoftware.Communications
{
    public class IRResponseReader : IResponseReader
    {
        protected readonly IRawCommunications comLayer;
        protected readonly byte responseHeader;
        private readonly int readAttempts;

        public IRResponseReader(IRawCommunications comLayer, byte responseHeader) : this(comLayer, responseHeader, 3) { }

        public IRResponseReader(IRawCommunications comLayer, byte responseHeader, int readAttempts)
        {
            this.comLayer = comLayer;
            this.responseHeader = responseHeader;
            this.readAttempts = readAttempts;
        }

        public byte[] ReadResponse()
        {
            byte[] response = null;
            for (int i = 0; i < readAttempts; ++i)
            {
                try
                {
                    response = ReadResponseCore();
                }
                catch (System.TimeoutException)
                {
                    continue;
                }
                // Reached once a read finishes without a timeout; if every attempt timed out,
                // response stays null and a TimeoutException follows.
                break;
            }

            if (response == null)
                throw new System.TimeoutException();

            return response;
        }

        public virtual byte[] ReadResponseCore()
        {
            int response;

            Stopwatch resetTimer = new Stopwatch();
            resetTimer.Start();
            // Wait for first response header. 2 second timeout.
            do
            {
                response = comLayer.ReadByte();
            } while (response != (int)responseHeader && resetTimer.ElapsedMilliseconds < 2000);

            resetTimer.Stop();

            // After two seconds without the header, the last byte read is something else, so the
            // stream is rejected.
            if (response != (int)responseHeader)
                throw new ApplicationException(Resources.Unexpected_data_stream_encountered__Please_ensure_the_correct_com_port_is_selected_for_the_IR_head);

            // Next, the Length.
            int length = comLayer.ReadByte();

            if (length == -1)
                throw new ApplicationException(Resources.Unexpected_serial_port_end_of_stream_while_reading_Length);

            byte[] data = new byte[length];

            int tracker = 0;
            int delta;
            // Returns of zero or less are retried without advancing, so this waits until all
            // length bytes arrive.
            while (tracker != length)
            {
                delta = comLayer.Read(data, tracker, length - tracker);
                if (delta > 0)
                    tracker += delta;
            }

            // Now do the checksum on the response. The last value in data is the checksum as reported from the board
            int checksum = responseHeader + length;
            // The checksum covers the header, the length and all data bytes except the last, cut
            // to one byte. For example, header 2 and length 3 with data {5, 6, 16} give
            // 2+3+5+6=16, which matches.
            for (int i = 0; i < length - 1; ++i)
                checksum += data[i];

            byte returnedChecksum = data[length - 1];

            if (returnedChecksum != (byte)checksum)
                throw new ApplicationException(String.Format(Resources.Checksum_Mismatch, checksum, returnedChecksum));

            // The returned array still ends with the checksum byte.
            return data;
        }
    }
}
