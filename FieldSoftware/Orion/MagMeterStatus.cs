/*
 * Extends the base endpoint status with four magmeter flags held in the raw status bytes and keeps
 * them in step with those bytes both ways. The constructor decodes the flags, Format writes them
 * back, and CollectStatusIndicators turns each set flag into an indicator.
 */
using System;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Represents state information for a Magmeter.
    /// </summary>
    public class MagMeterStatus : MeStatus
    {
        public MagMeterStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            // Positions are bits 1, 3 and 5 of byte 0 and bit 7 of byte 1; they must match the
            // SetFlag calls in Format or values would not round-trip.
            this.EncoderError = rawData.ReadFlag(0x00, 1);
            this.ReverseFlow = rawData.ReadFlag(0x00, 3);
            this.Leak = rawData.ReadFlag(0x00, 5); 
            this.BadEncoder = rawData.ReadFlag(0x01, 7);
        }

        public bool BadEncoder { get; set; }
        public bool EncoderError { get; set; }
        public bool Leak { get; set; }
        public bool ReverseFlow { get; set; }

        /// <summary>
        /// Magmeter indicators are added before those from the base class, in the order encoder
        /// error, reverse flow, leak, bad encoder.
        /// </summary>
        protected override void CollectStatusIndicators(System.Collections.Generic.IList<StatusIndicator> indicators)
        {
            if (this.EncoderError) indicators.Add(StatusIndicator.EncoderError);
            if (this.ReverseFlow) indicators.Add(StatusIndicator.ReverseFlow);
            if (this.Leak) indicators.Add(StatusIndicator.Leak);
            if (this.BadEncoder) indicators.Add(StatusIndicator.BadEncoder);
            base.CollectStatusIndicators(indicators);
        }

        protected override void Format()
        {
            // Base formatting runs first, so these four flags are written after it and win if the
            // base touches the same bits.
            base.Format();
            this.RawData.SetFlag(0x00, 1, this.EncoderError);
            this.RawData.SetFlag(0x00, 3, this.ReverseFlow);
            this.RawData.SetFlag(0x00, 5, this.Leak);
            this.RawData.SetFlag(0x01, 7, this.BadEncoder);
        }
    }
}
