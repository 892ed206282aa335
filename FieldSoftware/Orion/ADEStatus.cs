/*
 * Decodes the ADE encoder and flow flags from the first two raw bytes, maps the flags that are set
 * to status indicators, and writes the flags back to the same positions when formatting.
 */
using System;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.Orion
{
    public class ADEStatus : MeStatus
    {
        public bool EncoderError { get; set; }

        public bool ReverseFlow { get; set; }
        public bool Leak { get; set; }

        public bool BadEncoder { get; set; }

        public ADEStatus(EndpointType endpointType, byte[] rawData) : base(endpointType, rawData)
        {
            EncoderError = rawData.ReadFlag(0, 1);

            ReverseFlow = rawData.ReadFlag(0, 3);
            Leak = rawData.ReadFlag(0, 5);

            BadEncoder = rawData.ReadFlag(1, 7);
        }

        protected override void CollectStatusIndicators(IList<StatusIndicator> indicators)
        {
            // Encoder indicators are added before leak and reverse flow, and the base class's
            // indicators come last, which fixes the order of the list.
            if (BadEncoder) indicators.Add(StatusIndicator.BadEncoder);
            if (EncoderError) indicators.Add(StatusIndicator.EncoderError);

            if (Leak) indicators.Add(StatusIndicator.Leak);
            if (ReverseFlow) indicators.Add(StatusIndicator.ReverseFlow);

            base.CollectStatusIndicators(indicators);
        }

        protected override void Format()
        {
            // Base formatting runs first, so these flag writes land on top of whatever the base
            // class wrote.
            base.Format();

            RawData.SetFlag(0, 1, EncoderError);

            RawData.SetFlag(0, 3, ReverseFlow);
            RawData.SetFlag(0, 5, Leak);

            RawData.SetFlag(1, 7, BadEncoder);
        }
    }
}
