/*
 * Models a Zigbee load controller actuator with an enable state and a watt threshold, and it also
 * exposes the enable state as an on/off property. On and Off forward to Enable and Disable, so
 * overriding those two methods changes both pairs of actions.
 */
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;
using Zenbeto.HappyHome20.Attributes;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class LoadControllerActuatorZigbeeActuatorChannel:
        ZigbeeActuatorChannel,
        IEnableDisable, IOnOff, IElectricPowerThreshold
    {
        #region ActuationModes

        [ActuationMode(ActuationModes.EnableDisable)]
        [Settable]
        [Loggable]
        public IStateProperty<bool> IsEnabled { get; protected set; }

        /// <summary>
        /// The threshold is a ushort, so it spans 0 to 65535 W.
        /// </summary>
        [ActuationMode(ActuationModes.ElectricPowerThreshold)]
        [Unit("W")]
        [IsBinding]
        [Loggable]
        public IStateProperty<ushort> Threshold { get; protected set; }

        #endregion

        #region Optional interface properties mapping

        /// <summary>
        /// Returns the same IsEnabled object, so IOnOff callers read and write the enabled state,
        /// not a separate switch.
        /// </summary>
        public IStateProperty<bool> OnOff => IsEnabled;

        #endregion

        #region Actions

        [ActuationMode(ActuationModes.EnableDisable)]
        [Actionable]
        public virtual void Enable() { }

        [ActuationMode(ActuationModes.EnableDisable)]
        [Actionable]
        public virtual void Disable() { }

        /// <summary>
        /// Toggle does not forward to Enable or Disable. Its body is empty unless it is overridden.
        /// </summary>
        [ActuationMode(ActuationModes.OnOff)]
        [Actionable]
        public virtual void Toggle() { }

        [ActuationMode(ActuationModes.OnOff)]
        [Actionable]
        public virtual void On() { Enable(); }

        [ActuationMode(ActuationModes.OnOff)]
        [Actionable]
        public virtual void Off() { Disable(); }

        #endregion

        public LoadControllerActuatorZigbeeActuatorChannel() : base()
        {
            // The dictionary ties each boolean value to an action, true to Enable and false to
            // Disable, instead of passing a single typed setter.
            IsEnabled = new StateProperty<bool>(this, nameof(IsEnabled),
                new Dictionary<bool, System.Action>()
                {
                        { true, Enable },
                        { false, Disable }
                });
            Threshold = new StateProperty<ushort>(this, nameof(Threshold));
        }
    }
}
