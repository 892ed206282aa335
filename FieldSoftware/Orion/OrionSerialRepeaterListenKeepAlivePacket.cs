/*
 * Sets TimeLeft from the packet's first two ASCII hex digits, so bytes '1','F' give 31.
 */
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    public class OrionSerialRepeaterListenKeepAlivePacket
    {
        public OrionSerialRepeaterListenKeepAlivePacket(byte[] bytes)
        {
            TimeLeft = bytes.GetHexByteFromStringHexByteArray();
        }

        public int TimeLeft { get; private set; }
    }
}
