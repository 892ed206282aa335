using System;
using System.IO;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.IO;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion
{
    public class OrionMeWakeUpSender : IWakeupSender
    {
        /// <summary>
        /// Sends a wake-up burst and reports whether the endpoint answered, returning false on
        /// timeout.
        /// </summary>
        public bool Wakeup(IRawCommunications communications)
        {
            var txStream = new MemoryStream();

            // The 1000 bytes of padding go ahead of the register byte in the same write.
            txStream.AddPadding(0, 1000);

            // make the register command part of the frame buffer
            txStream.WriteByte(0x95);

            // now write the command (un-framed)
            communications.Write(txStream.ToArray());

            try
            {
                // Waits for a reply using a value of 75 passed to the reader, and a
                // TimeoutException here means no endpoint answered.
                var reply = new IRResponse(new IRResponseReader(communications, 75).ReadResponse());

                var registerMode = false;
                // Only a reply whose message type is zero counts as awake, so other bytes received
                // are ignored as noise.
                if (reply.MessageType == 0)
                {
                    // see if we are getting some reply with -- have to filter line noise
                    registerMode = true;
                }
                return registerMode;
            }
            catch (TimeoutException)
            {
                return false;
            }
        }
    }
}
