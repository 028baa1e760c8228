/*
 * Models a KNX shutter actuator channel as a set of state properties plus the action methods
 * behind them. Attributes on each property record its actuation mode, its bounds and the KNX
 * communication objects it depends on. The constructor creates one StateProperty per property and
 * passes it either a method that takes the new value or a dictionary from each value to a
 * parameterless action. Every action body in this class is empty and virtual, so any effect on a
 * device has to come from an override.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class ShutterKNXActuatorChannel : KNXActuatorChannel, IShutterPosition, IShutterUpDown, ILock, IPriorityUpDown, IWindAlarm, IRainAlarm, IIceAlarm
    {
        #region Actuation Modes

        #region Shutter position
        /// <summary>
        /// The 0 to 1 range matches the Range on GoToLiftPosition, which the constructor passes in
        /// as this property's handler. "MoveValue" is a literal string, so the compiler cannot
        /// check it against any communication object name.
        /// </summary>
        [Range(0, 1)]
        [Decimals(2)]
        [Unit("%")]
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.ShutterPosition)]
        [DependantComObjs("MoveValue")]
        public IStateProperty<float> Position { get; protected set; }
        #endregion

        #region Shutter Up Down

        /// <summary>
        /// Its dependant object is the literal "Moving", while MovingDirection below uses
        /// nameof(UpDown), which produces the type name "UpDown" as plain text.
        /// </summary>
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.ShutterUpDown)]
        [DependantComObjs("Moving")]
        public IStateProperty<bool> IsMoving { get; protected set; }

        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.ShutterUpDown)]
        [DependantComObjs(nameof(UpDown))]
        public IStateProperty<UpDown> MovingDirection { get; protected set; }

        #endregion

        #region Lock

        /// <summary>
        /// nameof(Lock) produces the method name "Lock", so renaming the Lock method would also
        /// change this dependant object key. Unlike the other settable properties, this one carries
        /// no IsBinding.
        /// </summary>
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.Lock)]
        [DependantComObjs(nameof(Lock))]
        public IStateProperty<bool> IsLocked { get; protected set; }

        #endregion

        #region PriorityUpDown

        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.PriorityUpDown)]
        [DependantComObjs("PriorityUpDown")]
        public IStateProperty<UpDown> ForceUpDownDirection { get; protected set; }

        /// <summary>
        /// Returns the same object as ForceUpDownDirection rather than a second state, so reads and
        /// writes through either name reach the same value.
        /// </summary>
        public IStateProperty<UpDown> ForceValue { get => ForceUpDownDirection; }

        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.PriorityUpDown)]
        [DependantComObjs("PriorityUpDown")]
        public IStateProperty<bool> ForceUpDownControl { get; protected set; }

        /// <summary>
        /// Aliases ForceUpDownControl in the same way that ForceValue aliases ForceUpDownDirection.
        /// </summary>
        public IStateProperty<bool> ForceControl { get => ForceUpDownControl; }

        #endregion

        #region WindAlarm

        /// <summary>
        /// The three alarm properties carry IsFromInput where the movement properties carry
        /// IsBinding.
        /// </summary>
        [Loggable]
        [Settable]
        [IsFromInput]
        [ActuationMode(ActuationModes.WindAlarm)]
        [DependantComObjs(nameof(WindAlarm))]
        public IStateProperty<bool> WindAlarm { get; protected set; }

        #endregion

        #region RainAlarm

        [Loggable]
        [Settable]
        [IsFromInput]
        [ActuationMode(ActuationModes.RainAlarm)]
        [DependantComObjs(nameof(RainAlarm))]
        public IStateProperty<bool> RainAlarm { get; protected set; }

        #endregion

        #region IceAlarm

        [Loggable]
        [Settable]
        [IsFromInput]
        [ActuationMode(ActuationModes.IceAlarm)]
        [DependantComObjs(nameof(IceAlarm))]
        public IStateProperty<bool> IceAlarm { get; protected set; }

        #endregion

        #endregion

        #region Actions

        /// <summary>
        /// Up, Down and StopMovement are the actions the constructor registers for MovingDirection
        /// and IsMoving, so overriding them changes what setting those properties triggers.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.ShutterUpDown)]
        public virtual void Up()
        {
        }

        [Actionable]
        [ActuationMode(ActuationModes.ShutterUpDown)]
        public virtual void Down()
        {
        }

        [Actionable]
        [ActuationMode(ActuationModes.ShutterUpDown)]
        public virtual void StopMovement()
        {
        }
        /// <summary>
        /// Forwards to StopMovement, so an override of StopMovement covers both names.
        /// </summary>
        public void Stop() => StopMovement();
        #endregion

        /// <summary>
        /// The constructor registers none of the three Priority actions with a StateProperty.
        /// ForceUpDownDirection uses SetForceUpDownDirection as its handler instead.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.PriorityUpDown)]
        public virtual void PriorityUp()
        {
        }

        [Actionable]
        [ActuationMode(ActuationModes.PriorityUpDown)]
        public virtual void PriorityDown()
        {
        }

        [Actionable]
        [ActuationMode(ActuationModes.PriorityUpDown)]
        public virtual void PriorityUpDownNotSet()
        {
        }

        /// <summary>
        /// Same forwarding pattern as Stop.
        /// </summary>
        public void PriorityNotSet() => PriorityUpDownNotSet();

        /// <summary>
        /// Receives the new boolean directly because the constructor passes it as
        /// ForceUpDownControl's handler.
        /// </summary>
        [AssociatedProperty(nameof(ForceUpDownControl))]
        [ActuationMode(ActuationModes.PriorityUpDown)]
        public virtual void SetUpDownForceControl(bool v)
        {
        }

        [AssociatedProperty(nameof(ForceUpDownDirection))]
        [ActuationMode(ActuationModes.PriorityUpDown)]
        public virtual void SetForceUpDownDirection(UpDown v)
        {
        }

        #region Lock

        [Actionable]
        [ActuationMode(ActuationModes.Lock)]
        public virtual void Lock()
        {
        }

        [Actionable]
        [ActuationMode(ActuationModes.Lock)]
        public virtual void Unlock()
        {
        }

        #endregion Lock

        /// <summary>
        /// Handler for Position. The constructor passes it as a method group, so every float
        /// written to Position is routed here.
        /// </summary>
        [Actionable]
        [Range(0, 1)]
        [AssociatedProperty(nameof(Position))]
        [ActuationMode(ActuationModes.ShutterPosition)]
        public virtual void GoToLiftPosition(float v)
        {
        }
        #region WindAlarm

        [Actionable]
        [ActuationMode(ActuationModes.WindAlarm)]
        public virtual void SetWindAlarm()
        {
        }

        [Actionable]
        [ActuationMode(ActuationModes.WindAlarm)]
        public virtual void ResetWindAlarm()
        {
        }

        #endregion

        #region IceAlarm
        [Actionable]
        [ActuationMode(ActuationModes.IceAlarm)]
        public virtual void SetIceAlarm()
        {
        }

        [Actionable]
        [ActuationMode(ActuationModes.IceAlarm)]
        public virtual void ResetIceAlarm()
        {
        }

        #endregion

        #region RainAlarm

        [Actionable]
        [ActuationMode(ActuationModes.RainAlarm)]
        public virtual void SetRainAlarm()
        {
        }

        [Actionable]
        [ActuationMode(ActuationModes.RainAlarm)]
        public virtual void ResetRainAlarm()
        {
        }

        #endregion

        public ShutterKNXActuatorChannel() : base()
        {
            // Position is the only property in this class that forwards a float, so it uses a
            // value-taking handler rather than a lookup table.
            Position = new StateProperty<float>(this, nameof(Position), GoToLiftPosition);

            // The true entry is an empty lambda, so setting IsMoving to true runs nothing, while
            // setting it to false calls StopMovement.
            IsMoving = new StateProperty<bool>(this, nameof(IsMoving), new Dictionary<bool, System.Action>{
                { true, () => {} },
                { false, StopMovement }
            });

            // The table has entries only for Up and Down, and each value maps to the action with
            // the same name.
            MovingDirection = new StateProperty<UpDown>(this, nameof(MovingDirection), new Dictionary<UpDown, System.Action>{
                { UpDown.Up, Up },
                { UpDown.Down, Down }
            });

            IsLocked = new StateProperty<bool>(this, nameof(IsLocked), new Dictionary<bool, System.Action> {
                { true, Lock },
                { false, Unlock }
            });

            // These two forward the value itself rather than choosing an action from a table, so
            // the handler receives the UpDown or bool that was set.
            ForceUpDownDirection = new StateProperty<UpDown>(this, nameof(ForceUpDownDirection), SetForceUpDownDirection);
            ForceUpDownControl = new StateProperty<bool>(this, nameof(ForceUpDownControl), SetUpDownForceControl);

            // Each alarm follows the same mapping: true calls its Set method and false calls its
            // Reset method.
            WindAlarm = new StateProperty<bool>(this, nameof(WindAlarm), new Dictionary<bool, System.Action>
            {
                { true, SetWindAlarm },
                { false, ResetWindAlarm }
            });

            RainAlarm = new StateProperty<bool>(this, nameof(RainAlarm), new Dictionary<bool, System.Action> {
                { true, SetRainAlarm },
                { false, ResetRainAlarm }
            });

            IceAlarm = new StateProperty<bool>(this, nameof(IceAlarm), new Dictionary<bool, System.Action>
            {
                { true, SetIceAlarm },
                { false, ResetIceAlarm }
            });
        }

    }
}
