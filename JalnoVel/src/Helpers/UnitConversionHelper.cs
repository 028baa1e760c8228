/*
 * Temperature unit conversions. Convert is for temperatures (F = C × 9/5 + 32), ConvertInRange
 * for differences such as offsets, hysteresis or bands (ΔF = ΔC × 9/5). Results are rounded to
 * one decimal, the precision of the pickers and of the thermostat; the same unit returns the value
 * unchanged.
 */
using System;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Models.Enum;

namespace JalnoVel.Helpers
{
    public static class UnitConversionHelper
    {
        public static decimal Convert(decimal value, TemperatureUnitMeasure from, TemperatureUnitMeasure to)
        {
            if (from == to)
            {
                return value;
            }
            return Math.Round(to == TemperatureUnitMeasure.Fahrenheit ? value * 9 / 5 + 32 : (value - 32) * 5 / 9, 1);
        }

        public static decimal ConvertInRange(decimal value, TemperatureUnitMeasure from, TemperatureUnitMeasure to)
        {
            if (from == to)
            {
                return value;
            }
            return Math.Round(to == TemperatureUnitMeasure.Fahrenheit ? value * 9 / 5 : value * 5 / 9, 1);
        }

        // For example 21.5 °C shown in Fahrenheit with "0.0": "70.7°F" (current culture).
        public static string TemperatureInUnitToStringWithFormatAndUnit(decimal value, TemperatureUnitMeasure from, TemperatureUnitMeasure to, string format) =>
            Convert(value, from, to).ToString(format) + UnitMeasureSuffix(to);

        public static string UnitMeasureSuffix(TemperatureUnitMeasure unit) => "°" + EnumExtensions<TemperatureUnitMeasure>.GetEnumValueString(unit);
    }
}
