/*
 * The measurement GetTelemetryValues returns: temperature, humidity or ignitions.
 */
using System;

namespace JalnoVel.Models.Enum
{
    public enum TelemetryTerm
    {
        Temperature,
        Humidity,
        Ignitions
    }
}
