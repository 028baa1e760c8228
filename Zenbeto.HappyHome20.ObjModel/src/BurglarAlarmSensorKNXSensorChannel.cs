/*
 * Models a KNX sensor channel that exposes a single boolean generic-alarm state, IsActive, which
 * depends on "Alarm" and is created in the constructor.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    [Attributes.TSInclude]
    public class BurglarAlarmSensorKNXSensorChannel : KNXSensorChannel
    {
        [Attributes.Loggable]
        [Attributes.IsBinding]
        [Attributes.ActuationMode(ActuationModes.GenericAlarm)]
        [Attributes.DependantComObjs("Alarm")]
        public IStateProperty<bool> IsActive { get; protected set; }

        public BurglarAlarmSensorKNXSensorChannel()
        {
            IsActive = new StateProperty<bool>(this, nameof(IsActive));
        }
    }
}
