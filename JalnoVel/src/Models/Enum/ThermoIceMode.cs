/*
 * Thermostat operating modes with localized display names. The explicit numbers fix each member's
 * integer value, so reordering or inserting members does not shift them.
 */
using System;
using JalnoVel.Resources;
using ValueConverters.Annotations;

namespace JalnoVel.Models.Enum
{
    public enum ThermoIceMode
    {
        /// <summary>
        /// None is zero, which is also the default of any unset field of this type.
        /// </summary>
        [Display(Name = nameof(AppLocalizations.thermoicemode_none))]
        None = 0,
        [Display(Name = nameof(AppLocalizations.thermoicemode_off))]
        Off = 1,
        [Display(Name = nameof(AppLocalizations.thermoicemode_economy))]
        Economy = 2,
        [Display(Name = nameof(AppLocalizations.thermoicemode_precomfort))]
        Precomfort = 3,
        [Display(Name = nameof(AppLocalizations.thermoicemode_comfort))]
        Comfort = 4,
        [Display(Name = nameof(AppLocalizations.thermoicemode_manual))]
        Manual = 5,
        [Display(Name = nameof(AppLocalizations.thermoicemode_auto))]
        Auto = 6
    }
}
