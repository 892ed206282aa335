/*
 * Sends cellular IR command 0x18 with one payload byte that selects the encoder type.
 */
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion.CellularIRCommands
{
    public class SetEncoderConfiguration : CellularCommandSender
    {
        public SetEncoderConfiguration(IRawCommunications coms)
            : base(coms)
        {
        }

        private const byte SetEncoderConfigurationCommand = 0x18;

        /// <summary>
        /// isRTR true sends 1 and false sends 0; the default single retry and three read attempts
        /// apply.
        /// </summary>
        public SetResponse SetEncoderType(bool isRTR)
        {
            return SendRequest(SetEncoderConfigurationCommand,
                body => body.WriteByte(isRTR ? (byte)1 : (byte)0));
        }
    }
}
