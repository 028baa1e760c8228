/*
 * Base for weekly programs stored under the WeeklyPrograms container. Subclasses supply the
 * timetable grid and the active set index. The base flattens every period in the grid to collect
 * referenced objects and holds the runtime fields currentCronoPeriod and minuteCounter, which are
 * kept out of JSON.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    public abstract class WeeklyProgram : AlwaysOnLogicBase
    {
        protected override string ContainerName => "WeeklyPrograms";

        public int RepetitionIntervalMinutes;

        /// <summary>
        /// Cast walks every cell of the two-dimensional grid. Null day arrays are skipped, and only
        /// periods implementing IReferencesObjects contribute.
        /// </summary>
        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects =>
            Timetables.Cast<CronoPeriod[]>().Where(x => x != null).SelectMany(x => x)
                .OfType<IReferencesObjects>().SelectMany(x => x.ReferencedObjects);

        [ExcludeFromJson]
        public CronoPeriod currentCronoPeriod;

        [ExcludeFromJson]
        public int minuteCounter;

        /// <summary>
        /// One flag per day, seven in all, every one enabled by default.
        /// </summary>
        public bool[] IsDayEnabled { get; set; } = { true, true, true, true, true, true, true };
        public abstract int ActiveSet { get; }
        public abstract CronoPeriod[,][] Timetables { get; }
        public override void BindPropertyChange() {}
        public override void UnbindPropertyChange() { }
        public override void Init() { }
    }
}
