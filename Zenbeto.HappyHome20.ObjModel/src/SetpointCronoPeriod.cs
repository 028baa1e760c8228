/*
 * A weekly-program period that, when run, writes its setpoint temperature to its containing
 * SetpointCrono. Parent is null if the container is some other type.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    public abstract class AbstractSetpointCronoPeriod : CronoPeriod
    {
        public double SetpointTemperature;
    }
    public class SetpointCronoPeriod : AbstractSetpointCronoPeriod
    {
        private SetpointCrono Parent => ContainingWeeklyProgram as SetpointCrono;

        public override void Go()
        {
            if (Parent != null)
                Parent.Setpoint = SetpointTemperature;
        }
    }
}
