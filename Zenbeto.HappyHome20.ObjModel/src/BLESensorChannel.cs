/*
 * Models BLE sensor and actuator channels, each identified by a device identifier string. In both,
 * the allowed actuation modes are exactly the keys of a map whose values are untyped objects, so
 * adding a key to the map enables that mode.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    [DomoticBus("BLE")]
    public class BLESensorChannel : SensorChannel, IImplementsBLEActuationModes
    {
        public string DeviceIdentifier;
        public virtual Dictionary<ActuationModes, object> ActuationModesMap { get; set; } = new Dictionary<ActuationModes, object>();

        public override IEnumerable<ActuationModes> AllowedActuationModes { get => ActuationModesMap.Keys; }
    }

    [DomoticBus("BLE")]
    public class BLEActuatorChannel : ActuatorChannel, IImplementsBLEActuationModes
    {
        public string DeviceIdentifier;

        public virtual Dictionary<ActuationModes, object> ActuationModesMap { get; set; } = new Dictionary<ActuationModes, object>();

        public override IEnumerable<ActuationModes> AllowedActuationModes { get => ActuationModesMap.Keys; }
    }
}
