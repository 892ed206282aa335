/*
 * Gets the boot loader firmware version from the endpoint over IR: a request of message type 0x70
 * is sent, the reply must echo 0x70 or ApplicationException is thrown, and the reply stream is
 * parsed into a BootLoaderFirmwareVersionModel that Get returns.
 */
using System;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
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

            // Nothing is written to the request stream, so the request has no payload data.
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
