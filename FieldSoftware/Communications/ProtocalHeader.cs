/*
 * Pairs a header byte array with a function that builds a FramingPacket from a byte sequence. Both
 * properties stay settable after construction.
 */
using System;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.Communications
{
    public class ProtocolHeader
    {
        public ProtocolHeader(byte[] value, Func<IEnumerable<byte>, FramingPacket> builder)
        {
            Value = value;
            Builder = builder;
        }

        public byte[] Value { get; set; }
        public Func<IEnumerable<byte>, FramingPacket> Builder { get; set; }
    }
}
