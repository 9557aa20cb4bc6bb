using System;

namespace ProjectBase.Util
{
    public static class TimerUtil
    {
        /// <summary>
        /// The current Unix time in whole seconds, as text.
        /// </summary>
        public static string GetTime()
        {
            long seconds = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            return seconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
