/*
 * Holds one telemetry sample read from short JSON keys, plus static helpers that reshape series of
 * samples. One helper merges two series by timestamp with a ×100 scale. Two helpers pad a day or a
 * week to a fixed number of slots, changing and returning the list passed in. The other two build
 * new lists with one mean value per day of a month or per month of a year, using GetMeanOfValues,
 * which ignores nulls.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace JalnoVel.Models
{
    public class TelemetryValue
    {
        [JsonProperty("t")]
        public DateTime Timestamp { get; set; }

        [JsonProperty("v")]
        public float? Value { get; set; }

        [JsonProperty("s")]
        public bool IsEstimated { get; set; }

        /// <summary>
        /// Merges in firstList order. If firstList is empty, secondList is copied and scaled by
        /// 100. Otherwise each first entry is paired with every second entry that has the same
        /// timestamp; the second value is used when the first is at most 1e-6, else the first
        /// value, and the result is scaled by 100. For example, 0 and 0.25 at the same time give
        /// 25. Unmatched first entries are kept and scaled, unmatched second entries are dropped,
        /// and IsEstimated is not copied.
        /// </summary>
        public static List<TelemetryValue> AggregateValuesOfEqualDate(List<TelemetryValue> firstList, List<TelemetryValue> secondList)
        {
            List<TelemetryValue> result = new List<TelemetryValue>();
            if (firstList.Count == 0)
            {
                secondList.ForEach(item =>
                {
                    result.Add(new TelemetryValue() { Timestamp = item.Timestamp, Value = item.Value * 100 });
                });
                return result;
            }
            else
            {
                
                firstList.ForEach(firstListElement =>
                {
                    bool findAtLeastOne = false;
                    secondList.ForEach(secondListElement =>
                    {
                        if (secondListElement.Timestamp == firstListElement.Timestamp)
                        {
                            findAtLeastOne = true;
                            // A null first value makes the comparison false, so the result stays
                            // null. A timestamp repeated in secondList adds one entry per match.
                            result.Add(new TelemetryValue() { Timestamp = secondListElement.Timestamp, Value = ((double?)firstListElement.Value <= 1e-6 ? secondListElement.Value : firstListElement.Value) * 100 });
                        }
                    });
                    if (!findAtLeastOne)
                    {
                        result.Add(new TelemetryValue() { Timestamp = firstListElement.Timestamp, Value = firstListElement.Value * 100 });
                    }
                });
                return result;
            }

        }
        /// <summary>
        /// Pads the list in place to 48 half-hour slots holding null values. An empty list gets
        /// 00:00 to 23:30 of date. Otherwise new slots follow the last entry at 30-minute steps, so
        /// 40 entries ending at 19:30 gain 20:00 to 23:30. A list that already holds 48 or more
        /// entries is returned unchanged.
        /// </summary>
        public static List<TelemetryValue> FillDay(List<TelemetryValue> values, DateTime date)
        {
            if (values.Count == 0)
            {
                DateTime tempDate1 = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
                for (int i = 0; i < 48; i++)
                {
                    values.Add(new TelemetryValue() { IsEstimated = false, Timestamp = new DateTime(tempDate1.Ticks), Value = null });
                    tempDate1 = tempDate1.AddMinutes(30);
                }
            }
            else
            {
                for (int i = values.Count; i < 48; i++)
                {
                    values.Add(new TelemetryValue()
                    {
                        IsEstimated = false,
                        Timestamp = values[i - 1].Timestamp.AddMinutes(30),
                        Value = null
                    }); ;
                }
            }
            return values;
        }
        /// <summary>
        /// Pads the list the same way as FillDay, but to 28 slots six hours apart: four per day for
        /// seven days, starting at midnight of date when the list is empty.
        /// </summary>
        public static List<TelemetryValue> FillWeek(List<TelemetryValue> values, DateTime date)
        {
            if (values.Count == 0)
            {
                DateTime tempDate1 = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
                for (int i = 0; i < 28; i++)
                {
                    values.Add(new TelemetryValue() { IsEstimated = false, Timestamp = new DateTime(tempDate1.Ticks), Value = null });
                    tempDate1 = tempDate1.AddHours(6);
                }
            }
            else
            {
                for (int i = values.Count; i < 28; i++)
                {
                    values.Add(new TelemetryValue()
                    {
                        IsEstimated = false,
                        Timestamp = values[i - 1].Timestamp.AddHours(6),
                        Value = null
                    }); ;
                }
            }
            return values;
        }
        /// <summary>
        /// Ritorna una lista contenente un elemento per ogni giorno del mese, 
        /// il cui valore è la media aritmetica dei valori che il server ha 
        /// fornito per quel giorno
        /// </summary>
        public static List<TelemetryValue> GetOneValueByDayAndFillMonth(List<TelemetryValue> values, DateTime date)
        {
            List<TelemetryValue> result = new List<TelemetryValue>();
            // DaysInMonth sets the length of the list, giving 30 items for a 30-day month, each
            // stamped at midnight of its day.
            for (
                int dayInMonth = 1;
                dayInMonth <= DateTime.DaysInMonth(date.Year, date.Month);
                dayInMonth++)
            {
                // Matches on the day number only and ignores each sample's month and year. A day
                // with no samples gets a null value.
                List<TelemetryValue> temp = values.Where(x => x.Timestamp.Day == dayInMonth).ToList();
                result.Add(new TelemetryValue()
                {
                    IsEstimated = false,
                    Timestamp = new DateTime(date.Year, date.Month, dayInMonth, 0, 0, 0),
                    Value = (temp == null || temp.Count == 0) ? null : GetMeanOfValues(temp)
                });
            }
            return result;
        }
        /// <summary>
        /// Ritorna una lista contenente un elemento per ogni mese dell'anno, 
        /// il cui valore è la media aritmetica dei valori che il server ha 
        /// fornito per quel mese
        /// </summary>
        public static List<TelemetryValue> GetOneValueByMonthAndFillYear(List<TelemetryValue> values, DateTime date)
        {
            List<TelemetryValue> result = new List<TelemetryValue>();
            for (
                int monthCounter = 1;
                monthCounter <= 12;
                monthCounter++)
            {
                // Matches on the month number only and ignores each sample's year. A month with no
                // samples gets a null value dated to its first day.
                List<TelemetryValue> temp = values.Where(x => x.Timestamp.Month == monthCounter).ToList();

                result.Add(new TelemetryValue()
                {
                    IsEstimated = false,
                    Timestamp = new DateTime(date.Year, monthCounter, 1, 0, 0, 0),
                    Value = (temp == null || temp.Count == 0) ? null : GetMeanOfValues(temp)
                });
            }
            // On Android only, a 13th null entry dated 1 January of the next year is appended, so
            // the series is longer there.
            if (Device.RuntimePlatform.Equals("Android"))
            {
                result.Add(new TelemetryValue()
                {
                    IsEstimated = false,
                    Timestamp = new DateTime(date.AddYears(1).Year, 1, 1, 0, 0, 0),
                    Value = null
                });
            }

            return result;
        }

        /// <summary>
        /// Averages only the non-null values, so 2, null and 4 give 6 / 2 = 3. A list with no
        /// non-null value gives null instead of 0.
        /// </summary>
        private static float? GetMeanOfValues(List<TelemetryValue> values)
        {
            float? mean = 0;
            bool atLeastOneIsNotNull = false;
            values.ForEach(item =>
            {
                if (item.Value != null)
                {
                    atLeastOneIsNotNull = true;
                    mean = mean + (float)item.Value;
                }
            });
            return (mean == null || !atLeastOneIsNotNull) ? null : (mean / values.Count(v => v.Value != null));
        }
    }
}
