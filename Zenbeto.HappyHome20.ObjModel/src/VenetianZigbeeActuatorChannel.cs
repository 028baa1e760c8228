using System;
using System.Collections.Generic;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Venetian actuator on Zigbee
    /// </summary>
    [Attributes.TSInclude]
    public class VenetianZigbeeActuatorChannel : ZigbeeActuatorChannel, IVenetianPosition, IShutterPosition, ILamellaePosition, IVenetianUpDown, IShutterUpDown, ILock, IPriorityUpDown, IWindAlarm, IRainAlarm, IIceAlarm, ILamellaeUpDown
    {
        /// <summary>
        /// Position percentage
        /// </summary>
        [Attributes.Range(0, 1), Attributes.Decimals(2), Attributes.Unit("%"), Attributes.Loggable, Attributes.Settable, Attributes.IsBinding]
        [Attributes.ActuationMode(ActuationModes.VenetianPosition)]
        public IStateProperty<float> Position { get; protected set; }

        /// <summary>
        /// Pitching percentage
        /// </summary>
        [Attributes.Range(0, 1), Attributes.Decimals(2), Attributes.Unit("%"), Attributes.Loggable, Attributes.Settable, Attributes.IsBinding]
        [Attributes.ActuationMode(ActuationModes.LamellaePosition)]
        public IStateProperty<float> LamellaePosition { get; protected set; }

        /// <summary>
        /// True if the actuator is moving
        /// </summary>
        [Attributes.Loggable, Attributes.Settable, Attributes.IsBinding]
        [Attributes.ActuationMode(ActuationModes.VenetianUpDown)]
        public IStateProperty<bool> IsMoving { get; protected set; }

        /// <summary>
        /// Direction of movement
        /// </summary>
        [Attributes.Loggable, Attributes.Settable, Attributes.IsBinding]
        [Attributes.ActuationMode(ActuationModes.VenetianUpDown)]
        public IStateProperty<UpDown> MovingDirection { get; protected set; }


        /// <summary>
        /// True if the actuator is locked
        /// </summary>
        [Attributes.Loggable, Attributes.Settable]
        [Attributes.ActuationMode(ActuationModes.Lock)]
        public IStateProperty<bool> IsLocked { get; protected set; }

        /// <summary>
        /// True if up-down commands are activated
        /// </summary>
        [Attributes.Loggable, Attributes.Settable, Attributes.IsBinding]
        [Attributes.ActuationMode(ActuationModes.PriorityUpDown)]
        public IStateProperty<bool> ForceUpDownControl { get; protected set; }

        /// <summary>
        /// Same as ForceUpDownControl
        /// </summary>
        public IStateProperty<bool> ForceControl => ForceUpDownControl;

        /// <summary>
        /// Direction of the forced up-down command
        /// </summary>
        [Attributes.Loggable, Attributes.Settable, Attributes.IsBinding]
        [Attributes.ActuationMode(ActuationModes.PriorityUpDown)]
        public IStateProperty<UpDown> ForceUpDownDirection { get; protected set; }

        /// <summary>
        /// Same as ForceUpDownDirection
        /// </summary>
        public IStateProperty<UpDown> ForceValue => ForceUpDownDirection;

        /// <summary>
        /// True if the actuator is in wind alert
        /// </summary>
        [Attributes.Loggable, Attributes.Settable, Attributes.IsFromInput]
        [Attributes.ActuationMode(ActuationModes.WindAlarm)]
        public IStateProperty<bool> WindAlarm { get; protected set; }

        /// <summary>
        /// True if the actuator is in rain alert
        /// </summary>
        [Attributes.Loggable, Attributes.Settable, Attributes.IsFromInput]
        [Attributes.ActuationMode(ActuationModes.RainAlarm)]
        public IStateProperty<bool> RainAlarm { get; protected set; }

        /// <summary>
        /// True if the actuator is in ice alert
        /// </summary>
        [Attributes.Loggable, Attributes.Settable, Attributes.IsFromInput]
        [Attributes.ActuationMode(ActuationModes.IceAlarm)]
        public IStateProperty<bool> IceAlarm { get; protected set; }

        /// <summary>
        /// Starts the raising of the venetian
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.VenetianUpDown)]
        public virtual void Up() { }

        /// <summary>
        /// Starts the lowering of the venetian
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.VenetianUpDown)]
        public virtual void Down() { }

        /// <summary>
        /// Stop the venetian movement
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.VenetianUpDown)]
        public virtual void StopMovement() { }

        /// <summary>
        /// Same as StopMovement()
        /// </summary>
        public void Stop() => StopMovement();

        /// <summary>
        /// Raises the pitching 
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.LamellaeUpDown)]
        public virtual void LamellaeStepUp() { }

        /// <summary>
        /// Same of LamellaeStepUp
        /// </summary>
        public void StepUp() => LamellaeStepUp();

        /// <summary>
        /// Lowers the pitching
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.LamellaeUpDown)]
        public virtual void LamellaeStepDown() { }

        /// <summary>
        /// Same of LamellaeStepDown
        /// </summary>
        public void StepDown() => LamellaeStepDown();

        /// <summary>
        /// Open or Close the venetian to the given percentage
        /// </summary>
        /// <param name="v">percentage</param>
        [Attributes.Actionable]
        [Attributes.Range(0, 1), Attributes.AssociatedProperty("Position")]
        [Attributes.ActuationMode(ActuationModes.VenetianPosition)]
        public virtual void GoToLiftPosition(float v) { }

        /// <summary>
        /// Sets the pitching to the given percentage
        /// </summary>
        /// <param name="v">percentage</param>
        [Attributes.Actionable]
        [Attributes.Range(0, 1), Attributes.AssociatedProperty("LamellaePosition")]
        [Attributes.ActuationMode(ActuationModes.LamellaePosition)]
        public virtual void GoToTiltPosition(float v) { }

        /// <summary>
        /// Activates priority
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.PriorityUpDown)]
        public virtual void PriorityUp() { }

        /// <summary>
        /// Deactivates priority
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.PriorityUpDown)]
        public virtual void PriorityDown() { }

        /// <summary>
        /// Deactivates priority setting
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.PriorityUpDown)]
        public virtual void PriorityUpDownNotSet() { }

        /// <summary>
        /// Same of PriorityUpDownNotSet
        /// </summary>
        public void PriorityNotSet() => PriorityUpDownNotSet();

        /// <summary>
        /// Sets the up-down priority control
        /// </summary>
        /// <param name="v">true if control is priority</param>
        [Attributes.AssociatedProperty("ForceUpDownControl")]
        [Attributes.ActuationMode(ActuationModes.PriorityUpDown)]
        public virtual void SetUpDownForceControl(bool v) { }

        /// <summary>
        /// Sets the up-down priority direction
        /// </summary>
        /// <param name="v"><see cref="UpDown.Up"/> or <see cref="UpDown.Down"/></param>
        [Attributes.AssociatedProperty("ForceUpDownDirection")]
        [Attributes.ActuationMode(ActuationModes.PriorityUpDown)]
        public virtual void SetForceUpDownDirection(UpDown v) { }

        /// <summary>
        /// Locks device
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.Lock)]
        public virtual void Lock() { }
        
        /// <summary>
        /// Unlocks device
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.Lock)]
        public virtual void Unlock() { }

        /// <summary>
        /// Activates wind alert
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.WindAlarm)]
        public virtual void SetWindAlarm() { }

        /// <summary>
        /// Deactivates wind alert
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.WindAlarm)]
        public virtual void ResetWindAlarm() { }

        /// <summary>
        /// Activates ice alert
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.IceAlarm)]
        public virtual void SetIceAlarm() { }
        /// <summary>
        /// Deactivates ice alert
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.IceAlarm)]
        public virtual void ResetIceAlarm() { }

        /// <summary>
        /// Activates rain alert
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.RainAlarm)]
        public virtual void SetRainAlarm() { }

        /// <summary>
        /// Deactivates rain alert
        /// </summary>
        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.RainAlarm)]
        public virtual void ResetRainAlarm() { }

        
        /// <summary>
        /// Ctor
        /// </summary>
        public VenetianZigbeeActuatorChannel():base()
        {
            Position = new StateProperty<float>(this, "Position", GoToLiftPosition);
            LamellaePosition = new StateProperty<float>(this, "LamellaePosition", GoToTiltPosition);
            IsMoving = new StateProperty<bool>(this, "IsMoving", new Dictionary<bool, System.Action>() { { true, () => { } }, { false, StopMovement } });
            MovingDirection = new StateProperty<UpDown>(this, "MovingDirection", new Dictionary<UpDown, System.Action>() { { UpDown.Up, Up }, { UpDown.Down, Down } });
            IsLocked = new StateProperty<bool>(this, "IsLocked", new Dictionary<bool, System.Action>() { { true, Lock }, { false, Unlock } });
            ForceUpDownControl = new StateProperty<bool>(this, "ForceUpDownControl", SetUpDownForceControl);
        ForceUpDownDirection = new StateProperty<UpDown>(this, "ForceUpDownDirection", SetForceUpDownDirection);
            WindAlarm = new StateProperty<bool>(this, "WindAlarm", new Dictionary<bool, System.Action>() { { true, SetWindAlarm }, { false, ResetWindAlarm } });
            RainAlarm = new StateProperty<bool>(this, "RainAlarm", new Dictionary<bool, System.Action>() { { true, SetRainAlarm }, { false, ResetRainAlarm } });
            IceAlarm = new StateProperty<bool>(this, "IceAlarm", new Dictionary<bool, System.Action>() { { true, SetIceAlarm }, { false, ResetIceAlarm } });
        }
    }
}
