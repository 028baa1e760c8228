/*
 * Models a Zigbee sensor channel with one boolean alarm state. Unlike the KNX variant, IsActive
 * names no dependent com object.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class GenericAlarmZigbeeSensorChannel : ZigbeeSensorChannel, IGenericAlarmSensor
    {
        [Loggable()]
        [IsBinding()]
        [ActuationMode(ActuationModes.GenericAlarm)]
        public IStateProperty<bool> IsActive { get; protected set; }


        public GenericAlarmZigbeeSensorChannel()
        {
            // Built here with the owner and its name, so IsActive is non-null once construction
            // ends.
            IsActive = new StateProperty<bool>(this, nameof(IsActive));
        }
    }
}
