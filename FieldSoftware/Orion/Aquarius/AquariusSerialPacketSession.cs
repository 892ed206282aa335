/*
 * Frames Aquarius packets over a suspended serial link and sends built packets as raw bytes. On
 * receive it waits for the 0xA5 sync byte, picks the byte order from the next byte, reads a
 * two-byte length field and then reads that many bytes into an AquariusFramingPacket. Valid frames
 * are wrapped with the supplied encryption strategies, while a missed sync or an invalid frame
 * yields null. The session owns the communications object and disposes it.
 */
using System;
using System.Collections.Generic;
using System.IO;

using CalvaVo.FieldSoftware.Orion.Encryption;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.IO;
using System.IO.Ports;

namespace CalvaVo.FieldSoftware.Orion.Aquarius
{
    public class AquariusSerialPacketSession : BaseDisposable
    {
        private IEnumerable<IPacketEncryptionStrategy> encryptionStrategies;

        private IRawCommunications coms;

        public AquariusSerialPacketSession(ISuspendedCommunications coms,
                                           IEnumerable<IPacketEncryptionStrategy> encryptionStrategies)
        {
            this.coms = coms;
            this.encryptionStrategies = encryptionStrategies;
            // Wakeup is configured before any traffic, with a delay of 500 and the Orion cellular
            // wakeup sender.
            coms.WakeupDelay = 500;
            coms.WakeupSender = new OrionCellularWakeupSender();
        }

        public void Send(AquariusPacketBuilder packet)
        {
            coms.Write(packet.Build());
        }

        public AquariusPacket Receive()
        {
            if (!coms.ReadUntil(0xA5))
            {
                return null;
            }

            byte streamIdentifier = (byte)coms.ReadByte();
            AquariusFramingPacket packet = null;
            // 15 selects little-endian and 240 big-endian decoding; both frames are seeded with
            // the two header bytes already consumed.
            if (streamIdentifier == 15) //Little Endian
            {
                packet = new AquariusFramingPacket(new byte[] { 0xA5, streamIdentifier },
                                                   LittleEndianStream.Create);
            }
            else if (streamIdentifier == 240)
            {
                packet = new AquariusFramingPacket(new byte[] { 0xA5, streamIdentifier },
                                                   BigEndianStream.Create);
            }
            else
            {
                throw new Exception("Unidentified stream identifier encountered");
            }

            // ReadLength gets exactly the two bytes that follow the identifier, and packet.Length
            // more bytes are read only if it succeeds.
            var stream = new MemoryStream(coms.Read(2));
            if (packet.ReadLength(stream))
            {
                var lengthBuffer = new MemoryStream(coms.Read(packet.Length));
                packet.LoadFrom(lengthBuffer);
                if (packet.IsValid)
                {
                    return new AquariusPacket(packet, encryptionStrategies);
                }
            }
            return null;
        }

        #region BaseDisposable
        protected override void DisposeManaged()
        {
            if (coms != null)
            {
                coms.SafeDispose();
                // Nulling the field makes a second dispose a no-op.
                coms = null;
            }
        }
        #endregion
    }
}
