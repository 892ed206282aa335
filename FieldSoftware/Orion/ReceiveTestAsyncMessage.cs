/*
 * Holds an RSSI and link quality pair, either given directly or read as two consecutive bytes from
 * a stream, RSSI first.
 */
using System.IO;

using CalvaVo.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    public class ReceiveTestAsyncMessage
    {
        private byte rssi;
        private byte linkQual;

        public ReceiveTestAsyncMessage(byte rssi, byte linkQual)
        {
            this.rssi = rssi;
            this.linkQual = linkQual;
        }

        public ReceiveTestAsyncMessage(Stream stream)
        {
            // Each value is one byte, so the stream advances by two.
            this.rssi = (byte)stream.ReadByte();
            this.linkQual = (byte)stream.ReadByte();
        }

        public byte RSSI
        {
            get { return rssi; }
            set { rssi = value; }
        }
        
        public byte LinkQual
        {
            get { return linkQual; }
            set { linkQual = value; }
        }
   }
}
