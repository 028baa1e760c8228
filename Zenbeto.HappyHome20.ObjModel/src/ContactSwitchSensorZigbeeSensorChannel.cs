/*
 * Gives contact switches their own Zigbee sensor type, which reuses the generic Zigbee alarm
 * channel's state and behaviour with nothing added.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel {
    [TSInclude]
    public class ContactSwitchSensorZigbeeSensorChannel : GenericAlarmZigbeeSensorChannel {

        public ContactSwitchSensorZigbeeSensorChannel() : base() { }
    }
}
