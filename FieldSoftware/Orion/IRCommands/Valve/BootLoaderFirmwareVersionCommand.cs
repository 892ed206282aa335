/*
 * Reads the boot loader firmware version over IR: Get sends a request of message type 0x70, checks
 * that the reply carries the same type, and hands the reply stream to
 * BootLoaderFirmwareVersionModel to parse. A reply of any other type throws ApplicationException
 * naming the expected type.
 */
using System;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.IRCommands.Valve
{
    public class BootLoaderFirmwareVersionCommand
    {
        private const byte GetBootLoaderFirmwareVersionCommand = 0x70;

        private readonly IRawCommunications comLayer;

        public BootLoaderFirmwareVersionCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public BootLoaderFirmwareVersionModel Get()
        {
            var request = new OrionMeIRRequest(comLayer)
                              {
                                  MessageType = GetBootLoaderFirmwareVersionCommand
                              };

            // The request stream is obtained but nothing is written to it, so the request goes out
            // without payload data.
            request.GetRequestStream();

            var response = request.GetResponse();
            if (response.MessageType != GetBootLoaderFirmwareVersionCommand)
                throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch, GetBootLoaderFirmwareVersionCommand));

            var stream = response.GetResponseStream();
            var r = new BootLoaderFirmwareVersionModel(stream);
            return r;
        }
    }
}
