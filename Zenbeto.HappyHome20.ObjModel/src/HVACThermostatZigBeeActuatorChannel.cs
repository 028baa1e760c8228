/*
 * Models a Zigbee thermostat channel as state properties and action methods, each tagged with an
 * ActuationModes value that shares its name with one of the interfaces the class lists. The
 * constructor builds every state property with this channel as owner and the property's own name.
 * For each settable property it also passes the action method whose AssociatedProperty attribute
 * names that property, so each property and its method are paired both by delegate and by
 * metadata. CurrentSetpoint gets no method and no Settable attribute, and its Up and Down actions
 * stand apart from any property. The eight setpoints cover heat and cool in Off, Eco, Pre and Com
 * variants, all declared with a range of 2 to 40 and one decimal.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;
using System;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Each interface in this list shares its name with an ActuationModes value tagged on members
    /// below, so a new mode needs the interface, the property and its actions added together.
    /// </summary>
    [TSInclude]
    public class HVACThermostatZigbeeActuatorChannel : ZigbeeActuatorChannel, IHVACMode, ICoolHeat, ICurrentSetpoint, IHVACSetpoint_HeatOff, IHVACSetpoint_HeatEco, IHVACSetpoint_HeatPre, IHVACSetpoint_HeatCom, IHVACSetpoint_CoolOff, IHVACSetpoint_CoolEco, IHVACSetpoint_CoolPre, IHVACSetpoint_CoolCom
    {
        #region Properties
        /// <summary>
        /// Marked Settable and IsBinding, and the constructor hands it SetHvacMode; CurrentHeatCool
        /// below is paired the same way with SetCoolHeatMode.
        /// </summary>
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.HVACMode)]
        public IStateProperty<HvacMode> HvacCurrentMode { get; protected set; }

        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.CoolHeat)]
        public IStateProperty<CoolHeatMode> CurrentHeatCool { get; protected set; }

        /// <summary>
        /// Carries no Settable or Range attribute and gets no method in the constructor; changes
        /// are offered through the CurrentSetpointUp and CurrentSetpointDown actionables instead.
        /// </summary>
        [Loggable]
        [ActuationMode(ActuationModes.CurrentSetpoint)]
        public IStateProperty<float> CurrentSetpoint { get; protected set; }

        /// <summary>
        /// Range 2 to 40 with Decimals 1, so 21.5 fits the declaration while 1.9 and 40.5 lie
        /// outside it; the same Range appears on SetHeatOffTemperature and has to be changed in
        /// both places to stay consistent.
        /// </summary>
        [Range(2, 40)]
        [Decimals(1)]
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        public IStateProperty<float> HeatSetpointOff { get; protected set; }

        [Range(2, 40)]
        [Decimals(1)]
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatEco)]
        public IStateProperty<float> HeatSetpointEco { get; protected set; }

        [Range(2, 40)]
        [Decimals(1)]
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatPre)]
        public IStateProperty<float> HeatSetpointPre { get; protected set; }

        [Range(2, 40)]
        [Decimals(1)]
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatCom)]
        public IStateProperty<float> HeatSetpointCom { get; protected set; }

        /// <summary>
        /// The cool setpoints declare the same 2 to 40 range as the heat setpoints, not a band of
        /// their own.
        /// </summary>
        [Range(2, 40)]
        [Decimals(1)]
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        public IStateProperty<float> CoolSetpointOff { get; protected set; }

        [Range(2, 40)]
        [Decimals(1)]
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolEco)]
        public IStateProperty<float> CoolSetpointEco { get; protected set; }

        [Range(2, 40)]
        [Decimals(1)]
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolPre)]
        public IStateProperty<float> CoolSetpointPre { get; protected set; }

        [Range(2, 40)]
        [Decimals(1)]
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolCom)]
        public IStateProperty<float> CoolSetpointCom { get; protected set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Each StateProperty gets its name through nameof, so renaming a property keeps the string
        /// in step. The Set methods are passed as method groups bound to virtual methods, so the
        /// delegates reach whatever override a subclass supplies.
        /// </summary>
        public HVACThermostatZigbeeActuatorChannel() : base()
        {
            HvacCurrentMode = new StateProperty<HvacMode>(this, nameof(HvacCurrentMode), SetHvacMode);
            CurrentHeatCool = new StateProperty<CoolHeatMode>(this, nameof(CurrentHeatCool), SetCoolHeatMode);
            // Built with only two arguments, which matches its lack of a Settable attribute.
            CurrentSetpoint = new StateProperty<float>(this, nameof(CurrentSetpoint));
            HeatSetpointOff = new StateProperty<float>(this, nameof(HeatSetpointOff), SetHeatOffTemperature);
            HeatSetpointEco = new StateProperty<float>(this, nameof(HeatSetpointEco), SetHeatEcoTemperature);
            HeatSetpointPre = new StateProperty<float>(this, nameof(HeatSetpointPre), SetHeatPreTemperature);
            HeatSetpointCom = new StateProperty<float>(this, nameof(HeatSetpointCom), SetHeatComTemperature);
            CoolSetpointOff = new StateProperty<float>(this, nameof(CoolSetpointOff), SetCoolOffTemperature);
            CoolSetpointEco = new StateProperty<float>(this, nameof(CoolSetpointEco), SetCoolEcoTemperature);
            CoolSetpointPre = new StateProperty<float>(this, nameof(CoolSetpointPre), SetCoolPreTemperature);
            CoolSetpointCom = new StateProperty<float>(this, nameof(CoolSetpointCom), SetCoolComTemperature);
        }
        #endregion

        #region Methods

        #region Actionables
        /// <summary>
        /// Steps the current setpoint without taking a value; with no AssociatedProperty, it is
        /// linked to CurrentSetpoint only through its ActuationMode tag.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.CurrentSetpoint)]
        public virtual void CurrentSetpointUp()
        {

        }

        [Actionable]
        [ActuationMode(ActuationModes.CurrentSetpoint)]
        public virtual void CurrentSetpointDown()
        {

        }

        /// <summary>
        /// Takes an absolute temperature. AssociatedProperty names the property whose constructor
        /// call received this method, and the Range repeats that property's 2 to 40 bound.
        /// </summary>
        [Actionable]
        [Range(2, 40)]
        [AssociatedProperty(nameof(HeatSetpointOff))]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        public virtual void SetHeatOffTemperature(float t)
        {

        }

        [Actionable]
        [Range(2, 40)]
        [AssociatedProperty(nameof(HeatSetpointEco))]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatEco)]
        public virtual void SetHeatEcoTemperature(float t)
        {

        }

        [Actionable]
        [Range(2, 40)]
        [AssociatedProperty(nameof(HeatSetpointPre))]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatPre)]
        public virtual void SetHeatPreTemperature(float t)
        {

        }

        [Actionable]
        [Range(2, 40)]
        [AssociatedProperty(nameof(HeatSetpointCom))]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatCom)]
        public virtual void SetHeatComTemperature(float t)
        {

        }

        [Actionable]
        [Range(2, 40)]
        [AssociatedProperty(nameof(CoolSetpointOff))]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        public virtual void SetCoolOffTemperature(float t)
        {

        }

        [Actionable]
        [Range(2, 40)]
        [AssociatedProperty(nameof(CoolSetpointEco))]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolEco)]
        public virtual void SetCoolEcoTemperature(float t)
        {

        }

        [Actionable]
        [Range(2, 40)]
        [AssociatedProperty(nameof(CoolSetpointPre))]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolPre)]
        public virtual void SetCoolPreTemperature(float t)
        {

        }

        [Actionable]
        [Range(2, 40)]
        [AssociatedProperty(nameof(CoolSetpointCom))]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolCom)]
        public virtual void SetCoolComTemperature(float t)
        {

        }
        /// <summary>
        /// Eight Up and eight Down actions, one pair per setpoint, take no argument and reach their
        /// setpoint only through the ActuationMode tag, unlike the Set methods, which also carry
        /// AssociatedProperty and Range.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        public virtual void HeatOffTemperatureUp()
        {

        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatEco)]
        public virtual void HeatEcoTemperatureUp()
        {

        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatPre)]
        public virtual void HeatPreTemperatureUp()
        {

        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatCom)]
        public virtual void HeatComTemperatureUp()
        {

        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        public virtual void HeatOffTemperatureDown()
        {

        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatEco)]
        public virtual void HeatEcoTemperatureDown()
        {

        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatPre)]
        public virtual void HeatPreTemperatureDown()
        {

        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatCom)]
        public virtual void HeatComTemperatureDown()
        {

        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        public virtual void CoolOffTemperatureUp()
        {

        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolEco)]
        public virtual void CoolEcoTemperatureUp()
        {

        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolPre)]
        public virtual void CoolPreTemperatureUp()
        {

        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolCom)]
        public virtual void CoolComTemperatureUp()
        {

        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        public virtual void CoolOffTemperatureDown()
        {

        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolEco)]
        public virtual void CoolEcoTemperatureDown()
        {

        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolPre)]
        public virtual void CoolPreTemperatureDown()
        {

        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolCom)]
        public virtual void CoolComTemperatureDown()
        {

        }

        /// <summary>
        /// Receives an HvacMode value; this is the method the constructor hands to HvacCurrentMode,
        /// and AssociatedProperty records the same pairing.
        /// </summary>
        [Actionable]
        [AssociatedProperty(nameof(HvacCurrentMode))]
        [ActuationMode(ActuationModes.HVACMode)]
        public virtual void SetHvacMode(HvacMode mode)
        {

        }

        /// <summary>
        /// Receives a CoolHeatMode value and is the method the constructor passes to
        /// CurrentHeatCool.
        /// </summary>
        [Actionable]
        [AssociatedProperty(nameof(CurrentHeatCool))]
        [ActuationMode(ActuationModes.CoolHeat)]
        public virtual void SetCoolHeatMode(CoolHeatMode mode)
        {

        }

        #endregion

        #endregion
    }
}
