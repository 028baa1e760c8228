/*
 * Chooses what GetThermostat fetches: only properties, only configs, or both.
 */
using System;
namespace JalnoVel.Models.Enum
{
    public enum GetThermostatInfos
    {
        OnlyProperties,
        OnlyConfigs,
        PropertiesAndConfigs
    }
}
