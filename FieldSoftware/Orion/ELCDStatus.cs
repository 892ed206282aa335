/*
 * Decodes ELCD encoder status from two or three raw bytes. The first two carry the same flags as
 * the ADE status, and a third byte, when present, adds removal, temperature, end-of-life,
 * programmed and tamper flags. Flags that are set map to status indicators, and Format writes the
 * flags back, filling the third byte only for three-byte data.
 */
using System;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.Orion
{
    public class ELCDStatus : MeStatus
    {
        public bool EncoderError { get; set; }

        public bool ReverseFlow { get; set; }
        public bool Leak { get; set; }

        public bool BadEncoder { get; set; }
        public bool EncoderEndOfLife { get; set; }
        public bool EncoderProgrammed { get; set; }

        public bool EncoderRemoval { get; set; }
        public bool EncoderTamper { get; set; }
        public bool EncoderTemperature { get; set; }

        public override uint EstimatedRollover
        {
            // The rollover is fixed at 100,000,000, whatever the raw data holds.
            get { return 100000000; }
        }

        public ELCDStatus(EndpointType endpointType, byte[] rawData) : base(endpointType, rawData)
        {
            EncoderError = rawData.ReadFlag(0, 1);

            ReverseFlow = rawData.ReadFlag(0, 3);
            Leak = rawData.ReadFlag(0, 5);

            BadEncoder = rawData.ReadFlag(1, 7);

            // Third-byte flags are read only when the data is exactly three bytes long; otherwise
            // they stay false.
            if (rawData.Length == 3)
            {
                EncoderRemoval = rawData.ReadFlag(2, 0);
                EncoderTemperature = rawData.ReadFlag(2, 1);
                EncoderEndOfLife = rawData.ReadFlag(2, 2);
                EncoderProgrammed = rawData.ReadFlag(2, 6);
                EncoderTamper = rawData.ReadFlag(2, 7);
            }
        }

        protected override void CollectStatusIndicators(IList<StatusIndicator> indicators)
        {
            if (ReverseFlow) indicators.Add(StatusIndicator.ReverseFlow);
            if (Leak) indicators.Add(StatusIndicator.Leak);

            // BadEncoder maps to the EncoderError indicator, while the EncoderError property and
            // the removal, temperature and tamper flags add no indicator here.
            if (BadEncoder) indicators.Add(StatusIndicator.EncoderError);
            if (EncoderEndOfLife) indicators.Add(StatusIndicator.EncoderEndOfLife);
            if (EncoderProgrammed) indicators.Add(StatusIndicator.EncoderProgramAlarm);

            base.CollectStatusIndicators(indicators);
        }

        protected override void Format()
        {
            base.Format();

            RawData.SetFlag(0, 1, EncoderError);

            RawData.SetFlag(0, 3, ReverseFlow);
            RawData.SetFlag(0, 5, Leak);

            RawData.SetFlag(1, 7, BadEncoder);

            if (RawData.Length == 3)
            {
                RawData.SetFlag(2, 0, EncoderRemoval);
                RawData.SetFlag(2, 1, EncoderTemperature);
                RawData.SetFlag(2, 2, EncoderEndOfLife);
                // Positions (2,3) to (2,5) are written from NoUsage, ReverseFlow and Leak, which
                // the constructor does not read back from this byte.
                RawData.SetFlag(2, 3, NoUsage);
                RawData.SetFlag(2, 4, ReverseFlow);
                RawData.SetFlag(2, 5, Leak);
                RawData.SetFlag(2, 6, EncoderProgrammed);
                RawData.SetFlag(2, 7, EncoderTamper);
            }
        }
    }
}
