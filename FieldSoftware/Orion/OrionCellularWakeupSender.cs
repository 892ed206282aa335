using System;
using System.IO;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    using CalvaVo;

    public class OrionCellularWakeupSender : IWakeupSender
    {
        public bool Wakeup(IRawCommunications communications)
        {
            // Send 1000 bytes of padding followed by a 0x95
            MemoryStream stream = new MemoryStream();
            // The padding is sent ahead of the 0x95 byte, so the 0x95 trigger is always the last
            // byte written.
            stream.AddPadding(0, 1000);
            stream.WriteByte(0x95);
            communications.Write(stream.ToArray());

            try
            {
                // need to wait for 0x4B packet
                ExtendedIRResponseReader reader = new ExtendedIRResponseReader(communications, 0x4B);
                // A reply timeout is taken to mean no cellular module answered and is reported as
                // false instead of throwing.
                byte[] response = reader.ReadResponse();
                
                // we want to send the 0x4b as an extended response however
                ExtendedIRResponse extendedResponse = new ExtendedIRResponse(response);

                // the second message is what we want
                return extendedResponse.MessageType == 0x02;
            }
            catch (TimeoutException)
            {
                // this means there was no cellular modem so wakeup failed..
                return false;
            }
        }
    }
}
