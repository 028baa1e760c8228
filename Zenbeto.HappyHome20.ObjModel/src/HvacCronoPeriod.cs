/*
 * A weekly-program period that, when run, sets its containing HvacCrono's current mode to its
 * preset. Parent is null if the container is some other type.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    public abstract class AbstractHvacCronoPeriod : CronoPeriod
    {
        public HvacMode Preset;
    }
    public class HvacCronoPeriod : AbstractHvacCronoPeriod
    {
        private HvacCrono Parent => ContainingWeeklyProgram as HvacCrono;

        public override void Go()
        {
            var parent = Parent;
            if (parent != null)
                parent.HvacCurrentMode = Preset;
        }
    }
}
