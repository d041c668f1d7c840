using System;

namespace Business.Entities
{
    public static class EntityExtensions
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Google time (milliseconds since 1970 UTC) as local time, to compare with Outlook's.
        /// </summary>
        public static DateTime GooglTimeToDateTime(this long googleTime)
        {
            return Epoch.AddMilliseconds(googleTime).ToLocalTime();
        }

        public static long DateTimeToGoogleTime(this DateTime time)
        {
            return (long)(time.ToUniversalTime() - Epoch).TotalMilliseconds;
        }

        /// <summary>
        /// Cuts the text to at most max characters.
        /// </summary>
        public static string Chop(this string s, int max)
        {
            return s.Length <= max ? s : s.Substring(0, max);
        }

        /// <summary>
        /// Equal texts, where null and empty count as the same.
        /// </summary>
        public static bool EqualsOrNull(this string a, string b)
        {
            if (string.IsNullOrEmpty(a))
                return string.IsNullOrEmpty(b);
            return a.Equals(b);
        }
    }
}
