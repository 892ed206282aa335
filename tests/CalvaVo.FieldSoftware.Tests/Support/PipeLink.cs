using System;
using System.Collections.Concurrent;
using System.IO;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Tests
{
    /// <summary>The program's side: reads time out as a serial port's do; wakes the endpoint before the first write.</summary>
    internal sealed class PipeLink : ISuspendedCommunications
    {
        /// <summary>
        /// Bytes the other side has written.
        /// </summary>
        private readonly BlockingCollection<byte> incoming;
        /// <summary>
        /// Bytes this side writes, which the other side reads.
        /// </summary>
        private readonly BlockingCollection<byte> outgoing;
        private readonly object locker = new object();
        private IWakeupSender wakeupSender;
        private bool awake;

        public PipeLink(BlockingCollection<byte> incoming, BlockingCollection<byte> outgoing)
        {
            this.incoming = incoming;
            this.outgoing = outgoing;
        }

        public string Address { get { return "pipe"; } }
        public object Locker { get { return locker; } }
        public int WakeupDelay { get; set; }
        /// <summary>
        /// Setting a sender clears awake, so the next Write wakes the endpoint again, even after an
        /// earlier wake-up.
        /// </summary>
        public IWakeupSender WakeupSender { set { wakeupSender = value; awake = false; } }

        public int ReadByte()
        {
            byte b;
            // There is no -1 at the end of data. An empty pipe for 1500 ms is reported as a
            // timeout.
            if (!incoming.TryTake(out b, 1500)) throw new TimeoutException();
            return b;
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            int n = 0;
            byte b;
            // Only the first byte is waited for. The loop below takes just what is already queued,
            // so a count of 8 with 3 bytes waiting returns 3.
            if (count == 0) return 0;
            if (!incoming.TryTake(out b, 1500)) throw new TimeoutException();
            buffer[offset + n++] = b;
            while (n < count && incoming.TryTake(out b)) buffer[offset + n++] = b;
            return n;
        }

        public void Write(byte[] buffer)
        {
            if (!awake && wakeupSender != null)
            {
                // This is set before Wakeup runs, so any Write the sender makes through this link
                // goes straight to the pipe. A failed wake-up throws, and the next Write does not
                // try it again.
                awake = true;
                if (!wakeupSender.Wakeup(this)) throw new ApplicationException("no reply to the wake-up");
            }
            foreach (var b in buffer) outgoing.Add(b);
        }

        /// <summary>
        /// Data is only pulled through Read, so these events accept and drop their handlers.
        /// </summary>
        public event EventHandler ConnectionClosed { add { } remove { } }
        public event EventHandler<EventArgs<byte[]>> DataReceived { add { } remove { } }

        public void Dispose() { }
    }

    internal sealed class PipeStream : Stream
    {
        private readonly BlockingCollection<byte> incoming;
        private readonly BlockingCollection<byte> outgoing;

        public PipeStream(BlockingCollection<byte> incoming, BlockingCollection<byte> outgoing)
        {
            this.incoming = incoming;
            this.outgoing = outgoing;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int n = 0;
            byte b;
            // Take has no timeout. It throws InvalidOperationException once CompleteAdding has
            // been called and the queue is empty, and this is reported as end of stream (0).
            try { buffer[offset + n++] = incoming.Take(); }
            catch (InvalidOperationException) { return 0; }
            while (n < count && incoming.TryTake(out b)) buffer[offset + n++] = b;
            return n;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Bytes are visible to the reader as soon as each is added, so Flush has nothing to
            // do.
            for (int i = 0; i < count; i++) outgoing.Add(buffer[offset + i]);
        }

        public override bool CanRead { get { return true; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        /// <summary>
        /// The pipe has no length or position, so these members and seeking throw.
        /// </summary>
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
