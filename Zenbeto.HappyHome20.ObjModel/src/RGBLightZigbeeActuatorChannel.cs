/*
 * Models a Zigbee RGB light channel as typed state properties and actions, grouped by actuation
 * mode, with attributes marking what is settable, actionable, loggable or internal. The
 * constructor creates every state property with this channel as owner and links most of them to
 * the action that changes them. That link is either one method taking the new value or a map from
 * true and false to two parameterless methods. Action bodies are empty here, so any device
 * behaviour comes from subclasses that override them.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
	[TSInclude]
	public class RGBLightZigbeeActuatorChannel : ZigbeeActuatorChannel,
		IRGB,
		IOnOff,
		IDimmingValue,
		IDimmingUpDown,
		ITimed,
		IDelayed,
		ILock,
		IPriorityOnOff
	{
		#region RGB

		/// <summary>
		/// Linked in the constructor to SetHSV(HSV), and that method's AssociatedProperty names
		/// this property back, so the two point at each other.
		/// </summary>
		[ActuationMode(ActuationModes.RGB)]
		[Settable, IsBinding]
		public IStateProperty<HSV> HSV { get; protected set; }

		/// <summary>
		/// Created in the constructor without a callback, so it only holds whatever value other
		/// code stores in it.
		/// </summary>
		[ActuationMode(ActuationModes.RGB)]
		[Loggable, InternalUse]
		public IStateProperty<HSV> LastHSVValue { get; protected set; }

		[ActuationMode(ActuationModes.RGB)]
		[Actionable, AssociatedProperty(nameof(HSV))]
		public virtual void SetHSV(HSV hsv) { }

		/// <summary>
		/// Wraps the three components into one HSV and forwards it to the one-argument overload, so
		/// overriding SetHSV(HSV) covers both. For example, SetHSV(120, 1, 0.5) becomes SetHSV(new
		/// HSV { H = 120, S = 1, V = 0.5 }).
		/// </summary>
		[ActuationMode(ActuationModes.RGB)]
		[Actionable, Range(0.0, 360.0)]
		public virtual void SetHSV(double h, double s, double v) => SetHSV(new HSV() { H = h, S = s, V = v });

		#endregion

		#region OnOff

		[ActuationMode(ActuationModes.OnOff)]
		[Loggable, Settable]
		public IStateProperty<bool> OnOff { get; protected set; }

		/// <summary>
		/// On and Off are the true and false entries of the OnOff map built in the constructor.
		/// </summary>
		[ActuationMode(ActuationModes.OnOff)]
		[Actionable]
		public virtual void On() { }
		
		[ActuationMode(ActuationModes.OnOff)]
		[Actionable]
		public virtual void Off() { }
		
		/// <summary>
		/// Toggle is not in the OnOff map, so it is reached only as a direct action.
		/// </summary>
		[ActuationMode(ActuationModes.OnOff)]
		[Actionable]
		public virtual void Toggle() { }

		#endregion

		#region DimmingValue

		[ActuationMode(ActuationModes.DimmingValue)]
		[Loggable, Settable]
		[Unit("%")]
		[Range(0.0f, 1.0f)]
		[Decimals(2)]
		public IStateProperty<float> DimmingValue { get; protected set; }

		/// <summary>
		/// Callback for DimmingValue, taking a fraction from 0 to 1, so 0.5 means half brightness
		/// even though the unit is shown as "%".
		/// </summary>
		[ActuationMode(ActuationModes.DimmingValue)]
		[Actionable]
		[AssociatedProperty(nameof(DimmingValue))]
		[Range(0.0f, 1.0f)]
		public virtual void DimTo(float value) { }

		#endregion

		#region DimmingUpDown

		/// <summary>
		/// Tagged with the DimmingValue mode although it sits among the up/down members, and
		/// created without a callback.
		/// </summary>
		[ActuationMode(ActuationModes.DimmingValue)]
		[Loggable, InternalUse]
		[Range(0.0f, 1.0f), Unit("%")]
		public IStateProperty<float> LastDimmingValue { get; protected set; }

		[ActuationMode(ActuationModes.DimmingUpDown)]
		[Loggable, InternalUse]
		[IsBinding]
		public IStateProperty<int> LastDimmingStep { get; protected set; }

		[ActuationMode(ActuationModes.DimmingUpDown)]
		[Actionable]
		public virtual void StepUp() { }

		/// <summary>
		/// Takes whole percentages from -100 to 100, unlike the 0 to 1 fraction used by DimTo and
		/// DimmingValue.
		/// </summary>
		[ActuationMode(ActuationModes.DimmingUpDown)]
		[Actionable]
		[Range(-100, 100)]
		public virtual void StepPercent(int percent) { }

		[ActuationMode(ActuationModes.DimmingUpDown)]
		[Actionable]
		public virtual void StepDown() { }

		[ActuationMode(ActuationModes.DimmingUpDown)]
		[Actionable]
		public virtual void MoveUp() { }

		[ActuationMode(ActuationModes.DimmingUpDown)]
		[Actionable]
		public virtual void MoveDown() { }

		[ActuationMode(ActuationModes.DimmingUpDown)]
		[Actionable]
		public virtual void Stop() { }

		#endregion

		#region Timed

		[ActuationMode(ActuationModes.Timed)]
		[Loggable, Settable]
		[IsBinding]
		public IStateProperty<bool> IsTimingActive { get; protected set; }

		/// <summary>
		/// StartTiming and StopTiming are the true and false entries of the IsTimingActive map;
		/// ToggleTiming below is not in it.
		/// </summary>
		[ActuationMode(ActuationModes.Timed)]
		[Actionable]
		public virtual void StartTiming() { }

		[ActuationMode(ActuationModes.Timed)]
		[Actionable]
		public virtual void StopTiming() { }

		[ActuationMode(ActuationModes.Timed)]
		[Actionable]
		public virtual void ToggleTiming() { }

		#endregion

		#region Delayed

		[ActuationMode(ActuationModes.Delayed)]
		[Loggable, Settable]
		[IsBinding]
		public IStateProperty<bool> IsDelayedActive { get; protected set; }

		/// <summary>
		/// DelayedOn and DelayedOff back the IsDelayedActive map; DelayedToggle is not in it.
		/// </summary>
		[ActuationMode(ActuationModes.Delayed)]
		[Actionable]
		public virtual void DelayedOn() { }

		[ActuationMode(ActuationModes.Delayed)]
		[Actionable]
		public virtual void DelayedOff() { }

		[ActuationMode(ActuationModes.Delayed)]
		[Actionable]
		public virtual void DelayedToggle() { }

		#endregion

		#region PriorityOnOff

		/// <summary>
		/// ForceValue and ForceControl each get a single-argument setter in the constructor rather
		/// than a true/false map of actions.
		/// </summary>
		[ActuationMode(ActuationModes.PriorityOnOff)]
		[Loggable, Settable]
		[IsBinding]
		public IStateProperty<bool> ForceValue { get; protected set; }

		[ActuationMode(ActuationModes.PriorityOnOff)]
		[Loggable, Settable]
		[IsBinding]
		public IStateProperty<bool> ForceControl { get; protected set; }

		/// <summary>
		/// PriorityOn, PriorityOff and PriorityNotSet are not linked to either priority property in
		/// the constructor.
		/// </summary>
		[ActuationMode(ActuationModes.PriorityOnOff)]
		[Actionable]
		public virtual void PriorityOn() { }

		[ActuationMode(ActuationModes.PriorityOnOff)]
		[Actionable]
		public virtual void PriorityOff() { }

		[ActuationMode(ActuationModes.PriorityOnOff)]
		[Actionable]
		public virtual void PriorityNotSet() { }

		/// <summary>
		/// Has no Actionable marker, unlike the priority actions above; it is reached as the setter
		/// bound to ForceValue.
		/// </summary>
		[ActuationMode(ActuationModes.PriorityOnOff)]
		[AssociatedProperty(nameof(ForceValue))]
		public virtual void SetForceValue(bool v) { }

		[ActuationMode(ActuationModes.PriorityOnOff)]
		[AssociatedProperty(nameof(ForceControl))]
		public virtual void SetForceControl(bool v) { }

		#endregion

		#region InterLock

		/// <summary>
		/// The constructor maps true to Lock and false to Unlock.
		/// </summary>
		[ActuationMode(ActuationModes.Lock)]
		[Loggable, Settable]
		public IStateProperty<bool> IsLocked { get; protected set; }

		[ActuationMode(ActuationModes.Lock)]
		[Actionable]
		public virtual void Lock() { }

		[ActuationMode(ActuationModes.Lock)]
		[Actionable]
		public virtual void Unlock() { }

		#endregion

		#region Constructors

		/// <summary>
		/// Method groups such as On or SetHSV become delegates bound to this instance, so a
		/// subclass override of the virtual method is what the property calls.
		/// </summary>
		public RGBLightZigbeeActuatorChannel()
        {
			HSV = new StateProperty<ObjModel.HSV>(this, nameof(HSV), SetHSV);
			LastHSVValue = new StateProperty<ObjModel.HSV>(this, nameof(LastHSVValue));
			OnOff = new StateProperty<bool>(this, nameof(OnOff), new System.Collections.Generic.Dictionary<bool, System.Action>()
			{
				{ true, On },
				{ false, Off }
			});
			DimmingValue = new StateProperty<float>(this, nameof(DimmingValue), DimTo);
			LastDimmingValue = new StateProperty<float>(this, nameof(LastDimmingValue));
			LastDimmingStep = new StateProperty<int>(this, nameof(LastDimmingStep));
			IsTimingActive = new StateProperty<bool>(this, nameof(IsTimingActive), new System.Collections.Generic.Dictionary<bool, System.Action>()
			{
				{ true, StartTiming },
				{ false, StopTiming }
			});
			IsDelayedActive = new StateProperty<bool>(this, nameof(IsDelayedActive), new System.Collections.Generic.Dictionary<bool, System.Action>()
			{
				{ true, DelayedOn },
				{ false, DelayedOff }
			});
			IsLocked = new StateProperty<bool>(this, nameof(IsLocked), new System.Collections.Generic.Dictionary<bool, System.Action>()
			{
				{ true, Lock },
				{ false, Unlock }
			});
			ForceValue = new StateProperty<bool>(this, nameof(ForceValue), SetForceValue);
			ForceControl = new StateProperty<bool>(this, nameof(ForceControl), SetForceControl);
		}

		#endregion
	}
}
