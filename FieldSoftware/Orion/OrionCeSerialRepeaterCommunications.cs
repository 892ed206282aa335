/*
 * Adapts a raw communications port to the serial repeater interface, exposing the get-response
 * event and disposal. The constructor hands the port to SetupPacketScanner, which keeps it in a
 * field; OnDataReceived passes each received byte array unchanged to the packet scanner's Process
 * method.
 */
using System;
using System.Linq;
using CalvaVo.FieldSoftware.Communications;
namespace CalvaVo.FieldSoftware.Orion {
    public class OrionCeSerialRepeaterCommunications : IOrionCeSerialRepeaterProgrammerCommunications {
        private IRawCommunications communications;
        private PacketScanner scanner;
        /// <summary>
        /// Create a new OrionSerialRepeaterCommunications object from a <see cref="IRawCommunications"/> object.
        /// </summary>
        /// <param name="communications">The communications port (IRawCommunications) to use.</param>
        public OrionCeSerialRepeaterCommunications(IRawCommunications communications) {

            SetupPacketScanner(communications);
        }
        private void SetupPacketScanner(IRawCommunications communications) {
            this.communications = communications;
        }
        private void HandleFramingPacket(FramingPacket packet) {
        }


        /// <summary>
        /// Its signature fits an EventHandler&lt;EventArgs&lt;byte[]&gt;&gt;, with the received
        /// bytes read from e.Value.
        /// </summary>
        private void OnDataReceived(object sender, EventArgs<byte[]> e) {
            scanner.Process(e.Value);
        }

        public event EventHandler<EventArgs<OrionSerialRepeaterGetResponsePacket>> GetPacketResponseReceived;

        public void Dispose() {
        }
    }
}
