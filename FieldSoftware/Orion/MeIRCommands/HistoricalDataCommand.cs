/*
 * Reads and writes history blocks on a meter over IR, one block per exchange. Get sends the unit
 * and block index and builds a HistoryBlock from the reply; Set sends the same header followed by
 * the block's own bytes and returns the meter's one-byte result. The command codes, block limit,
 * header layout and block parsing are virtual, so a subclass can change them while keeping the
 * exchange sequence.
 */
using System;
using CalvaVo.FieldSoftware.Communications;
using System.IO;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    public class HistoricalDataCommand
    {
        private IRawCommunications comLayer;

        public HistoricalDataCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        protected virtual byte GetHistoricalDataCommand { get { return 0x71; } }
        /// <summary>
        /// Get accepts indices 0 through this value inclusive, so the default allows 91;
        /// GetAvailableBlocks returns this same number unless overridden.
        /// </summary>
        public virtual ushort MaxBlockNumber { get { return 90; } }
        protected virtual byte SetHistoricalDataCommand { get { return 0x72; } }

        protected virtual HistoryBlock CreateBlock(Stream responseStream, ushort index)
        {
            return new HistoryBlock(new IntervalHistoryBlockParser(responseStream), index);
        }

        public virtual ushort GetAvailableBlocks()
        {
            return MaxBlockNumber;
        }

        public HistoryBlock Get(Unit unit, ushort index)
        {
            if (index > MaxBlockNumber) throw new ApplicationException(
            string.Format(Properties.Resources.Historical_data_block_Index, MaxBlockNumber));

            var ir = new OrionMeIRRequest(this.comLayer, 0x02, 0x03);
            ir.MessageType = this.GetHistoricalDataCommand;

            var ss = ir.GetRequestStream();
            this.WriteBeginRequest(ss, unit, index);
            var response = ir.GetResponse();

            if (response.MessageType != this.GetHistoricalDataCommand)
            {
                throw new ApplicationException(String.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, this.GetHistoricalDataCommand));
            }

            // The requested index is passed on so the block records which position it came from.
            return this.CreateBlock(response.GetResponseStream(), index);
        }

        public SetResponse Set(Unit unit, HistoryBlock block)
        {
            var ir = new OrionMeIRRequest(this.comLayer);
            ir.MessageType = this.SetHistoricalDataCommand;

            var ss = ir.GetRequestStream();
            // The index comes from the block's own BlockNumber cast to ushort; unlike Get, no
            // MaxBlockNumber check is made here.
            this.WriteBeginRequest(ss, unit, (ushort)block.BlockNumber);
            // Block bytes follow directly after the two-byte header in the same request body.
            block.WriteTo(ss);

            var response = ir.GetResponse();

            if (response.MessageType != this.SetHistoricalDataCommand)
                throw new ApplicationException(String.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, this.SetHistoricalDataCommand));

            return (SetResponse)response.GetResponseStream().ReadByte();
        }

        /// <summary>
        /// The index is sent as a single byte, so values above 255 wrap, for example 300 becomes
        /// 44.
        /// </summary>
        protected virtual void WriteBeginRequest(Stream body, Unit unit, ushort index)
        {
            body.WriteByte((byte)unit);
            body.WriteByte((byte)index);
        }
    }
}
