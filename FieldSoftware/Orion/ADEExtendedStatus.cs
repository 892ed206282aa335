/*
 * Extends ADE status decoding with meter size and type, unit of measure, resolution, dial count
 * and encoder protocol, taken from bytes 2 to 4 of the raw data. Format packs them back into the
 * same positions. Resolution and dial count are stored in compact codes, and the dial count drives
 * the estimated rollover.
 */
using System;

namespace CalvaVo.FieldSoftware.Orion
{
    public class ADEExtendedStatus : ADEStatus
    {
        public MeterSizeAndType MeterSizeAndType { get; set; }
        public UnitOfMeasure UnitOfMeasure { get; set; }
        public byte? Dials { get; set; }
        public int? Resolution { get; set; }
        public EncoderProtocol EncoderProtocol { get; set; }

        public ADEExtendedStatus(EndpointType endpointType, byte[] rawData) : base(endpointType, rawData)
        {
            MeterSizeAndType = (MeterSizeAndType)rawData.ReadData(2, 0, 6);
            UnitOfMeasure = (UnitOfMeasure)rawData.ReadData(3, 0, 3);

            // Add the resolution
            var value = rawData.ReadData(3, 3, 4);
            // Code 0 means no resolution; codes 1 to 7 are powers of ten, e.g. 3 gives 1000, and 8
            // gives 10^0 = 1.
            Resolution = value == 0
                ? null as int?
                : (int)Math.Pow(10, value < 8 ? value : 8 - value);

            // Determine the dials (important for the rollover)
            var dials = rawData.ReadData(4, 0, 3);
            // A stored 0 leaves Dials null; otherwise the count is stored minus three, so 3 means
            // 6 dials.
            if (dials != 0) Dials = (byte)(dials + 3);

            // Add the encoder protocol
            EncoderProtocol = (EncoderProtocol)rawData.ReadData(4, 3, 3);
        }

        public override int EstimatedDials
        {
            get { return Dials ?? 6; }
        }

        public override uint EstimatedRollover
        {
            // Ten to the dial count, e.g. 6 dials give 1,000,000, which is also the value used
            // when there is no dial count.
            get { return Dials.HasValue ? (uint)Math.Pow(10, Dials.Value) : 1000000; }
        }

        protected override void Format()
        {
            base.Format();

            RawData.SetData(2, 0, 6, (byte)MeterSizeAndType);
            RawData.SetData(3, 0, 3, (byte)UnitOfMeasure);

            if (Resolution != null)
            {
                var exp = Math.Log10(Resolution.GetValueOrDefault());
                // Resolution 1 has exponent 0 and is written as 8, because code 0 means no
                // resolution.
                if (exp <= 0) exp = Math.Abs(exp) + 8;

                RawData.SetData(3, 3, 4, (byte)exp);
            }

            if (Dials != null) RawData.SetData(4, 0, 3, (byte)(Dials - 3));
            else RawData.SetData(4, 0, 3, (byte)0);

            RawData.SetData(4, 3, 3, (byte)EncoderProtocol);
        }
    }
}
