/*
 * Cron-like point in time where any null field acts as a wildcard. It can be built from a DateTime
 * and ordered by time of day.
 */
using Zenbeto.HappyHome20.Attributes;
using System;

namespace Zenbeto.HappyHome20.ObjModel
{
    public struct Schedule : IComparable<Schedule>
    {
        public int? Day;
        public int? Month;
        public int? Year;
        public int? Hour;
        public int? Minute;
        public byte? WeekdayMask;
        public int? WeekInYear;

        public bool? TimeslotEnd;

        public override string ToString()
        {
            // Prints minute, hour, day, month, then the weekday mask as two hex digits with a 0x
            // prefix, then the week, e.g. 30 7 * * 0x1F - w: *. Year and TimeslotEnd are not
            // printed.
            return $@"{Minute?.ToString() ?? "*"} {Hour?.ToString() ?? "*"} {Day?.ToString() ?? "*"} {Month?.ToString() ?? "*"} {((WeekdayMask == null) ? "" : "0x")}{WeekdayMask?.ToString("X2") ?? "*"} - w: {WeekInYear?.ToString() ?? "*"}";
        }

        [ExcludeFromJson]
        public static Schedule FromDateTime(DateTime dt, bool? timeSlotEnd = null)
        {
            return new Schedule
            {
                Day = dt.Day,
                Month = dt.Month,
                Year = dt.Year,
                Hour = dt.Hour,
                Minute = dt.Minute,

                TimeslotEnd = timeSlotEnd
            };
        }

        /// <summary>
        /// Orders by hour, then by minute only. Lifted subtraction with a null side yields null,
        /// which ?? turns into 0, so a wildcard compares equal. For example, 7:30 against 7:45
        /// gives -15.
        /// </summary>
        public int CompareTo(Schedule other)
        {
            int rv = (Hour - other.Hour) ?? 0;

            if (rv == 0)
                rv = (Minute - other.Minute) ?? 0;

            return rv;
        }
    }
}
