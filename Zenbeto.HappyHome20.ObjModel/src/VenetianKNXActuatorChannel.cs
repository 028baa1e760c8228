/*
 * Models one venetian-blind actuator channel as observable state properties and the commands
 * behind them: lift and tilt position, motion and direction, lock, forced priority movement, and
 * wind, rain and ice alarms. The constructor ties each property to a command. Value-carrying
 * properties take a single method that receives the value. Enum and bool properties take a map
 * from each value to a parameterless method. Every command is virtual with an empty body, so on
 * this class they do nothing until a subclass overrides them. Several short members re-expose
 * existing properties and commands under a second name.
 */
using Zenbeto.HappyHome20.Attributes;
using System;
using System.Collections.Generic;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Besides KNXActuatorChannel, the class implements the venetian, shutter, lamellae, lock,
    /// priority and alarm capability interfaces, and each of those capabilities is backed by the
    /// members below.
    /// </summary>
    [TSInclude]
    public class VenetianKNXActuatorChannel :
        KNXActuatorChannel,
        IVenetianPosition,
        IShutterPosition,
        ILamellaePosition,
        IVenetianUpDown,
        IShutterUpDown,
        ILock,
        IPriorityUpDown,
        IWindAlarm,
        IRainAlarm,
        IIceAlarm,
        ILamellaeUpDown
    {
        /// <summary>
        /// Lift position is held as a fraction from 0 to 1 with two decimals, although its unit is
        /// labelled %. It is tagged with the VenetianPosition mode and depends on the "MoveValue"
        /// object.
        /// </summary>
        [Range(0, 1)]
        [Decimals(2)]
        [Unit("%")]
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.VenetianPosition)]
        [DependantComObjs("MoveValue")]
        public IStateProperty<float> Position { get; protected set; }

        /// <summary>
        /// Tilt position of the slats uses the same 0 to 1 fractional range as Position but depends
        /// on the "VenetianValue" object.
        /// </summary>
        [Range(0, 1)]
        [Decimals(2)]
        [Unit("%")]
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.LamellaePosition)]
        [DependantComObjs("VenetianValue")]
        public IStateProperty<float> LamellaePosition { get; protected set; }

        /// <summary>
        /// This is the motion flag, and its counterpart MovingDirection holds Up or Down. Both
        /// belong to the VenetianUpDown mode.
        /// </summary>
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.VenetianUpDown)]
        [DependantComObjs("Moving")]
        public IStateProperty<Boolean> IsMoving { get; protected set; }

        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.VenetianUpDown)]
        [DependantComObjs("UpDown")]
        public IStateProperty<UpDown> MovingDirection { get; protected set; }

        /// <summary>
        /// IsLocked is the only settable state here that carries neither IsBinding nor IsFromInput.
        /// </summary>
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.Lock)]
        [DependantComObjs("Lock")]
        public IStateProperty<Boolean> IsLocked { get; protected set; }

        /// <summary>
        /// ForceUpDownControl and ForceUpDownDirection both name the same "PriorityUpDown" object,
        /// so one priority message covers the on/off flag and the direction.
        /// </summary>
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.PriorityUpDown)]
        [DependantComObjs("PriorityUpDown")]
        public IStateProperty<Boolean> ForceUpDownControl { get; protected set; }
        /// <summary>
        /// ForceControl returns the same instance as ForceUpDownControl, so reads and writes
        /// through either name act on one state. ForceValue below does the same for
        /// ForceUpDownDirection.
        /// </summary>
        public IStateProperty<Boolean> ForceControl => ForceUpDownControl;

        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.PriorityUpDown)]
        [DependantComObjs("PriorityUpDown")]
        public IStateProperty<UpDown> ForceUpDownDirection { get; protected set; }
        public IStateProperty<UpDown> ForceValue => ForceUpDownDirection;

        /// <summary>
        /// The three alarms are marked IsFromInput instead of IsBinding, and each one maps true to
        /// its Set method and false to its Reset method.
        /// </summary>
        [Loggable]
        [Settable]
        [IsFromInput]
        [ActuationMode(ActuationModes.WindAlarm)]
        [DependantComObjs("WindAlarm")]
        public IStateProperty<bool> WindAlarm { get; protected set; }

        [Loggable]
        [Settable]
        [IsFromInput]
        [ActuationMode(ActuationModes.RainAlarm)]
        [DependantComObjs("RainAlarm")]
        public IStateProperty<bool> RainAlarm { get; protected set; }

        [Loggable]
        [Settable]
        [IsFromInput]
        [ActuationMode(ActuationModes.IceAlarm)]
        [DependantComObjs("IceAlarm")]
        public IStateProperty<bool> IceAlarm { get; protected set; }

        /// <summary>
        /// Up and Down are the actions that MovingDirection maps to. Override them to drive the
        /// blind, because here they are empty.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.VenetianUpDown)]
        public virtual void Up()
        { }

        [Actionable]
        [ActuationMode(ActuationModes.VenetianUpDown)]
        public virtual void Down()
        { }

        [Actionable]
        [ActuationMode(ActuationModes.VenetianUpDown)]
        public virtual void StopMovement()
        { }
        /// <summary>
        /// Stop is a non-virtual alias, so overriding StopMovement changes what Stop does as well.
        /// </summary>
        public void Stop() => StopMovement();

        /// <summary>
        /// The lamellae step commands are not tied to any state property in the constructor and are
        /// reached only by calling them directly or through their aliases.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.LamellaeUpDown)]
        public virtual void LamellaeStepUp()
        { }
        public void StepUp() => LamellaeStepUp();

        [Actionable]
        [ActuationMode(ActuationModes.LamellaeUpDown)]
        public virtual void LamellaeStepDown()
        { }
        public void StepDown() => LamellaeStepDown();

        /// <summary>
        /// GoToLiftPosition is the value callback behind Position. Its Range(0, 1) matches the
        /// property, so the value 0.5 means half of the lift range.
        /// </summary>
        [Actionable]
        [Range(0, 1)]
        [AssociatedProperty(nameof(Position))]
        [ActuationMode(ActuationModes.VenetianPosition)]
        public virtual void GoToLiftPosition(float v)
        { }

        [Actionable]
        [Range(0, 1)]
        [AssociatedProperty(nameof(LamellaePosition))]
        [ActuationMode(ActuationModes.LamellaePosition)]
        public virtual void GoToTiltPosition(float v)
        { }

        /// <summary>
        /// PriorityUp, PriorityDown and PriorityUpDownNotSet are not wired into any property. The
        /// forced state goes through SetUpDownForceControl and SetForceUpDownDirection.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.PriorityUpDown)]
        public virtual void PriorityUp()
        { }

        [Actionable]
        [ActuationMode(ActuationModes.PriorityUpDown)]
        public virtual void PriorityDown()
        { }

        [Actionable]
        [ActuationMode(ActuationModes.PriorityUpDown)]
        public virtual void PriorityUpDownNotSet()
        { }
        public void PriorityNotSet() => PriorityUpDownNotSet();

        /// <summary>
        /// SetUpDownForceControl is the value callback passed to ForceUpDownControl. Unlike most
        /// commands it is not marked Actionable.
        /// </summary>
        [AssociatedProperty(nameof(ForceUpDownControl))]
        [ActuationMode(ActuationModes.PriorityUpDown)]
        public virtual void SetUpDownForceControl(Boolean v)
        { }

        [AssociatedProperty(nameof(ForceUpDownDirection))]
        [ActuationMode(ActuationModes.PriorityUpDown)]
        public virtual void SetForceUpDownDirection(UpDown v)
        { }

        /// <summary>
        /// IsLocked maps true to Lock and false to Unlock.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.Lock)]
        public virtual void Lock()
        { }

        [Actionable]
        [ActuationMode(ActuationModes.Lock)]
        public virtual void Unlock()
        { }

        [Actionable]
        [ActuationMode(ActuationModes.WindAlarm)]
        public virtual void SetWindAlarm()
        { }

        [Actionable]
        [ActuationMode(ActuationModes.WindAlarm)]
        public virtual void ResetWindAlarm()
        { }

        [Actionable]
        [ActuationMode(ActuationModes.IceAlarm)]
        public virtual void SetIceAlarm()
        { }

        [Actionable]
        [ActuationMode(ActuationModes.IceAlarm)]
        public virtual void ResetIceAlarm()
        { }

        [Actionable]
        [ActuationMode(ActuationModes.RainAlarm)]
        public virtual void SetRainAlarm()
        { }

        [Actionable]
        [ActuationMode(ActuationModes.RainAlarm)]
        public virtual void ResetRainAlarm()
        { }

        /// <summary>
        /// Each property is created with this instance as owner and with its own name taken through
        /// nameof, so renaming a property keeps the name it passes in step.
        /// </summary>
        public VenetianKNXActuatorChannel()
        {
            Position = new StateProperty<float>(this, nameof(Position), GoToLiftPosition);
            LamellaePosition = new StateProperty<float>(this, nameof(LamellaePosition), GoToTiltPosition);
            // The true entry is an empty action, so only a false value triggers anything, namely
            // StopMovement. Starting motion is handled by MovingDirection instead.
            IsMoving = new StateProperty<Boolean>(this, nameof(IsMoving), new Dictionary<bool, System.Action>
            {
                [true] = () => { },
                [false] = StopMovement
            });
            // Only Up and Down have entries in this map. Any other UpDown value, if one exists,
            // has no action here.
            MovingDirection = new StateProperty<UpDown>(this, nameof(MovingDirection), new Dictionary<UpDown, System.Action>
            {
                [UpDown.Up] = Up,
                [UpDown.Down] = Down
            });
            IsLocked = new StateProperty<Boolean>(this, nameof(IsLocked), new Dictionary<bool, System.Action>
            {
                [true] = Lock,
                [false] = Unlock
            });
            // The priority properties take one-argument callbacks, so they pass the received value
            // straight through and do not branch on it.
            ForceUpDownControl = new StateProperty<Boolean>(this, nameof(ForceUpDownControl), SetUpDownForceControl);
            ForceUpDownDirection = new StateProperty<UpDown>(this, nameof(ForceUpDownDirection), SetForceUpDownDirection);
            // The alarm maps cover both bool values. For example, WindAlarm true calls
            // SetWindAlarm and false calls ResetWindAlarm.
            WindAlarm = new StateProperty<bool>(this, nameof(WindAlarm), new Dictionary<bool, System.Action>
            {
                [true] = SetWindAlarm,
                [false] = ResetWindAlarm
            });
            RainAlarm = new StateProperty<bool>(this, nameof(RainAlarm), new Dictionary<bool, System.Action>
            {
                [true] = SetRainAlarm,
                [false] = ResetRainAlarm
            });
            IceAlarm = new StateProperty<bool>(this, nameof(IceAlarm), new Dictionary<bool, System.Action>
            {
                [true] = SetIceAlarm,
                [false] = ResetIceAlarm
            });
        }
    }
}
