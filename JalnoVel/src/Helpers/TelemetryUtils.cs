/*
 * Builds the list of time slots that label a usage chart for the chosen aggregation. Each case
 * reads the current time and steps forward from the start of the day, week, month or year. An
 * aggregation type with no case gets an empty list.
 */
using System;
using System.Collections.Generic;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Models.Enum;

namespace JalnoVel.Helpers
{
    public class TelemetryUtils
    {
        public static IEnumerable<DateTime> GetDateTimeList(TelemetryAggregationType telemetryAggregationType)
        {
            var telemetryDateList = new List<DateTime>();
            switch (telemetryAggregationType)
            {
                case TelemetryAggregationType.Day:
                    for (var i = 0; i < 24; i++)
                    {
                        var current = DateTime.Now;
                        // Produces 24 entries for today, from 00:00 to 23:00.
                        telemetryDateList.Add(new DateTime(current.Year, current.Month, current.Day, i, 0, 0, 0));
                    }

                    break;
                case TelemetryAggregationType.Weekly:
                    for (var i = 0; i < 7; i++)
                    {
                        var current = DateTime.Now;
                        // Seven consecutive days starting from the value GetFirstDayOfWeek returns
                        // for Monday.
                        var start = current.GetFirstDayOfWeek(DayOfWeek.Monday);
                        telemetryDateList.Add(start.AddDays(i));
                    }

                    break;
                case TelemetryAggregationType.Month:
                    // One entry per day of the current month, from the first of the month.
                    var daysInMonth = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
                    for (var i = 0; i < daysInMonth; i++)
                    {
                        var current = DateTime.Now;
                        var start = current.GetFirstDayOfMonth();
                        telemetryDateList.Add(start.AddDays(i));
                    }

                    break;
                case TelemetryAggregationType.Year:
                    // Twelve entries, one per month, starting from GetFirstDayOfYear.
                    for (var i = 0; i < 12; i++)
                    {
                        var current = DateTime.Now;
                        var start = current.GetFirstDayOfYear();
                        telemetryDateList.Add(start.AddMonths(i));
                    }

                    break;
            }

            return telemetryDateList;
        }
    }
}
