/*
 * Turns a received framing packet into one or more parsed packets and passes each to a caller's
 * handler. A static table, filled once in the type initializer, maps each message type byte to a
 * factory, and unregistered types fall back to a plain base packet. Signal for a MeFramingPacket
 * looks up the factory by MessageType, while a CeFramingPacket always becomes a
 * MobileMessageReceivedPacket. Some factories return several packets, and AdjustSerialNumber lets
 * subclasses pin a packet's source serial to the even or odd member of a pair.
 */
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Collections;
using System;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.Orion
{
	/// <summary>
	/// A received transceiver packet
	/// </summary>
	public class ParsedTransceiverReceivedPacket
	{
		/// <summary>
		/// Keyed by message type; the OnMissing lambda maps an unregistered type to a factory that
		/// builds a plain ParsedTransceiverReceivedPacket.
		/// </summary>
		static LazyDictionary<byte, Func<MeFramingPacket, IEnumerable<ParsedTransceiverReceivedPacket>>> packetCreators;

		static ParsedTransceiverReceivedPacket()
		{
			packetCreators = new LazyDictionary<byte, Func<MeFramingPacket, IEnumerable<ParsedTransceiverReceivedPacket>>>()
			{
				OnMissing = (msgType) => (rawPacket) => WrapEnumerable(new ParsedTransceiverReceivedPacket(rawPacket))
			};
			// Several types share a packet class: 4 and 53 both build acknowledgements (53 also
			// passes 51), 7 and 55 fixed configuration, 9 and 57 interval history, 11 and 87
			// mobile messages.
			packetCreators.Add(4, (rawPacket) => WrapEnumerable(new CommandAcknowledgeReceivedPacket(rawPacket)));
			packetCreators.Add(13, (rawPacket) => WrapEnumerable(new FirmwareVersionReceivedPacket(rawPacket)));
			packetCreators.Add(7, (rawPacket) => WrapEnumerable(new FixedConfigurationReceivedPacket(rawPacket)));
			packetCreators.Add(6, (rawPacket) => WrapEnumerable(new DiscoveryModeReadyToStartReceivedPacket(rawPacket)));
			packetCreators.Add(8, (rawPacket) => WrapEnumerable(new ExtendedStatusReceivedPacket(rawPacket)));
			packetCreators.Add(9, (rawPacket) => WrapEnumerable(new IntervalHistoryReceivedPacket(rawPacket)));
			packetCreators.Add(43, (rawPacket) => WrapEnumerable(new DailyHistoryReceivedPacket(rawPacket)));
			packetCreators.Add(11, (rawPacket) => WrapEnumerable(new MobileMessageReceivedPacket(rawPacket)));
			packetCreators.Add(14, (rawPacket) => WrapEnumerable(new GPSCoordinatesReceivePacket(rawPacket)));
			packetCreators.Add(15, (rawPacket) => WrapEnumerable(new FlowRateResultsReceivedPacket(rawPacket)));
			// Types 24, 25, 59, 27, 31, 72, 73 and 103 go through CreateDual or CreateDualGen2,
			// which return a sequence directly instead of one wrapped packet.
			packetCreators.Add(24, (rawPacket) => ExtendedStatusReceivedPacket.CreateDual(rawPacket));
			packetCreators.Add(25, (rawPacket) => IntervalHistoryReceivedPacket.CreateDual(rawPacket));
			packetCreators.Add(59, (rawPacket) => DailyHistoryReceivedPacket.CreateDual(rawPacket));
			packetCreators.Add(27, (rawPacket) => MobileMessageReceivedPacket.CreateDual(rawPacket));
			packetCreators.Add(31, (rawPacket) => FlowRateResultsReceivedPacket.CreateDual(rawPacket));
			packetCreators.Add(41, (rawPacket) => WrapEnumerable(new MobileConfigurationReceivedPacket(rawPacket)));
			packetCreators.Add(53, (rawPacket) => WrapEnumerable(new CommandAcknowledgeReceivedPacket(rawPacket, 51)));
			packetCreators.Add(55, (rawPacket) => WrapEnumerable(new FixedConfigurationReceivedPacket(rawPacket)));
			packetCreators.Add(56, (rawPacket) => WrapEnumerable(new Gen2ExtendedStatusReceivedPacket(rawPacket)));
			packetCreators.Add(57, (rawPacket) => WrapEnumerable(new IntervalHistoryReceivedPacket(rawPacket)));
			packetCreators.Add(60, (rawPacket) => WrapEnumerable(new CalibrationReceivedPacket(rawPacket)));
			packetCreators.Add(63, (rawPacket) => WrapEnumerable(new ValveReplyResponsePacket(rawPacket)));
			packetCreators.Add(66, (rawPacket) => WrapEnumerable(new DiscoveryModeGatewaysHeardReceivedPacket(rawPacket)));
			packetCreators.Add(72, (rawPacket) => Gen2ExtendedStatusReceivedPacket.CreateDualGen2(rawPacket));
			packetCreators.Add(73, (rawPacket) => IntervalHistoryReceivedPacket.CreateDual(rawPacket));
			packetCreators.Add(82, (rawPacket) => WrapEnumerable(new FirmwareUpgradeReceivedPacket(rawPacket)));
			packetCreators.Add(87, (rawPacket) => WrapEnumerable(new MobileMessageReceivedPacket(rawPacket)));
			packetCreators.Add(103, (rawPacket) => MobileMessageReceivedPacket.CreateDual(rawPacket));
			packetCreators.Add(194, (rawPacket) => WrapEnumerable(new EnhancedGatewayPingReceivedPacket(rawPacket)));
			packetCreators.Add(242, (rawPacket) => WrapEnumerable(new CommunicationsEchoReceivedPacket(rawPacket)));
			packetCreators.Add(254, (rawPacket) => WrapEnumerable(new TransceiverAcknowledgeReceivedPacket(rawPacket)));
			packetCreators.Add(255, (rawPacket) => WrapEnumerable(new TransceiverFirmwareVersionReceivedPacket(rawPacket)));
		}

		/// <summary>
		/// The checksum of the framing packet
		/// </summary>
		public byte Checksum { get; set; }

		/// <summary>
		/// The destination serial number of the packet
		/// </summary>
		public uint Destination { get; set; }

		/// <summary>
		/// The transceiver framing packet length
		/// </summary>
		public int Length { get; set; }

		/// <summary>
		/// The transceiver message type
		/// </summary>
		public byte MessageType { get; set; }

		/// <summary>
		/// The time the packet was received
		/// </summary>
		public DateTime PacketReceived { get; set; }

		/// <summary>
		/// The original framing packet
		/// </summary>
		public FramingPacket RawPacket { get; set; }

		/// <summary>
		/// The channel that the packet arrived on
		/// </summary>
		public byte ReceiveChannel { get; set; }

		/// <summary>
		/// Set from the raw RSSI byte only in the MeFramingPacket constructor; the other
		/// constructors leave it null.
		/// </summary>
		public short? RSSI { get; set; }

		/// <summary>
		/// The serial number of the packet source
		/// </summary>
		public uint Source { get; set; }

		/// <summary>
		/// CTOR
		/// </summary>
		public ParsedTransceiverReceivedPacket(MeFramingPacket rawPacket)
		{
			Checksum = rawPacket.Checksum;
			Destination = rawPacket.Destination;
			Length = rawPacket.Length;
			MessageType = rawPacket.MessageType;
			RawPacket = rawPacket;
			ReceiveChannel = rawPacket.ReceiveChannel;
			// The byte is read as signed, halved, then offset by 90: raw 80 gives 40 - 90 = -50,
			// raw 0xB0 reads as -80 and gives -130, and raw 81 gives -49.5, which the short cast
			// truncates to -49.
			RSSI = (short)(((sbyte)rawPacket.RSSI / 2f) - 90f);
			Source = rawPacket.Source;
			PacketReceived = rawPacket.PacketReceived;
		}

		/// <summary>
		/// Copies only length, receive time and the raw packet; Source, Destination, MessageType,
		/// Checksum and ReceiveChannel stay zero and RSSI stays null, as in the
		/// KeepAliveFramingPacket constructor below.
		/// </summary>
		public ParsedTransceiverReceivedPacket(CeFramingPacket rawPacket)
		{
			Length = rawPacket.Length;
			PacketReceived = rawPacket.PacketReceived;
			RawPacket = rawPacket;
		}

		public ParsedTransceiverReceivedPacket(KeepAliveFramingPacket rawPacket)
		{
			Length = rawPacket.Length;
			PacketReceived = rawPacket.PacketReceived;
			RawPacket = rawPacket;
		}

		/// <summary>
		/// Makes Source even when isFirst is true and odd otherwise: 1001 becomes 1000 as first and
		/// stays 1001 as second, 1000 stays as first and becomes 1001 as second. Increment runs
		/// only on even values and decrement only on odd ones, so neither can wrap around. Returns
		/// this for chaining.
		/// </summary>
		protected ParsedTransceiverReceivedPacket AdjustSerialNumber(bool isFirst)
		{
			if (Source % 2 == 0 && !isFirst)
			{
				Source++;
			}
			else if (Source % 2 != 0 && isFirst)
			{
				Source--;
			}

			return this;
		}

		public static void Signal(MeFramingPacket packet, Action<ParsedTransceiverReceivedPacket> receivedHandler)
		{
			// Looks up the factory for the packet's MessageType and hands each packet in the
			// returned sequence to receivedHandler.
			packetCreators[packet.MessageType](packet).ForEach(receivedHandler);
		}

		public static void Signal(CeFramingPacket packet, Action<ParsedTransceiverReceivedPacket> receivedHandler)
		{
			// No table lookup here: every CeFramingPacket is parsed as a mobile message.
			receivedHandler(new MobileMessageReceivedPacket(packet));
		}

		/// <summary>
		/// Iterator yielding exactly one element, so single-packet factories fit the same
		/// sequence-returning signature as the dual ones.
		/// </summary>
		public static IEnumerable<ParsedTransceiverReceivedPacket> WrapEnumerable(ParsedTransceiverReceivedPacket packet)
		{
			yield return packet;
		}
	}
}
