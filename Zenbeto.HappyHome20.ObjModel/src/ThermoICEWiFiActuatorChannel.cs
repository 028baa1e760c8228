/*
 * Models a WiFi thermostat actuator channel as state properties plus action methods, each tagged
 * with the actuation mode it serves. The constructor wraps every property in a StateProperty owned
 * by this channel. For most settable properties it passes a delegate that calls the matching
 * virtual action method, so a subclass's override is what that delegate reaches. IsTouchEnabled
 * instead gets a map of two actions. Status values such as previous mode, standby, floor alarm,
 * thermal gradient and comfort get no delegate. Heating and cooling each keep four preset
 * setpoints alongside the active Setpoint and the CurrentSetpoint.
 */
using System;
using System.Collections.Generic;

using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Each interface name in this list matches an ActuationModes value used in the ActuationMode
    /// tags below.
    /// </summary>
    [TSInclude]
    public class ThermoICEWiFiActuatorChannel : WiFiActuatorChannel,
        IHVACMode, IHVACPreviousMode, ICoolHeat,
        ICurrentSetpoint,
        IHVACSetpoint_HeatOff, IHVACSetpoint_HeatEco, IHVACSetpoint_HeatPre, IHVACSetpoint_HeatCom, IHVACSetpoint_CoolOff, IHVACSetpoint_CoolEco, IHVACSetpoint_CoolPre, IHVACSetpoint_CoolCom,
        ISetpoint, ISetpointMode, IThermostatManualMode, ISetCurrentSetpoint, IUITouchEnableDisable, IFloorTemperatureAlarm, ICurrentStandbyMode,
        IThermalGradient, IThermalComfort
    {
        /// <summary>
        /// One of three IsBinding properties, with CurrentHeatCool and Setpoint; the constructor
        /// gives it a delegate calling SetHvacMode.
        /// </summary>
        [Loggable, Settable, IsBinding, ActuationMode(ActuationModes.HVACMode)]
        public IStateProperty<HvacMode> HvacCurrentMode { get; protected set; }
        /// <summary>
        /// Nullable, unlike HvacCurrentMode, and built without a delegate, matching its lack of
        /// Settable.
        /// </summary>
        [Loggable, ActuationMode(ActuationModes.HVACPreviousMode)]
        public IStateProperty<HvacMode?> HvacPreviousMode { get; protected set; }
        [Loggable, Settable, IsBinding, ActuationMode(ActuationModes.CoolHeat)]
        public IStateProperty<CoolHeatMode> CurrentHeatCool { get; protected set; }
        /// <summary>
        /// Carries no Range, unlike Setpoint; its constructor delegate calls SetCurrentSetpoint,
        /// which is tagged SetCurrentSetpoint rather than CurrentSetpoint.
        /// </summary>
        [Loggable, Settable, ActuationMode(ActuationModes.CurrentSetpoint)]
        public IStateProperty<float> CurrentSetpoint { get; protected set; }

        /// <summary>
        /// Heating presets: each carries Range(2, 40) and one decimal and is paired in the
        /// constructor with its own setter, e.g. HeatSetpointEco with SetHeatEcoTemperature.
        /// </summary>
        [Range(2, 40), Decimals(1), Loggable, Settable, ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        public IStateProperty<float> HeatSetpointOff { get; protected set; }
        [Range(2, 40), Decimals(1), Loggable, Settable, ActuationMode(ActuationModes.HVACSetpoint_HeatEco)]
        public IStateProperty<float> HeatSetpointEco { get; protected set; }
        [Range(2, 40), Decimals(1), Loggable, Settable, ActuationMode(ActuationModes.HVACSetpoint_HeatPre)]
        public IStateProperty<float> HeatSetpointPre { get; protected set; }
        [Range(2, 40), Decimals(1), Loggable, Settable, ActuationMode(ActuationModes.HVACSetpoint_HeatCom)]
        public IStateProperty<float> HeatSetpointCom { get; protected set; }

        /// <summary>
        /// Cooling presets use the same bounds as heating, and nothing in this class orders a
        /// cooling preset against a heating one.
        /// </summary>
        [Range(2, 40), Decimals(1), Loggable, Settable, ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        public IStateProperty<float> CoolSetpointOff { get; protected set; }
        [Range(2, 40), Decimals(1), Loggable, Settable, ActuationMode(ActuationModes.HVACSetpoint_CoolEco)]
        public IStateProperty<float> CoolSetpointEco { get; protected set; }
        [Range(2, 40), Decimals(1), Loggable, Settable, ActuationMode(ActuationModes.HVACSetpoint_CoolPre)]
        public IStateProperty<float> CoolSetpointPre { get; protected set; }
        [Range(2, 40), Decimals(1), Loggable, Settable, ActuationMode(ActuationModes.HVACSetpoint_CoolCom)]
        public IStateProperty<float> CoolSetpointCom { get; protected set; }

        /// <summary>
        /// The only property here with a Unit, and the value its delegate hands to SetSetpoint.
        /// </summary>
        [Range(2, 40), Decimals(1), Unit("°C"), Loggable, Settable, IsBinding, ActuationMode(ActuationModes.Setpoint)]
        public IStateProperty<float> /* In Celsius, not Kelvin */ Setpoint { get; protected set; }
        [Loggable, Settable, ActuationMode(ActuationModes.SetpointMode)]
        public IStateProperty<SetpointMode> SetpointMode { get; protected set; }
        [Loggable, Settable, ActuationMode(ActuationModes.ThermostatManualMode)]
        public IStateProperty<bool> IsThermostatInManualMode { get; protected set; }
        /// <summary>
        /// Neither Settable nor given a delegate, though SetCurrentSetpoint carries the same
        /// ActuationMode.
        /// </summary>
        [Loggable, ActuationMode(ActuationModes.SetCurrentSetpoint)]
        public IStateProperty<bool> IsSetpointForced { get; protected set; }
        /// <summary>
        /// Backed by two parameterless actions instead of one setter taking a bool, so the
        /// constructor maps true and false to them.
        /// </summary>
        [Loggable, Settable, ActuationMode(ActuationModes.UITouchEnableDisable)]
        public IStateProperty<bool> IsTouchEnabled { get; protected set; }
        /// <summary>
        /// From here to ThermalComfortReached, status values with neither Settable nor a
        /// constructor delegate.
        /// </summary>
        [Loggable, ActuationMode(ActuationModes.FloorTemperatureAlarm)]
        public IStateProperty<bool> FloorTemperatureAlarmActive { get; protected set; }
        [Loggable, ActuationMode(ActuationModes.CurrentStandbyMode)]
        public IStateProperty<bool> IsInStandbyMode { get; protected set; }
        [Loggable, Unit("1/min"), ActuationMode(ActuationModes.ThermalGradient)]
        public IStateProperty<float> ComputedThermalGradient { get; protected set; }
        [Loggable, ActuationMode(ActuationModes.ThermalComfort)]
        public IStateProperty<bool> ThermalComfortReached { get; protected set; }

        /// <summary>
        /// No parameter and no AssociatedProperty, unlike SetCurrentSetpoint; the step applied
        /// comes only from an override.
        /// </summary>
        [Actionable, ActuationMode(ActuationModes.CurrentSetpoint)]
        public virtual void CurrentSetpointUp() { }
        [Actionable, ActuationMode(ActuationModes.CurrentSetpoint)]
        public virtual void CurrentSetpointDown() { }
        /// <summary>
        /// The CurrentSetpoint delegate calls this with the written value; its tag is
        /// SetCurrentSetpoint while the Up and Down steps above use CurrentSetpoint.
        /// </summary>
        [Actionable, AssociatedProperty(nameof(CurrentSetpoint)), ActuationMode(ActuationModes.SetCurrentSetpoint)]
        public virtual void SetCurrentSetpoint(float t) { }
        [Actionable, AssociatedProperty(nameof(IsThermostatInManualMode)), ActuationMode(ActuationModes.ThermostatManualMode)]
        public virtual void SetThermostatManualMode(bool v) { }

        /// <summary>
        /// Each preset setter repeats its property's Range(2, 40); the bodies are empty here, so
        /// any device effect comes from a derived override.
        /// </summary>
        [Actionable, Range(2, 40), AssociatedProperty(nameof(HeatSetpointOff)), ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        public virtual void SetHeatOffTemperature(float t) { }
        [Actionable, Range(2, 40), AssociatedProperty(nameof(HeatSetpointEco)), ActuationMode(ActuationModes.HVACSetpoint_HeatEco)]
        public virtual void SetHeatEcoTemperature(float t) { }
        [Actionable, Range(2, 40), AssociatedProperty(nameof(HeatSetpointPre)), ActuationMode(ActuationModes.HVACSetpoint_HeatPre)]
        public virtual void SetHeatPreTemperature(float t) { }
        [Actionable, Range(2, 40), AssociatedProperty(nameof(HeatSetpointCom)), ActuationMode(ActuationModes.HVACSetpoint_HeatCom)]
        public virtual void SetHeatComTemperature(float t) { }

        [Actionable, Range(2, 40), AssociatedProperty(nameof(CoolSetpointOff)), ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        public virtual void SetCoolOffTemperature(float t) { }
        [Actionable, Range(2, 40), AssociatedProperty(nameof(CoolSetpointEco)), ActuationMode(ActuationModes.HVACSetpoint_CoolEco)]
        public virtual void SetCoolEcoTemperature(float t) { }
        [Actionable, Range(2, 40), AssociatedProperty(nameof(CoolSetpointPre)), ActuationMode(ActuationModes.HVACSetpoint_CoolPre)]
        public virtual void SetCoolPreTemperature(float t) { }
        [Actionable, Range(2, 40), AssociatedProperty(nameof(CoolSetpointCom)), ActuationMode(ActuationModes.HVACSetpoint_CoolCom)]
        public virtual void SetCoolComTemperature(float t) { }

        /// <summary>
        /// Step methods share their preset's ActuationMode but name no AssociatedProperty, and no
        /// constructor delegate calls them.
        /// </summary>
        [Actionable, ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        public virtual void HeatOffTemperatureUp() { }
        [Actionable, ActuationMode(ActuationModes.HVACSetpoint_HeatEco)]
        public virtual void HeatEcoTemperatureUp() { }
        [Actionable, ActuationMode(ActuationModes.HVACSetpoint_HeatPre)]
        public virtual void HeatPreTemperatureUp() { }
        [Actionable, ActuationMode(ActuationModes.HVACSetpoint_HeatCom)]
        public virtual void HeatComTemperatureUp() { }
        [Actionable, ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        public virtual void HeatOffTemperatureDown() { }
        [Actionable, ActuationMode(ActuationModes.HVACSetpoint_HeatEco)]
        public virtual void HeatEcoTemperatureDown() { }
        [Actionable, ActuationMode(ActuationModes.HVACSetpoint_HeatPre)]
        public virtual void HeatPreTemperatureDown() { }
        [Actionable, ActuationMode(ActuationModes.HVACSetpoint_HeatCom)]
        public virtual void HeatComTemperatureDown() { }
        /// <summary>
        /// Cooling steps mirror the heating ones above, one Up and one Down per preset.
        /// </summary>
        [Actionable, ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        public virtual void CoolOffTemperatureUp() { }
        [Actionable, ActuationMode(ActuationModes.HVACSetpoint_CoolEco)]
        public virtual void CoolEcoTemperatureUp() { }
        [Actionable, ActuationMode(ActuationModes.HVACSetpoint_CoolPre)]
        public virtual void CoolPreTemperatureUp() { }
        [Actionable, ActuationMode(ActuationModes.HVACSetpoint_CoolCom)]
        public virtual void CoolComTemperatureUp() { }
        [Actionable, ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        public virtual void CoolOffTemperatureDown() { }
        [Actionable, ActuationMode(ActuationModes.HVACSetpoint_CoolEco)]
        public virtual void CoolEcoTemperatureDown() { }
        [Actionable, ActuationMode(ActuationModes.HVACSetpoint_CoolPre)]
        public virtual void CoolPreTemperatureDown() { }
        [Actionable, ActuationMode(ActuationModes.HVACSetpoint_CoolCom)]
        public virtual void CoolComTemperatureDown() { }

        /// <summary>
        /// Reached through the HvacCurrentMode delegate with the mode that was written.
        /// </summary>
        [Actionable, AssociatedProperty(nameof(HvacCurrentMode)), ActuationMode(ActuationModes.HVACMode)]
        public virtual void SetHvacMode(HvacMode mode) { }
        [Actionable, AssociatedProperty(nameof(CurrentHeatCool)), ActuationMode(ActuationModes.CoolHeat)]
        public virtual void SetCoolHeatMode(CoolHeatMode mode) { }
        /// <summary>
        /// Same Range as the Setpoint property; Setpoint's delegate calls this with the value
        /// written to it, e.g. 21.5.
        /// </summary>
        [Actionable, Range(2, 40), AssociatedProperty(nameof(Setpoint)), ActuationMode(ActuationModes.Setpoint)]
        public virtual void SetSetpoint(float t) { }
        /// <summary>
        /// Step variants of SetSetpoint with no value and no AssociatedProperty.
        /// </summary>
        [Actionable, ActuationMode(ActuationModes.Setpoint)]
        public virtual void SetpointUp() { }
        [Actionable, ActuationMode(ActuationModes.Setpoint)]
        public virtual void SetpointDown() { }
        [Actionable, AssociatedProperty(nameof(SetpointMode)), ActuationMode(ActuationModes.SetpointMode)]
        public virtual void SetSetpointMode(SetpointMode mode) { }
        /// <summary>
        /// Chosen through the IsTouchEnabled map under key true.
        /// </summary>
        [Actionable, ActuationMode(ActuationModes.UITouchEnableDisable)]
        public virtual void UITouchEnable() { }
        /// <summary>
        /// Chosen through the IsTouchEnabled map under key false.
        /// </summary>
        [Actionable, ActuationMode(ActuationModes.UITouchEnableDisable)]
        public virtual void UITouchDisable() { }

        /// <summary>
        /// Each lambda captures this and calls a virtual method, so a subclass's override runs
        /// whenever the lambda is invoked later. Creating the lambdas calls no action method.
        /// </summary>
        public ThermoICEWiFiActuatorChannel()
        {
            HvacCurrentMode = new StateProperty<HvacMode>(this, nameof(HvacCurrentMode), v => SetHvacMode(v));
            // No delegate, since HvacPreviousMode has no Settable tag.
            HvacPreviousMode = new StateProperty<HvacMode?>(this, nameof(HvacPreviousMode));
            CurrentHeatCool = new StateProperty<CoolHeatMode>(this, nameof(CurrentHeatCool), v => SetCoolHeatMode(v));
            // Routes to SetCurrentSetpoint, not to the parameterless Up or Down steps.
            CurrentSetpoint = new StateProperty<float>(this, nameof(CurrentSetpoint), v => SetCurrentSetpoint(v));
            // Each preset property is paired one to one with its own setter; swapping a pair here
            // would send a write to the wrong preset.
            HeatSetpointOff = new StateProperty<float>(this, nameof(HeatSetpointOff), v => SetHeatOffTemperature(v));
            HeatSetpointEco = new StateProperty<float>(this, nameof(HeatSetpointEco), v => SetHeatEcoTemperature(v));
            HeatSetpointPre = new StateProperty<float>(this, nameof(HeatSetpointPre), v => SetHeatPreTemperature(v));
            HeatSetpointCom = new StateProperty<float>(this, nameof(HeatSetpointCom), v => SetHeatComTemperature(v));
            // Cooling presets are paired the same way, Off, Eco, Pre and Com in order.
            CoolSetpointOff = new StateProperty<float>(this, nameof(CoolSetpointOff), v => SetCoolOffTemperature(v));
            CoolSetpointEco = new StateProperty<float>(this, nameof(CoolSetpointEco), v => SetCoolEcoTemperature(v));
            CoolSetpointPre = new StateProperty<float>(this, nameof(CoolSetpointPre), v => SetCoolPreTemperature(v));
            CoolSetpointCom = new StateProperty<float>(this, nameof(CoolSetpointCom), v => SetCoolComTemperature(v));
            // Writes to Setpoint call SetSetpoint.
            Setpoint = new StateProperty<float>(this, nameof(Setpoint), v => SetSetpoint(v));
            SetpointMode = new StateProperty<SetpointMode>(this, nameof(SetpointMode), v => SetSetpointMode(v));
            IsThermostatInManualMode = new StateProperty<bool>(this, nameof(IsThermostatInManualMode), v => SetThermostatManualMode(v));
            // Built without a delegate, matching its missing Settable tag.
            IsSetpointForced = new StateProperty<bool>(this, nameof(IsSetpointForced));
            // A dictionary keyed by the new bool picks which parameterless action to call, since
            // no single method takes the bool.
            IsTouchEnabled = new StateProperty<bool>(this, nameof(IsTouchEnabled), new Dictionary<bool, System.Action>
                { [true] = () => UITouchEnable(), [false] = () => UITouchDisable() });
            // The last four properties are built with only owner and name, as status values.
            FloorTemperatureAlarmActive = new StateProperty<bool>(this, nameof(FloorTemperatureAlarmActive));
            IsInStandbyMode = new StateProperty<bool>(this, nameof(IsInStandbyMode));
            ComputedThermalGradient = new StateProperty<float>(this, nameof(ComputedThermalGradient));
            ThermalComfortReached = new StateProperty<bool>(this, nameof(ThermalComfortReached));
        }
    }
}
