/*
 * A scripted link answers each Write with the next canned reply by appending it to a pending byte
 * queue, which the reads then drain. Writes after the last reply add nothing but are still
 * counted. Feed can queue bytes without any write. The read methods are virtual so a subclass can
 * change how an empty queue is reported.
 */
using System;
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Tests
{
    /// <summary>Answers each write with the next canned reply; reads past the end give -1 / time out.</summary>
    internal class ScriptedLink : IRawCommunications
    {
        private readonly Queue<byte[]> replies;
        private readonly Queue<byte> pending = new Queue<byte>();

        public ScriptedLink(params byte[][] replies)
        {
            this.replies = new Queue<byte[]>(replies);
        }

        public int Writes { get; private set; }

        public void Feed(byte[] bytes)
        {
            foreach (var b in bytes) pending.Enqueue(b);
        }

        public string Address { get { return "scripted"; } }
        /// <summary>
        /// The link itself serves as the lock object.
        /// </summary>
        public object Locker { get { return this; } }
        /// <summary>
        /// An empty queue gives -1 here, while Read below throws TimeoutException.
        /// </summary>
        public virtual int ReadByte() { return pending.Count > 0 ? pending.Dequeue() : -1; }

        public virtual int Read(byte[] buffer, int offset, int count)
        {
            if (pending.Count == 0) throw new TimeoutException();
            int n = 0;
            while (n < count && pending.Count > 0) buffer[offset + n++] = pending.Dequeue();
            return n;
        }

        public void Write(byte[] buffer)
        {
            Writes++;
            // The reply is queued whatever the written bytes were.
            if (replies.Count > 0) Feed(replies.Dequeue());
        }

        public void Dispose() { }

        public event EventHandler ConnectionClosed { add { } remove { } }
        public event EventHandler<EventArgs<byte[]>> DataReceived { add { } remove { } }
    }
}
