/*
 * Turns a received mobile message packet into a display row. The constructor fills the inherited
 * fields and scales RSSI to a percentage. WriteToCsv writes one comma-separated line of the
 * packet's raw values.
 */
using CalvaVo.FieldSoftware.Orion;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
    public class MeMobileMessageViewModel : MobileMessageViewModel
    {
        /// <summary>
        /// RSSI bounds that the constructor maps onto 0 to 100.
        /// </summary>
        const int high = -35;
        const int low = -110;

        private MobileMessageReceivedPacket packet;

        public MeMobileMessageViewModel(MobileMessageReceivedPacket packet)
        {
            this.packet = packet;

            serialNumber = packet.Source;
            // A tampered packet shows resource text here, but the CSV still writes the numeric
            // reading.
            reading = packet.Status.Tamper ? Properties.Resources.Tamper : packet.CurrentReading.ToString();
            readMethod = packet.Status.GetEndpointTypeString(packet.Source);
            rawRssi = (short)packet.RSSI;
            // Two truncating integer divisions with no clamping, so values outside the bounds fall
            // below 0 or above 100. For RSSI -72: -7200/75 = -96, and 11000/75 = 146, giving 50.
            signalStrength = (100 * rawRssi) / (high - low) - (100 * low) / (high - low);
            // Converted to local time for display only; the CSV writes the unconverted time.
            received = packet.PacketReceived.ToLocalTime();
            statusText = packet.Status.ToPriorityString();
        }

        public override void WriteToCsv(System.IO.TextWriter writer)
        {
            // Null when the status is not an MeStatus, so the Programmed and LowBattery columns
            // then write false.
            MeStatus status = packet.Status as MeStatus;

            writer.Write(serialNumber); writer.Write(",");
            writer.Write(packet.CurrentReading); writer.Write(",");
            writer.Write(packet.MidnightReading); writer.Write(",");
            writer.Write(packet.PacketReceived); writer.Write(",");
            writer.Write(packet.RSSI); writer.Write(",");
            writer.Write(status != null && status.Programmed); writer.Write(",");
            writer.Write(packet.Status.Tamper); writer.Write(",");
            writer.Write(packet.Status.NoUsage); writer.Write(",");
            writer.Write(status != null && status.LowBattery); writer.Write(",");
            writer.Write(packet.Status.EndpointType); writer.Write(",");

            if (packet.Status.EndpointType.IsGas())
            {
                // A gas endpoint type must carry a GasStatus, or this direct cast throws.
                GasStatus gasStatus = (GasStatus)packet.Status;
                writer.Write(gasStatus.CoveralRemoval); writer.Write(",");
                writer.Write(gasStatus.ReverseFlow); writer.Write(",");
                writer.Write(gasStatus.IndexChanged);
            }
            else
            {
                // These literal falses keep non-gas rows at the same column count as gas rows.
                writer.Write("false"); writer.Write(",");
                writer.Write("false"); writer.Write(",");
                writer.Write("false");
            }
            writer.WriteLine();
        }
    }
}
