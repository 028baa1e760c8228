/*
 * Copies and compares the thermostat's two settings objects, and finds the timetable interval that
 * covers the current minute. CloneServerConfig and CloneConfigParameters build new objects from
 * ServerConfigs and ConfigParameters. ServerConfigsAreEqual and ConfigParametersAreEqual compare a
 * candidate against those same live objects field by field, so a caller can take a copy, edit it
 * and then test whether anything changed. The interval lookup reads ConfigParameters.Timetables
 * for the season chosen from CurrentHeatCool and for today's weekday. The Property partial builds
 * Auto mode, the hotel setpoint limits and an observable interval on top of that lookup.
 */
using System;
using System.Reactive.Subjects;
using Zenbeto.HappyHome20.ObjModel;
using Zenbeto.ThermoICE.ObjModel;
using JalnoVel.Helpers;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using JalnoVel.PageModels;
using Newtonsoft.Json;

namespace JalnoVel.Models
{
    public partial class Thermostat
    {
        /// <summary>
        /// Builds a new server config from ServerConfigs field by field, so the result is never
        /// null. When ServerConfigs is null, every boolean becomes false and every nullable value
        /// null. Changing a field on the copy leaves ServerConfigs untouched.
        /// </summary>
        public ThermoICEServerConfig CloneServerConfig()
        {
            return new ThermoICEServerConfig
            {
                GeofencingEnable = ServerConfigs?.GeofencingEnable ?? false,
                SendGeofencingNotifications = ServerConfigs?.SendGeofencingNotifications ?? false,
                AllowEndUsersToAddGeofencingDevice = ServerConfigs?.AllowEndUsersToAddGeofencingDevice ?? false,
                AskUserConfirmForGeofencingAction = ServerConfigs?.AskUserConfirmForGeofencingAction ?? false,
                ExitHomeAction = ServerConfigs?.ExitHomeAction,
                EnterHomeAction = ServerConfigs?.EnterHomeAction,
                ThermalComfortEnable = ServerConfigs?.ThermalComfortEnable ?? false,
                SendThermalComfortNotifications = ServerConfigs?.SendThermalComfortNotifications ?? false,
                SummerStartDate = ServerConfigs?.SummerStartDate,
                WinterStartDate = ServerConfigs?.WinterStartDate,
                TemperatureMaxSummer = ServerConfigs?.TemperatureMaxSummer,
                TemperatureMaxWinter = ServerConfigs?.TemperatureMaxWinter,
                TemperatureMinSummer = ServerConfigs?.TemperatureMinSummer,
                TemperatureMinWinter = ServerConfigs?.TemperatureMinWinter,
                RelativeHumidityMaxSummer = ServerConfigs?.RelativeHumidityMaxSummer,
                RelativeHumidityMaxWinter = ServerConfigs?.RelativeHumidityMaxWinter,
                RelativeHumidityMinSummer = ServerConfigs?.RelativeHumidityMinSummer,
                RelativeHumidityMinWinter = ServerConfigs?.RelativeHumidityMinWinter,
                SpecificHumidityMaxSummer = ServerConfigs?.SpecificHumidityMaxSummer,
                SpecificHumidityMaxWinter = ServerConfigs?.SpecificHumidityMaxWinter,
            };
        }

        /// <summary>
        /// Returns false when either side is null, even when both are null, so a missing
        /// ServerConfigs never counts as unchanged. Otherwise every listed field must match.
        /// </summary>
        public bool ServerConfigsAreEqual(ThermoICEServerConfig serverConfig)
        {
            if (serverConfig == null || ServerConfigs == null)
                return false;
            // The humidity limits are compared after a cast to int?, which drops any fractional
            // part toward zero. For example, 45.2 and 45.9 both become 45 and compare equal, while
            // 45.9 and 46.0 do not. Two nulls compare equal.
            Boolean isEqual =
                serverConfig.GeofencingEnable == ServerConfigs.GeofencingEnable &&
                serverConfig.SendGeofencingNotifications == ServerConfigs.SendGeofencingNotifications &&
                serverConfig.AllowEndUsersToAddGeofencingDevice == ServerConfigs.AllowEndUsersToAddGeofencingDevice &&
                serverConfig.ExitHomeAction == ServerConfigs.ExitHomeAction &&
                serverConfig.EnterHomeAction == ServerConfigs.EnterHomeAction &&
                serverConfig.ThermalComfortEnable == ServerConfigs.ThermalComfortEnable &&
                serverConfig.SendThermalComfortNotifications == ServerConfigs.SendThermalComfortNotifications &&
                serverConfig.SummerStartDate == ServerConfigs.SummerStartDate &&
                serverConfig.WinterStartDate == ServerConfigs.WinterStartDate &&
                serverConfig.TemperatureMaxSummer == ServerConfigs.TemperatureMaxSummer &&
                serverConfig.TemperatureMaxWinter == ServerConfigs.TemperatureMaxWinter &&
                serverConfig.TemperatureMinSummer == ServerConfigs.TemperatureMinSummer &&
                serverConfig.TemperatureMinWinter == ServerConfigs.TemperatureMinWinter &&
                ((int?)serverConfig.RelativeHumidityMaxSummer) == ((int?)ServerConfigs.RelativeHumidityMaxSummer) &&
                ((int?)serverConfig.RelativeHumidityMaxWinter) == ((int?)ServerConfigs.RelativeHumidityMaxWinter) &&
                ((int?)serverConfig.RelativeHumidityMinSummer) == ((int?)ServerConfigs.RelativeHumidityMinSummer) &&
                ((int?)serverConfig.RelativeHumidityMinWinter) == ((int?)ServerConfigs.RelativeHumidityMinWinter) &&
                ((int?)serverConfig.SpecificHumidityMaxSummer) == ((int?)ServerConfigs.SpecificHumidityMaxSummer) &&
                ((int?)serverConfig.SpecificHumidityMaxWinter) == ((int?)ServerConfigs.SpecificHumidityMaxWinter) &&
                
                serverConfig.AskUserConfirmForGeofencingAction == ServerConfigs.AskUserConfirmForGeofencingAction;
            return isEqual;
        }

        /// <summary>
        /// Copies ConfigParameters into a new object with fresh AlgoParams for heat and cool.
        /// ConfigParameters, its AlgoParams, Heat, Cool and Timetables are read without null
        /// checks, so all must be present. Timetables must be at least 2 by 7.
        /// </summary>
        public ThermoICEConfigParameters CloneConfigParameters()
        {
            var heatAlgoParams = new AlgoParams
            {
                Algo = ConfigParameters.AlgoParams.Heat.Algo,
                OnOffHysteresis = ConfigParameters.AlgoParams.Heat.OnOffHysteresis,
                Bandwidth = ConfigParameters.AlgoParams.Heat.Bandwidth,
                IntegrationTime = ConfigParameters.AlgoParams.Heat.IntegrationTime,
                CycleTime = ConfigParameters.AlgoParams.Heat.CycleTime
            };

            var coolAlgoParams = new AlgoParams
            {
                Algo = ConfigParameters.AlgoParams.Cool.Algo,
                OnOffHysteresis = ConfigParameters.AlgoParams.Cool.OnOffHysteresis,
                Bandwidth = ConfigParameters.AlgoParams.Cool.Bandwidth,
                IntegrationTime = ConfigParameters.AlgoParams.Cool.IntegrationTime,
                CycleTime = ConfigParameters.AlgoParams.Cool.CycleTime
            };

            var algoParams = new AlgoParamsData()
            {
                Heat = heatAlgoParams,
                Cool = coolAlgoParams
            };

            // Only the 2 by 7 outer grid is new; each cell gets the same per-day period array the
            // live object holds. Editing a period inside a copied day therefore also changes
            // ConfigParameters, while replacing a whole day's array does not.
            var timetables = new ThermoICECronoPeriod[2, 7][];
            for (int j = 0; j < 2; j++)
            {
                for (int i = 0; i < 7; i++)
                {
                    timetables[j, i] = ConfigParameters.Timetables[j, i];
                }
            }
            
            return new ThermoICEConfigParameters
            {
                InstallationName = ConfigParameters.InstallationName,
                DeviceName = ConfigParameters.DeviceName,
                AssociationOpen = ConfigParameters.AssociationOpen,
                HumidityThreshold = ConfigParameters.HumidityThreshold,
                HumidityThresholdHysteresis = ConfigParameters.HumidityThresholdHysteresis,
                LockSettings = ConfigParameters.LockSettings,
                HotelMode = ConfigParameters.HotelMode,
                HotelSetpointMaxDelta = ConfigParameters.HotelSetpointMaxDelta,
                TemperatureAdjustValue = ConfigParameters.TemperatureAdjustValue,
                Thermoregulation = ConfigParameters.Thermoregulation,
                AlgoParams = algoParams,
                EnablePreactivation = ConfigParameters.EnablePreactivation,
                HumidityAdjustValue = ConfigParameters.HumidityAdjustValue,
                HumidityRegulation = ConfigParameters.HumidityRegulation,
                TemperatureUnit = ConfigParameters.TemperatureUnit,
                Backlight = ConfigParameters.Backlight,
                DisplayOffInStandby = ConfigParameters.DisplayOffInStandby,
                AlternateDisplay = ConfigParameters.AlternateDisplay,
                Buzzer = ConfigParameters.Buzzer,
                Proximity = ConfigParameters.Proximity,
                AuxTemperatureSensor = ConfigParameters.AuxTemperatureSensor,
                AuxTemperatureSensorWeigth = ConfigParameters.AuxTemperatureSensorWeigth,
                FloorTemperatureAlarmValue = ConfigParameters.FloorTemperatureAlarmValue,
                Timetables = timetables
            };
        }

        /// <summary>
        /// Returns false for a null candidate. ConfigParameters itself must be non-null, because
        /// most fields below read it without a null check. Algo parameters, timetables and plain
        /// fields are checked separately and then combined at the end.
        /// </summary>
        public bool ConfigParametersAreEqual(ThermoICEConfigParameters configParameters)
        {
            if (configParameters == null)
                return false;

            // The null-conditional chains make a missing AlgoParams, Heat or Cool read as null.
            // Two missing sections therefore compare equal, and a missing section against a
            // present one compares unequal.
            var isEqualAlgoParamsdata = configParameters.AlgoParams?.Cool?.Algo == ConfigParameters.AlgoParams?.Cool?.Algo &&
                    configParameters.AlgoParams?.Cool?.OnOffHysteresis == ConfigParameters.AlgoParams?.Cool?.OnOffHysteresis &&
                    configParameters.AlgoParams?.Cool?.Bandwidth == ConfigParameters.AlgoParams?.Cool?.Bandwidth &&
                    configParameters.AlgoParams?.Cool?.IntegrationTime == ConfigParameters.AlgoParams?.Cool?.IntegrationTime &&
                    configParameters.AlgoParams?.Cool?.CycleTime == ConfigParameters.AlgoParams?.Cool?.CycleTime &&
                    configParameters.AlgoParams?.Heat?.Algo == ConfigParameters.AlgoParams?.Heat?.Algo &&
                    configParameters.AlgoParams?.Heat?.OnOffHysteresis == ConfigParameters.AlgoParams?.Heat?.OnOffHysteresis &&
                    configParameters.AlgoParams?.Heat?.Bandwidth == ConfigParameters.AlgoParams?.Heat?.Bandwidth &&
                    configParameters.AlgoParams?.Heat?.IntegrationTime == ConfigParameters.AlgoParams?.Heat?.IntegrationTime &&
                    configParameters.AlgoParams?.Heat?.CycleTime == ConfigParameters.AlgoParams?.Heat?.CycleTime;


            // Stays false unless a branch below proves equality, so a null timetable on only one
            // side counts as a difference.
            Boolean isEqualTimetables = false;

            var numThermoIceRegulations = 2;
            var numWeekDays = 7;
            if (configParameters.Timetables == null && ConfigParameters.Timetables == null)
            {
                isEqualTimetables = true;
            }
            else if (configParameters.Timetables != null && ConfigParameters.Timetables != null)
            {
                // Length of a two-dimensional array is its total cell count, so both grids must
                // hold exactly 14 cells (2 regulations by 7 weekdays). Any other size is unequal
                // even when both sides share it.
                isEqualTimetables = configParameters.Timetables.Length == ConfigParameters.Timetables.Length &&
                    configParameters.Timetables.Length == numThermoIceRegulations * numWeekDays;
                if (isEqualTimetables)
                {
                    for (var i = 0; i < numThermoIceRegulations; i++)
                    {
                        for (var z = 0; z < numWeekDays; z++)
                        {
                            // A day with no periods on both sides matches. Null on only one side,
                            // or a different period count, falls to the else branch.
                            if (configParameters.Timetables[i, z] == null && ConfigParameters.Timetables[i, z] == null)
                            {
                                continue;
                            }
                            if (configParameters.Timetables[i, z] != null && ConfigParameters.Timetables[i, z] != null &&
                                configParameters.Timetables[i, z].Length == ConfigParameters.Timetables[i, z].Length)
                            {
                                for (var j = 0; j < configParameters.Timetables[i, z].Length; j++)
                                {
                                    // Periods must match pairwise in the same order on H, M and T.
                                    // T goes through object.Equals, so two null T values match;
                                    // identical periods listed in another order count as
                                    // different.
                                    if (configParameters.Timetables[i, z][j].H ==
                                        ConfigParameters.Timetables[i, z][j].H &&
                                        configParameters.Timetables[i, z][j].M ==
                                        ConfigParameters.Timetables[i, z][j].M &&
                                        Equals(configParameters.Timetables[i, z][j].T,
                                        ConfigParameters.Timetables[i, z][j].T))
                                    {
                                        continue;
                                    }

                                    // The first mismatching period ends this day's loop. The
                                    // checks after each enclosing loop then stop the remaining
                                    // days and regulations.
                                    isEqualTimetables = false;
                                    break;
                                }
                            }
                            else
                            {
                                isEqualTimetables = false;
                                break;
                            }

                            if (!isEqualTimetables) break;
                        }

                        if (!isEqualTimetables) break;
                    }
                }
            }

            // The three float fields use a tolerance of 0.001, so 3.0 and 3.0004 match but 3.0 and
            // 3.002 do not. All other fields compare with ==.
            Boolean isEqual =
                configParameters.InstallationName == ConfigParameters.InstallationName &&
                configParameters.DeviceName == ConfigParameters.DeviceName &&
                configParameters.AssociationOpen == ConfigParameters.AssociationOpen &&
                configParameters.HumidityThreshold == ConfigParameters.HumidityThreshold &&
                configParameters.HumidityThresholdHysteresis == ConfigParameters.HumidityThresholdHysteresis &&
                configParameters.LockSettings == ConfigParameters.LockSettings &&
                configParameters.HotelMode == ConfigParameters.HotelMode &&
                Math.Abs((configParameters.HotelSetpointMaxDelta - ConfigParameters.HotelSetpointMaxDelta)) < 0.001 &&
                Math.Abs((configParameters.TemperatureAdjustValue - ConfigParameters.TemperatureAdjustValue)) < 0.001 &&
                configParameters.Thermoregulation == ConfigParameters.Thermoregulation &&
                isEqualAlgoParamsdata &&
                configParameters.EnablePreactivation == ConfigParameters.EnablePreactivation &&
                configParameters.HumidityAdjustValue == ConfigParameters.HumidityAdjustValue &&
                configParameters.HumidityRegulation == ConfigParameters.HumidityRegulation &&
                configParameters.TemperatureUnit == ConfigParameters.TemperatureUnit &&
                configParameters.Backlight == ConfigParameters.Backlight &&
                configParameters.DisplayOffInStandby == ConfigParameters.DisplayOffInStandby &&
                configParameters.AlternateDisplay == ConfigParameters.AlternateDisplay &&
                configParameters.Buzzer == ConfigParameters.Buzzer &&
                configParameters.Proximity == ConfigParameters.Proximity &&
                configParameters.AuxTemperatureSensor == ConfigParameters.AuxTemperatureSensor &&
                configParameters.AuxTemperatureSensorWeigth == ConfigParameters.AuxTemperatureSensorWeigth &&
                Math.Abs((configParameters.FloorTemperatureAlarmValue - ConfigParameters.FloorTemperatureAlarmValue)) < 0.001 &&
                isEqualTimetables;
            return isEqual;
        }

        /// <summary>
        /// Uses the summer timetable when CurrentHeatCool is Cool and the winter one otherwise,
        /// including when CurrentHeatCool is null. Returns null when no interval covers the current
        /// time.
        /// </summary>
        public ThermoregulationProfileInterval GetCurrentThermoregulationProfileInterval()
        {
            return GetCurrentThermoregulationProfileInterval(CurrentHeatCool.Equals(CoolHeatMode.Cool) ? ThermoregulationProfileSeason.ThermoregulationProfileSummer : ThermoregulationProfileSeason.ThermoregulationProfileWinter);
        }

        /// <summary>
        /// Returns the first of today's intervals whose begin and end, both inclusive, contain the
        /// current hour and minute. Returns null when ConfigParameters, Timetables or today's
        /// periods are missing or empty.
        /// </summary>
        private ThermoregulationProfileInterval GetCurrentThermoregulationProfileInterval(ThermoregulationProfileSeason season)
        {
            ThermoregulationProfileInterval currentInterval = null;
            if (ConfigParameters is not null && ConfigParameters.Timetables is not null)
            {
                var nowDateTime = DateTime.Now;

                // The column index comes from DayOfWeek, which counts Sunday as 0 through Saturday
                // as 6, so column 0 is read on Sundays.
                var todayPeriods = ConfigParameters.Timetables[(int)season, (int)nowDateTime.DayOfWeek];
                if (todayPeriods is not null && todayPeriods.Length > 0)
                {
                    // Seconds are zeroed and the date is fixed, so only hour and minute take part,
                    // and interval times must lie on that same date. At 08:00, with intervals
                    // 06:00 to 08:00 and 08:00 to 12:00, whichever is listed first wins.
                    DateTime nowTime = new DateTime(1970, 1, 1, nowDateTime.Hour, nowDateTime.Minute, 0);

                    var intervals = BasePageModel.ConvertThermoIceCronoPeriodsToInterval(todayPeriods);
                    foreach (var interval in intervals)
                    {
                        if (interval.BeginTime <= nowTime && nowTime <= interval.EndTime)
                        {
                            currentInterval = interval;
                            break;
                        }
                    }
                }
            }
            return currentInterval;
        }

        /// <summary>
        /// Assigns the property to itself. The getter recomputes the interval for the current time,
        /// and the setter pushes it to AutoThermoregulationProfileIntervalObservable, so
        /// subscribers receive a fresh value.
        /// </summary>
        public void UpdateAutoThermoregulationProfileInterval()
        {
            AutoThermoregulationProfileInterval = AutoThermoregulationProfileInterval;
        }

        /// <summary>
        /// Called by the ConfigParameters setter before it stores the value. It mutates the object
        /// passed in, so the caller's instance sees the change too, and a null argument throws.
        /// </summary>
        private void InitThermoICEConfigParamsToDefaultValue(
            ThermoICEConfigParameters configParameters)
        {
            // Init hotel setpoint delta if equals 0.0f
            if (configParameters.HotelSetpointMaxDelta.Equals(0.0f))
            {
                // Zero is treated as unset and replaced with 3.0. HvacMinSetpoint and
                // HvacMaxSetpoint then subtract or add this delta around the hotel-mode base
                // setpoint.
                configParameters.HotelSetpointMaxDelta = 3.0f;
            }
        }
    }
}
