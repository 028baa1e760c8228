/*
 * Models a Zigbee shutter sensor channel with position, movement and priority state but none of
 * the lock or alarm members the actuator channels declare. Its constructor wires each
 * StateProperty to an empty virtual method. ToActuator builds a virtual Zigbee actuator channel
 * that takes over this sensor's actuation mode map.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class ShutterZigbeeSensorChannel : ZigbeeSensorChannel,
        IShutterPositionSensor,
        IShutterUpDownSensor,
        ILockSensor,
        IPriorityUpDownSensor
    {
        #region Actuation Modes

        #region Shutter position
        /// <summary>
        /// The constructor wires this property to GoToLiftPosition, whose Range matches it.
        /// </summary>
        [Range(0, 1)]
        [Decimals(2)]
        [Unit("%")]
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.ShutterPosition)]
        public IStateProperty<float> Position { get; protected set; }
        #endregion

        #region Shutter Up Down

        /// <summary>
        /// Unlike the actuator channels, this property gets SetMoving as a value handler, so both
        /// true and false reach one method.
        /// </summary>
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.ShutterUpDown)]
        public IStateProperty<bool> IsMoving { get; protected set; }

        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.ShutterUpDown)]
        public IStateProperty<UpDown> MovingDirection { get; protected set; }

        #endregion

        #region PriorityUpDown

        /// <summary>
        /// Only the Direction and Control pair is declared here, with no ForceValue or ForceControl
        /// aliases.
        /// </summary>
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.PriorityUpDown)]
        public IStateProperty<UpDown> ForceUpDownDirection { get; protected set; }

        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.PriorityUpDown)]
        public IStateProperty<bool> ForceUpDownControl { get; protected set; }

        #endregion

        #endregion

        #region Actions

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

        /// <summary>
        /// The constructor passes this as IsMoving's handler, so it receives the new boolean.
        /// </summary>
        [AssociatedProperty(nameof(IsMoving))]
        [ActuationMode(ActuationModes.ShutterUpDown)]
        public virtual void SetMoving(bool v)
        {
        }

        /// <summary>
        /// StopMovement is declared but never registered with any StateProperty in this class.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.ShutterUpDown)]
        public virtual void StopMovement()
        {
        }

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

        [Actionable]
        [Range(0, 1)]
        [AssociatedProperty(nameof(Position))]
        [ActuationMode(ActuationModes.ShutterPosition)]
        public virtual void GoToLiftPosition(float v)
        {
        }

        #endregion

        public ShutterZigbeeSensorChannel() : base()
        {
            Position = new StateProperty<float>(this, nameof(Position), GoToLiftPosition);

            // Passing SetMoving as a value handler differs from the table the actuator channels
            // use for IsMoving.
            IsMoving = new StateProperty<bool>(this, nameof(IsMoving), SetMoving);

            MovingDirection = new StateProperty<UpDown>(this, nameof(MovingDirection), new Dictionary<UpDown, System.Action>{
                { UpDown.Up, Up },
                { UpDown.Down, Down }
            });

            ForceUpDownDirection = new StateProperty<UpDown>(this, nameof(ForceUpDownDirection), SetForceUpDownDirection);
            ForceUpDownControl = new StateProperty<bool>(this, nameof(ForceUpDownControl), SetUpDownForceControl);
        }

        /// <summary>
        /// The object initializer runs after the actuator's own constructor, so the new channel
        /// keeps its freshly created state properties. Only ActuationModesMap and IsVirtual are set
        /// from here, and no current Position or movement values are carried over.
        /// </summary>
        public ShutterZigbeeActuatorChannel ToActuator()
        {
            return new ShutterZigbeeActuatorChannel{
                ActuationModesMap = this.ActuationModesMap,
                IsVirtual = true
            };
        }
    }

}
