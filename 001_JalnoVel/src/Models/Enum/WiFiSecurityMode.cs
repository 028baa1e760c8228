using System;
using ValueConverters.Annotations;

namespace JalnoVel.Models.Enum
{
    public enum WiFiSecurityMode
    {
        [Display(Name = nameof(LocalizationResourceManager.wifisecurity_none))]
        None = 0,
        [Display(Name = nameof(LocalizationResourceManager.wifisecurity_wep))]
        WEP = 1,
        [Display(Name = nameof(LocalizationResourceManager.wifisecurity_wpa))]
        WPA_WPA2 = 2
    }
}
