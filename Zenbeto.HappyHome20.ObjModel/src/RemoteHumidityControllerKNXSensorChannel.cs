/*
 * Gives a read-only view of a KNX humidity channel as two boolean StatePropertys built without
 * callbacks and marked Loggable but not Settable. ToActuator builds the matching KNX actuator
 * channel as a virtual counterpart of this sensor.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class RemoteHumidityControllerKNXSensorChannel : KNXSensorChannel,
        IHumidityValveSensor
    {
        [Loggable]
        [ActuationMode(ActuationModes.HumidityValve)]
        [DependantComObjs()]
        public IStateProperty<bool> HumidifierOnOff { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.HumidityValve)]
        [DependantComObjs()]
        public IStateProperty<bool> DehumidifierOnOff { get; protected set; }

        public RemoteHumidityControllerKNXSensorChannel() : base()
        {
            HumidifierOnOff = new StateProperty<bool>(this, nameof(HumidifierOnOff));
            DehumidifierOnOff = new StateProperty<bool>(this, nameof(DehumidifierOnOff));
        }

        public RemoteHumidityControllerKNXActuatorChannel ToActuator()
        {
            // The initializer runs after the actuator's own constructor, so ActuationModesMap and
            // IsVirtual are set on an object whose state properties already exist. This sensor's
            // current readings are not passed over.
            return new RemoteHumidityControllerKNXActuatorChannel()
            {
                ActuationModesMap = this.ActuationModesMap,
                IsVirtual = true
            };
        }
    }
}
