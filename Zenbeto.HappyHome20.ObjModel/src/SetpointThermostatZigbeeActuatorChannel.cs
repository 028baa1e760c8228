/*
 * Models a Zigbee setpoint thermostat actuator with a heating/cooling mode, a current setpoint, a
 * settable setpoint, a setpoint mode, and separate heat-off and cool-off temperatures. Each
 * settable value has a setter linked by AssociatedProperty, and the constructor passes that setter
 * into its state property. The Up and Down actions take no argument and have no property link. The
 * setpoint, the two off temperatures and their setters all declare a range of 2 to 40.
 */
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;
using Zenbeto.HappyHome20.Attributes;


namespace Zenbeto.HappyHome20.ObjModel
{    
    [TSInclude]
    public class SetpointThermostatZigbeeActuatorChannel :
        ZigbeeActuatorChannel,
        ICoolHeat, ICurrentSetpoint, ISetpoint, ISetpointMode, IHVACSetpoint_HeatOff, IHVACSetpoint_CoolOff
    {
        #region ActuationModes

        [ActuationMode(ActuationModes.CoolHeat)]
        [Loggable]
        [IsBinding]
        [Settable]
        public IStateProperty<CoolHeatMode> CurrentHeatCool { get; protected set; }

        /// <summary>
        /// CurrentSetpoint has no setter and is not Settable. The only actions in its mode are the
        /// parameterless up and down steps.
        /// </summary>
        [ActuationMode(ActuationModes.CurrentSetpoint)]
        [Loggable]
        [Unit("°C")]
        public IStateProperty<float> CurrentSetpoint { get; protected set; }

        /// <summary>
        /// SetSetpoint declares the same 2 to 40 range, so keep the two in step when changing it.
        /// With one decimal, a value such as 21.5 is displayable.
        /// </summary>
        [ActuationMode(ActuationModes.Setpoint)]
        [Range(2, 40)]
        [Loggable]
        [IsBinding]
        [Settable]
        [Decimals(1)]
        [Unit("°C")]
        public IStateProperty<float> Setpoint { get; protected set; }

        [ActuationMode(ActuationModes.SetpointMode)]
        [Loggable]
        [Settable]
        public IStateProperty<SetpointMode> SetpointMode { get; protected set; }

        /// <summary>
        /// Unlike Setpoint, the two off temperatures carry no Unit and are not marked IsBinding.
        /// </summary>
        [ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        [Range(2, 40)]
        [Loggable]
        [Settable]
        [Decimals(1)]
        public IStateProperty<float> HeatSetpointOff { get; protected set; }

        [ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        [Range(2, 40)]
        [Loggable]
        [Settable]
        [Decimals(1)]
        public IStateProperty<float> CoolSetpointOff { get; protected set; }

        #endregion

        #region Actions
        [ActuationMode(ActuationModes.CurrentSetpoint)]
        [Actionable]
        public virtual void CurrentSetpointUp() { }

        [ActuationMode(ActuationModes.CurrentSetpoint)]
        [Actionable]
        public virtual void CurrentSetpointDown() { }

        /// <summary>
        /// The Range attribute on a parameterised setter declares bounds for its argument t. For
        /// example, 1.5 lies below the minimum of 2.
        /// </summary>
        [ActuationMode(ActuationModes.Setpoint)]
        [Range(2, 40)]
        [Actionable]
        [AssociatedProperty(nameof(Setpoint))]
        public virtual void SetSetpoint(float t) { }

        [ActuationMode(ActuationModes.Setpoint)]
        [Actionable]
        public virtual void SetpointUp() { }

        [ActuationMode(ActuationModes.Setpoint)]
        [Actionable]
        public virtual void SetpointDown() { }

        /// <summary>
        /// This setter is also the one passed to CurrentHeatCool, so CoolHeatMode values set
        /// through that property arrive here.
        /// </summary>
        [ActuationMode(ActuationModes.CoolHeat)]
        [Actionable]
        [AssociatedProperty(nameof(CurrentHeatCool))]
        public virtual void SetCoolHeatMode(CoolHeatMode mode) { }

        [ActuationMode(ActuationModes.SetpointMode)]
        [Actionable]
        [AssociatedProperty(nameof(SetpointMode))]
        public virtual void SetSetpointMode(SetpointMode mode) { }

        [ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        [Range(2, 40)]
        [Actionable]
        [AssociatedProperty(nameof(HeatSetpointOff))]
        public virtual void SetHeatOffTemperature(float t) { }

        [ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        [Range(2, 40)]
        [Actionable]
        [AssociatedProperty(nameof(CoolSetpointOff))]
        public virtual void SetCoolOffTemperature(float t) { }

        /// <summary>
        /// The off-temperature step actions mirror SetpointUp and SetpointDown and declare no
        /// range. Their bodies are empty here.
        /// </summary>
        [ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        [Actionable]
        public virtual void HeatOffTemperatureUp() { }

        [ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        [Actionable]
        public virtual void HeatOffTemperatureDown() { }

        [ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        [Actionable]
        public virtual void CoolOffTemperatureUp() { }

        [ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        [Actionable]
        public virtual void CoolOffTemperatureDown() { }
        #endregion

        public SetpointThermostatZigbeeActuatorChannel() : base()
        {
            // Five of the six properties get a setter. CurrentSetpoint does not, so it has no set
            // path through its state property.
            CurrentHeatCool = new StateProperty<CoolHeatMode>(this, nameof(CurrentHeatCool), SetCoolHeatMode);
            CurrentSetpoint = new StateProperty<float>(this, nameof(CurrentSetpoint));
            Setpoint = new StateProperty<float>(this, nameof(Setpoint), SetSetpoint);
            SetpointMode = new StateProperty<SetpointMode>(this, nameof(SetpointMode), SetSetpointMode);
            HeatSetpointOff = new StateProperty<float>(this, nameof(HeatSetpointOff), SetHeatOffTemperature);
            CoolSetpointOff = new StateProperty<float>(this, nameof(CoolSetpointOff), SetCoolOffTemperature);
        }
    }
}
