/*
 * Reads or writes an endpoint's mobile configuration over the cellular carrier. Get sends a
 * generated command, while Set builds its frame by hand in a rolling-checksum stream. Both
 * register a reply filter on the endpoint's serial number and the MobileConfiguration message type
 * before sending. The blocking overloads wrap the callback overloads with a ManualResetEvent, wait
 * up to 16 seconds and return null if no reply arrives. GetAsync only sends and does not wait for
 * a reply.
 */
using System.IO;
using System;
using System.Threading;
using CalvaVo.FieldSoftware.IO;

namespace CalvaVo.FieldSoftware.Orion.MeRFCommands
{
	public class MobileConfigurationCommand
	{
		ITransceiverProtocol	transComs;
		public MobileConfigurationCommand(ITransceiverProtocol transComs)
		{
			this.transComs = transComs;
		}

		public MobileConfigurationReceivedPacket Get(UInt32 serialNumber)
		{
			MobileConfigurationReceivedPacket getPacket  = null;
			var resetEvent = new ManualResetEvent(false);

			Get(serialNumber
				, packet => { getPacket = packet; resetEvent.Set(); }
				, () => { });

			resetEvent.WaitOne(16000, false);
			return getPacket;
		}

		public void Get(UInt32 serialNumber, Action<MobileConfigurationReceivedPacket> callback, Action onTimeout)
		{
			var gmc = new TCommandGenerator(serialNumber, 40);
			gmc.Payload.AddPadding(0, 4);

			transComs.RegisterAutoRemoveCallback(
				(packet) => callback(packet as MobileConfigurationReceivedPacket)
				, (packet) => packet.Source == serialNumber && packet.MessageType == (byte)ParsedMessageType.MobileConfiguration
				, onTimeout);

			transComs.SendCommand (gmc.ToPacket (), (byte)MobileCarrierType.Cellular);
		}

		public void GetAsync(UInt32 serialNumber)
		{
			ThreadPool.QueueUserWorkItem( state =>
				{
					var gmc = new TCommandGenerator(serialNumber, 40);
					gmc.Payload.AddPadding(0, 4);

					transComs.SendCommand (gmc.ToPacket (), (byte)MobileCarrierType.Cellular);	
				});
		}

		public MobileConfigurationReceivedPacket Set(UInt32 serialNumber, MobileConfiguration configuration)
		{
			MobileConfigurationReceivedPacket setPacket  = null;
			var resetEvent = new ManualResetEvent(false);

			Set(serialNumber, configuration
				, packet => { setPacket = packet; resetEvent.Set(); }
				, () => { });

			resetEvent.WaitOne(16000, false);
			return setPacket;
		}

		public void Set(UInt32 serialNumber, MobileConfiguration configuration, Action<MobileConfigurationReceivedPacket> callback, Action onTimeout)
		{
			// Frame order: three fixed leading bytes, the serial number little-endian, padding, a
			// fixed command byte, the serialized configuration, the checksum, then a closing 0x0d.
			var gmc = new RollingChecksumStream();

			gmc.WriteByte(0x54);
			gmc.WriteByte(0x00);
			gmc.WriteByte(0x13);
			gmc.WriteLittleEndian(serialNumber);
			gmc.AddPadding(0, 4);
			gmc.WriteByte(0x27);
			configuration.WriteTo(gmc);

			gmc.WriteCheckSum ();
			gmc.WriteByte (0x0d);

			// A Set reply is matched by the same filter as a Get reply, so both deliver a
			// MobileConfigurationReceivedPacket, or null if the matched packet is another type.
			transComs.RegisterAutoRemoveCallback(
				(packet) => callback(packet as MobileConfigurationReceivedPacket)
				, (packet) => packet.Source == serialNumber && packet.MessageType == (byte)ParsedMessageType.MobileConfiguration
				, onTimeout);

			transComs.SendCommand (gmc.ToArray (), (byte)MobileCarrierType.Cellular);
		}
	}
}
