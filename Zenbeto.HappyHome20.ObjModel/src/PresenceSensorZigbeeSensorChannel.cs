/*
 * Models a Zigbee presence sensor channel with one boolean IsOccupied state used as a presence
 * trigger, naming no dependent com object.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class PresenceSensorZigbeeSensorChannel : ZigbeeSensorChannel, IPresenceTriggerSensor
    {
        [Loggable()]
        [IsBinding()]
        [ActuationMode(ActuationModes.PresenceTrigger)]
        public IStateProperty<bool> IsOccupied { get; protected set; }


        public PresenceSensorZigbeeSensorChannel()
        {
            // Created with its owner and name so IsOccupied is non-null once construction ends.
            IsOccupied = new StateProperty<bool>(this, nameof(IsOccupied));
        }
    }

}
