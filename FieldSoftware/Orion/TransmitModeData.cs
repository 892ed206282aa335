/*
 * Holds the radio preamble and transmit modes, each set through the base class Set helper. Both
 * are moved to and from a stream as two bytes, preamble first. The stream constructor and WriteTo
 * use the same order, so a pair that is written and read back keeps its values.
 */
namespace CalvaVo.FieldSoftware.Orion
{
    using System.IO;

    /// <summary>
    /// Represents the Transmit Mode and Preamble Mode of the ORION Me radio.
    /// </summary>
    public class TransmitModeData : BaseEntity
    {
        PreambleType preambleType;
        TransmitMode transmitMode;

        public TransmitModeData() { }

        public TransmitModeData(Stream stream)
        {
            // Values are assigned through the properties, so the Set helper also runs for data
            // read from the stream.
            this.PreambleType = (PreambleType)stream.ReadByte();
            this.TransmitMode = (TransmitMode)stream.ReadByte();
        }

        public void WriteTo(Stream stream)
        {
            stream.WriteByte((byte)this.PreambleType);
            stream.WriteByte((byte)this.TransmitMode);
        }

        public PreambleType PreambleType
        {
            get { return preambleType; }
            set { this.Set(ref this.preambleType, value, "PreambleType"); }
        }
        public TransmitMode TransmitMode
        {
            get { return transmitMode; }
            set { this.Set(ref this.transmitMode, value, "TransmitMode"); }
        }
    }
}
