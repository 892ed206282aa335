/*
 * Holds one repeater entry: transmitter info, a timeout byte, and a Programmed flag that starts
 * false in both constructors.
 */
namespace CalvaVo.FieldSoftware.Orion
{
    public class OrionSerialRepeaterEntry
    {
        public OrionSerialRepeaterEntry()
        {
            Transmitter = new OrionSerialRepeaterTransmitterInfoDataModel();
            TimeOut = 0;
            Programmed = false;
        }

        public OrionSerialRepeaterEntry(byte[] bytes)
        {
            // Bytes 0 to 7 describe the transmitter and byte 8 is the timeout, so an array shorter
            // than nine bytes throws.
            Transmitter = new OrionSerialRepeaterTransmitterInfoDataModel(bytes.SubArray(0, 8));
            TimeOut = (byte)bytes[8];
        }

        public OrionSerialRepeaterTransmitterInfoDataModel Transmitter { get; set; }
        public byte TimeOut { get; private set; }

        public bool Programmed { get; set; }
    }
}
