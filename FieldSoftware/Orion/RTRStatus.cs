using System;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// rtr status
    /// </summary>
    public class RTRStatus : MeStatus
    {
        /// <summary>
        /// constructor for class
        /// </summary>
        /// <param name="endpointType">endpoint type</param>
        /// <param name="rawData">raw data</param>
        public RTRStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            // Leak uses byte 0, bit 5 and IndexChanged uses byte 1, bit 7. Neither overlaps the
            // bits MeStatus reads.
            Leak = rawData.ReadFlag(0, 5);
            IndexChanged = rawData.ReadFlag(1, 7);
        }

        /// <summary>
        /// 10000000
        /// </summary>
        public override uint EstimatedRollover
        {
            get
            {
                return 10000000;
            }
        }

        /// <summary>
        /// Value of IndexChanged
        /// </summary>
        public bool IndexChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Value of Leak
        /// </summary>
        public bool Leak
        {
            get;
            set;
        }

        /// <summary>
        /// Add status indicators 
        /// </summary>
        /// <param name="indicators"></param>
        protected override void CollectStatusIndicators(IList<StatusIndicator> indicators)
        {
            if (Leak)
            {
                indicators.Add(StatusIndicator.Leak);
            }

            if (IndexChanged)
            {
                indicators.Add(StatusIndicator.IndexChanged);
            }

            base.CollectStatusIndicators(indicators);
        }

        /// <summary>
        /// Format raw device indicators
        /// </summary>
        protected override void Format()
        {
            // The base Format runs first, and then these bits are written. Each class writes only
            // its own bits, so the order does not change the result.
            base.Format();

            RawData.SetFlag(0, 5, Leak);
            RawData.SetFlag(1, 7, IndexChanged);
        }
    }
}
