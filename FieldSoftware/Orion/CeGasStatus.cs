using System;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Seven byte status of an Orion CE gas endpoint.
    /// </summary>
    /// <remarks>
    /// As OrionCeIRCommunications.GetStatus builds it: the status byte, the reading ratio
    /// numerator (memory 0x27A), the denominator (0x27B) and the 4-byte little-endian rollover
    /// (0x27C) at offset 3.
    /// </remarks>
    public class CeGasStatus : CeStatus
    {
        public CeGasStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            CounterNumerator = RawData[1];
            CounterDenominator = RawData[2];
            Rollover = RawData.ReadLittleEndianUInt32(3);
        }

        public byte CounterDenominator { get; set; }

        public byte CounterNumerator { get; set; }

        public override uint EstimatedRollover { get { return Rollover; } }

        public uint Rollover { get; set; }

        protected override void Format()
        {
            base.Format();

            RawData[1] = CounterNumerator;
            RawData[2] = CounterDenominator;
            RawData.WriteLittleEndian(3, Rollover);
        }
    }
}
