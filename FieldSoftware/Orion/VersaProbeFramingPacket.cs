/*
 * Frames a packet that ends in a chosen terminator byte instead of carrying a length field.
 * CheckSize copies bytes from the incoming stream into its own buffer until the terminator has
 * been copied. LoadFrom then rewinds that buffer for reading. The packet counts as expired five
 * seconds after construction.
 */
using System;
using System.IO;


using CalvaVo.FieldSoftware.Communications;
using CalvaVo.IO;


namespace CalvaVo.FieldSoftware.Orion
{
    public class VersaProbeFramingPacket : FramingPacket
    {
        private byte terminationFlag;
        private MemoryStream rawData;
        private DateTime startingTime;

        public VersaProbeFramingPacket(byte terminator)
        {
            terminationFlag = terminator;
            rawData = new MemoryStream();
            startingTime = DateTime.Now;
        }

        public DateTime PacketReceived { get; set; }

        public override bool IsExpired
        {
            get
            {
                return (DateTime.Now - startingTime).TotalSeconds >= 5;
            }
        }

        public override Stream RawData
        {
            get
            {
                return rawData;
            }
        }

        public override bool CheckSize(Stream stream)
        {
            var isTerminated = false;
            byte current = 0;
            // If input runs out first, false is returned but the bytes copied so far stay in
            // rawData, so the next call carries on where this one stopped.
            while (stream.Position < stream.Length && !isTerminated)
            {
                current = (byte)stream.ReadByte();
                rawData.WriteByte(current);
                isTerminated = current == terminationFlag;
            }
            return isTerminated;
        }

        public override void LoadFrom(Stream stream)
        {
            rawData.Seek(0, SeekOrigin.Begin);
            PacketReceived = DateTime.UtcNow;
        }

        public override bool ReadLength(Stream stream)
        {
            return true;
        }
    }
}
