/*
 * Models a KNX presence sensor channel whose boolean IsOccupied state is tied to the "Occupancy"
 * com object and acts as a presence trigger.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class PresenceSensorKNXSensorChannel : KNXSensorChannel, IPresenceTriggerSensor
    {
        [Loggable()]
        [IsBinding()]
        [ActuationMode(ActuationModes.PresenceTrigger)]
        [DependantComObjs("Occupancy")]
        public IStateProperty<bool> IsOccupied { get; protected set; }

        public PresenceSensorKNXSensorChannel()
        {
            // Passing the channel and property name binds the state to its owner; IsOccupied is
            // non-null after construction.
            IsOccupied = new StateProperty<bool>(this, nameof(IsOccupied));
        }
    }
}
