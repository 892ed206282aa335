namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// The second argument of ITransceiverProtocol.SendCommand is the message type that answers
    /// the command. A command for an endpoint over the radio is answered by the transceiver's
    /// own acknowledgement (type 0xFE, TransceiverAcknowledgeReceivedPacket), as the other
    /// MeRFCommands pass it by number.
    /// </summary>
    public static class CommandDestination
    {
        public const byte Radio = 0xFE;
    }
}
