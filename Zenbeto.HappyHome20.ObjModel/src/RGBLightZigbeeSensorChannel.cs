/*
 * Describes the sensor side of a Zigbee RGB light as state properties grouped by actuation mode,
 * with fewer actions than the actuator channel. Some properties are linked to setter methods or
 * true/false action maps, while the others only hold values. ToActuator builds a virtual actuator
 * channel that shares this sensor's actuation mode map.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
	[TSInclude]
	public class RGBLightZigbeeSensorChannel : ZigbeeSensorChannel,
		IRGBSensor,
		IOnOffSensor,
		IDimmingValueSensor,
		IDimmingUpDownSensor,
		ITimedSensor,
		IDelayedSensor,
		ILockSensor,
		IPriorityOnOffSensor
	{
		#region RGB

		/// <summary>
		/// Not Settable here, and the constructor gives it no callback, unlike the actuator's HSV,
		/// which is bound to SetHSV.
		/// </summary>
		[ActuationMode(ActuationModes.RGB)]
		[IsBinding]
		public IStateProperty<HSV> HSV { get; protected set; }

		#endregion

		#region OnOff

		/// <summary>
		/// The constructor maps true to On and false to Off; Toggle has no map entry.
		/// </summary>
		[ActuationMode(ActuationModes.OnOff)]
		[Loggable]
		[Settable]
		public IStateProperty<bool> OnOff { get; protected set; }

		[ActuationMode(ActuationModes.OnOff)]
		[Actionable]
		public virtual void On() { }
		
		[ActuationMode(ActuationModes.OnOff)]
		[Actionable]
		public virtual void Off() { }
		
		[ActuationMode(ActuationModes.OnOff)]
		[Actionable]
		public virtual void Toggle() { }

		#endregion

		#region DimmingValue

		[ActuationMode(ActuationModes.DimmingValue)]
		[Loggable]
		[Settable]
		[Unit("%")]
		[Range(0.0f, 1.0f)]
		[Decimals(2)]
		public IStateProperty<float> DimmingValue { get; protected set; }

		[ActuationMode(ActuationModes.DimmingValue)]
		[Actionable]
		[AssociatedProperty(nameof(DimmingValue))]
		[Range(0.0f, 1.0f)]
		public virtual void DimTo(float value) { }

		#endregion

		#region DimmingUpDown

		[ActuationMode(ActuationModes.DimmingUpDown)]
		[IsBinding]
		[Loggable, InternalUse]
		public IStateProperty<int> LastDimmingStep { get; protected set; }

		#endregion

		#region Timed

		/// <summary>
		/// IsTimingActive and IsDelayedActive are created without action maps, so on the sensor
		/// they only hold values.
		/// </summary>
		[ActuationMode(ActuationModes.Timed)]
		[Loggable]
		[IsBinding]
		public IStateProperty<bool> IsTimingActive { get; protected set; }

		#endregion

		#region Delayed

		[ActuationMode(ActuationModes.Delayed)]
		[IsBinding]
		[Loggable]
		public IStateProperty<bool> IsDelayedActive { get; protected set; }

		#endregion

		#region PriorityOnOff

		[ActuationMode(ActuationModes.PriorityOnOff)]
		[Loggable]
		[Settable]
		[IsBinding]
		public IStateProperty<bool> ForceValue { get; protected set; }

		[ActuationMode(ActuationModes.PriorityOnOff)]
		[Loggable]
		[Settable]
		[IsBinding]
		public IStateProperty<bool> ForceControl { get; protected set; }

		/// <summary>
		/// Bound to ForceValue in the constructor; like SetForceControl it carries no Actionable
		/// marker.
		/// </summary>
		[ActuationMode(ActuationModes.PriorityOnOff)]
		[AssociatedProperty(nameof(ForceValue))]
		public virtual void SetForceValue(bool v) { }

		[ActuationMode(ActuationModes.PriorityOnOff)]
		[AssociatedProperty(nameof(ForceControl))]
		public virtual void SetForceControl(bool v) { }

        #endregion

        #region Constructors

        /// <summary>
        /// Delegates are made from virtual methods on this instance, so overrides in subclasses
        /// receive the calls.
        /// </summary>
        public RGBLightZigbeeSensorChannel()
        {
			HSV = new StateProperty<ObjModel.HSV>(this, nameof(HSV));
			OnOff = new StateProperty<bool>(this, nameof(OnOff), new System.Collections.Generic.Dictionary<bool, System.Action>()
			{
				{ true, On },
				{ false, Off }
			});
			DimmingValue = new StateProperty<float>(this, nameof(DimmingValue), DimTo);
			LastDimmingStep = new StateProperty<int>(this, nameof(LastDimmingStep));
			IsTimingActive = new StateProperty<bool>(this, nameof(IsTimingActive));
			IsDelayedActive = new StateProperty<bool>(this, nameof(IsDelayedActive));
			ForceValue = new StateProperty<bool>(this, nameof(ForceValue), SetForceValue);
			ForceControl = new StateProperty<bool>(this, nameof(ForceControl), SetForceControl);
		}

        /// <summary>
        /// The new actuator takes this sensor's ActuationModesMap and is flagged IsVirtual; its
        /// state properties are the fresh ones created by the actuator's own constructor, not this
        /// sensor's current values.
        /// </summary>
        public RGBLightZigbeeActuatorChannel ToActuator() => new RGBLightZigbeeActuatorChannel()
        {
			ActuationModesMap = ActuationModesMap,
			IsVirtual = true,
		};

        #endregion
	}
}
