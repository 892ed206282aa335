/*
 * Parses a repeater table reply. The first 120 bytes hold 12 entries of 10 bytes each, and byte
 * 120 holds a frequency-hopping flag, so at least 121 bytes are needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    public class OrionSerialRepeaterGetResponsePacket
    {
        public OrionSerialRepeaterGetResponsePacket(byte[] bytes)
        {
            Entries = new List<OrionSerialRepeaterEntry>();
            for (int i = 0; i < 120; i += 10)
            {
                var entryBytes = bytes.SubArray(i, 10);
                // A slot whose 10 bytes are all 0xFF is treated as empty and skipped.
                if (entryBytes.Where(item => item == 0xFF).Count() != entryBytes.Length)
                {
                    Entries.Add(new OrionSerialRepeaterEntry(entryBytes));
                }
            }
            FrequencyHopping = bytes[120] == (byte)'C';
        }

        public List<OrionSerialRepeaterEntry> Entries { get; private set; }
        public bool FrequencyHopping { get; private set; }
    }
}
