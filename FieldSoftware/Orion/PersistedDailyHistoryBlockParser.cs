/*
 * Reads a 96-byte persisted daily block, four bytes longer than the radio form. Its leading 32-bit
 * Orion time replaces the computed start date and is consumed before the 23 readings.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    public class PersistedDailyHistoryBlockParser : DailyHistoryBlockParser
    {
        public PersistedDailyHistoryBlockParser(Stream stream)
            : base(stream)
        {
        }

        protected override int BufferLength
        {
            get { return 96; }
        }

        protected override DateTime ComputeStartingTime(uint blockNumber)
        {
            return OrionMeTime.ToOrionMeTime(this.RawData.ReadLittleEndianUInt32());
        }
    }
}
