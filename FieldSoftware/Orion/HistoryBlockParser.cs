/*
 * Declares contracts for interval or daily history blocks: a parser exposes its block type, raw
 * data and formatter, and turns a HistoryBlock into OrionProfileRead values, while a formatter
 * writes one block to a stream.
 */
using System.Collections.Generic;
using System.IO;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    public enum HistoryBlockType
    {
        Interval,
        Daily
    }

    public interface IHistoryBlockParser
    {
        HistoryBlockType BlockType { get; }

        IHistoryBlockFormatter Formatter { get; }

        MemoryStream RawData { get; }

        IEnumerable<OrionProfileRead> ParseReadings( HistoryBlock block );
    }

    public interface IHistoryBlockFormatter
    {
        void WriteTo( Stream stream, HistoryBlock block );
    }
}
