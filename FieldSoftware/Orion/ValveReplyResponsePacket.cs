using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Parses a valve reply from the frame payload, and the fields that are filled in depend on the
    /// response type.
    /// </summary>
    public class ValveReplyResponsePacket : ParsedTransceiverReceivedPacket
    {
        public ValveReplyResponsePacket(MeFramingPacket rawPacket)
            : base(rawPacket)
        {
            var packet = rawPacket.Payload;

            ValveSerialNumber = packet.ReadLittleEndianUInt32();
            ResponseId = (ValveMessageType)packet.ReadByte();
            // Skips one byte after the response type.
            packet.ReadByte();

            // Fields not read for this response type keep their default values.
            if (ResponseId == ValveMessageType.Extended)
            {
                // Takes 23 bytes in this fixed order, and a time value is converted from its
                // 32-bit raw form.
                ValveFirmwareVersion = packet.ReadLittleEndianUInt16();
                ValveFirmwareVersionCommit = packet.ReadLittleEndianUInt16();
                ValveHardwareVersion = (byte)packet.ReadByte();
                ValvePosition = (byte)packet.ReadByte();
                ValveStrokeCount = packet.ReadLittleEndianUInt16();
                ValveStatus = packet.ReadLittleEndianUInt16();
                EndpointValveStatus = (byte)packet.ReadByte();
                ValveBatteryConsumption = packet.ReadLittleEndianUInt32();
                ValveMovementTime = OrionMeTime.ToOrionMeTime(packet.ReadLittleEndianUInt32());
                ValveMaintenanceInterval = packet.ReadLittleEndianUInt16();
            }
            else if (ResponseId == ValveMessageType.Actuation)
            {
                // A zero byte means actuating, and any other byte means not actuating.
                ValveActuating = packet.ReadByte() == 0 ? true : false;
            }
            else if (ResponseId == ValveMessageType.SetMaintenanceIntervalResponse)
            {
                ValveMaintenanceInterval = packet.ReadLittleEndianUInt16();
            }
        }

        /// <summary>
        /// Valve actuating
        /// </summary>
        public bool ValveActuating { get; private set; }
        
        /// <summary>
        /// Valve serial number
        /// </summary>
        public uint ValveSerialNumber { get; private set; }
        
        /// <summary>
        /// Valve firmware version
        /// </summary>
        public ushort ValveFirmwareVersion { get; private set; }

        /// <summary>
        /// Valve firmware version commit
        /// </summary>
        public ushort ValveFirmwareVersionCommit { get; private set; }

        /// <summary>
        /// Hardware version
        /// </summary>
        public byte ValveHardwareVersion { get; private set; }

        /// <summary>
        /// Valve position
        /// </summary>
        public byte ValvePosition { get; private set; }
        
        /// <summary>
        /// Valve stroke count
        /// </summary>
        public ushort ValveStrokeCount { get; private set; }

        /// <summary>
        /// Status of valve
        /// </summary>
        public ushort ValveStatus { get; private set; }

        /// <summary>
        /// How much battery is left on the valve.
        /// </summary>
        public byte EndpointValveStatus { get; private set; }

        /// <summary>
        /// Valve battery consumption
        /// </summary>
        public uint ValveBatteryConsumption { get; private set; }

        /// <summary>
        /// Valve movement time since last actuation
        /// </summary>
        public System.DateTime ValveMovementTime { get; private set; }

        /// <summary>
        /// The valve maintenance interval
        /// </summary>
        public uint ValveMaintenanceInterval { get; private set; }
        
        /// <summary>
        /// The valve message ID
        /// </summary>
        public ValveMessageType ResponseId { get; private set; }
    }
}
