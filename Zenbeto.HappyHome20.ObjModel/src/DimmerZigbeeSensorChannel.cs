/*
 * Models a Zigbee dimmer as a sensor channel that holds dimming, on/off, step, timing, delay and
 * priority state. The constructor gives handlers only to DimmingValue, OnOff, ForceValue and
 * ForceControl, and creates the other three properties with just an owner and a name. ToActuator
 * builds a virtual DimmerZigbeeActuatorChannel that takes this channel's actuation-mode map.
 */
using System;
using System.Collections.Generic;
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel {
    [TSInclude]
    public class DimmerZigbeeSensorChannel : ZigbeeSensorChannel,
        IDimmingValueSensor, IOnOffSensor, IDimmingUpDownSensor, ITimedSensor, IDelayedSensor, ILockSensor, IPriorityOnOffSensor {

        /// <summary>
        /// Holds a fraction from 0.0 to 1.0 and is paired with DimTo, which declares the same
        /// Range.
        /// </summary>
        [Range(0.0f, 1.0f)]
        [Decimals(2)]
        [Unit("%")]
        [Loggable, Settable, IsBinding]
        [ActuationMode(ActuationModes.DimmingValue)]
        public IStateProperty<float> DimmingValue { get; protected set; }

        [Loggable, Settable, IsBinding]
        [ActuationMode(ActuationModes.OnOff)]
        public IStateProperty<bool> OnOff { get; protected set; }


        /// <summary>
        /// LastDimmingStep, IsTimingActive and IsDelayedActive have no Settable tag and no
        /// constructor handler. Unlike the actuator's LastDimmingStep, no Range is set here.
        /// </summary>
        [Loggable, InternalUse, IsBinding]
        [ActuationMode(ActuationModes.DimmingUpDown)]
        public IStateProperty<int> LastDimmingStep { get; protected set; }

        [Loggable, IsBinding]
        [ActuationMode(ActuationModes.Timed)]
        public IStateProperty<bool> IsTimingActive { get; protected set; }

        [Loggable, IsBinding]
        [ActuationMode(ActuationModes.Delayed)]
        public IStateProperty<bool> IsDelayedActive { get; protected set; }

        [Loggable, Settable, IsBinding]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public IStateProperty<bool> ForceValue { get; protected set; }

        [Loggable, Settable, IsBinding]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public IStateProperty<bool> ForceControl { get; protected set; }


        /// <summary>
        /// These virtual action methods do nothing in this class. A subclass override is what the
        /// OnOff and DimmingValue handlers reach.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.OnOff)]
        public virtual void On() { }

        [Actionable]
        [ActuationMode(ActuationModes.OnOff)]
        public virtual void Off() { }

        [Actionable]
        [ActuationMode(ActuationModes.OnOff)]
        public virtual void Toggle() { }

        [Actionable]
        [Range(0.0f, 1.0f)]
        [AssociatedProperty(nameof(DimmingValue))]
        [ActuationMode(ActuationModes.DimmingValue)]
        public virtual void DimTo(float value) { }


        /// <summary>
        /// Carries no Actionable tag and is linked to ForceControl only through AssociatedProperty
        /// and the constructor.
        /// </summary>
        [AssociatedProperty(nameof(ForceControl))]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public virtual void SetForceControl(bool v) { }

        [AssociatedProperty(nameof(ForceValue))]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public virtual void SetForceValue(bool v) { }


        /// <summary>
        /// Runs after the ZigbeeSensorChannel constructor, so the properties are null during base
        /// construction.
        /// </summary>
        public DimmerZigbeeSensorChannel() {
            DimmingValue = new StateProperty<float>(this, nameof(DimmingValue), DimTo);

            OnOff = new StateProperty<bool>(this, nameof(OnOff),
                new Dictionary<bool, System.Action> { { true, On }, { false, Off } });

            LastDimmingStep = new StateProperty<int>(this, nameof(LastDimmingStep));

            IsTimingActive = new StateProperty<bool>(this, nameof(IsTimingActive));

            IsDelayedActive = new StateProperty<bool>(this, nameof(IsDelayedActive));

            ForceValue = new StateProperty<bool>(this, nameof(ForceValue), SetForceValue);

            ForceControl = new StateProperty<bool>(this, nameof(ForceControl), SetForceControl);
        }

        /// <summary>
        /// The actuator's own constructor first builds fresh properties. The initializer then sets
        /// only ActuationModesMap, to this channel's map, and IsVirtual, to true. None of this
        /// sensor's state values are copied into the new actuator.
        /// </summary>
        public DimmerZigbeeActuatorChannel ToActuator() {
            return new DimmerZigbeeActuatorChannel {
                ActuationModesMap = ActuationModesMap,
                IsVirtual = true
            };
        }
    }
}
