namespace CalvaVo.FieldSoftware.Orion.TransceiverCommands
{
    /// <summary>
    /// Picks the low, medium and high receive channels ChannelSetupCommand.SetupChannels sends
    /// (SetupSpecificChannels takes the same three). Channels run from 0 to 26 (the range the
    /// communication test mode checks); the default spreads the three over that range.
    /// </summary>
    public class ChannelCalculator
    {
        public const byte LowestChannel = 0;
        public const byte HighestChannel = 26;

        public byte[] DetermineChannels()
        {
            return new byte[] { LowestChannel, (byte)((LowestChannel + HighestChannel) / 2), HighestChannel };
        }
    }
}
