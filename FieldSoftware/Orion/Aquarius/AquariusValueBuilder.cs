/*
 * Holds one keyed entry: a raw numeric key, a stream callback and a length.
 */
using System;
using System.IO;
using CalvaVo.IO;

namespace CalvaVo.FieldSoftware.Orion.Aquarius
{
    using IOStream = System.IO.Stream;

    public class AquariusValueBuilder
    {
        /// <summary>
        /// Casts KeyValue to the typed key again on each read, so it always matches KeyValue.
        /// </summary>
        public AquariusDataKey Key { get { return (AquariusDataKey)KeyValue; } }
        public ushort KeyValue { get; set; }
        public Action<StreamBase> Value { get; set; }
        public ushort Length { get; set; }
    }
}
