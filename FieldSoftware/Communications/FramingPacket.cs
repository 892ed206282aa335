/*
 * Base for frames built from incoming stream bytes: subclasses supply the raw bytes, the length
 * and size checks, and LoadFrom decoding. IsExpired defaults to false, so a frame never times out
 * unless a subclass overrides it.
 */
namespace CalvaVo.FieldSoftware.Communications
{
    using System;
    using System.IO;
    using System.Net.Sockets;

    public abstract class FramingPacket
    {
        protected FramingPacket()
        {
        }

        public virtual bool IsExpired { get { return false;  } }

        public bool IsValid { get; protected set; }

        public int Length { get; protected set; }

        public DateTime PacketReceived { get; set; }

        public Stream Payload { get; protected set; }

        public abstract Stream RawData { get; }

        public abstract bool CheckSize(Stream stream);

        public abstract void LoadFrom(Stream stream);

        public abstract bool ReadLength(Stream stream);
    }
}
