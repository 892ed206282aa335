/*
 * Collects subkey entries, each with an action that writes the value and a byte length measured up
 * front. Build later writes them into a stream as key, length and value in the order they were
 * added. Each length comes from running the action into a scratch MemoryStream wrapped by the
 * stream factory, so every action runs twice and must write the same bytes both times.
 */
using System;
using System.Collections.Generic;
using CalvaVo.IO;

namespace CalvaVo.FieldSoftware.Orion.Aquarius
{
    public class AquariusSubKeyBuilder
    {
        private Func<System.IO.Stream, StreamBase> streamCreator;
        private List<AquariusValueBuilder> data;

        public AquariusSubKeyBuilder(Func<System.IO.Stream, StreamBase> streamCreator)
        {
            this.streamCreator = streamCreator;
            this.data = new List<AquariusValueBuilder>();
        }

        public void Build(StreamBase stream)
        {
            foreach(var item in data)
            {
                stream.WriteKey(1, (ushort)item.Key).WriteKey(1, item.Length);
                item.Value(stream);
            }
        }

        /// <summary>
        /// An entry added without a value gets length 0 and writes nothing after its key and
        /// length.
        /// </summary>
        public AquariusSubKeyBuilder Add(AquariusSubKey key)
        {
            data.Add(new AquariusValueBuilder
            {
                KeyValue = key.Value,
                Value = stream => { },
                Length = 0
            });
            return this;
        }

        public AquariusSubKeyBuilder Add(AquariusSubKey key, Action<StreamBase> value)
        {
            data.Add(new AquariusValueBuilder
            {
                KeyValue = key.Value,
                Value = value,
                Length = CalculateFieldLength(value)
            });
            return this;
        }

        private ushort CalculateFieldLength(Action<StreamBase> action)
        {
            using (var memory = new System.IO.MemoryStream())
            {
                var stream = streamCreator(memory);
                action(stream);
                return (ushort)memory.Length;
            }
        }
    }
}
