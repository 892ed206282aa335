/*
 * Builds and sends a transceiver command that resizes the static and/or dynamic queues. The frame
 * is 0x52, 8, a byte that depends on which sizes were given, both sizes little-endian, a checksum,
 * then 0x0d.
 */
using System.IO;
using System;
using System.Linq;
using CalvaVo.FieldSoftware.IO;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.TransceiverCommands
{
    public class ResizeQueueCommand
    {
        private ITransceiverProtocol protocol;
        public ResizeQueueCommand(ITransceiverProtocol protocol)
        {
            this.protocol = protocol;
        }

        public void ResizeQueues(ushort? staticQueueEntries, uint? dynamicQueueSuze)
        {
            if (staticQueueEntries == null && dynamicQueueSuze == null)
            {
                // At least one size must be given.
                throw new ArgumentException(Resources.Transceiver_Queue_size_not_specified);
            }
            var stream = new RollingChecksumStream();
            stream.WriteByte(0x52);
            stream.WriteByte(8);

            // Both given gives 0, static only gives 1, dynamic only gives 2.
            byte dataLength = 3;
            if (staticQueueEntries != null)
            {
                dataLength -= 2;
            }
            if (dynamicQueueSuze != null)
            {
                dataLength -= 1;
            }
            stream.WriteByte(dataLength);
            // Both values are always written, with an absent one written as zero, so the frame
            // layout is the same in every case.
            stream.WriteLittleEndian(staticQueueEntries ?? 0);
            stream.WriteLittleEndian(dynamicQueueSuze ?? 0);

            // The checksum is appended after the payload and before the 0x0d terminator.
            stream.WriteCheckSum();

            stream.WriteByte(0x0d);
            protocol.SendCommand(stream.ToArray(), 0xfe);
        }
    }
}
