/*
 * Parses a block of key acknowledgements, each a 16-bit key followed by a 16-bit status. Create
 * yields records lazily, so the stream is read only as the sequence is enumerated, and it stops
 * once the stream no longer has 4 bytes of data.
 */
using System.Collections.Generic;
using CalvaVo;
using CalvaVo.IO;

namespace CalvaVo.FieldSoftware.Orion.Aquarius
{
    public class KeyAcknowledge
    {
        public static IEnumerable<KeyAcknowledge> Create(StreamBase data)
        {
            while (data.HasData(2 + 2))
            {
                yield return new KeyAcknowledge(data);
            }
        }

        public KeyAcknowledge(StreamBase data)
        {
            KeyValue = data.ReadUInt16();
            Status = data.ReadUInt16();
        }

        public AquariusDataKey Key
        {
            get { return (AquariusDataKey)KeyValue; }
        }

        public ushort KeyValue { get; private set; }

        public ushort Status { get; private set; }
    }
}
