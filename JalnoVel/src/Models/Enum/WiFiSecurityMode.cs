/*
 * Wi-Fi security types with localized names and fixed integer values; WPA and WPA2 share the
 * single member valued 2.
 */
using System;
using JalnoVel.Resources;
using ValueConverters.Annotations;

namespace JalnoVel.Models.Enum
{
    public enum WiFiSecurityMode
    {
        [Display(Name = nameof(AppLocalizations.wifisecurity_none))]
        None = 0,
        [Display(Name = nameof(AppLocalizations.wifisecurity_wep))]
        WEP = 1,
        [Display(Name = nameof(AppLocalizations.wifisecurity_wpa))]
        WPA_WPA2 = 2
    }
}
