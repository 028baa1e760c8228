/*
 * Models a KNX sensor channel with one boolean alarm state, IsActive, tied to the "Alarm" com
 * object and built once in the constructor.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class GenericAlarmKNXSensorChannel : KNXSensorChannel, IGenericAlarmSensor
    {
        [Loggable()]
        [IsBinding()]
        [ActuationMode(ActuationModes.GenericAlarm)]
        [DependantComObjs("Alarm")]
        public IStateProperty<bool> IsActive { get; protected set; }


        public GenericAlarmKNXSensorChannel()
        {
            // Passing the channel and the property name lets the state property identify itself,
            // and IsActive is non-null from construction onward.
            IsActive = new StateProperty<bool>(this, nameof(IsActive));
        }
    }
}
