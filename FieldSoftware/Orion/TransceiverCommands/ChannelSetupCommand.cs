/*
 * Sends a channel setup command to the transceiver. The frame is a 0x43 byte, a length byte, the
 * channel bytes, a checksum and a carriage return, written into a checksum stream and sent with
 * the same 254 and 1000 arguments by both methods.
 */
using CalvaVo;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.IO;

namespace CalvaVo.FieldSoftware.Orion.TransceiverCommands
{
    public class ChannelSetupCommand
    {
        private ITransceiverProtocol transComs;

        public ChannelSetupCommand(ITransceiverProtocol transComs)
        {
            this.transComs = transComs;
        }

        public void SetupChannels()
        {
            // Channels come from ChannelCalculator, while SetupSpecificChannels skips it and sends
            // exactly three caller-chosen channels.
            var channels = new ChannelCalculator().DetermineChannels();

            var wrapper = new RollingChecksumStream();

            wrapper.WriteByte((byte)0x43);
            // The length byte counts the channels plus two. The byte cast wraps for more than 253
            // channels.
            wrapper.WriteByte((byte)(channels.Length + 2));
            wrapper.Write(channels, 0, channels.Length);
            // Written after the body and before the terminator, so the carriage return is never
            // part of the checked bytes.
            wrapper.WriteCheckSum();
            wrapper.WriteByte((byte)Characters.ExtendedASCII.CarriageReturn);

            transComs.SendCommand(wrapper.ToArray(), (byte)254, 1000);
        }

        public void SetupSpecificChannels(byte low, byte medium, byte high)
        {
            var wrapper = new RollingChecksumStream();

            wrapper.WriteByte((byte)0x43);
            // Three channel bytes plus two gives the length 5 used by the general form above.
            wrapper.WriteByte((byte)5);
            wrapper.WriteByte(low);
            wrapper.WriteByte(medium);
            wrapper.WriteByte(high);
            wrapper.WriteCheckSum();
            wrapper.WriteByte((byte)Characters.ExtendedASCII.CarriageReturn);

            transComs.SendCommand(wrapper.ToArray(), (byte)254, 1000);
        }
    }
}
