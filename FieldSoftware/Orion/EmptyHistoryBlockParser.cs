/*
 * Serves as both parser and formatter for a block that carries no data. RawData is empty,
 * ParseReadings yields 24 zero reads dated OrionMeTime.StartDateTime whatever block is passed, and
 * WriteTo writes nothing.
 */
using System.Collections.Generic;
using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    public class EmptyHistoryBlockParser : IHistoryBlockParser, IHistoryBlockFormatter
    {
        public EmptyHistoryBlockParser(
            HistoryBlockType blockType)
        {
            this.BlockType = blockType;

            this.RawData = new MemoryStream();
        }

        public HistoryBlockType BlockType { get; private set; }

        public MemoryStream RawData { get; set; }

        public IHistoryBlockFormatter Formatter
        {
            get { return this; }
        }
        
        public IEnumerable<OrionProfileRead> ParseReadings(HistoryBlock block)
        {
            // Yields 24 reads, not the 23 of the daily parser, and never touches the block
            // argument or RawData.
            for (var readingIndex = 0; readingIndex < 24; readingIndex++)
            {
                var dailyReading = new OrionProfileRead();

                dailyReading.FullReading = 0;

                dailyReading.ReadingDate = OrionMeTime.StartDateTime;

                dailyReading.Consumption = 0;

                yield return dailyReading;
            }
        }
        
        public void WriteTo(Stream stream, HistoryBlock block)
        {
        }
    }
}
