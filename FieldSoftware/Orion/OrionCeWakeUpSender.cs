using System;
using System.IO;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Wakes an Orion CE endpoint: a burst of padding, then a one byte read of the status
    /// (memory 0x213, as GetStatus) in the CE framing, in one write. Awake when a CE reply with a
    /// good CRC comes back; false on timeout.
    /// </summary>
    public class OrionCeWakeUpSender : IWakeupSender
    {
        public bool Wakeup(IRawCommunications communications)
        {
            var txStream = new MemoryStream();

            txStream.AddPadding(0, 1000);

            OrionCeIRRequest req = new OrionCeIRRequest(communications, 3);
            req.MessageType = 8;
            var stream = req.GetRequestStream();
            stream.WriteLittleEndian((ushort)0x213);
            stream.WriteByte(0);
            stream.WriteByte(0);
            stream.WriteByte(1);

            byte[] packet = req.BuildPacket();
            txStream.Write(packet, 0, packet.Length);

            communications.Write(txStream.ToArray());

            try
            {
                new OrionCeIRResponseReader(communications, 0x78, 3).ReadResponse();
                return true;
            }
            catch (TimeoutException)
            {
                return false;
            }
        }
    }
}
