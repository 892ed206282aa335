using System;

namespace CalvaVo.FieldSoftware.Communications
{
    /// <summary>
    /// The UTC day, month, year and local zone are transmitted with this sentence.
    /// </summary>
    /// <example>
    /// $GPZDA,092750.000,12,07,1996,-05,00 *50
    /// $GPZDA,141604,28,01,2010,,*5an T<
    /// </example>
    public class GPZDAPacket
    {
        /// <summary>
        /// Parses the fields into a usable packet
        /// </summary>
        public GPZDAPacket(NmeaFramingPacket packet)
        {
            // Fields are time, day, month, year; the constructor takes year, month, day, so they
            // are read in reverse.
            try
            {
                // HHMMSS.SS
                // 141604.23,
                // DDMMYY
                // 28,13,2010
                UtcValue = new DateTime(
                    int.Parse(packet.Fields[3]),
                    int.Parse(packet.Fields[2]),
                    int.Parse(packet.Fields[1]),
                    int.Parse(packet.Fields[0].Substring(0, 2)),
                    int.Parse(packet.Fields[0].Substring(2, 2)),
                    int.Parse(packet.Fields[0].Substring(4, 2)),
                    DateTimeKind.Utc);
            }
            catch (Exception)
            {
                // Any missing field, bad number or impossible date gives null instead of throwing.
                UtcValue = null;
            }
        }

        public DateTime? UtcValue { get; private set; }
    }
}
