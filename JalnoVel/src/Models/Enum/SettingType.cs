/*
 * Heating and cooling setpoint kinds, used as the keys of SettingsValues in IDataService. Their
 * display names are given as literal resource keys rather than nameof references.
 */
using System;
using ValueConverters.Annotations;

namespace JalnoVel.Models.Enum
{
    public enum SettingType
    {
        [Display(Name = "setting_antifreeze")]
        HEAT_ANTIFREEZE,
        [Display(Name = "setting_economy")]
        HEAT_ECONOMY,
        [Display(Name = "setting_precomfort")]
        HEAT_PRECOMFORT,
        [Display(Name = "setting_comfort")]
        HEAT_COMFORT,
        /// <summary>
        /// Cooling economy, precomfort and comfort reuse the heating display keys, so the heating
        /// and cooling entries show the same label.
        /// </summary>
        [Display(Name = "setting_economy")]
        COOL_ECONOMY,
        [Display(Name = "setting_precomfort")]
        COOL_PRECOMFORT,
        [Display(Name = "setting_comfort")]
        COOL_COMFORT,
        [Display(Name = "setting_cool_high_temperature_protection")]
        COOL_HIGH_TEMPERATURE_PROTECTION
    }
}
