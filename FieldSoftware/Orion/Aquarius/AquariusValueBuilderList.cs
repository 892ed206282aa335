/*
 * Collects top-level Aquarius value entries in the order added, each pairing a key with an action
 * that writes the value and with the value's byte length, for callers that enumerate them. A
 * length is found by running the action once into a scratch MemoryStream from the stream factory;
 * the action runs again whenever the value is written, so it must produce the same bytes.
 * Implementing IEnumerable alongside the Add overloads lets C# collection initializers fill the
 * list.
 */
using System;
using System.Collections.Generic;
using CalvaVo.IO;

namespace CalvaVo.FieldSoftware.Orion.Aquarius
{
    public class AquariusValueBuilderList : IEnumerable<AquariusValueBuilder>
    {
        private List<AquariusValueBuilder> data;
        private Func<System.IO.Stream, StreamBase> streamCreator;

        public AquariusValueBuilderList(Func<System.IO.Stream, StreamBase> streamCreator)
        {
            this.streamCreator = streamCreator;
            this.data = new List<AquariusValueBuilder>();
        }

        public AquariusValueBuilderList Add(AquariusDataKey key)
        {
            data.Add(new AquariusValueBuilder
            {
                KeyValue = (ushort)key,
                Value = stream => { },
                Length = 0
            });
            return this;
        }

        public AquariusValueBuilderList Add(AquariusDataKey key, System.Action<StreamBase> value)
        {
            data.Add(new AquariusValueBuilder
            {
                KeyValue = (ushort)key,
                Value = value,
                Length = CalculateFieldLength(value)
            });
            return this;
        }

        public AquariusValueBuilderList Add(KeyValuePair<AquariusDataKey, System.Action<StreamBase>> item)
        {
            Add(item.Key, item.Value);
            return this;
        }

        /// <summary>
        /// The subkey builder is configured at once, and its Build serves as both the value action
        /// and the length source, so the length covers every subkey's key, length and value bytes.
        /// </summary>
        public AquariusValueBuilderList Add(AquariusDataKey key, Action<AquariusSubKeyBuilder> builder)
        {
            var subKeyBuilder = new AquariusSubKeyBuilder(streamCreator);
            builder(subKeyBuilder);

            data.Add(new AquariusValueBuilder
            {
                KeyValue = (ushort)key,
                Value = subKeyBuilder.Build,
                Length = CalculateFieldLength(subKeyBuilder.Build)
            });

            return this;
        }

        private ushort CalculateFieldLength(Action<StreamBase> action)
        {
            using (var memory = new System.IO.MemoryStream())
            {
                var stream = streamCreator(memory);
                action(stream);
                // The cast to ushort keeps only the low 16 bits of any length past 65535.
                return (ushort)memory.Length;
            }
        }

        public IEnumerator<AquariusValueBuilder> GetEnumerator()
        {
            return data.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
