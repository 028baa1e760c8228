/*
 * Lists the actuation modes a device channel can support, grouped under heading comments for
 * actuators, lights, motors, alarms, thermoregulation, date, energy metering, remote control,
 * generic and common commands. The KNX, Zigbee, BLE and Wifi ActuationModesMap dictionaries use
 * these members as keys, and each bus attaches its own addressing data to a mode. No member has an
 * explicit value, so each member's number is its position in the list, starting at 0.
 */
namespace Zenbeto.HappyHome20.ObjModel
{
    /// <summary>
    /// Actuation Modes
    /// </summary>
    /// 

    public enum ActuationModes
    {
        // standard actuation modes
        // Actuator
        OnOff,
        PresenceTrigger,
        ValveHeat,
        ValveCool,
        ValveCoolHeat,
        Valve,
        HumidityValve,
        ProportionalValveHeat,
        ProportionalValveCool,
        ProportionalValveCoolHeat,
        ProportionalValve,
        IASWD,    
        Timed,
        Delayed,
        Lock,
        OpenClose,
        PriorityOnOff,
        PriorityUpDown,
        // Light
        DimmingValue,
        DimmingUpDown,
        LightIntensity,
        LuxThreshold,
        RGB,
        // Motor
        ShutterUpDown,
        ShutterPosition,
        VenetianUpDown,
        VenetianPosition,
        LamellaeUpDown,
        LamellaePosition,
        // BurglarAlarm
        WindAlarm,
        RainAlarm,
        IceAlarm,
        // Thermoregulation
        Temperature,
        Setpoint,
        CurrentSetpoint,
        SetpointMode,
        Humidity,
        CoolHeat,
        HVACMode,
        HVACPreviousMode,
        HVACSetpoint_HeatCom,
        HVACSetpoint_HeatPre,
        HVACSetpoint_HeatEco,
        HVACSetpoint_HeatOff,
        HVACSetpoint_CoolCom,
        HVACSetpoint_CoolPre,
        HVACSetpoint_CoolEco,
        HVACSetpoint_CoolOff,
        // Date
        Date,
        Time,
        // Energy Management
        ElectricCurrent,
        ElectricCurrentL1,
        ElectricCurrentL2,
        ElectricCurrentL3,
        ElectricCurrentTotal,
        ElectricPowerFactor,
        ElectricPowerFactorL1,
        ElectricPowerFactorL2,
        ElectricPowerFactorL3,
        ElectricPowerFactorTotal,
        ElectricVoltage,
        ElectricVoltageL1_N,
        ElectricVoltageL2_N,
        ElectricVoltageL3_N,
        ElectricVoltageL1_L2,
        ElectricVoltageL2_L3,
        ElectricVoltageL3_L1,
        ElectricFrequency,
        ElectricPower,
        ElectricReactivePower,
        ElectricApparentPower,
        ElectricPowerL1,
        ElectricPowerL2,
        ElectricPowerL3,
        ElectricPowerTotal,
        ElectricPowerThreshold,
        ElectricEnergy,
        ElectricEnergyL1,
        ElectricEnergyL2,
        ElectricEnergyL3,
        ElectricEnergyTotal,
        ElectricReactiveEnergy,
        ElectricReactiveEnergyL1,
        ElectricReactiveEnergyL2,
        ElectricReactiveEnergyL3,
        ElectricReactiveEnergyTotal,
        // Remote Control
        CanEnable,
        EnableDisable,
        IncludeExclude,
        // BurglarAlarm
        COAlarm,
        FloodAlarm,
        FireAlarm,
        ContactSwitch,
        MotionAlarm,
        GenericAlarm,
        // Thermoregulation
        SetCurrentSetpoint,
        ThermostatManualMode,
        UITouchEnableDisable,
        FloorTemperatureAlarm,
        ThermalGradient,
        CurrentStandbyMode,
        // Generic
        Generic,
        Scene,
        // common
        ConnectionStats, // <-- dirty hack: this shortcircuits the device type generation
        Restart,
        Autotest,
        SceneLearn,
        SceneSequencePlay,
        SceneSequencePause,
        SceneSequenceStop,
        ExecuteAction,
        BatteryLevel,
        /// <summary>
        /// Adding new modes after this one keeps every existing numeric value, while inserting one
        /// earlier shifts every later member by one.
        /// </summary>
        ThermalComfort
    }

}
