using System;
namespace CalvaVo.FieldSoftware.Orion
{
    using System.Collections.Generic;

    /// <summary>
    /// A class representing the status of a gas meter.
    /// </summary>
    public class GasStatus : MeStatus
    {
        /// <summary>
        /// Gas flags share the status bytes with the base class; byte 0 bit 1 is cover removal,
        /// byte 0 bit 3 is reverse flow and byte 1 bit 7 is index changed.
        /// </summary>
        public GasStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            this.CoveralRemoval = rawData.ReadFlag(0, 1);
            this.ReverseFlow = rawData.ReadFlag(0, 3);
            this.IndexChanged = rawData.ReadFlag(1, 7);
        }

        public bool CoveralRemoval { get; set; }

        public bool IndexChanged { get; set; }

        public bool ReverseFlow { get; set; }

        /// <summary>
        /// Collects the <see cref="StatusIndicator">StatusIndicators</see> for the current state of the object and adds
        /// them to theueued indicators list.
        /// </summary>
        /// <param name="indicators">The queued list of status indicators.</param>
        protected override void CollectStatusIndicators(IList<StatusIndicator> indicators)
        {
            // Gas indicators are added before the base ones, so they come first in the list.
            if (this.CoveralRemoval)
            {
                indicators.Add(StatusIndicator.CoverRemoval);
            }

            if (this.IndexChanged)
            {
                indicators.Add(StatusIndicator.IndexChanged);
            }

            if (this.ReverseFlow)
            {
                indicators.Add(StatusIndicator.ReverseFlow);
            }

            base.CollectStatusIndicators(indicators);
        }

        /// <summary>
        /// Formats the data to be written from the current state of the object properties.
        /// </summary>
        protected override void Format()
        {
            // The base fields are formatted first, so the gas flags set after them win if any bit
            // overlaps.
            base.Format();
            this.RawData.SetFlag(0, 1, this.CoveralRemoval);
            this.RawData.SetFlag(0, 3, this.ReverseFlow);
            this.RawData.SetFlag(1, 7, this.IndexChanged);
        }
    }
}
