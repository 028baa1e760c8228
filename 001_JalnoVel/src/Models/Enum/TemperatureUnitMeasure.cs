using System;
using System.Runtime.Serialization;
using ValueConverters.Annotations;

namespace JalnoVel.Models.Enum
{
    public enum TemperatureUnitMeasure
    {
        [Display(Name = nameof(LocalizationResourceManager.unit_measure_celsius))]
        [EnumMember(Value = "C")]
        Celsius,
        [Display(Name = nameof(LocalizationResourceManager.unit_measure_fahrenheit))]
        [EnumMember(Value = "F")]
        Fahrenheit
    }
}
