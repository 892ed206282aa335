using System;

namespace CalvaVo.FieldSoftware.Communications
{
    /// <summary>
    /// An object that can communicate with external hardware.
    /// </summary>
    public interface IRawCommunications : IDisposable
    {
        string Address { get; }

        /// <summary>
        /// Shared lock for callers that need several reads or writes without interleaving.
        /// </summary>
        object Locker { get; }

        /// <summary>
        /// Returns an int, so a value outside the byte range can signal that no data was read.
        /// </summary>
        int ReadByte();
        int Read(byte[] buffer, int offset, int count);

        void Write(byte[] buffer);

        event EventHandler ConnectionClosed;

        event EventHandler<EventArgs<byte[]>> DataReceived;
    }
}
