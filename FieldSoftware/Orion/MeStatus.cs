using System;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// me status
    /// </summary>
    public class MeStatus : Status
    {
        /// <summary>
        /// Constructor for class
        /// </summary>
        /// <param name="endpointType">endpoint type</param>
        /// <param name="rawData">raw data</param>
        public MeStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            // Only the ME mobile (2 or 3 byte) and extended (10 byte) lengths are valid, and the
            // flag reads below need at least 2 bytes.
            if (rawData.Length != 2 && rawData.Length != 3 && rawData.Length != 10)
            {
                throw new ArgumentException("rawData");
            }

            // In byte 0, bit 0 is Programmed, bit 2 is Tamper, bit 4 is NoUsage, bit 6 is
            // MobileModeIndicator and bit 7 is LowBattery. In byte 1, bit 6 is HasValveError and
            // bit 5 is IsCellular. Byte 1, bits 0 to 4 hold the endpoint type.
            Programmed = RawData.ReadFlag(0, 0);
            Tamper = RawData.ReadFlag(0, 2);
            NoUsage = RawData.ReadFlag(0, 4);
            MobileModeIndicator = RawData.ReadFlag(0, 6);
            LowBattery = RawData.ReadFlag(0, 7);
            HasValveError = RawData.ReadFlag(1, 6);
            IsCellular = RawData.ReadFlag(1, 5);
        }

        /// <summary>
        /// value of LowBattery
        /// </summary>
        public bool LowBattery
        {
            get;
            set;
        }

        /// <summary>
        /// value of MobileModeIndicator
        /// </summary>
        public bool MobileModeIndicator
        {
            get;
            set;
        }

        /// <summary>
        /// Value of Programmed
        /// </summary>
        public bool Programmed
        {
            get;
            set;
        }

        /// <summary>
        /// value of HasValveError
        /// </summary>
        public bool HasValveError
        {
            get;
            set;
        }

        /// <summary>
        /// value of Is Cellular
        /// </summary>
        public bool IsCellular
        {
            get;
            set;
        }

        /// <summary>
        /// Add status indicators
        /// </summary>
        /// <param name="indicators">add to list of indicators</param>
        protected override void CollectStatusIndicators(IList<StatusIndicator> indicators)
        {
            // Indicators are added from the most derived class first, so the base indicators come
            // last in the list.
            if (LowBattery)
            {
                indicators.Add(StatusIndicator.LowBattery);
            }

            if (MobileModeIndicator)
            {
                indicators.Add(StatusIndicator.MobileModeOn);
            }

            if (Programmed)
            {
                indicators.Add(StatusIndicator.Programmed);
            }

            base.CollectStatusIndicators(indicators);
        }

        /// <summary>
        /// Formats raw data 
        /// </summary>
        protected override void Format()
        {
            // HasValveError and IsCellular are not written back, so the bits parsed for them are
            // always serialized unchanged.
            base.Format();

            RawData.SetFlag(0, 0, Programmed);
            RawData.SetFlag(0, 2, Tamper);
            RawData.SetFlag(0, 4, NoUsage);
            RawData.SetFlag(0, 6, MobileModeIndicator);
            RawData.SetFlag(0, 7, LowBattery);
        }
    }
}
