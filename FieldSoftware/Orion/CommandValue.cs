namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Received message types compared directly with ParsedTransceiverReceivedPacket.MessageType;
    /// the values are those ParsedTransceiverReceivedPacket maps to the packet classes the
    /// commands cast to.
    /// </summary>
    public static class CommandValue
    {
        /// <summary>Command acknowledgement (CommandAcknowledgeReceivedPacket).</summary>
        public const byte Acknowledge = 0x04;

        /// <summary>Flow rate study results (FlowRateResultsReceivedPacket, single).</summary>
        public const byte FlowCurveDataResults = 0x0F;

        /// <summary>Flow rate study results (FlowRateResultsReceivedPacket, dual).</summary>
        public const byte RestZoneResults = 0x1F;

        /// <summary>Daily history block (DailyHistoryReceivedPacket).</summary>
        public const byte DailyDataResponse = 0x2B;

        /// <summary>Daily history block of a dual endpoint (DailyHistoryReceivedPacket.CreateDual).</summary>
        public const byte DailyDataStatusResponse = 0x3B;
    }
}
