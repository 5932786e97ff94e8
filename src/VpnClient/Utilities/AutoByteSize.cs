using System;

namespace VpnClient.Utilities
{
    /// <summary>
    /// Byte counts as text for the traffic counters, the data usage page and the cache size.
    /// </summary>
    public static class AutoByteSize
    {
        private static readonly string[] Units = { "Bytes", "KB", "MB", "GB", "TB", "PB", "EB" };

        /// <summary>
        /// The largest unit (steps of 1024) in which the value is at least 1, rounded to decimals
        /// places: 0 gives "0 Bytes", 1536 with 1 gives "1.5 KB". A value that rounds up to 1024
        /// moves to the next unit. Bytes are whole, so they are shown without decimals.
        /// </summary>
        public static string ToPrettySize(long bytes, int decimals)
        {
            decimal value = bytes;
            int unit = 0;
            while (unit < Units.Length - 1 && Math.Abs(Math.Round(value, decimals, MidpointRounding.AwayFromZero)) >= 1024)
            {
                value /= 1024;
                unit++;
            }
            if (unit == 0)
            {
                return bytes + " " + Units[0];
            }
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero).ToString("F" + decimals) + " " + Units[unit];
        }
    }
}
