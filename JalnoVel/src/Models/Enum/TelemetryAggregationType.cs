/*
 * Time bucket for GetTelemetryValues: day, week, month, year or hour.
 */
using System;

namespace JalnoVel.Models.Enum
{
    public enum TelemetryAggregationType
    {
        Day,
        Weekly,
        Month,
        Year,
        Hourly
    }
}
