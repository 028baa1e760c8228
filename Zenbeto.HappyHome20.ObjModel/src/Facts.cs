/*
 * Holds fixed lookup tables about actuation modes and has no methods: one set naming three alarm
 * modes, and one dictionary that maps each listed mode to the modes grouped with it. Both are
 * static readonly fields filled by initializers before their first read, so no setup call is
 * needed. Every list in the dictionary contains its own key, so a mode always matches itself. The
 * grouping is directional: a mode's list can name another mode whose own list does not name it
 * back, so the order of the two modes in a lookup matters.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Being static, the class cannot be instantiated, and both tables are created once and shared
    /// by all callers. The readonly modifier fixes only the field references. The HashSet, the
    /// Dictionary and every List inside it stay mutable, so an Add or Remove by any caller changes
    /// what every later lookup sees. The ExcludeFromJson attribute comes from this program's
    /// Attributes namespace and applies to the class as a whole.
    /// </summary>
    [ExcludeFromJson]
    public static class Facts
    {
        /// <summary>
        /// Holds the Wind, Rain and Ice alarm modes, tested with a hashed Contains lookup. For
        /// example, Contains(ActuationModes.WindAlarm) is true, while
        /// Contains(ActuationModes.GenericAlarm) is false, even though GenericAlarm is also a key
        /// in the table below. In that table, each of these three modes lists the other two plus
        /// Generic, and Generic's own list names all three, so the four modes form one group there.
        /// </summary>
        public static readonly HashSet<ActuationModes> ActuationModesWithPropertyFromInput = new HashSet<ActuationModes>()
        {
            ActuationModes.WindAlarm,
            ActuationModes.RainAlarm,
            ActuationModes.IceAlarm,
        };

        /// <summary>
        /// Maps a mode to the list of modes grouped with it; a pair can be tested by fetching the
        /// first mode's list and calling Contains on it. The table is built with index
        /// initializers, so a repeated key silently replaces the earlier list instead of throwing.
        /// A mode with no entry makes the indexer throw KeyNotFoundException, which TryGetValue
        /// avoids. Lookups are directional: [DimmingValue] returns OnOff, DimmingUpDown and
        /// DimmingValue, but [OnOff] returns EnableDisable, IncludeExclude and OnOff. The six
        /// shutter, venetian and lamellae modes each list all six, while electric modes ending in
        /// L1, L2, L3 or a phase pair list only themselves.
        /// </summary>
        public static readonly Dictionary<ActuationModes, List<ActuationModes>> ActuationModesCompatibilities = new Dictionary<ActuationModes, List<ActuationModes>>
        {
            [ActuationModes.OnOff] = new List<ActuationModes>
            {
                 ActuationModes.EnableDisable,
                 ActuationModes.IncludeExclude,
                 ActuationModes.OnOff,
            },
            [ActuationModes.PresenceTrigger] = new List<ActuationModes>
            {
                 ActuationModes.PresenceTrigger,
            },
            [ActuationModes.ValveHeat] = new List<ActuationModes>
            {
                 ActuationModes.ValveHeat,
            },
            [ActuationModes.ValveCool] = new List<ActuationModes>
            {
                 ActuationModes.ValveCool,
            },
            [ActuationModes.ValveCoolHeat] = new List<ActuationModes>
            {
                 ActuationModes.ValveCoolHeat,
            },
            [ActuationModes.Valve] = new List<ActuationModes>
            {
                 ActuationModes.Valve,
            },
            [ActuationModes.HumidityValve] = new List<ActuationModes>
            {
                 ActuationModes.HumidityValve,
            },
            [ActuationModes.ProportionalValveHeat] = new List<ActuationModes>
            {
                 ActuationModes.ProportionalValveHeat,
            },
            [ActuationModes.ProportionalValveCool] = new List<ActuationModes>
            {
                 ActuationModes.ProportionalValveCool,
            },
            [ActuationModes.ProportionalValveCoolHeat] = new List<ActuationModes>
            {
                 ActuationModes.ProportionalValveCoolHeat,
            },
            [ActuationModes.ProportionalValve] = new List<ActuationModes>
            {
                 ActuationModes.ProportionalValve,
            },
            [ActuationModes.IASWD] = new List<ActuationModes>
            {
                 ActuationModes.IASWD,
            },
            [ActuationModes.Timed] = new List<ActuationModes>
            {
                 ActuationModes.Timed,
            },
            [ActuationModes.Delayed] = new List<ActuationModes>
            {
                 ActuationModes.Delayed,
            },
            [ActuationModes.Lock] = new List<ActuationModes>
            {
                 ActuationModes.Lock,
            },
            [ActuationModes.OpenClose] = new List<ActuationModes>
            {
                 ActuationModes.OpenClose,
            },
            [ActuationModes.PriorityOnOff] = new List<ActuationModes>
            {
                 ActuationModes.PriorityOnOff,
            },
            [ActuationModes.PriorityUpDown] = new List<ActuationModes>
            {
                 ActuationModes.PriorityUpDown,
            },
            [ActuationModes.DimmingValue] = new List<ActuationModes>
            {
                 ActuationModes.OnOff,
                 ActuationModes.DimmingUpDown,
                 ActuationModes.DimmingValue,
            },
            [ActuationModes.DimmingUpDown] = new List<ActuationModes>
            {
                 ActuationModes.OnOff,
                 ActuationModes.DimmingValue,
                 ActuationModes.DimmingUpDown,
            },
            [ActuationModes.LightIntensity] = new List<ActuationModes>
            {
                 ActuationModes.LightIntensity,
            },
            [ActuationModes.LuxThreshold] = new List<ActuationModes>
            {
                 ActuationModes.LuxThreshold,
            },
            [ActuationModes.RGB] = new List<ActuationModes>
            {
                 ActuationModes.RGB,
            },
            [ActuationModes.ShutterUpDown] = new List<ActuationModes>
            {
                 ActuationModes.ShutterPosition,
                 ActuationModes.VenetianUpDown,
                 ActuationModes.VenetianPosition,
                 ActuationModes.LamellaeUpDown,
                 ActuationModes.LamellaePosition,
                 ActuationModes.ShutterUpDown,
            },
            [ActuationModes.ShutterPosition] = new List<ActuationModes>
            {
                 ActuationModes.ShutterUpDown,
                 ActuationModes.VenetianUpDown,
                 ActuationModes.VenetianPosition,
                 ActuationModes.LamellaeUpDown,
                 ActuationModes.LamellaePosition,
                 ActuationModes.ShutterPosition,
            },
            [ActuationModes.VenetianUpDown] = new List<ActuationModes>
            {
                 ActuationModes.ShutterUpDown,
                 ActuationModes.ShutterPosition,
                 ActuationModes.VenetianPosition,
                 ActuationModes.LamellaeUpDown,
                 ActuationModes.LamellaePosition,
                 ActuationModes.VenetianUpDown,
            },
            [ActuationModes.VenetianPosition] = new List<ActuationModes>
            {
                 ActuationModes.ShutterUpDown,
                 ActuationModes.ShutterPosition,
                 ActuationModes.VenetianUpDown,
                 ActuationModes.LamellaeUpDown,
                 ActuationModes.LamellaePosition,
                 ActuationModes.VenetianPosition,
            },
            [ActuationModes.LamellaeUpDown] = new List<ActuationModes>
            {
                 ActuationModes.ShutterUpDown,
                 ActuationModes.ShutterPosition,
                 ActuationModes.VenetianUpDown,
                 ActuationModes.VenetianPosition,
                 ActuationModes.LamellaePosition,
                 ActuationModes.LamellaeUpDown,
            },
            [ActuationModes.LamellaePosition] = new List<ActuationModes>
            {
                 ActuationModes.ShutterUpDown,
                 ActuationModes.ShutterPosition,
                 ActuationModes.VenetianUpDown,
                 ActuationModes.VenetianPosition,
                 ActuationModes.LamellaeUpDown,
                 ActuationModes.LamellaePosition,
            },
            [ActuationModes.WindAlarm] = new List<ActuationModes>
            {
                 ActuationModes.RainAlarm,
                 ActuationModes.IceAlarm,
                 ActuationModes.GenericAlarm,
                 ActuationModes.Generic,
                 ActuationModes.WindAlarm,
            },
            [ActuationModes.RainAlarm] = new List<ActuationModes>
            {
                 ActuationModes.WindAlarm,
                 ActuationModes.IceAlarm,
                 ActuationModes.Generic,
                 ActuationModes.RainAlarm,
            },
            [ActuationModes.IceAlarm] = new List<ActuationModes>
            {
                 ActuationModes.WindAlarm,
                 ActuationModes.RainAlarm,
                 ActuationModes.Generic,
                 ActuationModes.IceAlarm,
            },
            [ActuationModes.Temperature] = new List<ActuationModes>
            {
                 ActuationModes.Temperature,
            },
            [ActuationModes.Setpoint] = new List<ActuationModes>
            {
                 ActuationModes.Setpoint,
            },
            [ActuationModes.CurrentSetpoint] = new List<ActuationModes>
            {
                 ActuationModes.CurrentSetpoint,
            },
            [ActuationModes.SetpointMode] = new List<ActuationModes>
            {
                 ActuationModes.SetpointMode,
            },
            [ActuationModes.Humidity] = new List<ActuationModes>
            {
                 ActuationModes.Humidity,
            },
            [ActuationModes.CoolHeat] = new List<ActuationModes>
            {
                 ActuationModes.CoolHeat,
            },
            [ActuationModes.HVACMode] = new List<ActuationModes>
            {
                 ActuationModes.HVACMode,
            },
            [ActuationModes.HVACPreviousMode] = new List<ActuationModes>
            {
                 ActuationModes.HVACPreviousMode,
            },
            [ActuationModes.HVACSetpoint_HeatCom] = new List<ActuationModes>
            {
                 ActuationModes.HVACSetpoint_HeatCom,
            },
            [ActuationModes.HVACSetpoint_HeatPre] = new List<ActuationModes>
            {
                 ActuationModes.HVACSetpoint_HeatPre,
            },
            [ActuationModes.HVACSetpoint_HeatEco] = new List<ActuationModes>
            {
                 ActuationModes.HVACSetpoint_HeatEco,
            },
            [ActuationModes.HVACSetpoint_HeatOff] = new List<ActuationModes>
            {
                 ActuationModes.HVACSetpoint_HeatOff,
            },
            [ActuationModes.HVACSetpoint_CoolCom] = new List<ActuationModes>
            {
                 ActuationModes.HVACSetpoint_CoolCom,
            },
            [ActuationModes.HVACSetpoint_CoolPre] = new List<ActuationModes>
            {
                 ActuationModes.HVACSetpoint_CoolPre,
            },
            [ActuationModes.HVACSetpoint_CoolEco] = new List<ActuationModes>
            {
                 ActuationModes.HVACSetpoint_CoolEco,
            },
            [ActuationModes.HVACSetpoint_CoolOff] = new List<ActuationModes>
            {
                 ActuationModes.HVACSetpoint_CoolOff,
            },
            [ActuationModes.Date] = new List<ActuationModes>
            {
                 ActuationModes.Date,
            },
            [ActuationModes.Time] = new List<ActuationModes>
            {
                 ActuationModes.Time,
            },
            [ActuationModes.ElectricCurrent] = new List<ActuationModes>
            {
                 ActuationModes.ElectricCurrentTotal,
                 ActuationModes.ElectricPowerFactor,
                 ActuationModes.ElectricVoltage,
                 ActuationModes.ElectricFrequency,
                 ActuationModes.ElectricPower,
                 ActuationModes.ElectricReactivePower,
                 ActuationModes.ElectricApparentPower,
                 ActuationModes.ElectricCurrent,
            },
            [ActuationModes.ElectricCurrentL1] = new List<ActuationModes>
            {
                 ActuationModes.ElectricCurrentL1,
            },
            [ActuationModes.ElectricCurrentL2] = new List<ActuationModes>
            {
                 ActuationModes.ElectricCurrentL2,
            },
            [ActuationModes.ElectricCurrentL3] = new List<ActuationModes>
            {
                 ActuationModes.ElectricCurrentL3,
            },
            [ActuationModes.ElectricCurrentTotal] = new List<ActuationModes>
            {
                 ActuationModes.ElectricCurrent,
                 ActuationModes.ElectricCurrentTotal,
            },
            [ActuationModes.ElectricPowerFactor] = new List<ActuationModes>
            {
                 ActuationModes.ElectricCurrent,
                 ActuationModes.ElectricPowerFactorTotal,
                 ActuationModes.ElectricVoltage,
                 ActuationModes.ElectricFrequency,
                 ActuationModes.ElectricPower,
                 ActuationModes.ElectricReactivePower,
                 ActuationModes.ElectricApparentPower,
                 ActuationModes.ElectricPowerFactor,
            },
            [ActuationModes.ElectricPowerFactorL1] = new List<ActuationModes>
            {
                 ActuationModes.ElectricPowerFactorL1,
            },
            [ActuationModes.ElectricPowerFactorL2] = new List<ActuationModes>
            {
                 ActuationModes.ElectricPowerFactorL2,
            },
            [ActuationModes.ElectricPowerFactorL3] = new List<ActuationModes>
            {
                 ActuationModes.ElectricPowerFactorL3,
            },
            [ActuationModes.ElectricPowerFactorTotal] = new List<ActuationModes>
            {
                 ActuationModes.ElectricPowerFactor,
                 ActuationModes.ElectricPowerFactorTotal,
            },
            [ActuationModes.ElectricVoltage] = new List<ActuationModes>
            {
                 ActuationModes.ElectricCurrent,
                 ActuationModes.ElectricPowerFactor,
                 ActuationModes.ElectricFrequency,
                 ActuationModes.ElectricPower,
                 ActuationModes.ElectricReactivePower,
                 ActuationModes.ElectricApparentPower,
                 ActuationModes.ElectricVoltage,
            },
            [ActuationModes.ElectricVoltageL1_N] = new List<ActuationModes>
            {
                 ActuationModes.ElectricVoltageL1_N,
            },
            [ActuationModes.ElectricVoltageL2_N] = new List<ActuationModes>
            {
                 ActuationModes.ElectricVoltageL2_N,
            },
            [ActuationModes.ElectricVoltageL3_N] = new List<ActuationModes>
            {
                 ActuationModes.ElectricVoltageL3_N,
            },
            [ActuationModes.ElectricVoltageL1_L2] = new List<ActuationModes>
            {
                 ActuationModes.ElectricVoltageL1_L2,
            },
            [ActuationModes.ElectricVoltageL2_L3] = new List<ActuationModes>
            {
                 ActuationModes.ElectricVoltageL2_L3,
            },
            [ActuationModes.ElectricVoltageL3_L1] = new List<ActuationModes>
            {
                 ActuationModes.ElectricVoltageL3_L1,
            },
            [ActuationModes.ElectricFrequency] = new List<ActuationModes>
            {
                 ActuationModes.ElectricCurrent,
                 ActuationModes.ElectricPowerFactor,
                 ActuationModes.ElectricVoltage,
                 ActuationModes.ElectricPower,
                 ActuationModes.ElectricReactivePower,
                 ActuationModes.ElectricApparentPower,
                 ActuationModes.ElectricFrequency,
            },
            [ActuationModes.ElectricPower] = new List<ActuationModes>
            {
                 ActuationModes.ElectricCurrent,
                 ActuationModes.ElectricPowerFactor,
                 ActuationModes.ElectricVoltage,
                 ActuationModes.ElectricFrequency,
                 ActuationModes.ElectricReactivePower,
                 ActuationModes.ElectricApparentPower,
                 ActuationModes.ElectricPowerTotal,
                 ActuationModes.ElectricPower,
            },
            [ActuationModes.ElectricReactivePower] = new List<ActuationModes>
            {
                 ActuationModes.ElectricCurrent,
                 ActuationModes.ElectricPowerFactor,
                 ActuationModes.ElectricVoltage,
                 ActuationModes.ElectricFrequency,
                 ActuationModes.ElectricPower,
                 ActuationModes.ElectricApparentPower,
                 ActuationModes.ElectricReactivePower,
            },
            [ActuationModes.ElectricApparentPower] = new List<ActuationModes>
            {
                 ActuationModes.ElectricCurrent,
                 ActuationModes.ElectricPowerFactor,
                 ActuationModes.ElectricVoltage,
                 ActuationModes.ElectricFrequency,
                 ActuationModes.ElectricPower,
                 ActuationModes.ElectricReactivePower,
                 ActuationModes.ElectricApparentPower,
            },
            [ActuationModes.ElectricPowerL1] = new List<ActuationModes>
            {
                 ActuationModes.ElectricPowerL1,
            },
            [ActuationModes.ElectricPowerL2] = new List<ActuationModes>
            {
                 ActuationModes.ElectricPowerL2,
            },
            [ActuationModes.ElectricPowerL3] = new List<ActuationModes>
            {
                 ActuationModes.ElectricPowerL3,
            },
            [ActuationModes.ElectricPowerTotal] = new List<ActuationModes>
            {
                 ActuationModes.ElectricPower,
                 ActuationModes.ElectricPowerTotal,
            },
            [ActuationModes.ElectricPowerThreshold] = new List<ActuationModes>
            {
                 ActuationModes.ElectricPowerThreshold,
            },
            [ActuationModes.ElectricEnergy] = new List<ActuationModes>
            {
                 ActuationModes.ElectricEnergyTotal,
                 ActuationModes.ElectricEnergy,
            },
            [ActuationModes.ElectricEnergyL1] = new List<ActuationModes>
            {
                 ActuationModes.ElectricEnergyL1,
            },
            [ActuationModes.ElectricEnergyL2] = new List<ActuationModes>
            {
                 ActuationModes.ElectricEnergyL2,
            },
            [ActuationModes.ElectricEnergyL3] = new List<ActuationModes>
            {
                 ActuationModes.ElectricEnergyL3,
            },
            [ActuationModes.ElectricEnergyTotal] = new List<ActuationModes>
            {
                 ActuationModes.ElectricEnergy,
                 ActuationModes.ElectricEnergyTotal,
            },
            [ActuationModes.ElectricReactiveEnergy] = new List<ActuationModes>
            {
                 ActuationModes.ElectricReactiveEnergyTotal,
                 ActuationModes.ElectricReactiveEnergy,
            },
            [ActuationModes.ElectricReactiveEnergyL1] = new List<ActuationModes>
            {
                 ActuationModes.ElectricReactiveEnergyL1,
            },
            [ActuationModes.ElectricReactiveEnergyL2] = new List<ActuationModes>
            {
                 ActuationModes.ElectricReactiveEnergyL2,
            },
            [ActuationModes.ElectricReactiveEnergyL3] = new List<ActuationModes>
            {
                 ActuationModes.ElectricReactiveEnergyL3,
            },
            [ActuationModes.ElectricReactiveEnergyTotal] = new List<ActuationModes>
            {
                 ActuationModes.ElectricReactiveEnergy,
                 ActuationModes.ElectricReactiveEnergyTotal,
            },
            [ActuationModes.CanEnable] = new List<ActuationModes>
            {
                 ActuationModes.CanEnable,
            },
            [ActuationModes.EnableDisable] = new List<ActuationModes>
            {
                 ActuationModes.OnOff,
                 ActuationModes.EnableDisable,
            },
            [ActuationModes.IncludeExclude] = new List<ActuationModes>
            {
                 ActuationModes.OnOff,
                 ActuationModes.IncludeExclude,
            },
            [ActuationModes.COAlarm] = new List<ActuationModes>
            {
                 ActuationModes.FloodAlarm,
                 ActuationModes.FireAlarm,
                 ActuationModes.ContactSwitch,
                 ActuationModes.MotionAlarm,
                 ActuationModes.GenericAlarm,
                 ActuationModes.COAlarm,
            },
            [ActuationModes.FloodAlarm] = new List<ActuationModes>
            {
                 ActuationModes.COAlarm,
                 ActuationModes.FireAlarm,
                 ActuationModes.ContactSwitch,
                 ActuationModes.MotionAlarm,
                 ActuationModes.GenericAlarm,
                 ActuationModes.FloodAlarm,
            },
            [ActuationModes.FireAlarm] = new List<ActuationModes>
            {
                 ActuationModes.COAlarm,
                 ActuationModes.FloodAlarm,
                 ActuationModes.ContactSwitch,
                 ActuationModes.MotionAlarm,
                 ActuationModes.GenericAlarm,
                 ActuationModes.FireAlarm,
            },
            [ActuationModes.ContactSwitch] = new List<ActuationModes>
            {
                 ActuationModes.COAlarm,
                 ActuationModes.FloodAlarm,
                 ActuationModes.FireAlarm,
                 ActuationModes.MotionAlarm,
                 ActuationModes.GenericAlarm,
                 ActuationModes.ContactSwitch,
            },
            [ActuationModes.MotionAlarm] = new List<ActuationModes>
            {
                 ActuationModes.COAlarm,
                 ActuationModes.FloodAlarm,
                 ActuationModes.FireAlarm,
                 ActuationModes.ContactSwitch,
                 ActuationModes.GenericAlarm,
                 ActuationModes.MotionAlarm,
            },
            [ActuationModes.GenericAlarm] = new List<ActuationModes>
            {
                 ActuationModes.WindAlarm,
                 ActuationModes.COAlarm,
                 ActuationModes.FloodAlarm,
                 ActuationModes.FireAlarm,
                 ActuationModes.ContactSwitch,
                 ActuationModes.MotionAlarm,
                 ActuationModes.GenericAlarm,
            },
            [ActuationModes.SetCurrentSetpoint] = new List<ActuationModes>
            {
                 ActuationModes.SetCurrentSetpoint,
            },
            [ActuationModes.ThermostatManualMode] = new List<ActuationModes>
            {
                 ActuationModes.ThermostatManualMode,
            },
            [ActuationModes.UITouchEnableDisable] = new List<ActuationModes>
            {
                 ActuationModes.UITouchEnableDisable,
            },
            [ActuationModes.FloorTemperatureAlarm] = new List<ActuationModes>
            {
                 ActuationModes.FloorTemperatureAlarm,
            },
            [ActuationModes.ThermalGradient] = new List<ActuationModes>
            {
                 ActuationModes.ThermalGradient,
            },
            [ActuationModes.CurrentStandbyMode] = new List<ActuationModes>
            {
                 ActuationModes.CurrentStandbyMode,
            },
            [ActuationModes.Generic] = new List<ActuationModes>
            {
                 ActuationModes.WindAlarm,
                 ActuationModes.RainAlarm,
                 ActuationModes.IceAlarm,
                 ActuationModes.Generic,
            },
            [ActuationModes.Scene] = new List<ActuationModes>
            {
                 ActuationModes.Scene,
            },
            [ActuationModes.ConnectionStats] = new List<ActuationModes>
            {
                 ActuationModes.ConnectionStats,
            },
            [ActuationModes.Restart] = new List<ActuationModes>
            {
                 ActuationModes.Restart,
            },
            [ActuationModes.Autotest] = new List<ActuationModes>
            {
                 ActuationModes.Autotest,
            },
            [ActuationModes.SceneLearn] = new List<ActuationModes>
            {
                 ActuationModes.SceneLearn,
            },
            [ActuationModes.SceneSequencePlay] = new List<ActuationModes>
            {
                 ActuationModes.SceneSequencePlay,
            },
            [ActuationModes.SceneSequencePause] = new List<ActuationModes>
            {
                 ActuationModes.SceneSequencePause,
            },
            [ActuationModes.SceneSequenceStop] = new List<ActuationModes>
            {
                 ActuationModes.SceneSequenceStop,
            },
            [ActuationModes.ExecuteAction] = new List<ActuationModes>
            {
                 ActuationModes.ExecuteAction,
            },
            [ActuationModes.BatteryLevel] = new List<ActuationModes>
            {
                 ActuationModes.BatteryLevel,
            },
            [ActuationModes.ThermalComfort] = new List<ActuationModes>
            {
                 ActuationModes.ThermalComfort,
            }
        };
    }
}
