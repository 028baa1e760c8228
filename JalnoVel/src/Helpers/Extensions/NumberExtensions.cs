/*
 * Number conversions. With a format ("0.0") the value is rounded by formatting it with the
 * invariant culture and parsing it back, so 21.46f.ToDecimal("0.0") is 21.5m.
 */
using System.Globalization;

namespace JalnoVel.Helpers.Extensions
{
    public static class NumberExtensions
    {
        public static decimal ToDecimal(this float value) => (decimal)value;

        public static decimal ToDecimal(this float value, string format) =>
            decimal.Parse(value.ToString(format, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);

        public static decimal ToDecimal(this double value) => (decimal)value;

        public static decimal ToDecimal(this double value, string format) =>
            decimal.Parse(value.ToString(format, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);

        public static double ToDouble(this decimal value) => (double)value;

        public static double ToDouble(this decimal value, string format) =>
            double.Parse(value.ToString(format, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);

        public static float ToFloat(this decimal value) => (float)value;

        public static string ToStringFormat(this decimal value, string format) => value.ToString(format, CultureInfo.InvariantCulture);
    }
}
