using System;
using System.Globalization;

namespace CalvaVo.FieldSoftware.Communications
{
    /// <summary>
    /// Parses the NMEA field forms: dates as ddMMyy, times as hhmmss(.sss) in UTC, and coordinates
    /// as (d)ddmm.mmmm with a hemisphere letter. Empty or malformed fields give null.
    /// </summary>
    public static class GpsHelper
    {
        /// <summary>
        /// Without a date the time is taken as a time of the current UTC day.
        /// </summary>
        public static DateTime? ParseDateTime(string date, string time)
        {
            try
            {
                DateTime day = DateTime.UtcNow.Date;
                if (!String.IsNullOrEmpty(date))
                {
                    if (date.Length != 6)
                    {
                        return null;
                    }
                    // Two-digit years count from the GPS epoch (1980): 80-99 are 19xx, 00-79 20xx.
                    var year = int.Parse(date.Substring(4, 2), CultureInfo.InvariantCulture);
                    day = new DateTime(
                        year + (year >= 80 ? 1900 : 2000),
                        int.Parse(date.Substring(2, 2), CultureInfo.InvariantCulture),
                        int.Parse(date.Substring(0, 2), CultureInfo.InvariantCulture),
                        0, 0, 0, DateTimeKind.Utc);
                }
                if (String.IsNullOrEmpty(time) || time.Length < 6)
                {
                    return String.IsNullOrEmpty(date) ? (DateTime?)null : day;
                }
                var seconds = double.Parse(time.Substring(4), NumberStyles.Float, CultureInfo.InvariantCulture);
                return day
                    .AddHours(int.Parse(time.Substring(0, 2), CultureInfo.InvariantCulture))
                    .AddMinutes(int.Parse(time.Substring(2, 2), CultureInfo.InvariantCulture))
                    .AddSeconds(seconds);
            }
            catch (FormatException)
            {
                return null;
            }
            catch (ArgumentOutOfRangeException)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns decimal degrees; the southern and western hemispheres are negative.
        /// </summary>
        public static double? ParseGeographicCoordinate(string value, string hemisphere)
        {
            double raw;
            if (String.IsNullOrEmpty(value) || !double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out raw))
            {
                return null;
            }
            var degrees = Math.Floor(raw / 100);
            var result = degrees + (raw - degrees * 100) / 60;
            if (string.Equals(hemisphere, "S", StringComparison.OrdinalIgnoreCase) || string.Equals(hemisphere, "W", StringComparison.OrdinalIgnoreCase))
            {
                result = -result;
            }
            return result;
        }
    }
}
