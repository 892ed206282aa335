/*
 * Delivers VersaProbe packets through the PacketReceived event; it is disposable.
 */
using System;

namespace CalvaVo.FieldSoftware.Orion
{
    public interface IVersaProbeCommunications : IDisposable
    {
        event EventHandler<EventArgs<VersaProbePacket>> PacketReceived;
    }
}
