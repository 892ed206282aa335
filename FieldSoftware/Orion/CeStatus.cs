using System;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// One byte status of an Orion CE endpoint; its low three bits are the endpoint type.
    /// </summary>
    /// <remarks>
    /// The same byte is the flags byte of a CE radio packet (MobileMessageReceivedPacket) and
    /// memory 0x213 over IR (GetStatus/SetStatus). Bit 3 is reverse flow, bit 4 no usage and bit 5
    /// leak, as in the ME status byte; tamper, whose ME bit 2 is taken by the type here, is bit 7,
    /// as in the CE profile entries. Bit 6 is the profile flag GetProfileReads clears while it
    /// downloads; it is kept as read.
    /// </remarks>
    public class CeStatus : Status
    {
        public CeStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            ReverseFlow = RawData.ReadFlag(0, 3);
            NoUsage = RawData.ReadFlag(0, 4);
            Leak = RawData.ReadFlag(0, 5);
            Tamper = RawData.ReadFlag(0, 7);
        }

        /// <summary>
        /// Not in the status byte; stays false unless set.
        /// </summary>
        public bool EncoderError { get; set; }

        public bool Leak { get; set; }

        public bool ReverseFlow { get; set; }

        /// <summary>
        /// The serial number the status was reported with (0 until UpdateFromSerialNumber).
        /// </summary>
        public uint SerialNumber { get; private set; }

        /// <summary>
        /// Called with the packet's final (adjusted) serial number once it is known.
        /// </summary>
        public void UpdateFromSerialNumber(uint serialNumber)
        {
            SerialNumber = serialNumber;
        }

        protected override void CollectStatusIndicators(IList<StatusIndicator> indicators)
        {
            if (Leak)
            {
                indicators.Add(StatusIndicator.Leak);
            }

            if (ReverseFlow)
            {
                indicators.Add(StatusIndicator.ReverseFlow);
            }

            if (EncoderError)
            {
                indicators.Add(StatusIndicator.EncoderError);
            }

            base.CollectStatusIndicators(indicators);
        }

        protected override void Format()
        {
            base.Format();

            RawData.SetFlag(0, 3, ReverseFlow);
            RawData.SetFlag(0, 4, NoUsage);
            RawData.SetFlag(0, 5, Leak);
            RawData.SetFlag(0, 7, Tamper);
        }
    }
}
