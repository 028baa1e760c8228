/*
 * Models a KNX thermostat channel with one active setpoint, heat and cool Off setpoints, a
 * cool/heat mode and a setpoint mode. Properties and Set methods are paired as in the Zigbee
 * channel: the constructor hands each settable StateProperty its Set method, and that method's
 * AssociatedProperty names the property back. Each property also lists names under
 * DependantComObjs.
 */
using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;
using System;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Six interfaces, each sharing its name with an ActuationModes value used on the members
    /// below.
    /// </summary>
    [TSInclude]
    public class SetpointThermostatKNXActuatorChannel : KNXActuatorChannel, ICoolHeat, ICurrentSetpoint, ISetpoint, ISetpointMode, IHVACSetpoint_HeatOff, IHVACSetpoint_CoolOff
    {
        #region Properties
        /// <summary>
        /// Its DependantComObjs entry is "CoolHeat", not the property's own name as with the other
        /// properties here.
        /// </summary>
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.CoolHeat)]
        [DependantComObjs(new[] { "CoolHeat" })]
        public IStateProperty<CoolHeatMode> CurrentHeatCool { get; protected set; }

        /// <summary>
        /// Only CurrentSetpoint and Setpoint declare a °C unit; the two Off setpoints below carry
        /// none.
        /// </summary>
        [Unit("°C")]
        [Loggable]
        [ActuationMode(ActuationModes.CurrentSetpoint)]
        [DependantComObjs(new[] { "CurrentSetpoint" })]
        public IStateProperty<float> CurrentSetpoint { get; protected set; }

        /// <summary>
        /// Together with CurrentHeatCool, one of two properties here marked IsBinding, and the
        /// constructor hands it SetSetpoint.
        /// </summary>
        [Range(2, 40)]
        [Decimals(1)]
        [Unit("°C")]
        [Loggable]
        [Settable]
        [IsBinding]
        [ActuationMode(ActuationModes.Setpoint)]
        [DependantComObjs(new[] { "Setpoint" })]
        public IStateProperty<float> Setpoint { get; protected set; }

        /// <summary>
        /// Passes an empty array to DependantComObjs, so it names no entry, whereas each other
        /// property here names exactly one.
        /// </summary>
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.SetpointMode)]
        [DependantComObjs(new string[0])]
        public IStateProperty<SetpointMode> SetpointMode { get; protected set; }

        [Range(2, 40)]
        [Decimals(1)]
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        [DependantComObjs(new[] { "HeatSetpointOff" })]
        public IStateProperty<float> HeatSetpointOff { get; protected set; }

        [Range(2, 40)]
        [Decimals(1)]
        [Loggable]
        [Settable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        [DependantComObjs(new[] { "CoolSetpointOff" })]
        public IStateProperty<float> CoolSetpointOff { get; protected set; }
        #endregion

        #region Constructor
        /// <summary>
        /// CurrentSetpoint again receives no method, matching its missing Settable attribute; each
        /// of the other five properties gets its Set method.
        /// </summary>
        public SetpointThermostatKNXActuatorChannel() : base()
        {
            CurrentHeatCool = new StateProperty<CoolHeatMode>(this, nameof(CurrentHeatCool), SetCoolHeatMode);
            CurrentSetpoint = new StateProperty<float>(this, nameof(CurrentSetpoint));
            Setpoint = new StateProperty<float>(this, nameof(Setpoint), SetSetpoint);
            SetpointMode = new StateProperty<SetpointMode>(this, nameof(SetpointMode), SetSetpointMode);
            HeatSetpointOff = new StateProperty<float>(this, nameof(HeatSetpointOff), SetHeatOffTemperature);
            CoolSetpointOff = new StateProperty<float>(this, nameof(CoolSetpointOff), SetCoolOffTemperature);
        }
        #endregion

        #region Methods

        #region Actionables
        /// <summary>
        /// Steps the current setpoint with no argument, linked to CurrentSetpoint only by its
        /// ActuationMode tag.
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
        /// Takes an absolute temperature for Setpoint, declared with the same 2 to 40 range as that
        /// property.
        /// </summary>
        [Actionable]
        [Range(2, 40)]
        [AssociatedProperty(nameof(Setpoint))]
        [ActuationMode(ActuationModes.Setpoint)]
        public virtual void SetSetpoint(float t)
        {

        }

        /// <summary>
        /// Relative steps for Setpoint; they carry neither a Range nor an AssociatedProperty and
        /// are tied to Setpoint through the ActuationMode tag.
        /// </summary>
        [Actionable]
        [ActuationMode(ActuationModes.Setpoint)]
        public virtual void SetpointUp()
        {

        }

        [Actionable]
        [ActuationMode(ActuationModes.Setpoint)]
        public virtual void SetpointDown()
        {

        }

        [Actionable]
        [AssociatedProperty(nameof(CurrentHeatCool))]
        [ActuationMode(ActuationModes.CoolHeat)]
        public virtual void SetCoolHeatMode(CoolHeatMode mode)
        {

        }

        /// <summary>
        /// Receives a SetpointMode value; this is the method the constructor passes to the
        /// SetpointMode property.
        /// </summary>
        [Actionable]
        [AssociatedProperty(nameof(SetpointMode))]
        [ActuationMode(ActuationModes.SetpointMode)]
        public virtual void SetSetpointMode(SetpointMode mode)
        {

        }

        /// <summary>
        /// Only the Off variants of the heat and cool setpoints exist on this channel, each with a
        /// Set method and an Up and Down pair.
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
        [AssociatedProperty(nameof(CoolSetpointOff))]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        public virtual void SetCoolOffTemperature(float t)
        {

        }
        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        public virtual void HeatOffTemperatureUp()
        {

        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        public virtual void HeatOffTemperatureDown()
        {

        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        public virtual void CoolOffTemperatureUp()
        {

        }

        [Actionable]
        [ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        public virtual void CoolOffTemperatureDown()
        {

        }

        #endregion
        #endregion

    }
}
