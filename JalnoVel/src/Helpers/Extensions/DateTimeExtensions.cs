/*
 * Date helpers for the charts and the profile editor. The first-day helpers return midnight of
 * that day.
 */
using System;
using System.Globalization;

namespace JalnoVel.Helpers.Extensions
{
    public static class DateTimeExtensions
    {
        public static string ConvertWithFormat(this DateTime value, string format, CultureInfo culture) => value.ToString(format, culture);

        // The week that holds the date, e.g. "3 Mar - 9 Mar 2025".
        public static string ConvertWithWeekFormat(this DateTime value, DayOfWeek firstDayOfWeek, CultureInfo culture)
        {
            // Steps back to the first day of the week, so the label always covers seven days.
            var first = value.GetFirstDayOfWeek(firstDayOfWeek);
            // The year is printed only once, taken from the last day, so a week running from
            // December into January shows the new year.
            return $"{first.ToString("d MMM", culture)} - {first.AddDays(6).ToString("d MMM yyyy", culture)}";
        }

        /// <summary>
        /// Goes back 0 to 6 days. Adding 7 before the modulo keeps the count non-negative. Example:
        /// a Wednesday (3) with Monday (1) as first day gives (3-1+7)%7 = 2 days back, and a Sunday
        /// (0) gives (0-1+7)%7 = 6.
        /// </summary>
        public static DateTime GetFirstDayOfWeek(this DateTime value, DayOfWeek firstDayOfWeek) =>
            value.Date.AddDays(-(((int)value.DayOfWeek - (int)firstDayOfWeek + 7) % 7));

        public static DateTime GetFirstDayOfMonth(this DateTime value) => new DateTime(value.Year, value.Month, 1, 0, 0, 0, value.Kind);

        public static DateTime GetFirstDayOfYear(this DateTime value) => new DateTime(value.Year, 1, 1, 0, 0, 0, value.Kind);

        /// <summary>
        /// Keeps the Kind and gives midnight of the last day, not its last moment. For example, 14
        /// Feb 2024 gives 29 Feb 2024 00:00.
        /// </summary>
        public static DateTime GetLastDayOfMonth(this DateTime value) =>
            new DateTime(value.Year, value.Month, DateTime.DaysInMonth(value.Year, value.Month), 0, 0, 0, value.Kind);

        public static DateTime Clone(this DateTime value) => new DateTime(value.Ticks, value.Kind);
    }
}
