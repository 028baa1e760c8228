/*
 * Models a Zigbee valve channel that can be driven either as a proportional valve through the
 * HeatAperture and CoolAperture floats, or as an on/off valve through the HeatOnOff and CoolOnOff
 * booleans. The constructor links each float state to SetHeatValue or SetCoolValue, and links each
 * boolean state to a true/false map of turn-on and turn-off methods. All six methods are empty and
 * virtual, so behaviour comes from subclass overrides reached through delegates bound to this
 * instance.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;
using System;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class RemoteValveControllerZigbeeActuatorChannel : ZigbeeActuatorChannel,
        IProportionalValve, IValve
    {
        /// <summary>
        /// Range(0, 1) here matches the Range on SetHeatValue.
        /// </summary>
        [Range(0, 1), Decimals(1), Loggable, Settable]
        [ActuationMode(ActuationModes.ProportionalValve)]
        public IStateProperty<float> HeatAperture { get; protected set; }

        [Range(0, 1), Decimals(1), Loggable, Settable]
        [ActuationMode(ActuationModes.ProportionalValve)]
        public IStateProperty<float> CoolAperture { get; protected set; }

        [Loggable, Settable]
        [ActuationMode(ActuationModes.Valve)]
        public IStateProperty<bool> HeatOnOff { get; protected set; }

        [Loggable, Settable]
        [ActuationMode(ActuationModes.Valve)]
        public IStateProperty<bool> CoolOnOff { get; protected set; }

        /// <summary>
        /// AssociatedProperty names HeatAperture as a string literal rather than with nameof, so a
        /// rename of that property has to be repeated here by hand.
        /// </summary>
        [Actionable]
        [Range(0, 1), AssociatedProperty("HeatAperture")]
        [ActuationMode(ActuationModes.ProportionalValve)]
        public virtual void SetHeatValue(float value) { }

        /// <summary>
        /// Same string-literal link as SetHeatValue, here to CoolAperture.
        /// </summary>
        [Actionable]
        [Range(0, 1), AssociatedProperty("CoolAperture")]
        [ActuationMode(ActuationModes.ProportionalValve)]
        public virtual void SetCoolValue(float value) { }

        [Actionable]
        [ActuationMode(ActuationModes.Valve)]
        public virtual void TurnOnHeat() { }
        [Actionable]
        [ActuationMode(ActuationModes.Valve)]
        public virtual void TurnOffHeat() { }

        [Actionable]
        [ActuationMode(ActuationModes.Valve)]
        public virtual void TurnOnCool() { }
        [Actionable]
        [ActuationMode(ActuationModes.Valve)]
        public virtual void TurnOffCool() { }

        public RemoteValveControllerZigbeeActuatorChannel() : base()
        {
            // All four properties are assigned after base() returns, so base-class constructor
            // code would see them as null.
            HeatAperture = new StateProperty<float>(this, nameof(HeatAperture), SetHeatValue);
            CoolAperture = new StateProperty<float>(this, nameof(CoolAperture), SetCoolValue);
            // The map pairs true with TurnOnHeat and false with TurnOffHeat. CoolOnOff below does
            // the same with the cool methods.
            HeatOnOff = new StateProperty<bool>(this, nameof(HeatOnOff), new Dictionary<bool, System.Action>
            {
                [true] = TurnOnHeat,
                [false] = TurnOffHeat
            });
            CoolOnOff = new StateProperty<bool>(this, nameof(CoolOnOff), new Dictionary<bool, System.Action>
            {
                [true] = TurnOnCool,
                [false] = TurnOffCool
            });
        }
    }
}
