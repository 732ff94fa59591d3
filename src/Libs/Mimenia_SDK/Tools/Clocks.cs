// Holds a stand-in: NativeTools stands in for the native platform plugin (no device identifiers; URLs go to Application.OpenURL).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.Tools
{
    public static class Clocks
    {
        /// <summary>
        /// Read once, when the class is first initialized; `time` then advances with Unity's game
        /// time rather than by rereading the system clock.
        /// </summary>
        static readonly long startTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        /// <summary>
        /// Unix seconds: the start stamp plus whole seconds of Time.time, which is truncated by the
        /// cast.
        /// </summary>
        public static long time { get { return startTime + (long)Time.time; } }

        public static DateTime Now { get { return DateTimeOffset.FromUnixTimeSeconds(time).LocalDateTime; } }

        public static string SecToTime(this long seconds)
        {
            // Negative durations are clamped, so they format as "0s".
            if (seconds < 0) seconds = 0;
            // Example: 90061 gives 1 day, 1 hour, 1 minute and 1 second, shown as "1d 01h". 3725
            // gives "1h 02m". Only the two largest non-zero units are shown.
            long days = seconds / 86400, hours = seconds / 3600 % 24, minutes = seconds / 60 % 60, secs = seconds % 60;
            if (days > 0) return days + "d " + hours.ToString("00") + "h";
            if (hours > 0) return hours + "h " + minutes.ToString("00") + "m";
            if (minutes > 0) return minutes + "m " + secs.ToString("00") + "s";
            return secs + "s";
        }

        public static string SecToTime(this int seconds)
        {
            return SecToTime((long)seconds);
        }

        public static string SecToTime(float seconds)
        {
            // Rounds up, so 0.2 seconds shows as "1s" rather than "0s".
            return SecToTime((long)Math.Ceiling(seconds));
        }

        /// <summary>
        /// Returns the smallest listed hour strictly after the current local hour; if there is
        /// none, it wraps to the smallest hour overall. Example: at 14 with {9, 15, 20} it gives
        /// 15; at 21 it gives 9. An empty list gives -1.
        /// </summary>
        public static int GetClosestHour(IList<int> hours)
        {
            int now = Now.Hour;
            int result = -1;
            foreach (int hour in hours)
                if (hour > now && (result < 0 || hour < result))
                    result = hour;
            if (result >= 0) return result;
            foreach (int hour in hours)
                if (result < 0 || hour < result)
                    result = hour;
            return result;
        }

        public static string HourToString(int hour)
        {
            // Example: 7 becomes "07:00".
            return hour.ToString("00") + ":00";
        }
    }

    /// <summary>
    /// The three identifier properties return empty strings; OpenURL passes the URL to
    /// Application.OpenURL.
    /// </summary>
    public static class NativeTools
    {
        public static string IMEI { get { return string.Empty; } }
        public static string InstallerId { get { return string.Empty; } }
        public static string AdvertisingID { get { return string.Empty; } }

        public static void OpenURL(string url)
        {
            Application.OpenURL(url);
        }
    }
}
