using System;

namespace Utility.Serialize
{
    /// <summary>
    /// Unix-epoch conversions: "UTC" in milliseconds, "UtcS" in seconds.
    /// </summary>
    public static class TimeHelper
    {
        public static DateTime UTCToDateTimeS(this long l)
        {
            DateTime sTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            sTime = sTime.AddSeconds(l);
            return sTime.ToLocalTime();
        }
        public static long DateTimeToUtcS(this DateTime vDate)
        {
            vDate = vDate.ToUniversalTime();
            DateTime old = new DateTime(1970, 1, 1, 0, 0, 0);
            TimeSpan _span = vDate.Subtract(old);
            return (long)_span.TotalSeconds;
        }
        public static DateTime UTCToDateTime(this long l)
        {
            DateTime sTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            sTime = sTime.AddMilliseconds(l);
            return sTime.ToLocalTime();
        }
        public static long DateTimeToUTC(this DateTime vDate)
        {
            vDate = vDate.ToUniversalTime();
            DateTime old = new DateTime(1970, 1, 1, 0, 0, 0);
            TimeSpan _span = vDate.Subtract(old);
            return (long)_span.TotalMilliseconds;
        }
    }
}
