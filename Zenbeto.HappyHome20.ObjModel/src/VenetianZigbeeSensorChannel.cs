/*
 * Models a Zigbee venetian-blind sensor channel as observable state properties for lift and tilt
 * position, motion, direction and forced priority movement, each linked in the constructor to a
 * virtual, empty command. The structure matches the KNX sensor channel, but the properties name no
 * dependent objects. ToActuator produces a virtual Zigbee actuator channel that carries over the
 * mode map.
 */
using Zenbeto.HappyHome20.Attributes;
using System;
using System.Collections.Generic;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [TSInclude]
    public class VenetianZigbeeSensorChannel : ZigbeeSensorChannel,
        IVenetianPositionSensor,
        IShutterPositionSensor,
        ILamellaePositionSensor,
        IVenetianUpDownSensor,
        IShutterUpDownSensor,
        ILockSensor,
        IPriorityUpDownSensor,
        ILamellaeUpDownSensor
    {
        /// <summary>
        /// Unlike the KNX channels, none of these properties carries DependantComObjs. Range, unit,
        /// decimals and modes are otherwise the same, with positions stored as fractions from 0 to
        /// 1.
        /// </summary>
        [Range(0, 1)]
        [Decimals(2)]
        [Unit("%")]
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.VenetianPosition)]
        public IStateProperty<float> Position { get; protected set; }

        [Range(0, 1)]
        [Decimals(2)]
        [Unit("%")]
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.LamellaePosition)]
        public IStateProperty<float> LamellaePosition { get; protected set; }

        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.VenetianUpDown)]
        public IStateProperty<Boolean> IsMoving { get; protected set; }

        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.VenetianUpDown)]
        public IStateProperty<UpDown> MovingDirection { get; protected set; }

        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.PriorityUpDown)]
        public IStateProperty<Boolean> ForceUpDownControl { get; protected set; }

        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.PriorityUpDown)]
        public IStateProperty<UpDown> ForceUpDownDirection { get; protected set; }

        [Actionable]
        [ActuationMode(ActuationModes.VenetianUpDown)]
        public virtual void Up()
        { }

        [Actionable]
        [ActuationMode(ActuationModes.VenetianUpDown)]
        public virtual void Down()
        { }

        /// <summary>
        /// SetMoving is the one-argument callback behind IsMoving and receives both true and false
        /// values.
        /// </summary>
        [AssociatedProperty(nameof(IsMoving))]
        [ActuationMode(ActuationModes.VenetianUpDown)]
        public virtual void SetMoving(Boolean v)
        { }

        /// <summary>
        /// StopMovement is marked Actionable but is not wired to any property in this class, so it
        /// runs only when called directly.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.VenetianUpDown)]
        public virtual void StopMovement()
        { }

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

        [AssociatedProperty(nameof(ForceUpDownControl))]
        [ActuationMode(ActuationModes.PriorityUpDown)]
        public virtual void SetUpDownForceControl(Boolean v)
        { }

        [AssociatedProperty(nameof(ForceUpDownDirection))]
        [ActuationMode(ActuationModes.PriorityUpDown)]
        public virtual void SetForceUpDownDirection(UpDown v)
        { }

        /// <summary>
        /// Each property takes this instance as owner and its nameof name. Only MovingDirection
        /// uses a value-to-action map, with entries for Up and Down.
        /// </summary>
        public VenetianZigbeeSensorChannel()
        {
            Position = new StateProperty<float>(this, nameof(Position), GoToLiftPosition);
            LamellaePosition = new StateProperty<float>(this, nameof(LamellaePosition), GoToTiltPosition);
            IsMoving = new StateProperty<Boolean>(this, nameof(IsMoving), SetMoving);
            MovingDirection = new StateProperty<UpDown>(this, nameof(MovingDirection), new Dictionary<UpDown, System.Action>
            {
                [UpDown.Up] = Up,
                [UpDown.Down] = Down
            });
            ForceUpDownControl = new StateProperty<Boolean>(this, nameof(ForceUpDownControl), SetUpDownForceControl);
            ForceUpDownDirection = new StateProperty<UpDown>(this, nameof(ForceUpDownDirection), SetForceUpDownDirection);
        }

        /// <summary>
        /// ToActuator builds a VenetianZigbeeActuatorChannel marked IsVirtual and gives it this
        /// sensor's ActuationModesMap. Its state properties come from the actuator's own
        /// constructor.
        /// </summary>
        public VenetianZigbeeActuatorChannel ToActuator() =>
            new VenetianZigbeeActuatorChannel
            {
                ActuationModesMap = ActuationModesMap,
                IsVirtual = true
            };
    }
}
