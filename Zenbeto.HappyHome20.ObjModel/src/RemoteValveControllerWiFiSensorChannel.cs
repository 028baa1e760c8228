/*
 * Reports a WiFi valve channel's heat and cool state both as apertures and as on/off booleans. All
 * four are loggable, not settable, and have no callbacks. ToActuator builds a virtual WiFi valve
 * actuator from this sensor.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class RemoteValveControllerWiFiSensorChannel : WiFiSensorChannel,
        IProportionalValveSensor, IValveSensor
    {
        [Loggable]
        [ActuationMode(ActuationModes.ProportionalValve)]
        public IStateProperty<float> HeatAperture { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.ProportionalValve)]
        public IStateProperty<float> CoolAperture { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.Valve)]
        public IStateProperty<bool> HeatOnOff { get; protected set; }

        [Loggable]
        [ActuationMode(ActuationModes.Valve)]
        public IStateProperty<bool> CoolOnOff { get; protected set; }

        public RemoteValveControllerWiFiSensorChannel() : base()
        {
            // Only the owner and the name are passed to each StateProperty, so no action is tied
            // to any of the four values.
            HeatAperture = new StateProperty<float>(this, nameof(HeatAperture));
            CoolAperture = new StateProperty<float>(this, nameof(CoolAperture));
            HeatOnOff = new StateProperty<bool>(this, nameof(HeatOnOff));
            CoolOnOff = new StateProperty<bool>(this, nameof(CoolOnOff));
        }

        public RemoteValveControllerWiFiActuatorChannel ToActuator()
        {
            // Only ActuationModesMap and IsVirtual are copied across, after the actuator's
            // constructor has built its own state properties. Current aperture and on/off readings
            // are not transferred.
            return new RemoteValveControllerWiFiActuatorChannel()
            {
                ActuationModesMap = this.ActuationModesMap,
                IsVirtual = true
            };
        }
    }
}
