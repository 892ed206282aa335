/*
 * Defines a disposable source that raises an event carrying a serial repeater get-response packet.
 */
using System;

using CalvaVo.FieldSoftware.Communications;
namespace CalvaVo.FieldSoftware.Orion {
    public interface IOrionCeSerialRepeaterProgrammerCommunications : IDisposable {
        event EventHandler<EventArgs<OrionSerialRepeaterGetResponsePacket>> GetPacketResponseReceived;
    }
}
