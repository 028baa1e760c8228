/*
 * Models a WiFi humidity channel as two settable boolean states for humidification and
 * dehumidification. Each state is a StateProperty whose map pairs true with a turn-on method and
 * false with a turn-off method. The four methods are empty and virtual. Any effect of a state
 * change therefore comes from subclass overrides, which are reached through delegates bound to
 * this instance.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;
using System;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class RemoteHumidityControllerWiFiActuatorChannel : WiFiActuatorChannel,
        IHumidityValve
    {
        [Loggable, Settable]
        [ActuationMode(ActuationModes.HumidityValve)]
        public IStateProperty<bool> HumidifierOnOff { get; protected set; }

        [Loggable, Settable]
        [ActuationMode(ActuationModes.HumidityValve)]
        public IStateProperty<bool> DehumidifierOnOff { get; protected set; }


        [Actionable]
        [ActuationMode(ActuationModes.HumidityValve)]
        public virtual void TurnOnHumidification() { }
        [Actionable]
        [ActuationMode(ActuationModes.HumidityValve)]
        public virtual void TurnOffHumidification() { }

        [Actionable]
        [ActuationMode(ActuationModes.HumidityValve)]
        public virtual void TurnOnDehumidification() { }
        [Actionable]
        [ActuationMode(ActuationModes.HumidityValve)]
        public virtual void TurnOffDehumidification() { }

        public RemoteHumidityControllerWiFiActuatorChannel() : base()
        {
            // Assigned after base() returns, so a base-class constructor that read these
            // properties would get null. The dictionary literal has exactly one entry for each
            // bool value.
            HumidifierOnOff = new StateProperty<bool>(this, nameof(HumidifierOnOff), new Dictionary<bool, System.Action>
            {
                [true] = TurnOnHumidification,
                [false] = TurnOffHumidification
            });
            DehumidifierOnOff = new StateProperty<bool>(this, nameof(DehumidifierOnOff), new Dictionary<bool, System.Action>
            {
                [true] = TurnOnDehumidification,
                [false] = TurnOffDehumidification
            });
        }
    }
}
