/*
 * Sets up transceiver channels, either all of them or three given as low, medium and high.
 */
namespace CalvaVo.FieldSoftware.Orion
{
    public interface ITransceiverCommunications
    {
		void SetupChannels();
		void SetupSpecificChannels(byte low, byte medium, byte high);
    }
}
