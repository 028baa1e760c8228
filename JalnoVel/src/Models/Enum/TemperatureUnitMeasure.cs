/*
 * Temperature unit, serialized as C or F through EnumMember and shown with localized names. The
 * cache holds it both as a value and as a subject.
 */
using System;
using System.Runtime.Serialization;
using JalnoVel.Resources;
using ValueConverters.Annotations;

namespace JalnoVel.Models.Enum
{
    public enum TemperatureUnitMeasure
    {
        [Display(Name = nameof(AppLocalizations.unit_measure_celsius))]
        [EnumMember(Value = "C")]
        Celsius,
        [Display(Name = nameof(AppLocalizations.unit_measure_fahrenheit))]
        [EnumMember(Value = "F")]
        Fahrenheit
    }
}
