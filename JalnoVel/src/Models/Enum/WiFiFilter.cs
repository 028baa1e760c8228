/*
 * Wi-Fi network filter with two members: None and GwThermoIce.
 */
using System;

namespace JalnoVel.Models.Enum
{
    public enum WiFiFilter
    {
        None,
        GwThermoIce,
    }
}
