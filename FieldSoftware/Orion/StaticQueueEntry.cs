/*
 * Tracks queued work for one endpoint: a fixed serial number, a command byte list that callers add
 * to, and a profile block number and counter that start at zero.
 */
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.Orion
{
    public class StaticQueueEntry
    {
        public StaticQueueEntry(uint SerialNumber)
        {
            this.SerialNumber = SerialNumber;

            CommandCodes = new List<byte>();
            ProfileBlockNumber = 0;
            ProfileBlockCounter = 0;
        }

        public uint SerialNumber { get; private set; }

        public List<byte> CommandCodes { get; private set; }

        public byte ProfileBlockNumber { get; set; }

        public byte ProfileBlockCounter { get; set; }
    }
}
