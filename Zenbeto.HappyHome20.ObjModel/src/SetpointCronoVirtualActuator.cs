/*
 * Presents a SetpointCrono logic object as a virtual thermostat actuator with cool/heat mode,
 * setpoint, off-temperature, active and setpoint-mode state properties. Each state property reads
 * AssociatedLogic on demand. Where a setter is given, writes go through an Actionable method that
 * updates the logic and sets LastMethodResult. Init binds the properties itself rather than
 * through Read, and it also gathers the logic's related channels into AssociatedChannels with
 * parallel names. Dispose unbinds using the same logic property names as Init, so the two lists
 * must be edited together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;

namespace Zenbeto.HappyHome20.ObjModel
{
    [Attributes.TSInclude]
    public class SetpointCronoVirtualActuator : GenericAlwaysOnLogicVirtualActuator,
        ICoolHeat, ICurrentSetpoint, ISetpoint, ISetpointMode, IHVACSetpoint_HeatOff, IHVACSetpoint_CoolOff
    {
        public override FunctionCategory Category
        {
            // The category is fixed at Thermoregulation, and assignments to it are discarded.
            get { return FunctionCategory.Thermoregulation; }
            set { }
        }

        [Attributes.ExcludeFromJson]
        public override IAlwaysOnLogic AssociatedAlwaysOnLogic
        {
            get { return AssociatedLogic; }
        }

        public SetpointCrono AssociatedLogic { get; set; }

        [Attributes.Settable()]
        [Attributes.ActuationMode(ActuationModes.CoolHeat)]
        public IStateProperty<CoolHeatMode> CurrentHeatCool { get; protected set; }

        /// <summary>
        /// IsActive, together with the logic's Enabled flag, determines SetpointMode;
        /// SetSetpointMode shows the mapping.
        /// </summary>
        public IStateProperty<bool> IsActive { get; protected set; }

        [Attributes.Settable()]
        [Attributes.ActuationMode(ActuationModes.SetpointMode)]
        public IStateProperty<SetpointMode> SetpointMode { get; protected set; }

        /// <summary>
        /// Mirrors the logic's ActualSetpoint, which is a separate value from Setpoint, and has no
        /// setter. CurrentSetpointUp and CurrentSetpointDown change Setpoint, not this value.
        /// </summary>
        [Attributes.ActuationMode(ActuationModes.Setpoint)]
        public IStateProperty<float> CurrentSetpoint { get; protected set; }

        [Attributes.Range(10, 35)]
        [Attributes.Decimals(1)]
        [Attributes.Settable()]
        [Attributes.ActuationMode(ActuationModes.Setpoint)]
        public IStateProperty<float> Setpoint { get; protected set; }

        [Attributes.Range(2, 10)]
        [Attributes.Decimals(1)]
        [Attributes.Settable()]
        [Attributes.ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        public IStateProperty<float> HeatSetpointOff { get; protected set; }

        [Attributes.Range(2, 10)]
        [Attributes.Decimals(1)]
        [Attributes.Settable()]
        [Attributes.ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        public IStateProperty<float> CoolSetpointOff { get; protected set; }

        public virtual void SetActive(bool active)
        {
            this.AssociatedLogic.IsActive = active;
            this.LastMethodResult = true;
        }

        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.SetpointMode)]
        public virtual void SetSetpointMode(SetpointMode mode)
        {
            // Maps the three modes onto two flags. Off gives IsActive false and Enabled false,
            // Manual gives true and false, and Auto gives true and true. The SetpointMode getter
            // reverses this mapping, so a mode that is set reads back unchanged.
            this.AssociatedLogic.IsActive = mode != Zenbeto.HappyHome20.ObjModel.SetpointMode.Off;
            this.AssociatedLogic.Enabled = mode == Zenbeto.HappyHome20.ObjModel.SetpointMode.Auto;
            this.LastMethodResult = true;
        }

        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.CurrentSetpoint)]
        public virtual void CurrentSetpointUp()
        {
            // Steps the target Setpoint by 0.5, so 21.0 becomes 21.5; CurrentSetpointDown steps it
            // back the same amount.
            this.AssociatedLogic.Setpoint += 0.5;
            LastMethodResult = true;
        }

        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.CurrentSetpoint)]
        public virtual void CurrentSetpointDown()
        {
            this.AssociatedLogic.Setpoint -= 0.5;
            LastMethodResult = true;
        }

        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.Setpoint)]
        public virtual void SetSetpoint(float t)
        {
            AssociatedLogic.Setpoint = t;
            LastMethodResult = true;
        }

        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        public virtual void SetHeatOffTemperature(float t)
        {
            this.AssociatedLogic.HeatSetpointOff = t;
            this.LastMethodResult = true;
        }

        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        public virtual void HeatOffTemperatureUp()
        {
            // Uses the same 0.5 step as the setpoint actions, applied to the heat-off value; the
            // cool-off actions below work the same way on CoolSetpointOff.
            this.AssociatedLogic.HeatSetpointOff += 0.5;
            this.LastMethodResult = true;
        }

        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.HVACSetpoint_HeatOff)]
        public virtual void HeatOffTemperatureDown()
        {
            this.AssociatedLogic.HeatSetpointOff -= 0.5;
            this.LastMethodResult = true;
        }

        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        public virtual void SetCoolOffTemperature(float t)
        {
            this.AssociatedLogic.CoolSetpointOff = t;
            this.LastMethodResult = true;
        }

        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        public virtual void CoolOffTemperatureUp()
        {
            this.AssociatedLogic.CoolSetpointOff += 0.5;
            this.LastMethodResult = true;
        }

        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.HVACSetpoint_CoolOff)]
        public virtual void CoolOffTemperatureDown()
        {
            this.AssociatedLogic.CoolSetpointOff -= 0.5;
            this.LastMethodResult = true;
        }

        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.Setpoint)]
        public virtual void SetpointUp()
        {
            // SetpointUp and SetpointDown delegate to the CurrentSetpoint actions, so both
            // actuation modes share one step size and both change Setpoint.
            CurrentSetpointUp();
        }

        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.Setpoint)]
        public virtual void SetpointDown()
        {
            CurrentSetpointDown();
        }

        [Attributes.Actionable]
        [Attributes.ActuationMode(ActuationModes.CoolHeat)]
        public virtual void SetCoolHeatMode(CoolHeatMode mode)
        {
            AssociatedLogic.CurrentMode = mode;
            LastMethodResult = true;
        }

        public override IEnumerable<ActuationModes> AllowedActuationModes
        {
            get
            {
                // Union adds the six thermostat modes to the base set without duplicates.
                return base.AllowedActuationModes.Union(
                                new[] { ActuationModes.CoolHeat, ActuationModes.CurrentSetpoint, ActuationModes.Setpoint, ActuationModes.SetpointMode, ActuationModes.HVACSetpoint_HeatOff, ActuationModes.HVACSetpoint_CoolOff }
                                );
            }
        }

        public SetpointCronoVirtualActuator()
        {
            CurrentHeatCool = new VirtualStateProperty<CoolHeatMode>(this, "CurrentHeatCool",
                () => AssociatedLogic.CurrentMode, this.SetCoolHeatMode);

            // Has no setter; the logic's ActualSetpoint is cast to float for the state property.
            CurrentSetpoint = new VirtualStateProperty<float>(this, "CurrentSetpoint",
                () => (float)this.AssociatedLogic.ActualSetpoint);

            // Logic values are cast to float for the state properties, and writes go back through
            // the matching Set method.
            Setpoint = new VirtualStateProperty<float>(this, "Setpoint",
                () => (float)AssociatedLogic.Setpoint, this.SetSetpoint);

            HeatSetpointOff = new VirtualStateProperty<float>(this, "HeatSetpointOff",
                () => (float)AssociatedLogic.HeatSetpointOff, this.SetHeatOffTemperature);
            CoolSetpointOff = new VirtualStateProperty<float>(this, "CoolSetpointOff",
                () => (float)AssociatedLogic.CoolSetpointOff, this.SetCoolOffTemperature);
            IsActive = new VirtualStateProperty<bool>(this, "IsActive",
                () => AssociatedLogic.IsActive, this.SetActive);
            // Derives the mode from two logic flags. IsActive false reads Off regardless of
            // Enabled; IsActive true reads Auto when Enabled is set and Manual otherwise.
            this.SetpointMode = new VirtualStateProperty<SetpointMode>(this, "SetpointMode",
                () => AssociatedLogic.IsActive ? (AssociatedLogic.Enabled ? Zenbeto.HappyHome20.ObjModel.SetpointMode.Auto : Zenbeto.HappyHome20.ObjModel.SetpointMode.Manual) : Zenbeto.HappyHome20.ObjModel.SetpointMode.Off, this.SetSetpointMode);
        }

        /// <summary>
        /// Skips null channels so AssociatedChannels and AssociatedChannelsNames grow together and
        /// stay aligned by index. Without a humidity sensor, for example, RemoteValveController
        /// directly follows TemperatureSensor in both lists.
        /// </summary>
        private void AddAssoc(string name, FunctionChannel fc)
        {

            if (fc != null)
            {
                this.AssociatedChannels.Add(fc);
                this.AssociatedChannelsNames.Add(name);
            }
        }

        public override void Init()
        {
            base.Init();

            // AssociatedLogic must be set before Init. The as casts turn sensors and fans that are
            // not FunctionChannels into null, and AddAssoc then skips them.
            this.AssociatedChannels = new List<FunctionChannel>();
            AddAssoc("TemperatureSensor", AssociatedLogic.TemperatureSensor as FunctionChannel);
            AddAssoc("HumiditySensor", AssociatedLogic.HumiditySensor as FunctionChannel);
            AddAssoc("RemoteValveController", AssociatedLogic.ValveFunctionChannel);
            AddAssoc("RemoteValveController2", AssociatedLogic.SecondStageValveFunctionChannel);
            AddAssoc("Fan1", AssociatedLogic.Fan1 as FunctionChannel);
            AddAssoc("Fan2", AssociatedLogic.Fan2 as FunctionChannel);
            AddAssoc("Fan3", AssociatedLogic.Fan3 as FunctionChannel);

            this.CurrentHeatCool.Register(this.AssociatedLogic, "CurrentMode", false);
            this.CurrentSetpoint.Register(this.AssociatedLogic, "ActualSetpoint", true);
            this.Setpoint.Register(this.AssociatedLogic, "Setpoint", true);
            this.HeatSetpointOff.Register(this.AssociatedLogic, "HeatSetpointOff");
            this.CoolSetpointOff.Register(this.AssociatedLogic, "CoolSetpointOff");
            this.IsActive.Register(this.AssociatedLogic, "IsActive");
            // SetpointMode is registered under both IsActive and Enabled because its value depends
            // on both flags.
            this.SetpointMode.Register(this.AssociatedLogic, "IsActive");
            this.SetpointMode.Register(this.AssociatedLogic, "Enabled");
        }

        public override void Dispose()
        {
            base.Dispose();

            // Each UnRegister mirrors a Register in Init. SetpointMode needs both of its names
            // removed.
            this.CurrentHeatCool.UnRegister(this.AssociatedLogic, "CurrentMode");
            this.CurrentSetpoint.UnRegister(this.AssociatedLogic, "ActualSetpoint");
            this.Setpoint.UnRegister(this.AssociatedLogic, "Setpoint");
            this.HeatSetpointOff.UnRegister(this.AssociatedLogic, "HeatSetpointOff");
            this.CoolSetpointOff.UnRegister(this.AssociatedLogic, "CoolSetpointOff");
            this.IsActive.UnRegister(this.AssociatedLogic, "IsActive");
            this.SetpointMode.UnRegister(this.AssociatedLogic, "IsActive");
            this.SetpointMode.UnRegister(this.AssociatedLogic, "Enabled");
        }
    }
}
