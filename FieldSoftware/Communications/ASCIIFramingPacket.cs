/*
 * Gathers one ASCII frame. The header bytes seed a buffer, and CheckSize appends stream bytes up
 * to and including the byte 3 that ends the frame. LoadFrom then decodes the bytes between the
 * first and the last as ASCII text into Data. A frame counts as expired five seconds after
 * construction.
 */
namespace CalvaVo.FieldSoftware.Communications
{
    using System;
    using System.IO;
    using System.IO.Ports;
    using System.Text;
    using System.Collections.Generic;

    public class ASCIIFramingPacket : FramingPacket
    {
        private MemoryStream rawData;
        private DateTime startingTime;

        public ASCIIFramingPacket(IEnumerable<byte> headerBuffer)
        {
            this.rawData = new MemoryStream();
            foreach(var nextByte in headerBuffer)
            {
                this.rawData.WriteByte(nextByte);
            }
            this.startingTime = DateTime.Now;
        }

        public string Data { get; private set; }

        public override bool IsExpired
        {
            get { return( DateTime.Now - this.startingTime).TotalSeconds >= 5; }
        }

        public override Stream RawData
        {
            get { return this.rawData; }
        }

        public override bool CheckSize(Stream stream)
        {
            bool found = false;
            byte nextByte = 0;

            // Can be called again as more data arrives: bytes keep accumulating until a 3 is read,
            // and any bytes after it stay unread in the stream.
            while (stream.Position < stream.Length && !found)
            {
                nextByte = (byte)stream.ReadByte();
                this.rawData.WriteByte(nextByte);

                found = nextByte == 3; // we found an expected ending of the packet
            }

            return found;
        }

        public override void LoadFrom(Stream stream)
        {
            this.PacketReceived = DateTime.UtcNow;
            this.rawData.Seek(0, SeekOrigin.Begin);
            
            // load the payload minus the header and the ending byte
            var bits = this.rawData.ToArray();
            // Drops one leading and one trailing byte, so the buffer 02 41 42 03 gives "AB".
            this.Data = Encoding.ASCII.GetString(bits, 1, bits.Length - 2);
        }

        /// <summary>
        /// no need to really to anything here
        /// </summary>
        /// <param name="stream"></param>
        public override bool ReadLength(Stream stream)
        {
            return true;
        }

    }
}
