/*
 * Converts between DateTime and Unix-second or MySQL-style strings. It returns local times when
 * parsing and writes UTC when formatting.
 */
using System;

namespace Dranefen.General
{
    public static class Dates
    {
        private static DateTime unix = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static DateTime UnixTimestampToDate(string timestamp)
        {
            double d = 0;
            // A failed parse leaves d at 0, which gives the epoch. Fractions are truncated, so
            // "1.9" means one second.
            double.TryParse(timestamp, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d);
            return UnixTimestampToDate((long)d).ToLocalTime();
        }

        public static DateTime UnixTimestampToDate(long timestamp)
        {
            return unix.AddSeconds(timestamp).ToLocalTime();
        }

        public static string DateToUnixTimestamp(DateTime date)
        {
            TimeSpan span = date.ToUniversalTime().Subtract(unix);
            // Formatted with the current culture, and can carry a fraction such as "1.5".
            return span.TotalSeconds.ToString();
        }

        public static string DateToMySqlDateTime(DateTime date)
        {
            return date.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss");
        }

        public static DateTime MySqlDateTimeToDate(string mysqlDate)
        {
            DateTime d = DateTime.MinValue;
            // A failed parse gives DateTime.MinValue. A parsed value has Unspecified kind, which
            // ToLocalTime treats as UTC, matching the UTC text written by DateToMySqlDateTime.
            DateTime.TryParse(mysqlDate, out d);
            return d.ToLocalTime();
        }
    }
}
