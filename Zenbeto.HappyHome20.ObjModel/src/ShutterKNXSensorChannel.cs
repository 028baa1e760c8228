/*
 * Describes the sensor side of a KNX shutter channel: lift position, movement state and direction,
 * and priority up/down override. Each state property is tied by DependantComObjs to a named
 * communication object and, in the constructor, to the method or direction map that updates it.
 * ToActuator produces a virtual actuator channel that shares the same actuation mode map.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
	[TSInclude]
	public class ShutterKNXSensorChannel : KNXSensorChannel,
		IShutterPositionSensor,
		IShutterUpDownSensor,
		ILockSensor,
		IPriorityUpDownSensor
	{
		#region ShutterPosition

		/// <summary>
		/// Holds position as a fraction from 0 to 1, and GoToLiftPosition is its setter, so 0.25 is
		/// a quarter of the travel range.
		/// </summary>
		[ActuationMode(ActuationModes.ShutterPosition)]
		[IsBinding]
		[Settable]
		[Loggable]
		[Unit("%")]
		[Range(0.0f, 1.0f)]
		[Decimals(2)]
		[DependantComObjs("MoveValue")]
		public IStateProperty<float> Position { get; protected set; }

		[ActuationMode(ActuationModes.ShutterPosition)]
		[Actionable]
		[AssociatedProperty(nameof(Position))]
		[Range(0.0f, 1.0f)]
		public virtual void GoToLiftPosition(float v) { }

		#endregion

		#region ShutterUpDown
		
		/// <summary>
		/// Bound to SetMoving, which has no Actionable marker and is reached only through this
		/// property link.
		/// </summary>
		[ActuationMode(ActuationModes.ShutterUpDown)]
		[IsBinding]
		[Settable]
		[Loggable]
		[DependantComObjs("Moving")]
		public IStateProperty<bool> IsMoving { get; protected set; }
		
		/// <summary>
		/// The direction map has only two keys, UpDown.Up to Up and UpDown.Down to Down.
		/// </summary>
		[ActuationMode(ActuationModes.ShutterUpDown)]
		[IsBinding]
		[Settable]
		[Loggable]
		[DependantComObjs("UpDown")]
		public IStateProperty<UpDown> MovingDirection { get; protected set; }

		[ActuationMode(ActuationModes.ShutterUpDown)]
		[Actionable]
		public virtual void Up() { }
		
		[ActuationMode(ActuationModes.ShutterUpDown)]
		[Actionable]
		public virtual void Down() { }
		
		[ActuationMode(ActuationModes.ShutterUpDown)]
		[AssociatedProperty(nameof(IsMoving))]
		public virtual void SetMoving(bool v) { }
		
		/// <summary>
		/// StopMovement is not linked to any property in the constructor.
		/// </summary>
		[ActuationMode(ActuationModes.ShutterUpDown)]
		[Actionable]
		public virtual void StopMovement() { }

        #endregion

        #region PriorityUpDown
		
		/// <summary>
		/// Both priority properties name the same "PriorityUpDown" communication object, one for
		/// direction and one for control.
		/// </summary>
		[ActuationMode(ActuationModes.PriorityUpDown)]
		[IsBinding]
		[Settable]
		[Loggable]
		[DependantComObjs("PriorityUpDown")]
		public IStateProperty<UpDown> ForceUpDownDirection { get; protected set; }
		
		[ActuationMode(ActuationModes.PriorityUpDown)]
		[IsBinding]
		[Settable]
		[Loggable]
		[DependantComObjs("PriorityUpDown")]
		public IStateProperty<bool> ForceUpDownControl { get; protected set; }

		[ActuationMode(ActuationModes.PriorityUpDown)]
		[AssociatedProperty(nameof(ForceUpDownControl))]
        public virtual void SetUpDownForceControl(bool v) { }

		[ActuationMode(ActuationModes.PriorityUpDown)]
		[AssociatedProperty(nameof(ForceUpDownDirection))]
		public virtual void SetForceUpDownDirection(UpDown v) { }

        #endregion

        #region Constructors

        /// <summary>
        /// Each property gets its callback here as a delegate on this instance, so virtual
        /// overrides are the ones invoked.
        /// </summary>
        public ShutterKNXSensorChannel()
        {
			Position = new StateProperty<float>(this, nameof(Position), GoToLiftPosition);
			IsMoving = new StateProperty<bool>(this, nameof(IsMoving), SetMoving);
			MovingDirection = new StateProperty<UpDown>(this, nameof(MovingDirection), new System.Collections.Generic.Dictionary<UpDown, System.Action>()
			{
				{ UpDown.Up, Up },
				{ UpDown.Down, Down }
			});
			ForceUpDownDirection = new StateProperty<UpDown>(this, nameof(ForceUpDownDirection), SetForceUpDownDirection);
			ForceUpDownControl = new StateProperty<bool>(this, nameof(ForceUpDownControl), SetUpDownForceControl);
        }

        /// <summary>
        /// Copies only ActuationModesMap and IsVirtual = true; everything else comes from the
        /// actuator's constructor.
        /// </summary>
        public ShutterKNXActuatorChannel ToActuator() => new ShutterKNXActuatorChannel()
        {
			ActuationModesMap = ActuationModesMap,
			IsVirtual = true,
		};
        #endregion
    }
}
