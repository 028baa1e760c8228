/*
 * Exposes the thermostat's live state as properties that read the attached device channels and
 * publish changes through the subjects declared in the Update partial. Getters read the Feedback
 * values of the actuator, sensor and controller channels and fall back to defaults when a channel
 * is missing. Most setters store nothing: they push either the given value or a value recomputed
 * from the channels to an observable, so the channel objects hold the state.
 * UpdateWithWebsocketData writes a channel's Feedback first and then assigns the same-named
 * property here to trigger those notifications. The setpoint limit methods combine mode, season,
 * hotel mode and the current timetable interval.
 */
using System;
using System.Reactive.Subjects;
using Zenbeto.HappyHome20.ObjModel;
using Zenbeto.ThermoICE.ObjModel;
using JalnoVel.Helpers;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using Newtonsoft.Json;
using static JalnoVel.Helpers.JsonCustomConverters.ZenbetoChannelConverter;

namespace JalnoVel.Models
{
    public partial class Thermostat
    {
        private ThermoICEConfigParameters _configParameters;
        private TemperatureSensorWiFiSensorChannel _temperatureSensorWiFiSensorChannel;
        private TemperatureSensorWiFiSensorChannel _auxTemperatureSensorWiFiSensorChannel;
        /// <summary>
        /// These four are auto-properties despite their field-style names; the public channel
        /// properties at the end wrap them.
        /// </summary>
        private HumiditySensorWiFiSensorChannel _humiditySensorWiFiSensorChannel { get; set; }
        private RemoteValveControllerWiFiActuatorChannel _remoteValveControllerWiFiActuatorChannel { get; set; }
        private RemoteHumidityControllerWiFiActuatorChannel _remoteHumidityControllerWiFiActuatorChannel { get; set; }
        private ThermoICEWiFiActuatorChannel _thermoIceWiFiActuatorChannel { get; set; }

        /// <summary>
        /// The getter reads the latest value held by IsConnectedBS. The setter pushes to
        /// subscribers, but once the subject is disposed it only logs and drops the value instead
        /// of throwing.
        /// </summary>
        public bool IsConnected
        {
            get => IsConnectedBS.Value;
            set
            {
                if (IsConnectedBS.IsDisposed)
                {
                    TKLog.Log("???????");
                    return;
                }
                IsConnectedBS.OnNext(value);
            }
        }
        
        /// <summary>
        /// Public field whose version strings drive the firmware properties below; while it is
        /// null, no update is reported.
        /// </summary>
        public StateInfo CurrentStateInfo;
        
        /// <summary>
        /// True only when both versions are non-blank and differ under ordinal string comparison.
        /// For example, "1.2" against "1.2.0" counts as an update, and a missing StateInfo gives
        /// false.
        /// </summary>
        public bool FirmwareUpdateAvailable => !string.IsNullOrWhiteSpace(CurrentStateInfo?.ReportedAllVersion) && !string.IsNullOrWhiteSpace(CurrentStateInfo?.DesiredAllVersion) && CurrentStateInfo?.ReportedAllVersion != CurrentStateInfo.DesiredAllVersion;
        /// <summary>
        /// Gives an empty string rather than null when there is no state info or no desired
        /// version.
        /// </summary>
        public string NewFirmwareUpdateVersion => CurrentStateInfo?.DesiredAllVersion ?? "";
        
        /// <summary>
        /// These JsonProperty attributes map camelCase JSON keys. Public members without one, such
        /// as the channel properties, are serialized by Newtonsoft.Json under their C# names.
        /// </summary>
        [JsonProperty("id")]
        public int ThermostatId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("lastContactTime")]
        public DateTime? LastContactTime { get; set; }

        [JsonProperty("firstContactTime")]
        public DateTime? FirstContactTime { get; set; }

        [JsonProperty("provisioningTime")]
        public DateTime? ProvisioningTime { get; set; }

        [JsonProperty("installationTime")]
        public DateTime? InstallationTime { get; set; }

        [JsonProperty("lastRenewalTime")]
        public DateTime? LastRenewalTime { get; set; }

        [JsonProperty("lastChangeConfTime")]
        public DateTime? LastChangeConfTime { get; set; }

        [JsonProperty("deviceType")]
        public string DeviceType { get; set; }

        [JsonProperty("macAddress")]
        public string MacAddress { get; set; }

        [JsonProperty("deviceIdentifier")]
        public string DeviceIdentifier { get; set; }

        [JsonProperty("allowNewUser")]
        public bool AllowNewUser { get; set; }

        [JsonProperty("installerIsEnabled")]
        public bool InstallerIsEnabled { get; set; }

        [JsonProperty("gwIsEnabled")]
        public bool GwIsEnabled { get; set; }

        /// <summary>
        /// The setter stores nothing. It publishes the given flag and then Mode, and Mode is
        /// derived from the channel's feedback rather than from the assigned value.
        /// </summary>
        public bool IsThermostatInManualMode
        {
            get => ThermoIceWiFiActuatorChannel?.IsThermostatInManualMode?.Feedback ?? false;
            set
            {
                IsThermostatInManualModeObservable.OnNext(value);
                ModeObservable.OnNext(Mode);
            }
        }

        /// <summary>
        /// Reads float.MinValue when the sensor channel or its feedback is missing, so callers see
        /// a sentinel instead of null. Assigning null publishes 0.
        /// </summary>
        public float? Temperature
        {
            get => TemperatureSensorWiFiSensorChannel?.Temperature?.Feedback ?? float.MinValue;
            set => TemperatureObservable.OnNext(value ?? 0);

        }

        /// <summary>
        /// Clamps Temperature into the UI Celsius range. The float.MinValue sentinel therefore
        /// shows as MinTemperatureCelsius, and a reading above the maximum shows as
        /// MaxTemperatureCelsius.
        /// </summary>
        public float? TemperatureRanged
        {
            get
            {
                if (Temperature >= UIConstants.MaxTemperatureCelsius)
                    return UIConstants.MaxTemperatureCelsius;
                if (Temperature <= UIConstants.MinTemperatureCelsius)
                    return UIConstants.MinTemperatureCelsius;

                return Temperature;
            }
        }

        public double SetpointNotNull { get; set; }
        /// <summary>
        /// Reads the channel's CurrentSetpoint feedback, or 0 when the channel is missing;
        /// CurrentSetpoint itself must be non-null whenever the channel exists. Assignments are
        /// discarded, so a reflective write from UpdateWithWebsocketData raises no notification.
        /// </summary>
        public double? Setpoint
        {
            get => ThermoIceWiFiActuatorChannel?.CurrentSetpoint.Feedback ?? 0;
            set {}
        }

        /// <summary>
        /// Reads the channel's own Setpoint feedback, unlike Setpoint above, and is null when the
        /// channel is missing. Assignments are discarded.
        /// </summary>
        public double? ManualSetpoint
        {
            get => ThermoIceWiFiActuatorChannel?.Setpoint.Feedback;
            set {}
        }

        /// <summary>
        /// Write-only: each assignment goes to SetpointObservable and then to
        /// CurrentSetpointObservable.
        /// </summary>
        public double CurrentSetpoint
        {
            set
            {
                SetpointObservable.OnNext(value);
                CurrentSetpointObservable.OnNext(value);
            }
        }

        /// <summary>
        /// The channel value is multiplied by 100 and formatted with "0.0", so 0.456 becomes 45.6,
        /// and a missing channel reads 0. The setter ignores its value and republishes the humidity
        /// already on the channel.
        /// </summary>
        public decimal? Humidity
        {
            get => ((HumiditySensorWiFiSensorChannel?.Humidity?.Feedback ?? 0f) * 100f).ToDecimal("0.0");
            set => HumidityObservable.OnNext(Humidity);
        }

        /// <summary>
        /// The setter ignores its value and publishes Mode, which combines this feedback with the
        /// manual-mode flag.
        /// </summary>
        public HvacMode? HvacCurrentMode
        {
            get => ThermoIceWiFiActuatorChannel?.HvacCurrentMode?.Feedback;
            set => ModeObservable.OnNext(Mode);
        }
        /// <summary>
        /// A non-null value is converted with FromHvacMode and pushed to HvacPreviousModeBs. Null
        /// is ignored, so the subject keeps its last value.
        /// </summary>
        public HvacMode? HvacPreviousMode
        {
            get => ThermoIceWiFiActuatorChannel?.HvacPreviousMode?.Feedback;
            set
            {
                if (value.HasValue)
                {
                    HvacPreviousModeBs.OnNext(ThermoIceModeMethods.FromHvacMode(value.Value));
                }
            }
        }

        /// <summary>
        /// ThermoIceMode according to isThermostatInManualMode and hvacCurrentMode
        /// </summary>
        public ThermoIceMode? Mode
        {
            // Returns Manual whenever the manual flag is not exactly false, which includes a
            // missing channel or flag. A null HvacMode, or any value outside the five listed, maps
            // to Off. The setter only publishes; setMode is what changes the channel.
            get => ThermoIceWiFiActuatorChannel?.IsThermostatInManualMode?.Feedback == false ? ThermoIceWiFiActuatorChannel?.HvacCurrentMode?.Feedback switch
            {
                HvacMode.Off => ThermoIceMode.Off,
                HvacMode.Eco => ThermoIceMode.Economy,
                HvacMode.Precomfort => ThermoIceMode.Precomfort,
                HvacMode.Comfort => ThermoIceMode.Comfort,
                HvacMode.Auto => ThermoIceMode.Auto,
                _ => ThermoIceMode.Off
            } : ThermoIceMode.Manual;
            set => ModeObservable.OnNext(value);
        }


        /// <summary>
        /// Installation must be set before this is read. True only for a non-administrator while
        /// hotel mode is on.
        /// </summary>
        public bool HotelModeForCurrentUser =>
            this.Installation.CurrentUserIsAdministrator == false && ConfigParameters?.HotelMode == true;

        public bool HotelMode => ConfigParameters?.HotelMode ?? false;

        public bool IsSetpointForced
        {
            get => ThermoIceWiFiActuatorChannel?.IsSetpointForced?.Feedback ?? false;
            set => IsSetpointForcedObservable.OnNext(value);
        }

        /// <summary>
        /// Writes both feedbacks locally, with the manual flag true only for Manual, and only then
        /// publishes Mode, so the recomputed value reflects the writes. With no channel it
        /// publishes Manual.
        /// </summary>
        public void setMode(ThermoIceMode mode)
        {
            if (ThermoIceWiFiActuatorChannel?.IsThermostatInManualMode is not null)
            {
                ThermoIceWiFiActuatorChannel.IsThermostatInManualMode.Feedback = mode == ThermoIceMode.Manual;
            }

            if (ThermoIceWiFiActuatorChannel?.HvacCurrentMode is not null)
            {
                ThermoIceWiFiActuatorChannel.HvacCurrentMode.Feedback = mode.ToHvacMode();
            }
            
            ModeObservable.OnNext(Mode);
        }

        public void SetSetpoint()
        {
        }
        
        /// <summary>
        /// Gives Manual when no interval covers the current time, Off when the interval has no
        /// active HVAC, and otherwise the interval's own mode.
        /// </summary>
        public ThermoIceMode GetCurrentThermoIceModeFromProfileInterval()
        {
            var interval = GetCurrentThermoregulationProfileInterval(CurrentHeatCool.Equals(CoolHeatMode.Cool) ? ThermoregulationProfileSeason.ThermoregulationProfileSummer : ThermoregulationProfileSeason.ThermoregulationProfileWinter);
            return interval is null ? ThermoIceMode.Manual : interval.HasActiveHVAC() ? interval.ThermoIceMode : ThermoIceMode.Off;
        }

        /// <summary>
        /// Falls back to MinTemperatureCelsius, a Celsius value, when no interval covers the
        /// current time.
        /// </summary>
        public decimal GetTemperatureFromProfileInterval()
        {
            var interval = GetCurrentThermoregulationProfileInterval(CurrentHeatCool.Equals(CoolHeatMode.Cool) ? ThermoregulationProfileSeason.ThermoregulationProfileSummer : ThermoregulationProfileSeason.ThermoregulationProfileWinter);
            return interval?.Temperature ?? (decimal)UIConstants.MinTemperatureCelsius;
        }

        public decimal HvacMinSetpoint(TemperatureUnitMeasure temperatureUnitMeasure)
            => HvacMinSetpoint(temperatureUnitMeasure, Mode ?? ThermoIceMode.Comfort);

        /// <summary>
        /// Outside hotel mode, returns the UI minimum in the requested unit. In hotel mode, the
        /// base is a Celsius preset chosen by mode and season (10 when its feedback is missing),
        /// converted to the requested unit and then lowered by HotelSetpointMaxDelta, which is
        /// applied without conversion. Example: heating in Comfort with HeatSetpointCom 21.0 and a
        /// delta of 3.0, asked in Celsius, gives 18.0.
        /// </summary>
        public decimal HvacMinSetpoint(TemperatureUnitMeasure temperatureUnitMeasure, ThermoIceMode thermoIceMode)
        {
            bool hotelAutoMode = false;
            if (ConfigParameters?.HotelMode == true)
            {
                // Auto is first resolved from the current timetable interval. When that resolves
                // to Manual, hotelAutoMode makes the profile temperature the base instead of a
                // user setpoint.
                if (thermoIceMode == ThermoIceMode.Auto)
                {
                    hotelAutoMode = true;
                    thermoIceMode = GetCurrentThermoIceModeFromProfileInterval();
                }
                switch (thermoIceMode)
                {
                    case ThermoIceMode.Economy:
                        return UnitConversionHelper.Convert(
                                (CurrentHeatCool.Equals(CoolHeatMode.Cool)
                                    ? ThermoIceWiFiActuatorChannel?.CoolSetpointEco?.Feedback ?? 10f
                                    : ThermoIceWiFiActuatorChannel?.HeatSetpointEco?.Feedback ?? 10f).ToDecimal("0.0"),
                                TemperatureUnitMeasure.Celsius, temperatureUnitMeasure) -
                            ConfigParameters.HotelSetpointMaxDelta.ToDecimal("0.0");
                    case ThermoIceMode.Precomfort:
                        return UnitConversionHelper.Convert(
                                (CurrentHeatCool.Equals(CoolHeatMode.Cool)
                                    ? ThermoIceWiFiActuatorChannel?.CoolSetpointPre?.Feedback ?? 10f
                                    : ThermoIceWiFiActuatorChannel?.HeatSetpointPre?.Feedback ?? 10f).ToDecimal("0.0"),
                                TemperatureUnitMeasure.Celsius, temperatureUnitMeasure) -
                            ConfigParameters.HotelSetpointMaxDelta.ToDecimal("0.0");
                    case ThermoIceMode.Comfort:
                        return UnitConversionHelper.Convert(
                                (CurrentHeatCool.Equals(CoolHeatMode.Cool)
                                    ? ThermoIceWiFiActuatorChannel?.CoolSetpointCom?.Feedback ?? 10f
                                    : ThermoIceWiFiActuatorChannel?.HeatSetpointCom?.Feedback ?? 10f).ToDecimal("0.0"),
                                TemperatureUnitMeasure.Celsius, temperatureUnitMeasure) -
                            ConfigParameters.HotelSetpointMaxDelta.ToDecimal("0.0");
                    case ThermoIceMode.Manual:
                        if (hotelAutoMode)
                        {
                            return UnitConversionHelper.Convert(GetTemperatureFromProfileInterval(),
                                TemperatureUnitMeasure.Celsius, temperatureUnitMeasure) -
                            ConfigParameters.HotelSetpointMaxDelta.ToDecimal("0.0");
                        }
                        // Outside Auto, administrators are bounded around Setpoint and other users
                        // around ManualSetpoint. ManualSetpoint falls back to
                        // MinTemperatureCelsius when null, while Setpoint already reads 0 when the
                        // channel is missing.
                        if (Installation.CurrentUserIsAdministrator)
                        {
                            return UnitConversionHelper.Convert((Setpoint ?? UIConstants.MinTemperatureCelsius).ToDecimal("0.0"),
                                TemperatureUnitMeasure.Celsius, temperatureUnitMeasure) -
                            ConfigParameters.HotelSetpointMaxDelta.ToDecimal("0.0");
                        }
                        return UnitConversionHelper.Convert((ManualSetpoint ?? UIConstants.MinTemperatureCelsius).ToDecimal("0.0"),
                                TemperatureUnitMeasure.Celsius, temperatureUnitMeasure) -
                            ConfigParameters.HotelSetpointMaxDelta.ToDecimal("0.0");
                    // Off, and any mode not listed, returns the plain UI minimum even in hotel
                    // mode.
                    default:
                        return (decimal)(temperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) ? UIConstants.MinTemperatureCelsius : UIConstants.MinTemperatureFahrenheit);
                }
            }
            return (decimal)(temperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) ? UIConstants.MinTemperatureCelsius : UIConstants.MinTemperatureFahrenheit);
        }

        public decimal HvacMaxSetpoint(TemperatureUnitMeasure temperatureUnitMeasure)
            => HvacMaxSetpoint(temperatureUnitMeasure, Mode ?? ThermoIceMode.Comfort);

        /// <summary>
        /// Mirrors HvacMinSetpoint but adds HotelSetpointMaxDelta. For Economy, Precomfort, Comfort
        /// and Manual, the two methods therefore bound a band of twice the delta around the same
        /// base, for example 18.0 to 24.0 around a Comfort setpoint of 21.0.
        /// </summary>
        public decimal HvacMaxSetpoint(TemperatureUnitMeasure temperatureUnitMeasure, ThermoIceMode thermoIceMode)
        {
            bool hotelAutoMode = false;
            if (ConfigParameters?.HotelMode == true)
            {
                if (thermoIceMode == ThermoIceMode.Auto)
                {
                    hotelAutoMode = true;
                    thermoIceMode = GetCurrentThermoIceModeFromProfileInterval();
                }
                switch (thermoIceMode)
                {
                    case ThermoIceMode.Economy:
                    // Auto can still reach this switch only if the interval's own mode is Auto;
                    // here it uses the Economy preset.
                    case ThermoIceMode.Auto:
                        return UnitConversionHelper.Convert((CurrentHeatCool.Equals(CoolHeatMode.Cool)
                                    ? ThermoIceWiFiActuatorChannel?.CoolSetpointEco?.Feedback ?? 10f
                                    : ThermoIceWiFiActuatorChannel?.HeatSetpointEco?.Feedback ?? 10f).ToDecimal("0.0"),
                                TemperatureUnitMeasure.Celsius, temperatureUnitMeasure) +
                            ConfigParameters.HotelSetpointMaxDelta.ToDecimal("0.0");
                    case ThermoIceMode.Precomfort:
                        return UnitConversionHelper.Convert(
                                (CurrentHeatCool.Equals(CoolHeatMode.Cool)
                                    ? ThermoIceWiFiActuatorChannel?.CoolSetpointPre?.Feedback ?? 10f
                                    : ThermoIceWiFiActuatorChannel?.HeatSetpointPre?.Feedback ?? 10f).ToDecimal("0.0"),
                                TemperatureUnitMeasure.Celsius, temperatureUnitMeasure) +
                            ConfigParameters.HotelSetpointMaxDelta.ToDecimal("0.0");
                    case ThermoIceMode.Comfort:
                        return UnitConversionHelper.Convert((CurrentHeatCool.Equals(CoolHeatMode.Cool)
                                    ? ThermoIceWiFiActuatorChannel?.CoolSetpointCom?.Feedback ?? 10f
                                    : ThermoIceWiFiActuatorChannel?.HeatSetpointCom?.Feedback ?? 10f).ToDecimal("0.0"),
                                TemperatureUnitMeasure.Celsius, temperatureUnitMeasure) +
                            ConfigParameters.HotelSetpointMaxDelta.ToDecimal("0.0");
                    case ThermoIceMode.Manual:
                        if (hotelAutoMode)
                        {
                            return UnitConversionHelper.Convert(GetTemperatureFromProfileInterval(),
                                TemperatureUnitMeasure.Celsius, temperatureUnitMeasure) +
                            ConfigParameters.HotelSetpointMaxDelta.ToDecimal("0.0");
                        }
                        if (Installation.CurrentUserIsAdministrator)
                        {
                            return UnitConversionHelper.Convert((Setpoint ?? UIConstants.MinTemperatureCelsius).ToDecimal("0.0"),
                                TemperatureUnitMeasure.Celsius, temperatureUnitMeasure) +
                            ConfigParameters.HotelSetpointMaxDelta.ToDecimal("0.0");
                        }
                        return UnitConversionHelper.Convert((ManualSetpoint ?? UIConstants.MinTemperatureCelsius).ToDecimal("0.0"),
                                TemperatureUnitMeasure.Celsius, temperatureUnitMeasure) +
                            ConfigParameters.HotelSetpointMaxDelta.ToDecimal("0.0");
                    default:
                        return (decimal)(temperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) ? UIConstants.MaxTemperatureCelsius : UIConstants.MaxTemperatureFahrenheit);
                }
            }
            return (decimal)(temperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) ? UIConstants.MaxTemperatureCelsius : UIConstants.MaxTemperatureFahrenheit);
        }

        /// <summary>
        /// Returns the stored preset for Off, Economy, Precomfort or Comfort in the current season,
        /// using 10 when its feedback is missing, converted from Celsius. Manual, Auto and any
        /// other mode return the UI maximum. Hotel mode plays no part here.
        /// </summary>
        public decimal CurrentHvacSetpoint(TemperatureUnitMeasure temperatureUnitMeasure, ThermoIceMode thermoIceMode)
        {
            switch (thermoIceMode)
            {
                case ThermoIceMode.Off:
                    return UnitConversionHelper.Convert(
                        (CurrentHeatCool.Equals(CoolHeatMode.Cool)
                        ? ThermoIceWiFiActuatorChannel?.CoolSetpointOff?.Feedback ?? 10f
                        : ThermoIceWiFiActuatorChannel?.HeatSetpointOff?.Feedback ?? 10f).ToDecimal("0.0"),
                        TemperatureUnitMeasure.Celsius, temperatureUnitMeasure);
                case ThermoIceMode.Economy:
                    return UnitConversionHelper.Convert(
                        (CurrentHeatCool.Equals(CoolHeatMode.Cool)
                        ? ThermoIceWiFiActuatorChannel?.CoolSetpointEco?.Feedback ?? 10f
                        : ThermoIceWiFiActuatorChannel?.HeatSetpointEco?.Feedback ?? 10f).ToDecimal("0.0"),
                        TemperatureUnitMeasure.Celsius, temperatureUnitMeasure);
                case ThermoIceMode.Precomfort:
                    return UnitConversionHelper.Convert(
                        (CurrentHeatCool.Equals(CoolHeatMode.Cool)
                        ? ThermoIceWiFiActuatorChannel?.CoolSetpointPre?.Feedback ?? 10f
                        : ThermoIceWiFiActuatorChannel?.HeatSetpointPre?.Feedback ?? 10f).ToDecimal("0.0"),
                        TemperatureUnitMeasure.Celsius, temperatureUnitMeasure);
                case ThermoIceMode.Comfort:
                    return UnitConversionHelper.Convert(
                        (CurrentHeatCool.Equals(CoolHeatMode.Cool)
                        ? ThermoIceWiFiActuatorChannel?.CoolSetpointCom?.Feedback ?? 10f
                        : ThermoIceWiFiActuatorChannel?.HeatSetpointCom?.Feedback ?? 10f).ToDecimal("0.0"),
                        TemperatureUnitMeasure.Celsius, temperatureUnitMeasure);
                default:
                    return (decimal)(temperatureUnitMeasure.Equals(TemperatureUnitMeasure.Celsius) ? UIConstants.MaxTemperatureCelsius : UIConstants.MaxTemperatureFahrenheit);
            }
        }

        /// <summary>
        /// Null when the channel or its feedback is missing; every season choice in this class
        /// treats that as winter. The setter only publishes.
        /// </summary>
        public CoolHeatMode? CurrentHeatCool
        {
            get => ThermoIceWiFiActuatorChannel?.CurrentHeatCool?.Feedback;
            set => CurrentHeatCoolObservable.OnNext(value);
        }
        

        /// <summary>
        /// The valve and humidity controller states read false when the controller channel is
        /// missing, so these nullable getters never return null. Their setters only publish.
        /// </summary>
        public bool? CoolOnOff
        {
            get => RemoteValveControllerWiFiActuatorChannel?.CoolOnOff?.Feedback ?? false;
            set => CoolOnOffObservable.OnNext(value);
        }

        public bool? HeatOnOff
        {
            get => RemoteValveControllerWiFiActuatorChannel?.HeatOnOff?.Feedback ?? false;
            set => HeatOnOffObservable.OnNext(value);
        }


        public bool? HumidifierOnOff
        {
            get => RemoteHumidityControllerWiFiActuatorChannel?.HumidifierOnOff?.Feedback ?? false;
            set => HumidifierOnOffObservable.OnNext(value);
        }

        public bool? DehumidifierOnOff
        {
            get => RemoteHumidityControllerWiFiActuatorChannel?.DehumidifierOnOff?.Feedback ?? false;
            set => DehumidifierOnOffObservable.OnNext(value);
        }
        
        /// <summary>
        /// Recomputed from the clock and the timetables on every read. The setter publishes the
        /// given interval without storing it, which UpdateAutoThermoregulationProfileInterval
        /// relies on.
        /// </summary>
        public ThermoregulationProfileInterval AutoThermoregulationProfileInterval
        {
            get
            {
                return GetCurrentThermoregulationProfileInterval(CurrentHeatCool.Equals(CoolHeatMode.Cool) ? ThermoregulationProfileSeason.ThermoregulationProfileSummer : ThermoregulationProfileSeason.ThermoregulationProfileWinter);
            }
            set => AutoThermoregulationProfileIntervalObservable.OnNext(value);
        }

        /// <summary>
        /// ServerConfigs must be non-null here. A null action string gives null instead of calling
        /// HomeAction.FromString.
        /// </summary>
        public HomeAction EnterHomeAction => ServerConfigs.EnterHomeAction is not null ? HomeAction.FromString(ServerConfigs.EnterHomeAction) : null;
        public HomeAction ExitHomeAction => ServerConfigs.ExitHomeAction is not null ? HomeAction.FromString(ServerConfigs.ExitHomeAction) : null;

        /// <summary>
        /// Disabled when geofencing is off, AdministratorOnly when end users may not add devices,
        /// and AllUsers otherwise. ServerConfigs must be non-null.
        /// </summary>
        public GeofencingEnabling GeofencingEnabling => !ServerConfigs.GeofencingEnable 
            ? GeofencingEnabling.Disabled 
            : ServerConfigs.AllowEndUsersToAddGeofencingDevice == false 
                ? GeofencingEnabling.AdministratorOnly
                : GeofencingEnabling.AllUsers;

        /// <summary>
        /// The setter runs the default initialization on the incoming object before storing it. A
        /// zero HotelSetpointMaxDelta is therefore never kept, and assigning null throws at that
        /// step.
        /// </summary>
        public ThermoICEConfigParameters ConfigParameters
        {
            get => _configParameters;
            set
            {
                InitThermoICEConfigParamsToDefaultValue(value);
                _configParameters = value;
            }
        }

        /// <summary>
        /// Excluded from JSON, so it has to be set in code. HotelModeForCurrentUser and the Manual
        /// branches of the setpoint limits read it without a null check.
        /// </summary>
        [JsonIgnore]
        public Installation Installation;

        public ThermoICEServerConfig ServerConfigs { get; set; }

        /// <summary>
        /// The channel properties are plain get/set wrappers; UpdateWithWebsocketData reads them to
        /// find the channel an update targets.
        /// </summary>
        public TemperatureSensorWiFiSensorChannel TemperatureSensorWiFiSensorChannel
        {
            get => _temperatureSensorWiFiSensorChannel;
            set => _temperatureSensorWiFiSensorChannel = value;
        }

        public TemperatureSensorWiFiSensorChannel AuxTemperatureSensorWiFiSensorChannel
        {
            get => _auxTemperatureSensorWiFiSensorChannel;
            set => _auxTemperatureSensorWiFiSensorChannel = value;
        }
        
        public HumiditySensorWiFiSensorChannel HumiditySensorWiFiSensorChannel
        {
            get => _humiditySensorWiFiSensorChannel;
            set => _humiditySensorWiFiSensorChannel = value;
        }


        public RemoteValveControllerWiFiActuatorChannel RemoteValveControllerWiFiActuatorChannel
        {
            get => _remoteValveControllerWiFiActuatorChannel;
            set => _remoteValveControllerWiFiActuatorChannel = value;
        }

        public RemoteHumidityControllerWiFiActuatorChannel RemoteHumidityControllerWiFiActuatorChannel
        {
            get => _remoteHumidityControllerWiFiActuatorChannel;
            set => _remoteHumidityControllerWiFiActuatorChannel = value;
        }

        public ThermoICEWiFiActuatorChannel ThermoIceWiFiActuatorChannel
        {
            get => _thermoIceWiFiActuatorChannel;
            set => _thermoIceWiFiActuatorChannel = value;
        }
    }
}
