using System;

namespace VELDANIA.Common
{
    public static class DateUtils
    {
        /// <summary>
        /// Milliseconds since 1970-01-01 UTC, as Java's System.currentTimeMillis.
        /// </summary>
        public static long CurrentTimeMillis()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
