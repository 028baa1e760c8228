/*
 * Weekly program with a single timetable set. mTable is a grid of one row by seven columns of
 * GenericActionCronoPeriod arrays, returned through Timetables, and ActiveSet is always 0.
 */
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    public class GenericWeeklyProgram : WeeklyProgram
    {
        [DeserializeTo("mTable")]
        [TSType("GenericActionCronoPeriod")]
        public override CronoPeriod[,][] Timetables { get { return mTable; } }

        public override int ActiveSet { get { return 0; } }

        /// <summary>
        /// Each cell starts null until it is filled. The second constructor replaces the whole grid
        /// with the one passed in.
        /// </summary>
        protected GenericActionCronoPeriod[,][] mTable = new GenericActionCronoPeriod[1, 7][];

        public GenericWeeklyProgram() {}

        public GenericWeeklyProgram(GenericActionCronoPeriod[,][] prg)
        {
            mTable = prg;
        }
    }
}
