using System;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Represents the Scor Orion Wireless M-Bus Extended Status
    /// </summary>
    public class SCRWMBusExtendedStatus : WMBusStatus
    {
        /// <summary>
        /// Initializes a new instance of the SCRWMBusExtendedStatus class.
        /// </summary>
        /// <param name="endpointType">Endpoint type.</param>
        /// <param name="rawData">Raw byte array conatining the extended status values.</param>
        public SCRWMBusExtendedStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            // Bit 1 of byte 0 is the one flag the base class leaves unread.
            this.EncoderError = rawData.ReadFlag(0, 1);

            // Byte 1, bits 5 to 7 hold the encoder type.
            this.EncoderType = (WMBusEncoderType)rawData.ReadData(1, 5, 3);

            // Byte 4 is split: bits 0 to 2 give the medium and bits 3 to 5 give the encoder
            // protocol.
            this.EncoderProtocol = (WMBUsEncoderProtocol)rawData.ReadData(4, 3, 3);
            this.Medium = (WMBusMedium)rawData.ReadData(4, 0, 3);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this unit is currently in an encoder error state.
        /// </summary>
        public Boolean EncoderError { get; set; }

        /// <summary>
        /// Gets or sets the protocol being reported by the encoder.
        /// </summary>
        public WMBUsEncoderProtocol EncoderProtocol { get; set; }

        /// <summary>
        /// Gets or sets the WMBus encoder type.
        /// </summary>
        public WMBusEncoderType EncoderType { get; set; }

        /// <summary>
        /// Gets or sets the WMBus physical medium.
        /// </summary>
        public WMBusMedium Medium { get; set; }

        /// <summary>
        /// Collects the status indicators for this device.
        /// </summary>
        protected override void CollectStatusIndicators(IList<StatusIndicator> indicators)
        {
            // Bad encoder is read by the base class but reported as an indicator only by this
            // subclass.
            if (BadEncoder)
                indicators.Add(StatusIndicator.BadEncoder);

            if (EncoderError)
                indicators.Add(StatusIndicator.EncoderError);

            base.CollectStatusIndicators(indicators);
        }

        /// <summary>
        /// Verify and format the extended status
        /// </summary>
        protected override void Format()
        {
            // The base writes the shared bits first; this adds only the encoder and medium fields,
            // so the two sets of bits must not overlap.
            base.Format();
            this.RawData.SetFlag(0, 1, this.EncoderError);
            this.RawData.SetData(1, 5, 3, (byte)this.EncoderType);
            this.RawData.SetData(4, 0, 3, (byte)this.Medium);
            this.RawData.SetData(4, 3, 3, (Byte)this.EncoderProtocol);
        }
    }
}
