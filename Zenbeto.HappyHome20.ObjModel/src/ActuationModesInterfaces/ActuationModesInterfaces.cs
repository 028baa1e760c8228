/*
 * Declares the contracts that device objects implement to expose what they can sense and actuate.
 * Each interface pairs IStateProperty<T> values, which carry state, with command methods that take
 * no argument or a single argument. The interfaces are small and mostly single-purpose, so a
 * device class builds up its capabilities by implementing several of them. Six interfaces extend
 * another (IEnableDisable extends IOnOff, and each electric Total sensor extends its base sensor),
 * which forces the base members onto the implementer. Most interfaces named Sensor expose state
 * only, though several also declare setters; every interface carries TSInclude, and a few members
 * are marked InternalUse.
 */
using System;
using Zenbeto.RestartWifi.Backend;

namespace Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces
{
    #region Ready to migrate

    /// <summary>
    /// Map the can-enable state
    /// </summary>
    [Attributes.TSInclude]
    public interface ICanEnable
    {
        /// <summary>
        /// Only a bool state is exposed here; this interface offers no command to change it.
        /// </summary>
        IStateProperty<bool> CanEnable { get; }
    }

    /// <summary>
    /// Map the logical values being dimmed. MoveUp and MoveDown might boil down to emitting a DimTo command, in a few requests per second
    /// </summary>
    [Attributes.TSInclude]
    public interface IDimmingValueSensor
    {
        /// <summary>
        /// DimmingValue is a float with no range set by the interface, and DimTo takes the same
        /// float type, so a value that has been read can be passed straight back.
        /// </summary>
        IStateProperty<float> DimmingValue { get; }
        void DimTo(float value);  // <-- needed because, contrarily to IDimmingValue, this version is stateless, i.e. does not rely on current state reporting.
    }

    /// <summary>
    /// Map the Up/Down (dimming) logic
    /// </summary>
    [Attributes.TSInclude]
    public interface IDimmingUpDownSensor
    {
        /// <summary>
        /// Marked InternalUse, unlike the state properties in the neighbouring interfaces; the int
        /// step has no range set here.
        /// </summary>
        [Attributes.InternalUse] IStateProperty<int> LastDimmingStep { get; }
    }

    /// <summary>
    /// Map the Date state encoding.
    /// </summary>
    [Attributes.TSInclude]
    public interface IDateSensor
    {
        /// <summary>
        /// Date holds a KnxDate and SetDate takes the same type. The two SetDateTimeToCurrent
        /// methods take no argument, so their value comes from inside the implementation; they
        /// differ only in that one is the UTC variant.
        /// </summary>
        IStateProperty<KnxDate> Date { get; }
        void SetDate(KnxDate d);
        void SetDateTimeToCurrent();
        void SetDateTimeToCurrentUTC();
    }

    /// <summary>
    /// Map the Heat-Cool state encoding. This is the same as OnOff except for the information about the two states Heat and Cool
    /// The structure is designed so so that optionally it supports /Heat, /Cool and /HeatCool datapoints. This
    /// is implemented with the Heat&Cool widget as defined in Appendix C of https://www.knx.org/wAssets/docs/downloads/Products/Product-categories/Channel-Coupling-modules/KNX-GDA-KNX-controller/Application-Notes-DPT-SpecificInformation-for-GD-KNX-Controller-and-GD-KNX-Controller-Plus.pdf
    /// it only relies on Heat and Cool datapoints
    /// </summary>
    [Attributes.TSInclude]
    public interface ICoolHeatSensor
    {
        /// <summary>
        /// CoolHeatMode is used both for the state and for the setter, so any value read from
        /// CurrentHeatCool is a valid argument to SetCoolHeatMode.
        /// </summary>
        IStateProperty<CoolHeatMode> CurrentHeatCool { get; }
        void SetCoolHeatMode(CoolHeatMode mode);
    }

    /// <summary>
    /// Map the Dimming value control.
    /// </summary>
    [Attributes.TSInclude]
    public interface IDimmingValue
    {
        /// <summary>
        /// If a class implements both IDimmingValue and IDimmingValueSensor with plain public
        /// members, it shares one DimmingValue and one DimTo between them. To give the two
        /// interfaces the different stateful and stateless behaviours described below, the class
        /// needs explicit interface implementation.
        /// </summary>
        IStateProperty<float> DimmingValue { get; }

        [Attributes.InternalUse] IStateProperty<float> LastDimmingValue { get; } // <-- "last" refers to the last state reported at the bus. It allows cycling through different values for the same underlying value (i.e. display 0...255 counter as percent per user request)

        void DimTo(float value); // <-- needed because, contrarily to IDimmingValueSensor, this version is stateful, i.e. relies on current state reporting, so it must set state as a RoutableState (instead of direct sending)
    }

    /// <summary>
    /// Map the generic value information
    /// </summary>
    [Attributes.TSInclude]
    public interface IGeneric
    {
        /// <summary>
        /// IGeneric and IGenericSensor declare identical members, so one public Value and one
        /// public SetValue satisfy both. The value here is a double, unlike the float used by most
        /// other readings in this file.
        /// </summary>
        IStateProperty<double> Value { get; }
        void SetValue(double v);
    }
    /// <summary>
    /// Map the generic value information
    /// </summary>
    [Attributes.TSInclude]
    public interface IGenericSensor
    {
        IStateProperty<double> Value { get; }
        void SetValue(double v);
    }
    /// <summary>
    /// Map the generic alarm state
    /// </summary>
    [Attributes.TSInclude]
    public interface IGenericAlarmSensor
    {
        /// <summary>
        /// Property IsActive
        /// </summary>
        IStateProperty<bool> IsActive { get; }
    }

    /// <summary>
    /// Map the dimming Up/Down state encoding
    /// </summary>
    [Zenbeto.HappyHome20.Attributes.TSInclude]
    public interface IDimmingUpDown
    {
        /// <summary>
        /// Step commands (StepUp, StepDown, StepPercent) are separate from the continuous MoveUp
        /// and MoveDown, which Stop belongs with. StepPercent takes an int with no range enforced
        /// here, so negative values or values above 100 reach the implementation unchanged.
        /// </summary>
        void StepUp();
        void StepPercent(int percent);
        void StepDown();
        void MoveUp();
        void MoveDown();
        void Stop();
        /// <summary>
        /// Same name and type as IDimmingUpDownSensor.LastDimmingStep, so a class implementing both
        /// shares one property unless it implements them explicitly.
        /// </summary>
        [Attributes.InternalUse] IStateProperty<int> LastDimmingStep { get; }
    }

    /// <summary>
    /// Declares the same members as ICoolHeatSensor, so one public CurrentHeatCool and one
    /// SetCoolHeatMode satisfy both interfaces.
    /// </summary>
    [Zenbeto.HappyHome20.Attributes.TSInclude]
    public interface ICoolHeat
    {
        IStateProperty<CoolHeatMode> CurrentHeatCool { get; }
        void SetCoolHeatMode(CoolHeatMode mode);
    }

    /// <summary>
    /// Exposes the last run as a DateTime with its LastAutotestType, two int counters kept as
    /// separate properties, and an int TimeToNextAutotestMin. AutoTest and Down take no arguments
    /// and return nothing, so callers see their outcome only through these properties.
    /// </summary>
    [Zenbeto.HappyHome20.Attributes.TSInclude]
    public interface IAutotest
    {
        IStateProperty<DateTime> LastAutotest { get; }
        IStateProperty<RestartWifi.Backend.LastAutotestType> LastAutotestType { get; }
        IStateProperty<int> SuccessfulAutotestsCounter { get; }
        IStateProperty<int> StartedAutotestsCounter { get; }
        IStateProperty<int> TimeToNextAutotestMin { get; }
        void AutoTest();
        void Down();
    }


    /// <summary>
    /// Map the EnableDisable
    /// </summary>
    [Attributes.TSInclude]
    public interface IEnableDisable : IOnOff
    {
        /// <summary>
        /// Extending IOnOff means every implementer must also provide the IOnOff members;
        /// IsEnabled, Enable and Disable are added alongside them and do not replace them.
        /// </summary>
        IStateProperty<bool> IsEnabled { get; }
        void Enable();
        void Disable();
    }

    /// <summary>
    /// Map the HVAC mode
    /// </summary>
    [Attributes.TSInclude]
    public interface IHVACMode
    {
        /// <summary>
        /// HvacCurrentMode is non-nullable, so it always holds some HvacMode value.
        /// IHVACPreviousMode below uses HvacMode? instead, so readers of that property must handle
        /// null.
        /// </summary>
        IStateProperty<HvacMode> HvacCurrentMode { get; }
        void SetHvacMode(HvacMode mode);
    }
    [Attributes.TSInclude]
    public interface IHVACPreviousMode
    {
        IStateProperty<HvacMode?> HvacPreviousMode { get; }
    }

    /// <summary>
    /// Map the Date state encoding
    /// </summary>
    [Attributes.TSInclude]
    public interface IDate
    {
        /// <summary>
        /// Date and SetDate have the same signatures as in IDateSensor, which adds the two
        /// SetDateTimeToCurrent methods; a class implementing both needs only one Date and one
        /// SetDate.
        /// </summary>
        IStateProperty<KnxDate> Date { get; }
        void SetDate(KnxDate d);
    }

    #endregion region Ready to migrate

    #region Uncertain category - requires review and validation

    /// <summary>
    /// Map the connection statistics
    /// </summary>
    [Attributes.TSInclude]
    public interface IConnectionStats
    {
        /// <summary>
        /// LastRegistered and LastUpdate are DateTime values, while TimeoutElapsed is a string, so
        /// callers receive it as text rather than as a number or a flag.
        /// </summary>
        IStateProperty<DateTime> LastRegistered { get; }
        IStateProperty<DateTime> LastUpdate { get; }
        IStateProperty<string> TimeoutElapsed { get; }
    }

    [Attributes.TSInclude]
    public interface ILibCheck
    {
        void UL_a();
    }

    #endregion region Requires review and validation

    [Attributes.TSInclude]
    public interface IHumiditySensor
    {
        /// <summary>
        /// Humidity is a float exposed as state only, with no setter.
        /// </summary>
        IStateProperty<float> Humidity { get; }
    }

    [Attributes.TSInclude]
    public interface IHumidityValve
    {
        /// <summary>
        /// The humidifier and the dehumidifier each have their own bool state and their own pair of
        /// commands; nothing in the interface ties the two together.
        /// </summary>
        IStateProperty<bool> HumidifierOnOff { get; }
        IStateProperty<bool> DehumidifierOnOff { get; }
        void TurnOnHumidification();
        void TurnOffHumidification();
        void TurnOnDehumidification();
        void TurnOffDehumidification();
    }

    [Attributes.TSInclude]
    public interface IHumidityValveSensor
    {
        /// <summary>
        /// Same two bool properties as IHumidityValve but without the commands, so a class
        /// implementing both shares them.
        /// </summary>
        IStateProperty<bool> HumidifierOnOff { get; }
        IStateProperty<bool> DehumidifierOnOff { get; }
    }

    /// <summary>
    /// This interface exposes just one method that is used to implement the IASWD features
    /// </summary>
    [Attributes.TSInclude]
    public interface IIASWD
    {
        /// <summary>
        /// duration is a ushort, so it runs from 0 to 65535; the interface states neither a unit
        /// nor a meaning for 0.
        /// </summary>
        void StartWarning(ushort duration);
        void StopWarning();
    }

    /// <summary>
    /// Eight interfaces, one for each heat or cool and Com, Pre, Eco or Off combination, share one
    /// shape: a float setpoint, an absolute setter, and Up and Down commands whose step size is not
    /// set here. Keeping them separate lets a class implement only the setpoints it supports.
    /// </summary>
    [Attributes.TSInclude]
    public interface IHVACSetpoint_HeatCom
    {
        IStateProperty<float> HeatSetpointCom { get; }
        void SetHeatComTemperature(float t);
        void HeatComTemperatureUp();
        void HeatComTemperatureDown();
    }
    [Attributes.TSInclude]
    public interface IHVACSetpoint_HeatPre
    {
        IStateProperty<float> HeatSetpointPre { get; }
        void SetHeatPreTemperature(float t);
        void HeatPreTemperatureUp();
        void HeatPreTemperatureDown();
    }
    [Attributes.TSInclude]
    public interface IHVACSetpoint_HeatEco
    {
        IStateProperty<float> HeatSetpointEco { get; }
        void SetHeatEcoTemperature(float t);
        void HeatEcoTemperatureUp();
        void HeatEcoTemperatureDown();
    }
    [Attributes.TSInclude]
    public interface IHVACSetpoint_HeatOff
    {
        IStateProperty<float> HeatSetpointOff { get; }
        void SetHeatOffTemperature(float t);
        void HeatOffTemperatureUp();
        void HeatOffTemperatureDown();
    }
    [Attributes.TSInclude]
    public interface IHVACSetpoint_CoolCom
    {
        IStateProperty<float> CoolSetpointCom { get; }
        void SetCoolComTemperature(float t);
        void CoolComTemperatureUp();
        void CoolComTemperatureDown();
    }
    [Attributes.TSInclude]
    public interface IHVACSetpoint_CoolPre
    {
        IStateProperty<float> CoolSetpointPre { get; }
        void SetCoolPreTemperature(float t);
        void CoolPreTemperatureUp();
        void CoolPreTemperatureDown();
    }
    [Attributes.TSInclude]
    public interface IHVACSetpoint_CoolEco
    {
        IStateProperty<float> CoolSetpointEco { get; }
        void SetCoolEcoTemperature(float t);
        void CoolEcoTemperatureUp();
        void CoolEcoTemperatureDown();
    }
    [Attributes.TSInclude]
    public interface IHVACSetpoint_CoolOff
    {
        IStateProperty<float> CoolSetpointOff { get; }
        void SetCoolOffTemperature(float t);
        void CoolOffTemperatureUp();
        void CoolOffTemperatureDown();
    }
    [Attributes.TSInclude]
    public interface IFloorTemperatureAlarm
    {
        /// <summary>
        /// A read-only bool alarm; unlike IIceAlarm, this interface has no command to set or reset
        /// it.
        /// </summary>
        IStateProperty<bool> FloorTemperatureAlarmActive { get; }
    }

    [Attributes.TSInclude]
    public interface ICurrentSetpoint
    {
        /// <summary>
        /// In this interface CurrentSetpoint is changed only by the relative Up and Down commands;
        /// there is no absolute setter.
        /// </summary>
        IStateProperty<float> CurrentSetpoint { get; }
        void CurrentSetpointUp();
        void CurrentSetpointDown();
    }

    [Attributes.TSInclude]
    public interface ICurrentStandbyMode
    {
        IStateProperty<bool> IsInStandbyMode { get; }
    }

    [Attributes.TSInclude]
    public interface IIceAlarm
    {
        /// <summary>
        /// IceAlarm can be raised and cleared by commands, and its state can be read back through
        /// the property.
        /// </summary>
        IStateProperty<bool> IceAlarm { get; }
        void SetIceAlarm();
        void ResetIceAlarm();
    }

    [Attributes.TSInclude]
    public interface IElectricCurrentSensor
    {
        IStateProperty<float> ElectricalCurrentRMS { get; }
    }

    [Attributes.TSInclude]
    public interface IElectricCurrentL1Sensor
    {
        /// <summary>
        /// The per-phase current interfaces are independent of each other and of
        /// IElectricCurrentSensor, so a device reports only the phases whose interfaces it
        /// implements.
        /// </summary>
        IStateProperty<float> ElectricalCurrentRMS_L1 { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricCurrentL2Sensor
    {
        IStateProperty<float> ElectricalCurrentRMS_L2 { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricCurrentL3Sensor
    {
        IStateProperty<float> ElectricalCurrentRMS_L3 { get; }
    }
    /// <summary>
    /// Extends IElectricCurrentSensor, so a total sensor must also supply ElectricalCurrentRMS
    /// alongside ElectricalCurrentRMS_Total.
    /// </summary>
    [Attributes.TSInclude]
    public interface IElectricCurrentTotalSensor : IElectricCurrentSensor
    {
        IStateProperty<float> ElectricalCurrentRMS_Total { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricPowerFactorSensor
    {
        IStateProperty<float> PowerFactor { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricPowerFactorL1Sensor
    {
        IStateProperty<float> PowerFactorL1 { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricPowerFactorL2Sensor
    {
        IStateProperty<float> PowerFactorL2 { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricPowerFactorL3Sensor
    {
        IStateProperty<float> PowerFactorL3 { get; }
    }
    /// <summary>
    /// Extends IElectricPowerFactorSensor, so an implementer supplies both PowerFactor and
    /// PowerFactorTotal.
    /// </summary>
    [Attributes.TSInclude]
    public interface IElectricPowerFactorTotalSensor : IElectricPowerFactorSensor
    {
        IStateProperty<float> PowerFactorTotal { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricVoltageSensor
    {
        IStateProperty<float> VoltageRMS { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricVoltageL1_NSensor
    {
        /// <summary>
        /// Each of the six voltage interfaces carries one float named after its pair (L1_N, L1_L2
        /// and so on). None of them inherits from IElectricVoltageSensor, unlike the Total
        /// interfaces for current, power factor, power and energy.
        /// </summary>
        IStateProperty<float> VoltageRMS_L1_N { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricVoltageL2_NSensor
    {
        IStateProperty<float> VoltageRMS_L2_N { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricVoltageL3_NSensor
    {
        IStateProperty<float> VoltageRMS_L3_N { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricVoltageL1_L2Sensor
    {
        IStateProperty<float> VoltageRMS_L1_L2 { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricVoltageL2_L3Sensor
    {
        IStateProperty<float> VoltageRMS_L2_L3 { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricVoltageL3_L1Sensor
    {
        IStateProperty<float> VoltageRMS_L3_L1 { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricFrequencySensor
    {
        IStateProperty<float> ElectricalFrequency { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricPowerSensor
    {
        /// <summary>
        /// Consumed, produced and net power are three separate properties. The interface does not
        /// derive NetPower from the other two, so keeping them consistent is up to the
        /// implementation.
        /// </summary>
        IStateProperty<float> ConsumedPower { get; }
        IStateProperty<float> ProducedPower { get; }
        IStateProperty<float> NetPower { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricPowerL1Sensor
    {
        IStateProperty<float> ConsumedPowerL1 { get; }
        IStateProperty<float> ProducedPowerL1 { get; }
        IStateProperty<float> NetPowerL1 { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricPowerL2Sensor
    {
        IStateProperty<float> ConsumedPowerL2 { get; }
        IStateProperty<float> ProducedPowerL2 { get; }
        IStateProperty<float> NetPowerL2 { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricPowerL3Sensor
    {
        IStateProperty<float> ConsumedPowerL3 { get; }
        IStateProperty<float> ProducedPowerL3 { get; }
        IStateProperty<float> NetPowerL3 { get; }
    }
    /// <summary>
    /// Extends IElectricPowerSensor, so an implementer supplies the three base values and the three
    /// Total values, six properties in all.
    /// </summary>
    [Attributes.TSInclude]
    public interface IElectricPowerTotalSensor : IElectricPowerSensor
    {
        IStateProperty<float> ConsumedPowerTotal { get; }
        IStateProperty<float> ProducedPowerTotal { get; }
        IStateProperty<float> NetPowerTotal { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricPowerThreshold
    {
        /// <summary>
        /// Threshold is a ushort, from 0 to 65535, unlike the float electric readings around it,
        /// and this interface has no setter for it.
        /// </summary>
        IStateProperty<ushort> Threshold { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricReactivePowerSensor
    {
        IStateProperty<float> ReactivePower { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricApparentPowerSensor
    {
        IStateProperty<float> ApparentPower { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricEnergySensor
    {
        /// <summary>
        /// Energy has consumed and produced values but, unlike power, no net property.
        /// </summary>
        IStateProperty<float> ConsumedEnergy { get; }
        IStateProperty<float> ProducedEnergy { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricEnergyL1Sensor
    {
        IStateProperty<float> ConsumedEnergyL1 { get; }
        IStateProperty<float> ProducedEnergyL1 { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricEnergyL2Sensor
    {
        IStateProperty<float> ConsumedEnergyL2 { get; }
        IStateProperty<float> ProducedEnergyL2 { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricEnergyL3Sensor
    {
        IStateProperty<float> ConsumedEnergyL3 { get; }
        IStateProperty<float> ProducedEnergyL3 { get; }
    }
    /// <summary>
    /// Inherits ConsumedEnergy and ProducedEnergy, so an implementer provides four properties in
    /// all.
    /// </summary>
    [Attributes.TSInclude]
    public interface IElectricEnergyTotalSensor : IElectricEnergySensor
    {
        IStateProperty<float> ConsumedEnergyTotal { get; }
        IStateProperty<float> ProducedEnergyTotal { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricReactiveEnergySensor
    {
        IStateProperty<float> ConsumedReactiveEnergy { get; }
        IStateProperty<float> ProducedReactiveEnergy { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricReactiveEnergyL1Sensor
    {
        IStateProperty<float> ConsumedReactiveEnergyL1 { get; }
        IStateProperty<float> ProducedReactiveEnergyL1 { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricReactiveEnergyL2Sensor
    {
        IStateProperty<float> ConsumedReactiveEnergyL2 { get; }
        IStateProperty<float> ProducedReactiveEnergyL2 { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricReactiveEnergyL3Sensor
    {
        IStateProperty<float> ConsumedReactiveEnergyL3 { get; }
        IStateProperty<float> ProducedReactiveEnergyL3 { get; }
    }
    [Attributes.TSInclude]
    public interface IElectricReactiveEnergyTotalSensor : IElectricReactiveEnergySensor
    {
        /// <summary>
        /// Inherits the two base reactive energy properties, so an implementer provides four
        /// properties in all.
        /// </summary>
        IStateProperty<float> ConsumedReactiveEnergyTotal { get; }
        IStateProperty<float> ProducedReactiveEnergyTotal { get; }
    }

    [Attributes.TSInclude]
    public interface IDelayed
    {
        /// <summary>
        /// The three commands take no arguments, so no delay length passes through this interface;
        /// IsDelayedActive is the only state it exposes.
        /// </summary>
        IStateProperty<bool> IsDelayedActive { get; }
        void DelayedOn();
        void DelayedOff();
        void DelayedToggle();
    }
    [Attributes.TSInclude]
    public interface IDelayedSensor
    {
        /// <summary>
        /// Same IsDelayedActive as IDelayed but without the commands, so a class implementing both
        /// shares one property.
        /// </summary>
        IStateProperty<bool> IsDelayedActive { get; }
    }

    [Attributes.TSInclude]
    public interface IHVACModeSensor
    {
        /// <summary>
        /// Same members as IHVACMode, including SetHvacMode, so a single public implementation
        /// satisfies both interfaces.
        /// </summary>
        IStateProperty<HvacMode> HvacCurrentMode { get; }
        void SetHvacMode(HvacMode mode);
    }

    [Attributes.TSInclude]
    public interface IBatteryLevelSensor
    {
        /// <summary>
        /// BatteryLevel is a float with no range set by the interface, and there is no setter.
        /// </summary>
        IStateProperty<float> BatteryLevel { get; }
    }
}
