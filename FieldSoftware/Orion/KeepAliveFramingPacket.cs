using System;
using System.Collections.Generic;
using System.IO;

using CalvaVo.FieldSoftware.Communications;


namespace CalvaVo.FieldSoftware.Orion
{
	/// <summary>
	/// RawData holds the header bytes, then the length byte, then the Length bytes that follow it.
	/// </summary>
	public class KeepAliveFramingPacket : FramingPacket
	{ 
        private MemoryStream rawData;
        private bool requiresLengthReading;

        public KeepAliveFramingPacket(IEnumerable<byte> headerBuffer)
        {
            if (headerBuffer == null)
            {
                throw new ArgumentNullException("headerBuffer");
            }

            // The length byte has not been seen yet, so CheckSize reports false until ReadLength
            // consumes it.
            requiresLengthReading = true;
            rawData = new MemoryStream();
            foreach (var b in headerBuffer)
            {
                rawData.WriteByte(b);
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
            // The packet size isn't loaded until the stream has been advanced far enough
            // because we need to read in the length byte before the length is evaluated
            return !requiresLengthReading && !((stream.Position + Length) > stream.Length);
        }

        public override void LoadFrom(Stream stream)
        {	
			PacketReceived = DateTime.Now;
			// Reads exactly Length bytes after the length byte and appends them, so the length
			// byte itself is not counted in Length.
			var buffer = new byte[Length];
			stream.Read(buffer, 0, buffer.Length);
			RawData.Write(buffer, 0, buffer.Length);
			RawData.Seek(0, SeekOrigin.Begin);
        }

        // The length bytes read should represent the portion of the packet that comes before the payload.
        // Otherwise, we'll end up reading the payload bytes in the packet as breaking the framing. If a 
        // synchronization loss happens because of this, then this framing packet based approach won't be able
        // to recover. It can handle stream extraneous data at the beginning of the stream, but not at any point
        // afterward until the entire packet has been read in from the stream. 
        public override bool ReadLength(Stream stream)
        { 
            if (requiresLengthReading && stream.NotAtEnd())
            {
                // Only one byte is read, so a length field allows at most 255 following bytes.
                Length = stream.ReadByte();
			    RawData.WriteByte((byte)Length);	
                requiresLengthReading = false;
            }
            return !requiresLengthReading;	
        }
    }
}
