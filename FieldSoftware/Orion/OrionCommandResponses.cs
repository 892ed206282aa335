using System.Collections.Generic;
using System.Linq;
namespace CalvaVo.FieldSoftware.Orion {
    public class OrionSerialRepeaterSerialNumberResponsePacket {
        /// <summary>
        /// Construct a <see cref="OrionSerialRepeaterSerialNumberResponsePacket"/> from the bytes received from
        /// an Orion Serial Repeater.
        /// </summary>
        /// <param name="bytes">Bytes received (should be 5 bytes).</param>
        public OrionSerialRepeaterSerialNumberResponsePacket(byte[] bytes) {
            // Bytes 1 - 4 are the serial number, stored LSB first.
            SerialNumber = (uint)bytes[1];
            // Each later byte is shifted a further 8 bits, so bytes 01 02 03 04 give 0x04030201;
            // byte 0 is never read.
            SerialNumber += (uint)bytes[2] << 8;
            SerialNumber += (uint)bytes[3] << 16;
            SerialNumber += (uint)bytes[4] << 24;
        }
        /// <summary>
        /// The serial number returned by the Orion Serial repeater.
        /// </summary>
        public uint SerialNumber { get; private set; }
    }

    public class OrionSerialRepeaterPutEchoPacket {
        /// <summary>
        /// Create a <see cref="OrionSerialRepeaterPutEchoPacket"/> from the response that the Orion
        /// Serial Repeater sends.
        /// </summary>
        /// <param name="bytes">The bytes received from the Serial Repeater (at least 48 bytes).</param>
        public OrionSerialRepeaterPutEchoPacket(byte[] bytes) {
            Entries = new List<uint>();
            // Reads exactly 48 bytes from offset 0 as twelve 4-byte words; a shorter array throws
            // IndexOutOfRangeException.
            for (int i = 0; i < 48; i += 4) {
                // Unlike the serial number reply, decoding starts at byte 0, with no leading byte
                // skipped.
                uint number = (uint)bytes[i];
                number += (uint)bytes[i + 1] << 8;
                number += (uint)bytes[i + 2] << 16;
                number += (uint)bytes[i + 3] << 24;
                Entries.Add(number);
            }
        }

        /// <summary>
        /// List of 12 entries, each read from four bytes stored LSB first.
        /// </summary>
        public List<uint> Entries { get; private set; }
    }

    public class OrionSerialRepeaterTransmitResponsePacket {

        /// <summary>
        /// Create a new <see cref="OrionSerialRepeaterTransmitResponsePacket"/> from the bytes
        /// sent in response to a <see cref="OrionSerialCommands.Transmit"/> command.
        /// </summary>
        public OrionSerialRepeaterTransmitResponsePacket(byte[] bytes) {
            // Byte 0 is skipped; a reply shorter than 6 bytes throws before any property is
            // usable.
            SlotNumber = (int)bytes[1];
            Channel = (int)bytes[2];
            Duratin = (int)bytes[3];
            // Duration is two bytes, low byte first: bytes 0x10 0x27 give 10000.
            Duratin += bytes[4] << 8;
            // Delay starts at zero, so without byte 6 it holds only the low byte.
            Delay += bytes[5];
            // Byte 6 is optional; when present it becomes the high byte of Delay.
            if (bytes.Length > 6) {
                Delay += bytes[6] << 8;
            }
        }

        public int SlotNumber { get; private set; }
        public int Channel { get; private set; }
        public int Duratin { get; private set; }
        public int Delay { get; private set; }
    }
}
