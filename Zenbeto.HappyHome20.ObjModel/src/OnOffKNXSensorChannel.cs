using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;
using System;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class OnOffKNXSensorChannel : KNXSensorChannel,
        /* This interfaces are 'static' : in base interfaces they represent the minimum 
     * common feature shared accross all implementable interfaces. Then every implementer
     * of the base interface can define its own state properties and bindings. They may need
     * to implement further interfaces to accurately describe the channel's behaviour.
     */
    ActuationModesInterfaces.IOnOffSensor,
    ActuationModesInterfaces.ITimedSensor,
    ActuationModesInterfaces.IDelayedSensor,
    ActuationModesInterfaces.ILockSensor,
    ActuationModesInterfaces.IPriorityOnOffSensor
    {
        /// <summary>
        /// The state of the channel OnOff feature
        /// </summary>
        [Loggable, Settable, IsBinding]
        [ActuationMode(ActuationModes.OnOff), DependantComObjs(new string[] { "OnOff" })]
        public IStateProperty<bool> OnOff { get; protected set; }
        /// <summary>
        /// Is the bool timing function active?
        /// As a state property can make the component's state change
        /// and threfore be subscribed to send a notification.
        /// </summary>
        [Loggable, IsBinding]
        [ActuationMode(ActuationModes.Timed), DependantComObjs(new string[] { })]
        public IStateProperty<bool> IsTimingActive { get; protected set; }
        /// <summary>
        /// Is the bool delay function active?
        /// As a state property can make the component's state change
        /// and threfore be subscribed to send a notification.
        /// </summary>
        [Loggable, IsBinding]
        [ActuationMode(ActuationModes.Delayed), DependantComObjs(new string[] { })]
        public IStateProperty<bool> IsDelayedActive { get; protected set; }
        /// <summary>
        /// Signal a priority change
        /// </summary>
        [Loggable, Settable, IsBinding]
        [ActuationMode(ActuationModes.PriorityOnOff), DependantComObjs(new string[] { "PriorityOnOff"})]
        public IStateProperty<bool> ForceValue { get; protected set; }
        /// <summary>
        /// Signal a priority change
        /// </summary>
        [Loggable, Settable, IsBinding]
        [ActuationMode(ActuationModes.PriorityOnOff), DependantComObjs(new string[] { "PriorityOnOff" })]
        public IStateProperty<bool> ForceControl { get; protected set; }
        /// <summary>
        /// Turns on the component's OnOff feature.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.OnOff)]
        public virtual void On()
        {
        }
        /// <summary>
        /// Turns off the component's OnOff feature.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.OnOff)]
        public virtual void Off()
        {
        }
        /// <summary>
        /// Turns on off alternatively the component's OnOff feature.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.OnOff)]
        public virtual void Toggle()
        {
        }

        /// <summary>
        /// Change whether to force the value.
        /// The AssociatedProperty attribute indicates which property has to be
        /// changed along with the main property, and it has to be
        /// defined as a stateProperty.
        /// </summary>
        [AssociatedProperty("ForceControl")]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public virtual void SetForceControl(bool v)
        {
        }

        /// <summary>
        /// Change the forced value
        /// </summary>
        [AssociatedProperty("ForceValue")]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public virtual void SetForceValue(bool v)
        {
        }
        /// <summary>
        /// The constructor defines the bindings between the physical input signal and
        /// the virtual Channel state. 
        /// </summary>
        public OnOffKNXSensorChannel()
        {
            OnOff = new StateProperty<bool>(this, nameof(OnOff), new Dictionary<bool, System.Action>() { { true, On }, { false, Off } });
            IsTimingActive = new StateProperty<bool>(this, nameof(IsTimingActive));
            IsDelayedActive = new StateProperty<bool>(this, nameof(IsDelayedActive));
            ForceValue = new StateProperty<bool>(this, nameof(ForceValue), SetForceValue);
            ForceControl = new StateProperty<bool>(this, nameof(ForceControl), SetForceControl);
        }
        /// <summary>
        /// Creates an Actuator channel in 'virtual' mode from this sensor.
        /// The new actuator is connected to all defined bindings on
        /// this sensor exactly as it was read from the configuration file.
        /// </summary>
        public OnOffKNXActuatorChannel ToActuator()
        {
            var act = new OnOffKNXActuatorChannel()
            {
                ActuationModesMap = ActuationModesMap,
                IsVirtual = true,
            };
            return act;
        }
    }
}
