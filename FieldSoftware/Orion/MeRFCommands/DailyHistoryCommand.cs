/*
 * Requests daily history blocks from one meter over the radio and collects the responses. The
 * callback form of Get builds command 0x36 with four zero bytes and a block-select byte, registers
 * a guarded callback, then sends. It passes on each distinct block from the matching serial number
 * once and unregisters after blocksToGet + 1 blocks. The blocking Get wraps it and waits for that
 * many blocks. It returns null once 16 seconds pass with no new block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace CalvaVo.FieldSoftware.Orion.MeRFCommands
{
    public class DailyHistoryCommand
    {
        private ITransceiverProtocol protocol;

        public DailyHistoryCommand(ITransceiverProtocol protocol)
        {
            this.protocol = protocol;
        }

        /// <summary>
        /// Returns the highest block index, so the number of blocks fetched is this plus one. 30
        /// days gives ceil(1.30) - 1 = 1 (two blocks); 100 days gives 5 - 1 = 4, capped at 3 (four
        /// blocks, 92 days).
        /// </summary>
        public static ushort CalculateBlocksToGet(ushort days)
        {
            return (ushort)Math.Min((ushort)((Math.Ceiling(days / 23.0)) - 1.0), (ushort)3);
        }

        public IList<HistoryBlock> Get(uint serialNumber, ushort days, IProgressReporter reporter)
        {
            var blocksToGet = CalculateBlocksToGet(days);
            var blocks = new List<HistoryBlock>();

            reporter.Style = ProgressStyle.Gradient;
            reporter.MaxProgress = blocksToGet + 1; //warning for future, if you modify CalculateBlocksToGet to bring back a different value, updating the maxProgress might be a change you'll need to make.
            reporter.Progress = 0;

            ManualResetEvent waitHandle = new ManualResetEvent(false);
            Int64 lastMessageHeard = 0;
            Stopwatch watch = Stopwatch.StartNew();
            bool done = false;

            Get(serialNumber, days, (packet) => {

                lastMessageHeard = watch.ElapsedMilliseconds;
                blocks.Add(packet.Block);
                reporter.Progress = blocks.Count;

                // The event is only set here, so each WaitOne below otherwise ends by timing out.
                if (blocks.Count >= reporter.MaxProgress)
                {
                    done = true;
                    waitHandle.Set(); // tell the waiting thread that all blocks have arrived
                }

            }, null);

            int? thisTimeout = null;
            do
            {
                // Each wait lasts 16 s minus the time since the last block. Example: a block at 10
                // s ends the first wait at 16 s with thisTimeout 6000. The next wait is then 10000
                // ms, and the loop exits at 26 s.
                waitHandle.WaitOne(16000 - Math.Min(thisTimeout?? 0, 16000), false);
                thisTimeout = (int)(watch.ElapsedMilliseconds - lastMessageHeard);
                if (done) break;

            } while (thisTimeout < 16000);

            if (!done) return null;
            return blocks;
        }

        public void Get(uint serialNumber, ushort days, Action<DailyHistoryReceivedPacket> callback, Action onTimeout)
        {
            var blocksToGet = CalculateBlocksToGet(days);
            // The top bit is set and the block index sits in the low bits; blocksToGet 2 gives
            // 0x82.
            var blockSelect = (byte)(0x80 | blocksToGet);

            var blocksRetrieved = 0;
            var blockNumbers = new List<uint>();

            var command = new TCommandGenerator(serialNumber, 0x36);
            var ms = command.Payload;
            ms.AddPadding(0, 4);
            ms.WriteByte(blockSelect);

            var reference = new TimeoutActionReference<ParsedTransceiverReceivedPacket>(16000, onTimeout);
            reference.Value = (packet) =>
            {
                if (packet.Source == serialNumber &&
                                    (packet.MessageType == CommandValue.DailyDataResponse || packet.MessageType == CommandValue.DailyDataStatusResponse))
                {
                    // Relies on both accepted message types arriving as
                    // DailyHistoryReceivedPacket.
                    var dailyPacket = packet as DailyHistoryReceivedPacket;

                    // Repeated transmissions of the same block number are dropped, so the count
                    // below only counts distinct blocks.
                    if (!blockNumbers.Contains(dailyPacket.Block.BlockNumber))
                    {
                        dailyPacket.Block.ProfileInterval = 1440;
                        blockNumbers.Add(dailyPacket.Block.BlockNumber);

                        reference.Reset();
                        callback(dailyPacket);
                        blocksRetrieved++;

                        // After the last expected block, the callback is removed from the protocol
                        // and marked stale so later packets do not reach it.
                        if (blocksRetrieved >= blocksToGet + 1)
                        {
                            protocol.RemoveCallback(reference);
                            reference.SetStale();
                        }
                    }
                }
            };
            protocol.RegisterCallback(reference);
            protocol.SendCommand(command.ToPacket(), CommandDestination.Radio);
        }
    }
}
