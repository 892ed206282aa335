using System;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Represents and formats a time for Orion Celluar
    /// </summary>
    public static class OrionCellularTime
    {
        #region static properties

        /// <summary>
        /// Gets the starting DateTime for Orion Celluar.  Defined as January 1, 2010 0:00 UTC 
        /// </summary>
        public static DateTime StartDateTime
        {
            // Cellular time counts seconds from 2010, ten years later than the Orion epoch, so the
            // two encodings cannot be swapped.
            get { return new DateTime(2010, 1, 1, 0, 0, 0, DateTimeKind.Utc); }
        }

        #endregion


        #region Conversion Methods

        /// <summary>
        /// Converts the given DateTime to Orion Celluar Time format
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException" />
        public static uint FormatOrionCellularTime(this DateTime dt)
        {
            // A local time is converted to universal time; any other kind is relabelled as UTC,
            // not converted.
            dt = (dt.Kind == DateTimeKind.Local) ? dt.ToUniversalTime() : DateTime.SpecifyKind(dt, DateTimeKind.Utc);
            var temp = dt.Subtract(OrionCellularTime.StartDateTime);

            if (temp.TotalSeconds < 0)
            {
                throw new ArgumentOutOfRangeException("time", Properties.Resources.Endpoint_Date_Time_precedes);
            }
            else
            {
                // Times before the epoch throw an exception, and fractional seconds are truncated,
                // e.g. 2010-01-01 00:00:05.7 UTC gives 5.
                return (uint)temp.TotalSeconds;
            }
        }

        /// <summary>
        /// Converts the given DateTime to Orion Celluar Time format
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException" />
        public static uint FormatOrionCellularTime(this DateTime? dt)
        {
            if (!dt.HasValue)
            {
                // Null encodes as 0, which cannot be told apart from exactly 2010-01-01 00:00 UTC.
                return 0;
            }

            var value = dt.Value;

            // Local and Unspecified values are converted to UTC before encoding.
            return (value.Kind == DateTimeKind.Utc)
                ?
                    FormatOrionCellularTime(dt.Value)
                :
                    FormatOrionCellularTime(dt.Value.ToUniversalTime());
        }

        /// <summary>
        /// Converts an Orion Celluar time value to a UTC DateTime
        /// </summary>
        /// <returns>Converted UTC calendar time</returns>
        public static DateTime ToOrionCellularTime(this uint time)
        {
            // e.g. 3600 gives 2010-01-01 01:00 UTC; the result is always of UTC kind.
            return OrionCellularTime.StartDateTime.AddSeconds(time);
        }

        #endregion
    }
}
