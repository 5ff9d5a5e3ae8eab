/*
 * Converts between DateTime and millisecond counts measured from the Unix epoch in UTC, or from
 * local ticks.
 */
using System;

namespace CalvoTra.UnityCommons.Util {
    public class DateUtil {
        private static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <returns>milliseconds since epoc (using UTC time)</returns>
        public static long CurrentEpocTimeMillis() {
            return (long) (DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
        }

        public static DateTime GetEpocDateTime(long milliseconds) {
            // One millisecond is 10,000 ticks, so 1000 gives one second after the epoch. The
            // result's Kind is Unspecified.
            return new DateTime(Jan1st1970.Ticks + milliseconds * 10000);
        }

        /// <summary>
        /// Assumed to be local time
        /// </summary>
        public static long CurrentTimeMilliseconds() {
            // Counts from year one in local time, not from the epoch, so the value cannot be
            // compared with CurrentEpocTimeMillis.
            return DateTime.Now.Ticks/10000;
        }

        public static ServerTime ServerTime;
    }
}
