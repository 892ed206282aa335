/*
 * Wraps one received mobile message packet for display. The constructor copies the packet's serial
 * number, reading, read method, local receive time and status text into the base view-model
 * fields. Each packet that carries an RSSI widens a low/high range kept in static fields, so every
 * instance shares it. SignalStrength scales this instance's raw RSSI against that range on every
 * read. WriteToCsv writes the packet as one comma-separated line.
 */
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;
using System.IO;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
    public class CeMobileMessageViewModel : MobileMessageViewModel
    {
        /// <summary>
        /// High and low values the strength and the RSSI for normalization
        /// </summary>
        private static int high = 0;
        /// <summary>
        /// Zero marks a bound as not yet set. A bound that is zero is replaced by the next RSSI
        /// that arrives, whatever its value.
        /// </summary>
        private static int low = 0;

        /// <summary>
        /// Model data being presented.
        /// </summary>
        private MobileMessageReceivedPacket packet;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="temp"></param>
        public CeMobileMessageViewModel(MobileMessageReceivedPacket packet)
        {
            // The packet is kept because WriteToCsv later reads its raw reading, receive time and
            // status flags.
            this.packet = packet;
            this.serialNumber = packet.Source;
            // When the tamper flag is set, the display reading is the Tamper resource text instead
            // of the numeric reading.
            this.reading = packet.Status.Tamper == true ? Resources.Tamper : packet.CurrentReading.ToString();
            this.readMethod = packet.Status.GetEndpointTypeString(packet.Source);
            // Only the displayed time is converted to local time. WriteToCsv writes PacketReceived
            // as it is.
            this.received = packet.PacketReceived.ToLocalTime();

            if (packet.RSSI != null)
            {
                this.rawRssi = packet.RSSI.Value;

                // Worked example with RSSIs -80 then -60. The first packet sets both bounds to
                // -80. The second raises high to -60 and leaves low at -80.
                if (this.rawRssi < CeMobileMessageViewModel.low || CeMobileMessageViewModel.low == 0)
                {
                    CeMobileMessageViewModel.low = this.rawRssi;
                }

                if (this.rawRssi > CeMobileMessageViewModel.high || CeMobileMessageViewModel.high == 0)
                {
                    CeMobileMessageViewModel.high = this.rawRssi;
                }

            }

           this.statusText = packet.Status.ToPriorityString();
        }

        public override int SignalStrength
        {
            get
            {
                // Returns 0 while no bound is set, or while both bounds are equal (one distinct
                // RSSI so far). This keeps the divisor below from being zero.
                if ((CeMobileMessageViewModel.high == 0 && CeMobileMessageViewModel.low == 0) || (CeMobileMessageViewModel.high - CeMobileMessageViewModel.low == 0))
                {
                    return 0;
                }
                else
                {
                    // Computes 100·(rssi−low)/(high−low) as two separately truncated integer
                    // divisions. Worked example with low -80, high -60 and rssi -70: 100·-70/20 =
                    // -350, minus 100·-80/20 = -400, gives 50. The result is recomputed on each
                    // read, so it shifts as later packets widen the shared range.
                    return (100 * this.rawRssi) / (CeMobileMessageViewModel.high - CeMobileMessageViewModel.low) - ((100 * CeMobileMessageViewModel.low) / (CeMobileMessageViewModel.high - CeMobileMessageViewModel.low));
                }
            }
            set
            {
                // The assigned value goes to the base field. Reads still come from the getter
                // above, which recomputes it from RSSI.
                base.SignalStrength = value;
            }
        }

        public override void WriteToCsv(TextWriter writer)
        {
            // The status must be a CeStatus. Otherwise typed is null and the first flag write
            // below throws a NullReferenceException.
            CeStatus typed = this.packet.Status as CeStatus;

            writer.Write(this.serialNumber);
            writer.Write(",");
            writer.Write(this.packet.CurrentReading);
            writer.Write(",");
            // The second comma leaves an empty column between the reading and the receive time.
            writer.Write(",");
            writer.Write(this.packet.PacketReceived);
            writer.Write(",");
            writer.Write(this.RawRSSI);
            writer.Write(",");
            // The literal false columns are written as constants and are not taken from the
            // packet.
            writer.Write("false");
            writer.Write(",");
            writer.Write(typed.Tamper);
            writer.Write(",");
            writer.Write(typed.NoUsage);
            writer.Write(",");
            writer.Write("false");
            writer.Write(",");
            writer.Write(typed.EndpointType);
            writer.Write(",");
            writer.Write("false");
            writer.Write(",");
            writer.Write(typed.ReverseFlow);
            writer.Write(",");
            writer.Write("false");
            // Ends the row, so each call writes exactly one line.
            writer.WriteLine();
        }
    }
}
