using System;
using System.Collections.Concurrent;
using System.Threading;
using CalvaVo.FieldSoftware.Communications;
using EndpointStandIn;

namespace CalvaVo.FieldSoftware.Tests
{
    /// <summary>The V5 stand-in core on an in-memory pipe; each link is a fresh IR session.</summary>
    internal sealed class V5EndpointRig : IDisposable
    {
        private readonly BlockingCollection<byte> toEndpoint = new BlockingCollection<byte>();
        private readonly BlockingCollection<byte> fromEndpoint = new BlockingCollection<byte>();
        private readonly Thread thread;

        public V5EndpointRig(V5EndpointState state)
        {
            Endpoint = new V5Endpoint(state) { LineInterval = TimeSpan.FromMilliseconds(50), TestStartDelay = TimeSpan.FromMilliseconds(300) };
            var stream = new PipeStream(toEndpoint, fromEndpoint);
            thread = new Thread(() => Endpoint.Run(stream, stream)) { IsBackground = true };
            thread.Start();
        }

        public V5Endpoint Endpoint { get; private set; }

        public ISuspendedCommunications CreateLink()
        {
            return new PipeLink(fromEndpoint, toEndpoint);
        }

        /// <summary>Drops what the endpoint sent that nobody read (lines and replies of a pass before).</summary>
        public void DiscardSent()
        {
            byte stale;
            while (fromEndpoint.TryTake(out stale)) { }
        }

        public void Dispose()
        {
            Endpoint.Stop();
            toEndpoint.CompleteAdding();
            thread.Join(2000);
        }
    }
}
