/*
 * Holds six 32-bit radio counters. They are read from and written to a stream in one fixed order,
 * each as four little-endian bytes, 24 bytes in all.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    public class RFStats
    {
        /// <summary>
        /// Leaves every counter at zero for a caller to fill before writing.
        /// </summary>
        public RFStats() { }

        /// <summary>
        /// The reads follow the same order as WriteToStream, so any change must be made in both or
        /// counters land in the wrong fields.
        /// </summary>
        public RFStats(Stream responseStream)
        {
            TXCounter = responseStream.ReadLittleEndianUInt32();
            TXRetryCnt = responseStream.ReadLittleEndianUInt32();
            RXCounter = responseStream.ReadLittleEndianUInt32();
            SyncErrCnt = responseStream.ReadLittleEndianUInt32();
            CrcErrCnt = responseStream.ReadLittleEndianUInt32();
            FalseLkCnt = responseStream.ReadLittleEndianUInt32();
        }

        public void WriteToStream(Stream stream)
        {
            stream.WriteLittleEndian(TXCounter);
            stream.WriteLittleEndian(TXRetryCnt);
            stream.WriteLittleEndian(RXCounter);
            stream.WriteLittleEndian(SyncErrCnt);
            stream.WriteLittleEndian(CrcErrCnt);
            stream.WriteLittleEndian(FalseLkCnt);
        }

        public uint TXCounter { get; set; }
        public uint TXRetryCnt { get; set; }
        public uint RXCounter { get; set; }
        public uint SyncErrCnt { get; set; }
        public uint CrcErrCnt { get; set; }
        public uint FalseLkCnt { get; set; }
    }
}
