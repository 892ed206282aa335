/*
 * Holds Aquarius key/data parameters in order and builds new ones whose data is a little-endian
 * in-memory stream filled by a caller's action. Lookups return a parameter's data by key, and
 * acknowledgements are found by expanding each extended-acknowledge parameter.
 * AquariusSubkeyBuilder writes nested subkey entries, each followed by a one-byte length slot,
 * straight into a parameter's data stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvaVo.IO;

namespace CalvaVo.FieldSoftware.Orion.Aquarius
{
    public class AquariusParameterList : List<AquariusParameter>
    {
        #region Properties
        public StreamBase this[AquariusDataKey key]
        {
            get
            {
                // Null unless exactly one parameter has the key, so a duplicated key reads as
                // missing here while ContainsKey still reports it.
                var list = this.Where(item => item.Key == key).ToList();

                if (list.Count != 1) return null;

                return list.First().Data;
            }
        }
        #endregion

        public bool ContainsKey(AquariusDataKey key)
        {
            return this.Count(item => item.Key == key) > 0;
        }

        public KeyAcknowledge GetKeyAcknowledge(AquariusDataKey key)
        {
            // Expands every ExtendedAcknowledge parameter through KeyAcknowledge.Create and
            // returns the first entry for key, or the default when none matches.
            return this
                .Where(item => item.Key == AquariusDataKey.ExtendedAcknowledge)
                .SelectMany(item => KeyAcknowledge.Create(item.Data))
                .FirstOrDefault(item => item.Key == key);
        }

        public AquariusParameterList Add(AquariusDataKey key, string value)
        {
            return Add(key, data => data.WriteString(value));
        }

        public AquariusParameterList Add(AquariusDataKey key, Action<StreamBase> createAction)
        {
            var item = new AquariusParameter(LittleEndianStream.Create);
            item.KeyValue = (ushort)key;
            item.KeyLength = 2;
            item.Data = new LittleEndianStream(new System.IO.MemoryStream());
            createAction(item.Data);
            // Rewinding lets readers of Data start at the first byte; Length is the whole stream
            // size cast to ushort, which keeps only its low 16 bits.
            item.Data.SeekToBeginning();
            item.Length = (ushort)item.Data.BaseStream.Length;
            Add(item);
            return this;
        }

        public AquariusParameterList Add(AquariusDataKey key, Action<AquariusSubkeyBuilder> action)
        {
            var item = new AquariusParameter(LittleEndianStream.Create);
            item.KeyValue = (ushort)key;
            item.Data = new LittleEndianStream(new System.IO.MemoryStream());
            var subkey = new AquariusSubkeyBuilder(item);
            action(subkey);
            item.Data.SeekToBeginning();
            item.Length = (ushort)item.Data.BaseStream.Length;
            Add(item);
            return this;
        }
    }

    public class AquariusSubkeyBuilder
    {
        private AquariusParameter parameter;

        public AquariusSubkeyBuilder(AquariusParameter parameter)
        {
            this.parameter = parameter;
        }

        public AquariusSubkeyBuilder Add(AquariusSubKey key, string value)
        {
            return Add(key, data => data.WriteString(value));
        }

        public AquariusSubkeyBuilder Add(AquariusSubKey key, Action<StreamBase> createAction)
        {
            parameter.Data.WriteKey(1, key.Value);
            // position marks the byte reserved for the length. E.g. with position 10 and a 4-byte
            // value the stream ends at 15, so the length is 15 - 10 - 1 = 4; writing it at 10
            // leaves the stream at 11, and Seek(4) moves on to 15.
            var position = parameter.Data.BaseStream.Position;
            parameter.Data.Seek(1);
            createAction(parameter.Data);

            var length = (ushort)(parameter.Data.BaseStream.Position - position - 1);
            parameter.Data.Seek(position, System.IO.SeekOrigin.Begin);
            parameter.Data.WriteKey(1, length);
            parameter.Data.Seek(length);
            return this;
        }
    }
}
