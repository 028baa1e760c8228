/*
 * Declares dimmable-light types for KNX and Zigbee, each taking over all state and actions from
 * its matching dimmer actuator channel.
 */
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel {
    [TSInclude]
    public class DimmableLightKNXActuatorChannel : DimmerKNXActuatorChannel {

        public DimmableLightKNXActuatorChannel() : base() { }
    }

    [TSInclude]
    public class DimmableLightZigbeeActuatorChannel : DimmerZigbeeActuatorChannel {

        public DimmableLightZigbeeActuatorChannel() : base() { }
    }
}
