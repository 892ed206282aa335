using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace CalvaVo.FieldSoftware.Orion.MeRFCommands
{
    /// <summary>
    /// Reads interval (profile) history over the radio, the way DailyHistoryCommand reads daily
    /// history. The request (CommandType.IntervalHistory) carries four zero bytes, the number of
    /// blocks wanted and the profile interval in minutes (16 bits, little endian); the endpoint
    /// answers with that many IntervalHistoryReceivedPacket blocks, numbered from 0.
    /// </summary>
    public class IntervalHistoryCommand
    {
        /// <summary>
        /// Readings in one block: the full first reading and 63 packed ones, so a block fits one
        /// radio frame.
        /// </summary>
        public const int ReadingsPerBlock = 64;

        private ITransceiverProtocol protocol;

        public IntervalHistoryCommand(ITransceiverProtocol protocol)
        {
            this.protocol = protocol;
        }

        /// <summary>
        /// Blocks needed for the days at the interval, at least one and at most 255; days 0 or less
        /// (all) asks for the most the request can hold, 255.
        /// </summary>
        public static byte CalculateBlocksToGet(int days, ushort interval)
        {
            var readings = days <= 0 ? 255 * ReadingsPerBlock : (double)days * 1440 / Math.Max((int)interval, 1);
            return (byte)Math.Min(Math.Max(Math.Ceiling(readings / ReadingsPerBlock), 1), 255);
        }

        /// <summary>
        /// Blocks until every block came, 16 seconds passed without one, or the reporter is
        /// canceled; null unless all came.
        /// </summary>
        public IList<HistoryBlock> Get(uint serialNumber, int days, ushort interval, IProgressReporter reporter)
        {
            var blocksToGet = CalculateBlocksToGet(days, interval);
            var blocks = new List<HistoryBlock>();
            var done = new ManualResetEvent(false);

            reporter.Style = ProgressStyle.Gradient;
            reporter.MaxProgress = blocksToGet;
            reporter.Progress = 0;

            Get(serialNumber, days, interval, packet =>
            {
                lock (blocks)
                {
                    blocks.Add(packet.Block);
                    reporter.Progress = blocks.Count;
                    if (blocks.Count >= blocksToGet)
                    {
                        done.Set();
                    }
                }
            }, () => done.Set());

            while (!done.WaitOne(100) && !reporter.Canceled)
            {
            }
            lock (blocks)
            {
                return blocks.Count < blocksToGet ? null : blocks;
            }
        }

        public void Get(uint serialNumber, int days, ushort interval, Action<IntervalHistoryReceivedPacket> callback, Action onTimeout)
        {
            var blocksToGet = CalculateBlocksToGet(days, interval);
            var blockNumbers = new List<uint>();

            var command = new TCommandGenerator(serialNumber, (byte)CommandType.IntervalHistory);
            var ms = command.Payload;
            ms.AddPadding(0, 4);
            ms.WriteByte(blocksToGet);
            ms.WriteLittleEndian(interval);

            var reference = new TimeoutActionReference<ParsedTransceiverReceivedPacket>(16000, onTimeout);
            reference.Value = (packet) =>
            {
                var intervalPacket = packet as IntervalHistoryReceivedPacket;
                if (intervalPacket != null && packet.Source == serialNumber && !blockNumbers.Contains(intervalPacket.Block.BlockNumber))
                {
                    intervalPacket.Block.ProfileInterval = interval;
                    blockNumbers.Add(intervalPacket.Block.BlockNumber);
                    reference.Reset();
                    if (blockNumbers.Count >= blocksToGet)
                    {
                        protocol.RemoveCallback(reference);
                        reference.SetStale();
                    }
                    callback(intervalPacket);
                }
            };
            protocol.RegisterCallback(reference);
            protocol.SendCommand(command.ToPacket(), CommandDestination.Radio);
        }
    }
}
