/*
 * Models a KNX RGB light actuator channel whose controls (colour, on/off, dimming, timing, delay,
 * lock and priority) are each held as a state property. The constructor wires each settable
 * property to the virtual methods that act on it. HSV, DimmingValue, ForceValue and ForceControl
 * get single callbacks, while OnOff, IsTimingActive, IsDelayedActive and IsLocked get true/false
 * maps. LastHSVValue, LastDimmingValue and LastDimmingStep get no action and only hold values.
 * Every action method has an empty body here, except the three-number SetHSV, which forwards to
 * the HSV overload.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class RGBLightKNXActuatorChannel : KNXActuatorChannel, IRGB, IOnOff, IDimmingValue, IDimmingUpDown, ITimed, IDelayed, ILock, IPriorityOnOff
    {
        [Settable()]
        [IsBinding()]
        [ActuationMode(ActuationModes.RGB)]
        [DependantComObjs("RGB", "RGBW", "RGBW_R&RGBW_G&RGBW_B&RGBW_W", "RGBW_R&RGBW_G&RGBW_B")]
        public IStateProperty<HSV> HSV { get; protected set; }

        /// <summary>
        /// The constructor gives this no action, unlike HSV, though it lists the same
        /// DependantComObjs.
        /// </summary>
        [Loggable()]
        [InternalUse()]
        [ActuationMode(ActuationModes.RGB)]
        [DependantComObjs("RGB", "RGBW", "RGBW_R&RGBW_G&RGBW_B&RGBW_W", "RGBW_R&RGBW_G&RGBW_B")]
        public IStateProperty<HSV> LastHSVValue { get; protected set; }


        [Loggable()]
        [Settable()]
        [ActuationMode(ActuationModes.OnOff)]
        [DependantComObjs("OnOff", "RGB", "RGBW_R&RGBW_G&RGBW_B")]
        public IStateProperty<bool> OnOff { get; protected set; }

        /// <summary>
        /// Range(0, 1) under a % unit makes this a fraction: half brightness is 0.5, not 50. DimTo
        /// takes the same 0 to 1 range.
        /// </summary>
        [Range(0, 1)]
        [Decimals(2)]
        [Unit("%")]
        [Loggable()]
        [Settable()]
        [ActuationMode(ActuationModes.DimmingValue)]
        [DependantComObjs("DimValue", "RGB", "RGBW", "RGBW_R&RGBW_G&RGBW_B&RGBW_W", "RGBW_R&RGBW_G&RGBW_B")]
        public IStateProperty<float> DimmingValue { get; protected set; }

        /// <summary>
        /// Has no Decimals attribute and no action. Its DependantComObjs names only DimValue, where
        /// DimmingValue also names the RGB objects.
        /// </summary>
        [Range(0, 1)]
        [Unit("%")]
        [Loggable()]
        [InternalUse()]
        [ActuationMode(ActuationModes.DimmingValue)]
        [DependantComObjs("DimValue")]
        public IStateProperty<float> LastDimmingValue { get; protected set; }


        [Loggable()]
        [InternalUse()]
        [IsBinding()]
        [ActuationMode(ActuationModes.DimmingUpDown)]
        [DependantComObjs("DimReg")]
        public IStateProperty<int> LastDimmingStep { get; protected set; }


        [Loggable()]
        [Settable()]
        [IsBinding()]
        [ActuationMode(ActuationModes.Timed)]
        [DependantComObjs("Timed")]
        public IStateProperty<bool> IsTimingActive { get; protected set; }


        [Loggable()]
        [Settable()]
        [IsBinding()]
        [ActuationMode(ActuationModes.Delayed)]
        [DependantComObjs("Delayed")]
        public IStateProperty<bool> IsDelayedActive { get; protected set; }


        /// <summary>
        /// Unlike IsLocked on the presence-sensor channels, this one is not marked IsBinding.
        /// </summary>
        [Loggable()]
        [Settable()]
        [ActuationMode(ActuationModes.Lock)]
        [DependantComObjs("Lock")]
        public IStateProperty<bool> IsLocked { get; protected set; }


        /// <summary>
        /// ForceValue and ForceControl share the PriorityOnOff mode and the same DependantComObjs
        /// entry. Each is set through its own bool method rather than a true/false map.
        /// </summary>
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

        /// <summary>
        /// No property dispatches to Toggle, because OnOff's map holds only On and Off.
        /// </summary>
        [Actionable()]
        [ActuationMode(ActuationModes.OnOff)]
        public virtual void Toggle()
        { }

        [Actionable()]
        [AssociatedProperty(nameof(HSV))]
        [ActuationMode(ActuationModes.RGB)]
        public virtual void SetHSV(HSV hsv)
        { }

        /// <summary>
        /// Builds an HSV from the three numbers and calls the virtual one-argument SetHSV, so
        /// overriding that overload also covers this one. For example, SetHSV(120, 1, 0.5) arrives
        /// there as H = 120, S = 1, V = 0.5. Range(0, 360) is set on the method as a whole.
        /// </summary>
        [Actionable()]
        [Range(0, 360)]
        [ActuationMode(ActuationModes.RGB)]
        public virtual void SetHSV(double h, double s, double v) => SetHSV(new HSV() { H = h, S = s, V = v });

        [Actionable()]
        [Range(0, 1)]
        [AssociatedProperty(nameof(DimmingValue))]
        [ActuationMode(ActuationModes.DimmingValue)]
        public virtual void DimTo(float value)
        { }

        [Actionable()]
        [ActuationMode(ActuationModes.DimmingUpDown)]
        public virtual void StepUp()
        { }

        /// <summary>
        /// Takes a signed percentage from -100 to 100. No state property calls this method, nor
        /// StepUp, StepDown, MoveUp, MoveDown or Stop.
        /// </summary>
        [Actionable()]
        [Range(-100, 100)]
        [ActuationMode(ActuationModes.DimmingUpDown)]
        public virtual void StepPercent(int percent)
        { }

        [Actionable()]
        [ActuationMode(ActuationModes.DimmingUpDown)]
        public virtual void StepDown()
        { }

        [Actionable()]
        [ActuationMode(ActuationModes.DimmingUpDown)]
        public virtual void MoveUp()
        { }

        [Actionable()]
        [ActuationMode(ActuationModes.DimmingUpDown)]
        public virtual void MoveDown()
        { }

        [Actionable()]
        [ActuationMode(ActuationModes.DimmingUpDown)]
        public virtual void Stop()
        { }

        [Actionable()]
        [ActuationMode(ActuationModes.Timed)]
        public virtual void StartTiming()
        { }

        [Actionable()]
        [ActuationMode(ActuationModes.Timed)]
        public virtual void StopTiming()
        { }

        /// <summary>
        /// ToggleTiming and DelayedToggle are bound to no property. IsTimingActive and
        /// IsDelayedActive map only their start/stop and on/off methods.
        /// </summary>
        [Actionable()]
        [ActuationMode(ActuationModes.Timed)]
        public virtual void ToggleTiming()
        { }


        [Actionable()]
        [ActuationMode(ActuationModes.Delayed)]
        public virtual void DelayedOn()
        { }

        [Actionable()]
        [ActuationMode(ActuationModes.Delayed)]
        public virtual void DelayedOff()
        { }

        [Actionable()]
        [ActuationMode(ActuationModes.Delayed)]
        public virtual void DelayedToggle()
        { }

        /// <summary>
        /// PriorityOn, PriorityOff and PriorityNotSet are not bound to ForceValue or ForceControl;
        /// those two properties go through SetForceValue and SetForceControl.
        /// </summary>
        [Actionable()]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public virtual void PriorityOn()
        { }

        [Actionable()]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public virtual void PriorityOff()
        { }

        [Actionable()]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public virtual void PriorityNotSet()
        { }

        /// <summary>
        /// Unlike the other action methods, SetForceControl and SetForceValue are not marked
        /// Actionable.
        /// </summary>
        [AssociatedProperty(nameof(ForceControl))]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public virtual void SetForceControl(bool v)
        { }

        [AssociatedProperty(nameof(ForceValue))]
        [ActuationMode(ActuationModes.PriorityOnOff)]
        public virtual void SetForceValue(bool v)
        { }

        [Actionable()]
        [ActuationMode(ActuationModes.Lock)]
        public virtual void Lock()
        { }

        [Actionable()]
        [ActuationMode(ActuationModes.Lock)]
        public virtual void Unlock()
        { }


        /// <summary>
        /// Method groups such as On bind through virtual dispatch, so each property's callback runs
        /// a subclass override where one exists.
        /// </summary>
        public RGBLightKNXActuatorChannel()
        {
            // Bound to SetHSV. The three-number overload also ends in the HSV overload, so both
            // paths meet in a single override.
            HSV = new StateProperty<HSV>(this, nameof(HSV), SetHSV);
            // LastHSVValue, LastDimmingValue and LastDimmingStep are built without an action and
            // serve only as value holders.
            LastHSVValue = new StateProperty<HSV>(this, nameof(LastHSVValue));
            OnOff = new StateProperty<bool>(this, nameof(OnOff), new System.Collections.Generic.Dictionary<bool, System.Action> { [true] = On, [false] = Off });
            DimmingValue = new StateProperty<float>(this, nameof(DimmingValue), DimTo);
            LastDimmingValue = new StateProperty<float>(this, nameof(LastDimmingValue));
            LastDimmingStep = new StateProperty<int>(this, nameof(LastDimmingStep));
            IsTimingActive = new StateProperty<bool>(this, nameof(IsTimingActive), new System.Collections.Generic.Dictionary<bool, System.Action> { [true] = StartTiming, [false] = StopTiming });
            IsDelayedActive = new StateProperty<bool>(this, nameof(IsDelayedActive), new System.Collections.Generic.Dictionary<bool, System.Action> { [true] = DelayedOn, [false] = DelayedOff });
            IsLocked = new StateProperty<bool>(this, nameof(IsLocked), new System.Collections.Generic.Dictionary<bool, System.Action> { [true] = Lock, [false] = Unlock });
            ForceValue = new StateProperty<bool>(this, nameof(ForceValue), SetForceValue);
            ForceControl = new StateProperty<bool>(this, nameof(ForceControl), SetForceControl);
        }
    }
}
