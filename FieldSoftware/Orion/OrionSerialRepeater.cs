/*
 * Builds and decodes serial repeater messages: a single-character command ended by carriage return
 * and line feed, a fixed eight-byte sign-on reply, and a 16-byte listen packet taken from an array
 * or read from a stream.
 */
using System;

namespace CalvaVo.FieldSoftware.Orion
{
    public class OrionSerialRepeaterSingleCharReply
    {
        public OrionSerialRepeaterSingleCharReply(char cmd)
        {
            ByteCommand = new byte[3];
            // The char is cast to one byte, so only its low eight bits are sent; e.g. 'L' gives
            // 0x4C, 0x0D, 0x0A.
            ByteCommand[0] = (byte)cmd;
            ByteCommand[1] = 0x0D;
            ByteCommand[2] = 0x0A;
        }

        public byte[] ByteCommand { get; set; }
    }

    public class OrionSerialRepeaterLogInResponse
    {
        public OrionSerialRepeaterLogInResponse(byte[] bytes)
        {
            MajorVersion = bytes[0];
            MinorVersion = bytes[1];
            FirmwareBuild = bytes[2];
            // Bytes 3 to 6 form the serial number low byte first, so 01 02 03 04 gives 0x04030201.
            // The array needs at least 8 bytes or indexing throws.
            SerialNumber = (uint)((bytes[3]) + (bytes[4] << 8) + (bytes[5] << 16) + (bytes[6] << 24));
            MessageResponse = (char)bytes[7];
        }

        #region Serial Repeater SignOn Parameters

        public int MajorVersion { get; private set; }

        public int MinorVersion { get; private set; }

        public int FirmwareBuild { get; private set; }

        public UInt32 SerialNumber { get; private set; }

        public char MessageResponse { get; private set; }

        #endregion
    }

    public class OrionRepeaterPacketListen : OrionRepeaterPacket
    {
        public OrionRepeaterPacketListen(byte[] bytes)
        {
            Value = new OrionSerialRepeaterListenPacket(bytes);
        }

        /// <summary>
        /// Reads a fixed 16-byte listen packet, and a stream that ends early leaves the rest of the
        /// buffer as zeros.
        /// </summary>
        public OrionRepeaterPacketListen(System.IO.Stream stream)
        {
            var bytes = new byte[16];

            int offset = 0;
            // Stream.Read may return fewer bytes than asked, so reads repeat until 16 bytes are
            // filled or a read returns nothing.
            while (offset < bytes.Length)
            {
                int read = stream.Read(bytes, offset, bytes.Length - offset);
                if (read <= 0)
                    break;
                offset += read;
            }

            Value = new OrionSerialRepeaterListenPacket(bytes);
        }

        public OrionSerialRepeaterListenPacket Value { get; private set; }
    }
}
