/*
 * Models a KNX thermostat channel as a set of state properties: the HVAC mode, the cool/heat mode,
 * a current setpoint, and four heat and four cool setpoints (Off, Eco, Pre, Com). Attributes tag
 * each property and action with its actuation mode and a communication-object name. The
 * constructor builds each property as a StateProperty and passes it the property's name and, for
 * every property except CurrentSetpoint, the matching setter method as a delegate. All action
 * methods are virtual with empty bodies, so any effect on the device has to come from an override.
 */
using Zenbeto.HappyHome20.Attributes;
using System;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Implements one interface per actuation mode it supports. Each interface's mode appears in
    /// the ActuationMode attributes on the matching property and its actions.
    /// </summary>
    [TSInclude]
    public class HVACThermostatKNXActuatorChannel: KNXActuatorChannel, IHVACMode, ICoolHeat, ICurrentSetpoint, 
        IHVACSetpoint_HeatOff, IHVACSetpoint_HeatEco, IHVACSetpoint_HeatPre, IHVACSetpoint_HeatCom, 
        IHVACSetpoint_CoolOff, IHVACSetpoint_CoolEco, IHVACSetpoint_CoolPre, IHVACSetpoint_CoolCom
    {
        /// <summary>
        /// Marked Settable and IsBinding. The constructor links it to SetHvacMode. The protected
        /// setter lets a subclass replace the StateProperty instance.
        /// </summary>
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.HVACMode)]
        [DependantComObjs("HVAC")]
        public IStateProperty<HvacMode> HvacCurrentMode { get; protected set; }

        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.CoolHeat)]
        [DependantComObjs("CoolHeat")]
        public IStateProperty<CoolHeatMode> CurrentHeatCool { get; protected set; }



        /// <summary>
        /// Unlike the other properties, this one is not Settable and its StateProperty gets no
        /// setter delegate. Its actions are only the Up/Down steps, not a direct set.
        /// </summary>
        [Loggable]
        [ActuationMode(ActuationModes.CurrentSetpoint)]
        [DependantComObjs("CurrentSetpoint")]
        public IStateProperty<float> CurrentSetpoint { get; protected set; }

        /// <summary>
        /// The 2 to 40 range and one-decimal precision repeat on all eight setpoints. The same
        /// range appears again on each Set...Temperature method, so the two must be changed
        /// together.
        /// </summary>
        [Range(2, 40)]
        [Decimals(1)]
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        [DependantComObjs("HeatSetpointOff")]
        public IStateProperty<float> HeatSetpointOff { get; protected set; }

        [Range(2, 40)]
        [Decimals(1)]
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatEco)]
        [DependantComObjs("HeatSetpointEco")]
        public IStateProperty<float> HeatSetpointEco { get; protected set; }

        [Range(2, 40)]
        [Decimals(1)]
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatPre)]
        [DependantComObjs("HeatSetpointPre")]
        public IStateProperty<float> HeatSetpointPre { get; protected set; }

        /// <summary>
        /// The communication-object name here is "HeatSetpointComf", while the property itself is
        /// named HeatSetpointCom. The Com setters' AssociatedProperty strings use the property
        /// name, not this one.
        /// </summary>
        [Range(2, 40)]
        [Decimals(1)]
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatCom)]
        [DependantComObjs("HeatSetpointComf")]
        public IStateProperty<float> HeatSetpointCom { get; protected set; }

        /// <summary>
        /// The cool setpoints mirror the heat ones and share the same range, precision and
        /// attribute set.
        /// </summary>
        [Range(2, 40)]
        [Decimals(1)]
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        [DependantComObjs("CoolSetpointOff")]
        public IStateProperty<float> CoolSetpointOff { get; protected set; }

        [Range(2, 40)]
        [Decimals(1)]
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolEco)]
        [DependantComObjs("CoolSetpointEco")]
        public IStateProperty<float> CoolSetpointEco { get; protected set; }

        [Range(2, 40)]
        [Decimals(1)]
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolPre)]
        [DependantComObjs("CoolSetpointPre")]
        public IStateProperty<float> CoolSetpointPre { get; protected set; }

        [Range(2, 40)]
        [Decimals(1)]
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolCom)]
        [DependantComObjs("CoolSetpointComf")]
        public IStateProperty<float> CoolSetpointCom { get; protected set; }



        /// <summary>
        /// Steps the current setpoint up or down. Both bodies are empty, so the step size and
        /// limits are whatever an override chooses.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.CurrentSetpoint)]
        virtual public void CurrentSetpointUp() { }
        [Actionable]
        [ActuationMode(ActuationModes.CurrentSetpoint)]
        virtual public void CurrentSetpointDown() { }

        /// <summary>
        /// Takes the value in degrees on the same 2 to 40 scale as its property. The
        /// AssociatedProperty string must exactly match the property name. With nameof in the
        /// constructor, a property rename would change that name while this string stayed the same.
        /// </summary>
        [Actionable]
        [Range(2, 40)]
        [AssociatedProperty("HeatSetpointOff")]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        virtual public void SetHeatOffTemperature(float t) { }
        [Actionable]
        [Range(2, 40)]
        [AssociatedProperty("HeatSetpointEco")]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatEco)]
        virtual public void SetHeatEcoTemperature(float t) { }
        [Actionable]
        [Range(2, 40)]
        [AssociatedProperty("HeatSetpointPre")]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatPre)]
        virtual public void SetHeatPreTemperature(float t) { }
        [Actionable]
        [Range(2, 40)]
        [AssociatedProperty("HeatSetpointCom")]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatCom)]
        virtual public void SetHeatComTemperature(float t) { }
        /// <summary>
        /// The cool-side setters follow the same pattern as the heat-side ones. Each names its own
        /// property, e.g. "CoolSetpointOff", and is passed to that property's StateProperty.
        /// </summary>
        [Actionable]
        [Range(2, 40)]
        [AssociatedProperty("CoolSetpointOff")]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        virtual public void SetCoolOffTemperature(float t) { }
        [Actionable]
        [Range(2, 40)]
        [AssociatedProperty("CoolSetpointEco")]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolEco)]
        virtual public void SetCoolEcoTemperature(float t) { }
        [Actionable]
        [Range(2, 40)]
        [AssociatedProperty("CoolSetpointPre")]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolPre)]
        virtual public void SetCoolPreTemperature(float t) { }
        [Actionable]
        [Range(2, 40)]
        [AssociatedProperty("CoolSetpointCom")]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolCom)]
        virtual public void SetCoolComTemperature(float t) { }


        /// <summary>
        /// Each setpoint gets one Up and one Down action, sixteen in all, tagged with that
        /// setpoint's actuation mode. Unlike the Set methods, none of them carries a Range or
        /// AssociatedProperty.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        virtual public void HeatOffTemperatureUp() { }
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatEco)]
        virtual public void HeatEcoTemperatureUp() { }
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatPre)]
        virtual public void HeatPreTemperatureUp() { }
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatCom)]
        virtual public void HeatComTemperatureUp() { }
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        virtual public void HeatOffTemperatureDown() { }
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatEco)]
        virtual public void HeatEcoTemperatureDown() { }
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatPre)]
        virtual public void HeatPreTemperatureDown() { }
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatCom)]
        virtual public void HeatComTemperatureDown() { }
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        virtual public void CoolOffTemperatureUp() { }
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolEco)]
        virtual public void CoolEcoTemperatureUp() { }
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolPre)]
        virtual public void CoolPreTemperatureUp() { }
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolCom)]
        virtual public void CoolComTemperatureUp() { }
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        virtual public void CoolOffTemperatureDown() { }
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolEco)]
        virtual public void CoolEcoTemperatureDown() { }
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolPre)]
        virtual public void CoolPreTemperatureDown() { }
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolCom)]
        virtual public void CoolComTemperatureDown() { }

        /// <summary>
        /// Takes an HvacMode value and is the setter delegate given to HvacCurrentMode.
        /// </summary>
        [Actionable]
        [AssociatedProperty("HvacCurrentMode")]
        [ActuationMode(ActuationModes.HVACMode)]
        virtual public void SetHvacMode(HvacMode mode) { }
        /// <summary>
        /// Takes a CoolHeatMode value and is the setter delegate given to CurrentHeatCool.
        /// </summary>
        [Actionable]
        [AssociatedProperty("CurrentHeatCool")]
        [ActuationMode(ActuationModes.CoolHeat)]
        virtual public void SetCoolHeatMode(CoolHeatMode mode) { }



        /// <summary>
        /// base() runs before any of these assignments, so code in the base constructor that reads
        /// these properties finds them null.
        /// </summary>
        public HVACThermostatKNXActuatorChannel() : base()
        {
            // Each StateProperty gets this channel as owner and its name via nameof, which keeps
            // the name string in step with the property. The third argument is the method group of
            // the matching setter.
            HvacCurrentMode = new StateProperty<HvacMode>(this, nameof(HvacCurrentMode), SetHvacMode);
            CurrentHeatCool = new StateProperty<CoolHeatMode>(this, nameof(CurrentHeatCool), SetCoolHeatMode);
            // Built without a setter delegate, unlike every other property here.
            CurrentSetpoint = new StateProperty<float>(this, nameof(CurrentSetpoint));
            
            // Heat setpoints pair one-to-one with SetHeat...Temperature. Crossing two delegates
            // would send a value meant for one mode to the other mode's setter.
            HeatSetpointOff = new StateProperty<float>(this, nameof(HeatSetpointOff), SetHeatOffTemperature);
            HeatSetpointEco = new StateProperty<float>(this, nameof(HeatSetpointEco), SetHeatEcoTemperature);
            HeatSetpointPre = new StateProperty<float>(this, nameof(HeatSetpointPre), SetHeatPreTemperature);
            HeatSetpointCom = new StateProperty<float>(this, nameof(HeatSetpointCom), SetHeatComTemperature);
            
            // Cool setpoints are wired the same way, each to its own SetCool...Temperature method.
            CoolSetpointOff = new StateProperty<float>(this, nameof(CoolSetpointOff), SetCoolOffTemperature);
            CoolSetpointEco = new StateProperty<float>(this, nameof(CoolSetpointEco), SetCoolEcoTemperature);
            CoolSetpointPre = new StateProperty<float>(this, nameof(CoolSetpointPre), SetCoolPreTemperature);
            CoolSetpointCom = new StateProperty<float>(this, nameof(CoolSetpointCom), SetCoolComTemperature);

        }
    }
}
