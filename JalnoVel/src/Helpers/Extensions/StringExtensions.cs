/*
 * String helpers: ToDateTime parses with an exact invariant format ("dd-MM" gives that day of the
 * current year), RemoveQuotes drops double quotes from names, ToTitleCase capitalises each word
 * with the current culture.
 */
using System;
using System.Globalization;

namespace JalnoVel.Helpers.Extensions
{
    public static class StringExtensions
    {
        public static DateTime ToDateTime(this string value, string format) =>
            DateTime.ParseExact(value, format, CultureInfo.InvariantCulture);

        public static string RemoveQuotes(this string value) => value?.Replace("\"", string.Empty);

        public static string ToTitleCase(this string value) =>
            value == null ? null : CultureInfo.CurrentCulture.TextInfo.ToTitleCase(value);
    }
}
