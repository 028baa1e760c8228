/*
 * Abstract time-of-day entry of a weekly program. Subclasses define Go, and ToString pads hour and
 * minute to two digits and prints a null TimeslotEnd as *, e.g. [07:05; tsEnd=*; id=a].
 */
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    [SerializeAlways]
    public abstract class CronoPeriod
    {
        public WeeklyProgram ContainingWeeklyProgram;
        public string Id;
        public int Hour;
        public int Minute;
        public bool? TimeslotEnd;
        public abstract void Go();

        public override string ToString()
        {
            return $"[{Hour:00}:{Minute:00}; tsEnd={TimeslotEnd?.ToString() ?? "*" }; id={Id}]";
        }
    }
}
