/*
 * Reports a Zigbee humidity channel's humidifier and dehumidifier states as loggable booleans with
 * no actions attached. It can also spawn a virtual Zigbee actuator from itself.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class RemoteHumidityControllerZigbeeSensorChannel : ZigbeeSensorChannel,
        IHumidityValveSensor
    {
        [Loggable]
        [ActuationMode(ActuationModes.HumidityValve)]
        public IStateProperty<bool> HumidifierOnOff { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.HumidityValve)]
        public IStateProperty<bool> DehumidifierOnOff { get; protected set; }

        public RemoteHumidityControllerZigbeeSensorChannel() : base()
        {
            // Only the owner and the name are passed, so no action is tied to either value.
            HumidifierOnOff = new StateProperty<bool>(this, nameof(HumidifierOnOff));
            DehumidifierOnOff = new StateProperty<bool>(this, nameof(DehumidifierOnOff));
        }

        public RemoteHumidityControllerZigbeeActuatorChannel ToActuator()
        {
            // Only ActuationModesMap and IsVirtual are set, and only after the actuator's
            // constructor has built its own fresh state properties. This sensor's readings are not
            // carried over.
            return new RemoteHumidityControllerZigbeeActuatorChannel()
            {
                ActuationModesMap = this.ActuationModesMap,
                IsVirtual = true
            };
        }
    }
}
