/*
 * Declares device channel classes for the object model, each built on a bus-specific base channel
 * and a set of actuation-mode interfaces. Every piece of state is an IStateProperty<T> with a
 * protected setter, tagged with attributes for logging, settability, binding, range, unit and
 * actuation mode. Action methods are virtual and mostly empty here, so behaviour comes from
 * overrides. Each constructor creates every StateProperty<T>, passing the owning channel, the
 * property name as a string, and optionally either one setter method or a dictionary from values
 * to parameterless actions. These are the links between a property and the methods that act on it.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Sensor-side channel of a Zigbee remote controller that carries state for many actuation
    /// modes at once: on/off, timed, delayed, priority, dimming, shutter, venetian, lamellae,
    /// alarm, lux threshold, RGB, generic, presence and scene. Each property's ActuationMode
    /// attribute names the mode it belongs to. Several implemented interfaces (for example
    /// venetian, lux threshold and scene) have no property or method tagged with their mode in this
    /// class.
    /// </summary>
    [Zenbeto.HappyHome20.Attributes.TSInclude]
    public class RemoteControllerZigbeeSensorChannel : Zenbeto.HappyHome20.ObjModel.ZigbeeSensorChannel, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.IOnOffSensor, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.ITimedSensor, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.IDelayedSensor, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.IPriorityOnOffSensor, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.IDimmingUpDownSensor, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.IDimmingValueSensor, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.IShutterUpDownSensor, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.IShutterPositionSensor, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.IVenetianUpDownSensor, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.IVenetianPositionSensor, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.IPriorityUpDownSensor, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.ILamellaeUpDownSensor, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.ILamellaePositionSensor, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.IGenericAlarmSensor, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.ILuxThresholdSensor, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.IRGBSensor, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.IGenericSensor, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.IPresenceTriggerSensor, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.ISceneSensor
    {

        // Loggable, Settable and IsBinding, with no single setter. The constructor gives it a
        // value map instead: true runs On and false runs Off, so the two values reach two separate
        // actions.
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.Settable]
        [Zenbeto.HappyHome20.Attributes.IsBinding]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.OnOff)]
        public IStateProperty<bool> OnOff { get; protected set; }

        // Has no Settable attribute, and the constructor passes no callback, so no method of this
        // class is linked to it. The same holds for IsDelayedActive below.
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.IsBinding]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Timed)]
        public IStateProperty<bool> IsTimingActive { get; protected set; }

        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.IsBinding]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Delayed)]
        public IStateProperty<bool> IsDelayedActive { get; protected set; }

        // Forced value for the priority on/off mode. It is paired with ForceControl, and each of
        // the two has its own setter method, so the value and the control flag are set
        // independently.
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.Settable]
        [Zenbeto.HappyHome20.Attributes.IsBinding]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.PriorityOnOff)]
        public IStateProperty<bool> ForceValue { get; protected set; }

        // Control flag of the priority on/off pair. SetForceControl is its linked method, through
        // both the constructor and that method's AssociatedProperty attribute.
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.Settable]
        [Zenbeto.HappyHome20.Attributes.IsBinding]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.PriorityOnOff)]
        public IStateProperty<bool> ForceControl { get; protected set; }

        // The Range attribute bounds the value to 0..1, with two decimals and a "%" unit. DimTo
        // carries the same Range attribute and is the method passed to this property's
        // constructor.
        [Zenbeto.HappyHome20.Attributes.Range(0d, 1d)]
        [Zenbeto.HappyHome20.Attributes.Decimals(2)]
        [Zenbeto.HappyHome20.Attributes.Unit("%")]
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.Settable]
        [Zenbeto.HappyHome20.Attributes.IsBinding]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.DimmingValue)]
        public IStateProperty<float> DimmingValue { get; protected set; }

        // Tagged InternalUse and not Settable, with no callback. No method in this class carries
        // the DimmingUpDown mode, so nothing here writes or reacts to it.
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.InternalUse]
        [Zenbeto.HappyHome20.Attributes.IsBinding]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.DimmingUpDown)]
        public IStateProperty<int> LastDimmingStep { get; protected set; }

        // Read-only state for the generic alarm mode. It has no Settable attribute and no callback
        // in the constructor.
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.IsBinding]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.GenericAlarm)]
        public IStateProperty<bool> IsActive { get; protected set; }

        // Read-only presence state. Like IsActive, it gets only an owner and a name in the
        // constructor.
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.IsBinding]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.PresenceTrigger)]
        public IStateProperty<bool> IsOccupied { get; protected set; }

        // The only property in this class without the Loggable attribute and without Settable. Its
        // value is the model's HSV type rather than a primitive.
        [Zenbeto.HappyHome20.Attributes.IsBinding]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.RGB)]
        public IStateProperty<Zenbeto.HappyHome20.ObjModel.HSV> HSV { get; protected set; }

        // Lift position, declared with the same 0..1 range, decimals and unit as DimmingValue.
        // GoToLiftPosition is its linked method.
        [Zenbeto.HappyHome20.Attributes.Range(0d, 1d)]
        [Zenbeto.HappyHome20.Attributes.Decimals(2)]
        [Zenbeto.HappyHome20.Attributes.Unit("%")]
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.Settable]
        [Zenbeto.HappyHome20.Attributes.IsBinding]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.ShutterPosition)]
        public IStateProperty<float> Position { get; protected set; }

        // Shutter up/down flag. SetMoving is the method linked to it, both in the constructor and
        // through SetMoving's AssociatedProperty attribute.
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.Settable]
        [Zenbeto.HappyHome20.Attributes.IsBinding]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.ShutterUpDown)]
        public IStateProperty<bool> IsMoving { get; protected set; }

        // Direction of the shutter up/down mode. It is not wired to a single setter; the
        // constructor maps each UpDown value to its own action.
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.Settable]
        [Zenbeto.HappyHome20.Attributes.IsBinding]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.ShutterUpDown)]
        public IStateProperty<Zenbeto.HappyHome20.ObjModel.UpDown> MovingDirection { get; protected set; }

        // Forced direction for the priority up/down mode. It is linked to SetForceUpDownDirection,
        // which takes the full UpDown value rather than splitting it into per-value actions.
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.Settable]
        [Zenbeto.HappyHome20.Attributes.IsBinding]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.PriorityUpDown)]
        public IStateProperty<Zenbeto.HappyHome20.ObjModel.UpDown> ForceUpDownDirection { get; protected set; }

        // Control flag of the priority up/down pair. Its linked method is named
        // SetUpDownForceControl, with the words in a different order from the property, so a
        // name-based search for the setter will miss it.
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.Settable]
        [Zenbeto.HappyHome20.Attributes.IsBinding]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.PriorityUpDown)]
        public IStateProperty<bool> ForceUpDownControl { get; protected set; }

        // Tilt of the lamellae, bounded 0..1 like Position. Its linked method is GoToTiltPosition.
        [Zenbeto.HappyHome20.Attributes.Range(0d, 1d)]
        [Zenbeto.HappyHome20.Attributes.Decimals(2)]
        [Zenbeto.HappyHome20.Attributes.Unit("%")]
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.Settable]
        [Zenbeto.HappyHome20.Attributes.IsBinding]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.LamellaePosition)]
        public IStateProperty<float> LamellaePosition { get; protected set; }

        // Generic value, typed double, unlike the float positions above. It has no Range
        // attribute, so no bound is declared for it.
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.Settable]
        [Zenbeto.HappyHome20.Attributes.IsBinding]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Generic)]
        public IStateProperty<double> Value { get; protected set; }

        // Empty virtual action. The constructor binds it as the true entry of OnOff's value map,
        // so an override here is what that entry reaches.
        [Zenbeto.HappyHome20.Attributes.Actionable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.OnOff)]
        public virtual void On()
        {
        }

        // Empty virtual action, bound as the false entry of OnOff's value map.
        [Zenbeto.HappyHome20.Attributes.Actionable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.OnOff)]
        public virtual void Off()
        {
        }

        // Marked Actionable but not referenced by any property in the constructor. Reaching it
        // depends on the Actionable attribute alone.
        [Zenbeto.HappyHome20.Attributes.Actionable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.OnOff)]
        public virtual void Toggle()
        {
        }

        // The AssociatedProperty string must match the property name "ForceControl" exactly.
        // Renaming the property without updating this string and the constructor's name string
        // breaks the link.
        [Zenbeto.HappyHome20.Attributes.AssociatedProperty("ForceControl")]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.PriorityOnOff)]
        public virtual void SetForceControl(bool v)
        {
        }

        // Setter linked to ForceValue through both the constructor and the AssociatedProperty
        // string.
        [Zenbeto.HappyHome20.Attributes.AssociatedProperty("ForceValue")]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.PriorityOnOff)]
        public virtual void SetForceValue(bool v)
        {
        }

        // Carries Range(0,1) like DimmingValue, so the action and the property declare the same
        // bounds. It is the single setter passed for DimmingValue.
        [Zenbeto.HappyHome20.Attributes.Actionable]
        [Zenbeto.HappyHome20.Attributes.Range(0d, 1d)]
        [Zenbeto.HappyHome20.Attributes.AssociatedProperty("DimmingValue")]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.DimmingValue)]
        public virtual void DimTo(float value)
        {
        }

        // Empty virtual action, bound to UpDown.Up in MovingDirection's value map.
        [Zenbeto.HappyHome20.Attributes.Actionable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.ShutterUpDown)]
        public virtual void Up()
        {
        }

        // Empty virtual action, bound to UpDown.Down in MovingDirection's value map.
        [Zenbeto.HappyHome20.Attributes.Actionable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.ShutterUpDown)]
        public virtual void Down()
        {
        }

        // Single setter for IsMoving, taking the new boolean as its argument.
        [Zenbeto.HappyHome20.Attributes.AssociatedProperty("IsMoving")]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.ShutterUpDown)]
        public virtual void SetMoving(bool v)
        {
        }

        // Actionable, but not referenced by any property map or setter in the constructor.
        [Zenbeto.HappyHome20.Attributes.Actionable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.ShutterUpDown)]
        public virtual void StopMovement()
        {
        }

        // Linked to ForceUpDownControl. The AssociatedProperty string, not the method name, names
        // the property.
        [Zenbeto.HappyHome20.Attributes.AssociatedProperty("ForceUpDownControl")]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.PriorityUpDown)]
        public virtual void SetUpDownForceControl(bool v)
        {
        }

        // Receives the whole UpDown value for ForceUpDownDirection, in contrast with
        // MovingDirection's per-value actions.
        [Zenbeto.HappyHome20.Attributes.AssociatedProperty("ForceUpDownDirection")]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.PriorityUpDown)]
        public virtual void SetForceUpDownDirection(Zenbeto.HappyHome20.ObjModel.UpDown v)
        {
        }

        // Range(0,1) matches the Position property it is linked to.
        [Zenbeto.HappyHome20.Attributes.Actionable]
        [Zenbeto.HappyHome20.Attributes.Range(0d, 1d)]
        [Zenbeto.HappyHome20.Attributes.AssociatedProperty("Position")]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.ShutterPosition)]
        public virtual void GoToLiftPosition(float v)
        {
        }

        // Linked to LamellaePosition, with the same 0..1 range.
        [Zenbeto.HappyHome20.Attributes.Actionable]
        [Zenbeto.HappyHome20.Attributes.Range(0d, 1d)]
        [Zenbeto.HappyHome20.Attributes.AssociatedProperty("LamellaePosition")]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.LamellaePosition)]
        public virtual void GoToTiltPosition(float v)
        {
        }

        // Setter for the double Value property. No Range attribute is declared on either side.
        [Zenbeto.HappyHome20.Attributes.Actionable]
        [Zenbeto.HappyHome20.Attributes.AssociatedProperty("Value")]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Generic)]
        public virtual void SetValue(double v)
        {
        }

        // Every property must be assigned here, because the setters are protected and the
        // interfaces expose the getters. The method references below are bound to this instance,
        // so virtual dispatch routes them to any override in a derived class. The name strings
        // must stay identical to the property names.
        public RemoteControllerZigbeeSensorChannel()
        {
            // Two-entry map: true runs On and false runs Off, which fully covers bool.
            this.OnOff = new Zenbeto.HappyHome20.ObjModel.StateProperty<bool>(this, "OnOff", new System.Collections.Generic.Dictionary<bool, System.Action>() {
                { true, this.On },
                { false, this.Off }
                });
            // Owner and name only, with no callback, matching the missing Settable attribute.
            this.IsTimingActive = new Zenbeto.HappyHome20.ObjModel.StateProperty<bool>(this, "IsTimingActive");
            this.IsDelayedActive = new Zenbeto.HappyHome20.ObjModel.StateProperty<bool>(this, "IsDelayedActive");
            // Passes SetForceValue as a method group, so its bool parameter must match the
            // property's type argument.
            this.ForceValue = new Zenbeto.HappyHome20.ObjModel.StateProperty<bool>(this, "ForceValue", this.SetForceValue);
            this.ForceControl = new Zenbeto.HappyHome20.ObjModel.StateProperty<bool>(this, "ForceControl", this.SetForceControl);
            // DimTo takes a float, matching StateProperty<float>. Changing the property type would
            // require changing the method signature as well.
            this.DimmingValue = new Zenbeto.HappyHome20.ObjModel.StateProperty<float>(this, "DimmingValue", this.DimTo);
            // Created without a callback, consistent with InternalUse and the absence of any
            // DimmingUpDown method.
            this.LastDimmingStep = new Zenbeto.HappyHome20.ObjModel.StateProperty<int>(this, "LastDimmingStep");
            this.IsActive = new Zenbeto.HappyHome20.ObjModel.StateProperty<bool>(this, "IsActive");
            this.IsOccupied = new Zenbeto.HappyHome20.ObjModel.StateProperty<bool>(this, "IsOccupied");
            // Created without a callback, matching the missing Settable attribute on HSV.
            this.HSV = new Zenbeto.HappyHome20.ObjModel.StateProperty<Zenbeto.HappyHome20.ObjModel.HSV>(this, "HSV");
            // Position is linked to GoToLiftPosition.
            this.Position = new Zenbeto.HappyHome20.ObjModel.StateProperty<float>(this, "Position", this.GoToLiftPosition);
            // IsMoving is linked to SetMoving.
            this.IsMoving = new Zenbeto.HappyHome20.ObjModel.StateProperty<bool>(this, "IsMoving", this.SetMoving);
            // The map has keys only for UpDown.Up and UpDown.Down. If UpDown defines any other
            // member, this map has no action for it.
            this.MovingDirection = new Zenbeto.HappyHome20.ObjModel.StateProperty<Zenbeto.HappyHome20.ObjModel.UpDown>(this, "MovingDirection", new System.Collections.Generic.Dictionary<Zenbeto.HappyHome20.ObjModel.UpDown, System.Action>() {
                { Zenbeto.HappyHome20.ObjModel.UpDown.Up, this.Up },
                { Zenbeto.HappyHome20.ObjModel.UpDown.Down, this.Down }
                });
            // ForceUpDownDirection receives a single setter rather than a value map.
            this.ForceUpDownDirection = new Zenbeto.HappyHome20.ObjModel.StateProperty<Zenbeto.HappyHome20.ObjModel.UpDown>(this, "ForceUpDownDirection", this.SetForceUpDownDirection);
            this.ForceUpDownControl = new Zenbeto.HappyHome20.ObjModel.StateProperty<bool>(this, "ForceUpDownControl", this.SetUpDownForceControl);
            // LamellaePosition is linked to the tilt method, GoToTiltPosition.
            this.LamellaePosition = new Zenbeto.HappyHome20.ObjModel.StateProperty<float>(this, "LamellaePosition", this.GoToTiltPosition);
            // Value is linked to SetValue with a double parameter.
            this.Value = new Zenbeto.HappyHome20.ObjModel.StateProperty<double>(this, "Value", this.SetValue);
        }
    }

    /// <summary>
    /// Wi-Fi actuator channel that combines connection statistics, restart and autotest modes. It
    /// holds timestamps, counters, electrical readings, LED states and backend enum states, plus
    /// actions that the constructor wires to two of its properties. None of its properties carry
    /// IsBinding.
    /// </summary>
    [Zenbeto.HappyHome20.Attributes.TSInclude]
    public class RestartWiFiActuatorChannel : Zenbeto.HappyHome20.ObjModel.WiFiActuatorChannel, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.IConnectionStats, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.IRestart, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.IAutotest
    {

        /// <summary>
        /// Timestamp for the connection statistics mode. It is created without a callback, like
        /// every DateTime property here.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.ConnectionStats)]
        public IStateProperty<System.DateTime> LastRegistered { get; protected set; }

        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.ConnectionStats)]
        public IStateProperty<System.DateTime> LastUpdate { get; protected set; }

        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Restart)]
        public IStateProperty<System.DateTime> LastRestart { get; protected set; }

        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Autotest)]
        public IStateProperty<System.DateTime> LastAutotest { get; protected set; }

        /// <summary>
        /// Typed string, unlike the other connection-statistics timestamps. Nothing in the shown
        /// code formats or parses it.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.ConnectionStats)]
        public IStateProperty<string> TimeoutElapsed { get; protected set; }

        /// <summary>
        /// Holds a backend CriticalEvent value. It is read-only here, with no Settable attribute
        /// and no callback.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Restart)]
        public IStateProperty<Zenbeto.RestartWifi.Backend.CriticalEvent> CriticalEvent { get; protected set; }

        /// <summary>
        /// Settable, but its value map has only a false entry, which runs Down. No entry exists for
        /// true.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.Settable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Restart)]
        public IStateProperty<bool> HandleState { get; protected set; }

        /// <summary>
        /// Integer reading with unit "V" and no Range attribute, so no bounds are declared.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Unit("V")]
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Restart)]
        public IStateProperty<int> VLine { get; protected set; }

        /// <summary>
        /// Integer temperature with a "°K" unit attribute. It is read-only, with no callback.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Unit("°K")]
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Restart)]
        public IStateProperty<int> TemperatureK { get; protected set; }

        /// <summary>
        /// Settable backend state. Its value map links three RestartState values to actions; values
        /// without an entry have none.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.Settable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Restart)]
        public IStateProperty<Zenbeto.RestartWifi.Backend.RestartState> State { get; protected set; }

        /// <summary>
        /// Read-only general state from the backend. Unlike State, it gets no value map.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Restart)]
        public IStateProperty<Zenbeto.RestartWifi.Backend.RestartGeneralState> GeneralState { get; protected set; }

        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Restart)]
        public IStateProperty<Zenbeto.RestartWifi.Backend.RestartAnomalies> Anomalies { get; protected set; }

        /// <summary>
        /// Integer duration with unit "ms". An int property holds at most about 2.1 billion ms,
        /// roughly 24.8 days.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Unit("ms")]
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Restart)]
        public IStateProperty<int> LastReleaseTimeMs { get; protected set; }

        /// <summary>
        /// Read-only record of the last restart type.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Restart)]
        public IStateProperty<Zenbeto.RestartWifi.Backend.LastRestartType> LastRestartType { get; protected set; }

        /// <summary>
        /// Read-only record of the last autotest type, tagged with the Autotest mode.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Autotest)]
        public IStateProperty<Zenbeto.RestartWifi.Backend.LastAutotestType> LastAutotestType { get; protected set; }

        /// <summary>
        /// Boolean auxiliary state with no Settable attribute and no callback.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Restart)]
        public IStateProperty<bool> AuxState { get; protected set; }

        /// <summary>
        /// Uses the RestartLedState enum, shared by all four LED-style properties below.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Restart)]
        public IStateProperty<Zenbeto.RestartWifi.Backend.RestartLedState> UprLedGreen { get; protected set; }

        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Restart)]
        public IStateProperty<Zenbeto.RestartWifi.Backend.RestartLedState> UprLedRed { get; protected set; }

        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Restart)]
        public IStateProperty<Zenbeto.RestartWifi.Backend.RestartLedState> DwgLed { get; protected set; }

        /// <summary>
        /// Typed RestartLedState like the LED properties, despite being named as a mode.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Restart)]
        public IStateProperty<Zenbeto.RestartWifi.Backend.RestartLedState> AuxMode { get; protected set; }

        /// <summary>
        /// Count of successful autotests. It is read-only here and created with no callback.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Autotest)]
        public IStateProperty<int> SuccessfulAutotestsCounter { get; protected set; }

        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Autotest)]
        public IStateProperty<int> StartedAutotestsCounter { get; protected set; }

        /// <summary>
        /// Count of restarts, tagged with the Restart mode rather than Autotest.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Restart)]
        public IStateProperty<int> RestartsCounter { get; protected set; }

        /// <summary>
        /// Integer minutes until the next autotest, with unit "min".
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Unit("min")]
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Autotest)]
        public IStateProperty<int> TimeToNextAutotestMin { get; protected set; }

        /// <summary>
        /// Read-only backend enum recording the last break reason.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Restart)]
        public IStateProperty<Zenbeto.RestartWifi.Backend.LastBreakReason> LastBreakReason { get; protected set; }

        /// <summary>
        /// Empty virtual action, bound in State's map to RestartState.Autotesting.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Actionable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Autotest)]
        public virtual void AutoTest()
        {
        }

        /// <summary>
        /// Empty virtual action, bound in State's map to RestartState.Resetting.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Actionable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Restart)]
        public virtual void Restart()
        {
        }

        /// <summary>
        /// Actionable, but referenced by no property in the constructor, unlike Restart.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Actionable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Restart)]
        public virtual void RestartWithReset()
        {
        }

        /// <summary>
        /// Tagged with the Autotest mode. It is bound twice: to HandleState false and to
        /// RestartState.LowHandle. Overriding it therefore changes what both of those values
        /// trigger.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Actionable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.Autotest)]
        public virtual void Down()
        {
        }

        /// <summary>
        /// Assigns all properties. Only HandleState and State receive value maps; the rest get an
        /// owner and a name only.
        /// </summary>
        public RestartWiFiActuatorChannel()
        {
            // The four DateTime properties from here on are created identically, with no callback.
            this.LastRegistered = new Zenbeto.HappyHome20.ObjModel.StateProperty<System.DateTime>(this, "LastRegistered");
            this.LastUpdate = new Zenbeto.HappyHome20.ObjModel.StateProperty<System.DateTime>(this, "LastUpdate");
            this.LastRestart = new Zenbeto.HappyHome20.ObjModel.StateProperty<System.DateTime>(this, "LastRestart");
            this.LastAutotest = new Zenbeto.HappyHome20.ObjModel.StateProperty<System.DateTime>(this, "LastAutotest");
            this.TimeoutElapsed = new Zenbeto.HappyHome20.ObjModel.StateProperty<string>(this, "TimeoutElapsed");
            this.CriticalEvent = new Zenbeto.HappyHome20.ObjModel.StateProperty<Zenbeto.RestartWifi.Backend.CriticalEvent>(this, "CriticalEvent");
            // A single-entry map, so only false on HandleState has an action, and that action is
            // Down.
            this.HandleState = new Zenbeto.HappyHome20.ObjModel.StateProperty<bool>(this, "HandleState", new System.Collections.Generic.Dictionary<bool, System.Action>() {
                { false, this.Down }
                });
            this.VLine = new Zenbeto.HappyHome20.ObjModel.StateProperty<int>(this, "VLine");
            this.TemperatureK = new Zenbeto.HappyHome20.ObjModel.StateProperty<int>(this, "TemperatureK");
            // Three entries map Autotesting to AutoTest, Resetting to Restart and LowHandle to
            // Down. Adding a new RestartState that should trigger an action means adding an entry
            // here.
            this.State = new Zenbeto.HappyHome20.ObjModel.StateProperty<Zenbeto.RestartWifi.Backend.RestartState>(this, "State", new System.Collections.Generic.Dictionary<Zenbeto.RestartWifi.Backend.RestartState, System.Action>() {
                { Zenbeto.RestartWifi.Backend.RestartState.Autotesting, this.AutoTest },
                { Zenbeto.RestartWifi.Backend.RestartState.Resetting, this.Restart },
                { Zenbeto.RestartWifi.Backend.RestartState.LowHandle, this.Down }
                });
            // Plain read-only properties follow, each with an owner and a name only.
            this.GeneralState = new Zenbeto.HappyHome20.ObjModel.StateProperty<Zenbeto.RestartWifi.Backend.RestartGeneralState>(this, "GeneralState");
            this.Anomalies = new Zenbeto.HappyHome20.ObjModel.StateProperty<Zenbeto.RestartWifi.Backend.RestartAnomalies>(this, "Anomalies");
            this.LastReleaseTimeMs = new Zenbeto.HappyHome20.ObjModel.StateProperty<int>(this, "LastReleaseTimeMs");
            this.LastRestartType = new Zenbeto.HappyHome20.ObjModel.StateProperty<Zenbeto.RestartWifi.Backend.LastRestartType>(this, "LastRestartType");
            this.LastAutotestType = new Zenbeto.HappyHome20.ObjModel.StateProperty<Zenbeto.RestartWifi.Backend.LastAutotestType>(this, "LastAutotestType");
            this.AuxState = new Zenbeto.HappyHome20.ObjModel.StateProperty<bool>(this, "AuxState");
            this.UprLedGreen = new Zenbeto.HappyHome20.ObjModel.StateProperty<Zenbeto.RestartWifi.Backend.RestartLedState>(this, "UprLedGreen");
            this.UprLedRed = new Zenbeto.HappyHome20.ObjModel.StateProperty<Zenbeto.RestartWifi.Backend.RestartLedState>(this, "UprLedRed");
            this.DwgLed = new Zenbeto.HappyHome20.ObjModel.StateProperty<Zenbeto.RestartWifi.Backend.RestartLedState>(this, "DwgLed");
            this.AuxMode = new Zenbeto.HappyHome20.ObjModel.StateProperty<Zenbeto.RestartWifi.Backend.RestartLedState>(this, "AuxMode");
            this.SuccessfulAutotestsCounter = new Zenbeto.HappyHome20.ObjModel.StateProperty<int>(this, "SuccessfulAutotestsCounter");
            this.StartedAutotestsCounter = new Zenbeto.HappyHome20.ObjModel.StateProperty<int>(this, "StartedAutotestsCounter");
            this.RestartsCounter = new Zenbeto.HappyHome20.ObjModel.StateProperty<int>(this, "RestartsCounter");
            this.TimeToNextAutotestMin = new Zenbeto.HappyHome20.ObjModel.StateProperty<int>(this, "TimeToNextAutotestMin");
            // The last property assigned. Its name string must stay equal to the property name,
            // like all the others.
            this.LastBreakReason = new Zenbeto.HappyHome20.ObjModel.StateProperty<Zenbeto.RestartWifi.Backend.LastBreakReason>(this, "LastBreakReason");
        }
    }

    /// <summary>
    /// KNX channel for a burglar-alarm central unit. An enable/disable state is exposed both
    /// directly and through the on/off interface, which reuses the same property. On and Off simply
    /// forward to Enable and Disable.
    /// </summary>
    [Zenbeto.HappyHome20.Attributes.TSInclude]
    public class BurglarAlarmCentralKNXActuatorChannel : Zenbeto.HappyHome20.ObjModel.KNXActuatorChannel, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.IEnableDisable, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.IOnOff, Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces.ICanEnable
    {

        /// <summary>
        /// The DependantComObjs attribute names "Enable". The value map sends true to Enable and
        /// false to Disable.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.Settable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.EnableDisable)]
        [Zenbeto.HappyHome20.Attributes.DependantComObjs("Enable")]
        public IStateProperty<bool> IsEnabled { get; protected set; }

        /// <summary>
        /// Read-only flag whose DependantComObjs attribute names "CanEnable". It has no callback.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Loggable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.CanEnable)]
        [Zenbeto.HappyHome20.Attributes.DependantComObjs("CanEnable")]
        public IStateProperty<bool> CanEnable { get; protected set; }

        /// <summary>
        /// Has no backing property of its own: it returns the IsEnabled object, so OnOff and
        /// IsEnabled are the same instance. It carries no attributes, and it is null until the
        /// constructor assigns IsEnabled.
        /// </summary>
        public IStateProperty<bool> OnOff
        {
            get => IsEnabled;
        }

        /// <summary>
        /// Empty virtual action, bound as the true entry of IsEnabled's map and called by On.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Actionable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.EnableDisable)]
        public virtual void Enable()
        {
        }

        /// <summary>
        /// Empty virtual action, bound as the false entry of IsEnabled's map and called by Off.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Actionable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.EnableDisable)]
        public virtual void Disable()
        {
        }

        /// <summary>
        /// Empty, and not referenced by the constructor or by On and Off.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Actionable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.OnOff)]
        public virtual void Toggle()
        {
        }

        /// <summary>
        /// Forwards to Enable, so the on/off interface reaches the same action as IsEnabled
        /// becoming true. An override of Enable is picked up here through virtual dispatch.
        /// </summary>
        [Zenbeto.HappyHome20.Attributes.Actionable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.OnOff)]
        public virtual void On()
        {
            this.Enable();
        }

        [Zenbeto.HappyHome20.Attributes.Actionable]
        [Zenbeto.HappyHome20.Attributes.ActuationMode(Zenbeto.HappyHome20.ObjModel.ActuationModes.OnOff)]
        public virtual void Off()
        {
            // Delegates to Disable, mirroring On.
            this.Disable();
        }

        /// <summary>
        /// Only IsEnabled and CanEnable are created here. OnOff needs no assignment because it
        /// reads IsEnabled.
        /// </summary>
        public BurglarAlarmCentralKNXActuatorChannel()
        {
            // Two-entry map covering both bool values, true to Enable and false to Disable.
            this.IsEnabled = new Zenbeto.HappyHome20.ObjModel.StateProperty<bool>(this, "IsEnabled", new System.Collections.Generic.Dictionary<bool, System.Action>() {
                { true, this.Enable },
                { false, this.Disable }
                });
            this.CanEnable = new Zenbeto.HappyHome20.ObjModel.StateProperty<bool>(this, "CanEnable");
        }
    }

    /// <summary>
    /// KNX burglar-alarm area channel that adds no properties, interfaces or actions to its base
    /// channel.
    /// </summary>
    [Zenbeto.HappyHome20.Attributes.TSInclude]
    public class BurglarAlarmAreaKNXActuatorChannel : Zenbeto.HappyHome20.ObjModel.KNXActuatorChannel
    {

        /// <summary>
        /// Empty constructor, so construction is left entirely to the base KNXActuatorChannel.
        /// </summary>
        public BurglarAlarmAreaKNXActuatorChannel()
        {
        }
    }

}
