/*
 * Reads an encoder channel configuration from a stream, one byte each for channel type and adaptor
 * type.
 */
using System.IO;
using CalvaVo.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    public class ChannelConfiguration
    {
        public ChannelConfiguration(Stream stream)
        {
            // The channel type byte comes first and the adaptor byte second.
            ChannelType = (EncoderChannelType)stream.ReadByte();
            AdaptorType = (EncoderAdaptorType)stream.ReadByte();
        }

        public EncoderChannelType ChannelType { get; set; }

        public EncoderAdaptorType AdaptorType { get; set; }
    }
}
