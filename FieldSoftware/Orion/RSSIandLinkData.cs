using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
	/// <summary>
	/// A container for the RSSI and link quality values read from a radio response.
	/// </summary>
    public class RSSIandLinkData
    {
        byte rssi;
        byte linkQual;

        public RSSIandLinkData( byte rssi, byte linkQual )
        {
            this.rssi = rssi;
            this.linkQual = linkQual;
        }

        /// <summary>
        /// Reads two bytes in a fixed order, RSSI first and then link quality; at end of stream
        /// ReadByte returns -1, which the cast turns into 255.
        /// </summary>
        public RSSIandLinkData(Stream responseStream)
        {
            rssi = (byte)responseStream.ReadByte();
            linkQual = (byte)responseStream.ReadByte();
        }

        public byte RSSI { get { return rssi; } set { rssi = value; } }
        public byte LinkQual { get { return linkQual; } set { linkQual = value; } }
    }
}
