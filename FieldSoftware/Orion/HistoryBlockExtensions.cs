using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CalvaVo.FieldSoftware.Orion
{
    public static class HistoryBlockExtensions
    {
        #region HistoryBlock Extensions

        /// <summary>
        /// Formats all Profile Readings in the collection of History Blocks. Readings are
        /// formatted in order descending by Block Number.
        /// This also correlates the Given Extended Status Content with the History Blocks.
        /// </summary>
        /// <param name="extendedStatus">The extended status used to format the readings of each block.</param>
        public static IEnumerable<HistoryBlock> FormatHistoryBlocks(this IEnumerable<HistoryBlock> historyBlocks, Status extendedStatus)
        {
        #region Precondition Validation

            // A null status is rejected before iteration, so the later inner check never sees
            // null.
            if (extendedStatus == null)
                throw new ArgumentNullException("extendedStatus");

            // Only non-mobile extended status is accepted for formatting history blocks.
            if (extendedStatus.IsMobileStatus)
                throw new ArgumentException("extendedStatus");

            #endregion

            #region History Block Processing

            HistoryBlock lastblock = null;
            
            // Blocks are handled from highest block number down, and each one is formatted with
            // the block processed just before it, so the order matters.
            foreach (var block in historyBlocks.OrderByDescending(item => item.BlockNumber))
            {
                if (extendedStatus != null && block != null)
                {
                    block.FormatReadings(extendedStatus, block.ProfileInterval, lastblock);
                }

                // The first block formatted always receives null as its previous block.
                lastblock = block;
                // Deferred iterator: nothing is validated or formatted until the result is
                // enumerated.
                yield return block;
            }

            #endregion
        }

        #endregion
    }
}
