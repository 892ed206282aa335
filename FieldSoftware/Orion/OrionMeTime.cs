using System;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Represents and formats a time for Orion
    /// </summary>
    public static class OrionMeTime
    {
        #region static properties

        /// <summary>
        /// Gets the starting DateTime for Orion.  Defined as January 1, 2000 0:00 UTC 
        /// </summary>
        public static DateTime StartDateTime
        {
            // A new value is built on each read; Orion time counts seconds since this UTC instant.
            get { return new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc); }
        }

        #endregion

        #region Conversion Methods

        /// <summary>
        /// Converts the given DateTime to Orion Time format
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException" />
        public static uint FormatOrionMeTime(this DateTime dt)
        {
            // A local time is converted to universal time; any other kind is relabelled as UTC,
            // not converted.
            dt = (dt.Kind == DateTimeKind.Local) ? dt.ToUniversalTime() : DateTime.SpecifyKind(dt, DateTimeKind.Utc);
            var temp = dt.Subtract(OrionMeTime.StartDateTime);

            if (temp.TotalSeconds < 0)
            {
                throw new ArgumentOutOfRangeException("time", Properties.Resources.Endpoint_Date_Time_precedes);
            }
            else
            {
                // The seconds are truncated toward zero, e.g. 2000-01-01 00:01:30.9 UTC gives 90.
                return (uint)temp.TotalSeconds;
            }
        }

        /// <summary>
        /// Converts the given DateTime to Orion Time format
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException" />
        public static uint FormatOrionMeTime(this DateTime? dt)
        {
            if(!dt.HasValue)
            {
                // A missing time is encoded as 0, the same value as the epoch itself.
                return 0;
            }

            var value = dt.Value;

            // A non-UTC value is converted to universal time first; a value with Unspecified kind
            // is taken to be local.
            return (value.Kind == DateTimeKind.Utc)
                ?
                    FormatOrionMeTime(dt.Value)
                :
                    FormatOrionMeTime(dt.Value.ToUniversalTime());
        }

        /// <summary>
        /// Converts an Orion time value to a UTC DateTime
        /// </summary>
        /// <returns>Converted UTC calendar time</returns>
        public static DateTime ToOrionMeTime(this uint time)
        {
            // Inverse of formatting, e.g. 86400 gives 2000-01-02 00:00 UTC.
            return OrionMeTime.StartDateTime.AddSeconds(time);
        }

        #endregion
    }
}
