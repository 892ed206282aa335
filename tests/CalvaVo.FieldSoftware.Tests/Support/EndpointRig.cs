using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using CalvaVo.FieldSoftware.Communications;
using EndpointStandIn;

namespace CalvaVo.FieldSoftware.Tests
{
    /// <summary>A stand-in core on its own thread, joined to the program by an in-memory pipe.</summary>
    internal abstract class EndpointRig : IDisposable
    {
        private readonly BlockingCollection<byte> toEndpoint = new BlockingCollection<byte>();
        private readonly BlockingCollection<byte> fromEndpoint = new BlockingCollection<byte>();
        private readonly Action stop;
        private readonly Thread thread;

        protected EndpointRig(Action<Stream, Stream> run, Action stop)
        {
            this.stop = stop;
            var stream = new PipeStream(toEndpoint, fromEndpoint);
            thread = new Thread(() => run(stream, stream)) { IsBackground = true };
            thread.Start();
        }

        /// <summary>A fresh IR session, as each IR head port opened by the program is.</summary>
        public ISuspendedCommunications CreateLink()
        {
            return new PipeLink(fromEndpoint, toEndpoint);
        }

        public void Dispose()
        {
            stop();
            toEndpoint.CompleteAdding();
            thread.Join(2000);
        }
    }

    /// <summary>The CE stand-in core on its own thread, joined to the program by an in-memory pipe.</summary>
    internal sealed class CeEndpointRig : EndpointRig
    {
        public CeEndpointRig(CeEndpointState state)
            : this(new CeEndpoint(state) { RequireWakeup = true, FrameGap = TimeSpan.FromMilliseconds(20) })
        {
        }

        private CeEndpointRig(CeEndpoint endpoint)
            : base(endpoint.Run, endpoint.Stop)
        {
        }
    }
}
