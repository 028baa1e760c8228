/*
 * Models the sensor side of a KNX RGB light, reporting state through properties that mirror
 * RGBLightKNXActuatorChannel, without LastHSVValue, LastDimmingValue or IsLocked. The constructor
 * binds OnOff to On and Off, DimmingValue to DimTo, and ForceValue and ForceControl to their
 * setters, all of which have empty bodies here. HSV, LastDimmingStep, IsTimingActive and
 * IsDelayedActive get no action. ToActuator turns the sensor into an actuator channel, which
 * AsActuatorInterface in HappyHomeClassesUtils reaches through a dynamic call.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class RGBLightKNXSensorChannel : KNXSensorChannel, IRGBSensor, IOnOffSensor, IDimmingValueSensor, IDimmingUpDownSensor, ITimedSensor, IDelayedSensor, ILockSensor, IPriorityOnOffSensor
    {
        /// <summary>
        /// Unlike the actuator's HSV, this is neither Settable nor Loggable, and the constructor
        /// gives it no action.
        /// </summary>
        [IsBinding()]
        [ActuationMode(ActuationModes.RGB)]
        [DependantComObjs("RGB", "RGBW", "RGBW_R&RGBW_G&RGBW_B&RGBW_W", "RGBW_R&RGBW_G&RGBW_B")]
        public IStateProperty<HSV> HSV { get; protected set; }


        [Loggable()]
        [Settable()]
        [ActuationMode(ActuationModes.OnOff)]
        [DependantComObjs("OnOff", "RGB", "RGBW_R&RGBW_G&RGBW_B")]
        public IStateProperty<bool> OnOff { get; protected set; }

        [Range(0, 1)]
        [Decimals(2)]
        [Unit("%")]
        [Loggable()]
        [Settable()]
        [ActuationMode(ActuationModes.DimmingValue)]
        [DependantComObjs("DimValue", "RGB", "RGBW", "RGBW_R&RGBW_G&RGBW_B&RGBW_W", "RGBW_R&RGBW_G&RGBW_B")]
        public IStateProperty<float> DimmingValue { get; protected set; }


        [Loggable()]
        [InternalUse()]
        [IsBinding()]
        [ActuationMode(ActuationModes.DimmingUpDown)]
        [DependantComObjs("DimReg")]
        public IStateProperty<int> LastDimmingStep { get; protected set; }


        /// <summary>
        /// DependantComObjs is given no names here, where the actuator's IsTimingActive names
        /// Timed. The same holds for IsDelayedActive.
        /// </summary>
        [Loggable()]
        [IsBinding()]
        [ActuationMode(ActuationModes.Timed)]
        [DependantComObjs()]
        public IStateProperty<bool> IsTimingActive { get; protected set; }


        [Loggable()]
        [IsBinding()]
        [ActuationMode(ActuationModes.Delayed)]
        [DependantComObjs()]
        public IStateProperty<bool> IsDelayedActive { get; protected set; }


        [Loggable()]
        [Settable()]
        [IsBinding()]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        [DependantComObjs("PriorityOnOff")]
        public IStateProperty<bool> ForceValue { get; protected set; }


        [Loggable()]
        [Settable()]
        [IsBinding()]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        [DependantComObjs("PriorityOnOff")]
        public IStateProperty<bool> ForceControl { get; protected set; }

        [Actionable()]
        [ActuationMode(ActuationModes.OnOff)]
        public virtual void On()
        { }

        [Actionable()]
        [ActuationMode(ActuationModes.OnOff)]
        public virtual void Off()
        { }

        [Actionable()]
        [ActuationMode(ActuationModes.OnOff)]
        public virtual void Toggle()
        { }

        [Actionable()]
        [Range(0, 1)]
        [AssociatedProperty(nameof(DimmingValue))]
        [ActuationMode(ActuationModes.DimmingValue)]
        public virtual void DimTo(float value)
        { }

        [AssociatedProperty(nameof(ForceControl))]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public virtual void SetForceControl(bool v)
        { }

        [AssociatedProperty(nameof(ForceValue))]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public virtual void SetForceValue(bool v)
        { }


        public RGBLightKNXSensorChannel()
        {
            HSV = new StateProperty<HSV>(this, nameof(HSV));
            OnOff = new StateProperty<bool>(this, nameof(OnOff), new System.Collections.Generic.Dictionary<bool, System.Action> { [true] = On, [false] = Off });
            DimmingValue = new StateProperty<float>(this, nameof(DimmingValue), DimTo);
            LastDimmingStep = new StateProperty<int>(this, nameof(LastDimmingStep));
            IsTimingActive = new StateProperty<bool>(this, nameof(IsTimingActive));
            IsDelayedActive = new StateProperty<bool>(this, nameof(IsDelayedActive));
            ForceValue = new StateProperty<bool>(this, nameof(ForceValue), SetForceValue);
            ForceControl = new StateProperty<bool>(this, nameof(ForceControl), SetForceControl);
        }

        /// <summary>
        /// Each call builds a fresh actuator with its own newly constructed state properties, so
        /// values held in this sensor's properties are not carried over. Only ActuationModesMap is
        /// passed along, and IsVirtual marks the result. For example,
        /// AsActuatorInterface&lt;ILock&gt; on this sensor returns such an actuator, since the
        /// sensor itself is not an ILock.
        /// </summary>
        public RGBLightKNXActuatorChannel ToActuator() => new()
        {
            ActuationModesMap = this.ActuationModesMap,
            IsVirtual = true
        };
    }
}
