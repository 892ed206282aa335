/*
 * Asks an endpoint, identified by serial number, for its GPS coordinates over the cellular
 * carrier: by callback, by blocking until the reply arrives, or by sending only, from the thread
 * pool.
 */
using System;
using System.Threading;

namespace CalvaVo.FieldSoftware.Orion.MeRFCommands
{
	public class GPSCoordinatesCommand
	{
		ITransceiverProtocol protocol;
		public GPSCoordinatesCommand(ITransceiverProtocol protocol)
		{
			this.protocol = protocol;
		}

		public void Get(UInt32 serialNumber, Action<GPSCoordinatesReceivePacket> callback, Action onTimeout)
		{
			var command = new TCommandGenerator(serialNumber, (byte)CommandType.GPSCoordinates);
			command.Payload.AddPadding(0, 4);

			// The filter is registered before sending, so a fast reply still matches. The callback
			// receives null if the matched packet is not a GPSCoordinatesReceivePacket.
			protocol.RegisterAutoRemoveCallback(
				(packet)=> callback(packet as GPSCoordinatesReceivePacket)
				, (packet) => packet.Source == serialNumber && packet.MessageType == (byte)ParsedMessageType.GPSCoordinates, onTimeout);

			protocol.SendCommand (command.ToPacket (), (byte)MobileCarrierType.Cellular);
		}

		public GPSCoordinatesReceivePacket Get(UInt32 serialNumber)
		{
			GPSCoordinatesReceivePacket getPacket  = null;
			var resetEvent = new ManualResetEvent(false);

			Get(serialNumber, 
				packet => { 
				getPacket = packet;
				resetEvent.Set();
			} , () => { });

			// Waits at most 16 seconds; on timeout the result stays null, because the timeout
			// action does nothing.
			resetEvent.WaitOne(16000, false);
			return getPacket;
		}

		public void GetAsync(UInt32 serialNumber)
		{
			// Only sends; no filter is registered, so any reply is not handled here.
			ThreadPool.QueueUserWorkItem(state =>
				{
					var command = new TCommandGenerator(serialNumber, (byte)CommandType.GPSCoordinates);
					command.Payload.AddPadding(0, 4);
					protocol.SendCommand (command.ToPacket (), (byte)MobileCarrierType.Cellular);
				});
		}
	}
}
