/*
 * Summer or winter profile, with display names given as literal resource keys rather than nameof
 * references.
 */
using System;
using ValueConverters.Annotations;

namespace JalnoVel.Models.Enum
{
    public enum ThermoregulationProfileSeason
    {
        [Display(Name = "thermoregulation_profile_summer")]
        ThermoregulationProfileSummer,
        [Display(Name = "thermoregulation_profile_winter")]
        ThermoregulationProfileWinter
    }
}
