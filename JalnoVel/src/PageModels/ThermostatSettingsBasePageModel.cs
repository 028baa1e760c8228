/*
 * Checks whether the temperature setpoints, configuration parameters or server configuration held
 * in DataService differ from what the current thermostat reports. If anything differs, it asks the
 * user whether to save. On confirmation it queues one command per changed setpoint and sends them
 * in parallel blocks of up to four, pausing between blocks, then saves the configuration
 * parameters and the server configuration. The caller's continuation runs when nothing changed,
 * when the user declines, or when every save finished without a caught API error. Subclasses must
 * set Thermostat before saving, because _thermostat is dereferenced without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JalnoVel.CustomViews;
using JalnoVel.Helpers;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Services;
using static JalnoVel.Services.RestService.RestServices;
using Xamarin.Forms;
using JalnoVel.Pages;
using JalnoVel.Resources;
using JalnoVel.PageModels.Profile;

namespace JalnoVel.PageModels
{
    /// <summary>
    /// Shared base for thermostat settings pages: it holds the thermostat being edited and provides
    /// the save-on-change flow that subclasses call, for example before leaving the page.
    /// </summary>
    public class ThermostatSettingsBasePageModel : ModalBasePageModel
    {
        /// <summary>
        /// Protected so subclasses can assign it directly, but a direct assignment skips the setter
        /// and so raises no property-changed notification.
        /// </summary>
        protected Thermostat _thermostat;
        public Thermostat Thermostat
        {
            get => _thermostat;
            set
            {
                _thermostat = value;
                // The property name is passed as a literal string, so renaming the property means
                // updating this argument as well.
                RaisePropertyChanged("Thermostat");

            }
        }

        /// <summary>
        /// Milliseconds waited after each block of up to four setpoint commands, including the last
        /// block and blocks that failed.
        /// </summary>
        private const int InterCommandBlockWaitTime = 200;
        
        public ThermostatSettingsBasePageModel(IContainer container) : base(container)
        {
        }

        /// <summary>
        /// Compares everything first and shows the popup only when at least one difference exists.
        /// The continuation runs at most once: directly when there are no changes or the user
        /// declines, and after the HUD is dismissed when the save succeeds.
        /// </summary>
        protected async Task SaveIfSomethingChanged(Action actionIfFinishedWithoutErrors)
        {
            bool temperaturesSettingsAreChanged = false;
            // When SettingsValues is null, the temperature comparison is skipped and only the two
            // config checks below can trigger a save.
            if (DataService.SettingsValues != null)
            {
                // The indexer is read for every SettingType value, not only for the eight handled
                // by the switch, so an extra enum member is read and then ignored.
                Enum.GetValues(typeof(SettingType)).Cast<SettingType>().ToList().ForEach(type =>
                {
                    decimal value = DataService.SettingsValues[type];
                    // Each case compares the edited value with the matching setpoint feedback
                    // converted to decimal, and a single difference is enough to set the flag. For
                    // example, an edited 21.5 against feedback 21.0 marks the settings as changed.
                    switch (type)
                    {
                        // High-temperature protection is compared against the cool Off setpoint,
                        // and antifreeze below is compared against the heat Off setpoint.
                        case SettingType.COOL_HIGH_TEMPERATURE_PROTECTION:
                            if (value != _thermostat.ThermoIceWiFiActuatorChannel.CoolSetpointOff.Feedback
                                .ToDecimal())
                            {
                                   temperaturesSettingsAreChanged = true;

                            }
                            break;
                        case SettingType.COOL_ECONOMY:
                            if (value != _thermostat.ThermoIceWiFiActuatorChannel.CoolSetpointEco.Feedback
                                    .ToDecimal())
                            {
                                temperaturesSettingsAreChanged = true;
                            }
                            break;
                        case SettingType.COOL_PRECOMFORT:
                            if (value != _thermostat.ThermoIceWiFiActuatorChannel.CoolSetpointPre.Feedback
                                .ToDecimal())
                            {
                                temperaturesSettingsAreChanged = true;
                            }
                            break;
                        case SettingType.COOL_COMFORT:
                            if (value != _thermostat.ThermoIceWiFiActuatorChannel.CoolSetpointCom.Feedback
                                .ToDecimal())
                            {
                                temperaturesSettingsAreChanged = true;
                            }
                            break;
                        case SettingType.HEAT_ANTIFREEZE:
                            if (value != _thermostat.ThermoIceWiFiActuatorChannel.HeatSetpointOff.Feedback.ToDecimal())
                            {
                                temperaturesSettingsAreChanged = true;
                            }
                            break;
                        case SettingType.HEAT_ECONOMY:
                            if (value != _thermostat.ThermoIceWiFiActuatorChannel.HeatSetpointEco.Feedback.ToDecimal())
                            {
                                temperaturesSettingsAreChanged = true;
                            }
                            break;
                        case SettingType.HEAT_PRECOMFORT:
                            if (value != _thermostat.ThermoIceWiFiActuatorChannel.HeatSetpointPre.Feedback.ToDecimal())
                            {
                                temperaturesSettingsAreChanged = true;
                            }
                            break;
                        case SettingType.HEAT_COMFORT:
                            if (value != _thermostat.ThermoIceWiFiActuatorChannel.HeatSetpointCom.Feedback.ToDecimal())
                            {
                                temperaturesSettingsAreChanged = true;
                            }
                            break;
                    }
                    
                });
            }
        
            // This is true only when a pending parameter set exists and ConfigParametersAreEqual
            // reports a difference. A null pending set counts as unchanged.
            bool configAreChanged = DataService.CurrentThermostatConfigParameters != null &&
                                    !_thermostat.ConfigParametersAreEqual(DataService.CurrentThermostatConfigParameters);

            // Same rule as above, applied to the server-side configuration through
            // ServerConfigsAreEqual.
            bool serverConfigsAreChanged = DataService.CurrentThermostatServerConfig != null &&
                                           !_thermostat.ServerConfigsAreEqual(DataService.CurrentThermostatServerConfig);

            if (temperaturesSettingsAreChanged || configAreChanged || serverConfigsAreChanged)
            {
                // The callback receives the yes/no answer. All sending and error handling happens
                // inside it, after the popup has been answered.
                await ShowConfirmPopup(AppLocalizations.thermostat_settings_page_something_change_confirm_save,
                    async confirm =>
                    {
                        if (confirm)
                        {
                            // The progress HUD covers the setpoint blocks and both config saves,
                            // and it is dismissed before the continuation runs.
                            await Hud.Instance.ShowProgress(AppLocalizations.generic_wait, true);
                            // Each entry is a deferred call that starts only in the batching loop
                            // below, which lets the commands be grouped into blocks.
                            List<Func<Task>> operations = new List<Func<Task>>();
                            bool finishedWithoutErrors = true;
                            
                            //temperatures settings
                            if (DataService.SettingsValues != null)
                            {
                                // The comparison is repeated rather than reusing the earlier flag,
                                // so feedback is read again at confirm time and a command is
                                // queued only for each setpoint that still differs.
                                Enum.GetValues(typeof(SettingType)).Cast<SettingType>().ToList().ForEach(type =>
                                {
                                    decimal value = DataService.SettingsValues[type];
                                    switch (type)
                                    {
                                        case SettingType.COOL_HIGH_TEMPERATURE_PROTECTION:
                                            if (value != _thermostat.ThermoIceWiFiActuatorChannel.CoolSetpointOff
                                                .Feedback
                                                .ToDecimal())
                                            {
                                                // Each closure captures the value parameter of its
                                                // own ForEach invocation, so every queued command
                                                // keeps the value read for its setting type.
                                                operations.Add(() => RestServices.CallThermostatCommand(_thermostat,
                                                    ThermoIceChannel.ThermoICE, "SetCoolOffTemperature",
                                                    value));
                                                    
                                            }
                                            break;
                                        case SettingType.COOL_ECONOMY:
                                            if (value != _thermostat.ThermoIceWiFiActuatorChannel.CoolSetpointEco
                                                    .Feedback
                                                    .ToDecimal())
                                            {
                                                operations.Add(() => RestServices.CallThermostatCommand(_thermostat,
                                                    ThermoIceChannel.ThermoICE, "SetCoolEcoTemperature",
                                                    value));

                                            }

                                            break;
                                        case SettingType.COOL_PRECOMFORT:
                                            if (value != _thermostat.ThermoIceWiFiActuatorChannel.CoolSetpointPre
                                                .Feedback
                                                .ToDecimal())
                                            {
                                                operations.Add(() => RestServices.CallThermostatCommand(_thermostat,
                                                    ThermoIceChannel.ThermoICE, "SetCoolPreTemperature",
                                                    value));
                                            }
                                            break;
                                        case SettingType.COOL_COMFORT:
                                            if (value != _thermostat.ThermoIceWiFiActuatorChannel.CoolSetpointCom
                                                .Feedback.ToDecimal())
                                            {
                                                operations.Add(() => RestServices.CallThermostatCommand(_thermostat, ThermoIceChannel.ThermoICE,
                                                    "SetCoolComTemperature",
                                                    value));
                                            }
                                            break;
                                        case SettingType.HEAT_ANTIFREEZE:
                                            if (value != _thermostat.ThermoIceWiFiActuatorChannel.HeatSetpointOff
                                                .Feedback.ToDecimal())
                                            {
                                                operations.Add(() => RestServices.CallThermostatCommand(_thermostat,
                                                    ThermoIceChannel.ThermoICE, "SetHeatOffTemperature",
                                                    value));
                                            }
                                            break;
                                        case SettingType.HEAT_ECONOMY:
                                            if (value != _thermostat.ThermoIceWiFiActuatorChannel.HeatSetpointEco
                                                .Feedback.ToDecimal())
                                            {
                                                operations.Add(() => RestServices.CallThermostatCommand(_thermostat,
                                                    ThermoIceChannel.ThermoICE, "SetHeatEcoTemperature",
                                                    value));
                                            }
                                            break;
                                        case SettingType.HEAT_PRECOMFORT:
                                            if (value != _thermostat.ThermoIceWiFiActuatorChannel.HeatSetpointPre
                                                .Feedback.ToDecimal())
                                            {
                                                operations.Add(() => RestServices.CallThermostatCommand(_thermostat,
                                                    ThermoIceChannel.ThermoICE, "SetHeatPreTemperature",
                                                    value));
                                            }
                                            break;
                                        case SettingType.HEAT_COMFORT:
                                            if (value != _thermostat.ThermoIceWiFiActuatorChannel.HeatSetpointCom
                                                .Feedback.ToDecimal())
                                            {
                                                operations.Add(() => RestServices.CallThermostatCommand(_thermostat, ThermoIceChannel.ThermoICE,
                                                    "SetHeatComTemperature",
                                                    value));
                                            }
                                            break;

                                    }
                                   
                                });
                            }
                            
                            // The commands are sent in blocks of four. For example, six commands
                            // give two blocks: i=0 runs commands 0 to 3, and i=4 runs commands 4
                            // and 5 with two completed placeholders, followed by a 200 ms wait
                            // after each block.
                            for (int i = 0; i < operations.Count; i += 4)
                            {
                                try
                                {

                                    // The other three lambdas read i when they execute. They still
                                    // get the intended index because the loop awaits WhenAll
                                    // before i is incremented.
                                    Task call1 = Task.Run(operations[i]);
                                    // When fewer than four commands remain, the missing slots use
                                    // Task.CompletedTask so the WhenAll call always receives four
                                    // tasks.
                                    Task call2 = i + 1 < operations.Count ? Task.Run((async () => await operations[i+1]())) : Task.CompletedTask;
                                    Task call3 = i + 2 < operations.Count ? Task.Run((async () => await operations[i+2]())) : Task.CompletedTask;
                                    Task call4 = i + 3 < operations.Count ? Task.Run((async () => await operations[i+3]())) : Task.CompletedTask;

                                    // Awaiting WhenAll rethrows only the first failure of the
                                    // block, so any other failure in the same block is not passed
                                    // to the handlers. Exception types not caught below propagate
                                    // out of the popup callback.
                                    await Task.WhenAll(new[] {call1, call2, call3, call4});
                                }
                                catch (RestServicesException e)
                                {
                                    // A failed block marks the whole save as failed, but the loop
                                    // still continues with the next block and the config saves
                                    // below still run.
                                    finishedWithoutErrors = false;
                                    await HandleApiError(e);
                                }
                                catch (MultipleCallsException e)
                                {
                                    finishedWithoutErrors = false;
                                    await HandleMultipleCallsApiError(e);
                                }

                                // The wait sits outside the try block, so it runs after failed
                                // blocks as well.
                                await Task.Delay(InterCommandBlockWaitTime);
                            }
                            
                            // This uses the flag computed before the popup and does not
                            // re-evaluate it, unlike the setpoint list.
                            if (configAreChanged)
                            {
                                try
                                {
                                    // The configuration parameters are saved only after every
                                    // setpoint block has finished, and they are sent as a single
                                    // call.
                                    await RestServices.SaveThermoStatConfigParameters(_thermostat, DataService.CurrentThermostatConfigParameters);

                                }
                                catch (RestServicesException e)
                                {
                                    finishedWithoutErrors = false;
                                    await HandleApiError(e);
                                }
                                catch (MultipleCallsException e)
                                {
                                    finishedWithoutErrors = false;
                                    await HandleMultipleCallsApiError(e);
                                }
                            }

                            // The server configuration is saved last and uses the same error
                            // handling, which also clears the success flag on failure.
                            if (serverConfigsAreChanged)
                            {
                               
                                    try
                                {
                                    await RestServices.SaveThermostatServerConfig(_thermostat,
                                        DataService.CurrentThermostatServerConfig);

                                }
                                catch (RestServicesException e)
                                {
                                    finishedWithoutErrors = false;
                                    await HandleApiError(e);
                                }
                                catch (MultipleCallsException e)
                                {
                                    finishedWithoutErrors = false;
                                    await HandleMultipleCallsApiError(e);
                                }
                            }
                            // The HUD is dismissed on the success path and the caught-error path
                            // alike, before the result is checked.
                            await Hud.Instance.Dismiss();
                            
                            if (finishedWithoutErrors)
                            {
                                // After any caught error the continuation is skipped. This method
                                // does not clear the edited values in DataService.
                                actionIfFinishedWithoutErrors?.Invoke();
                            }
                        }
                        else
                        {
                            // Declining continues without sending anything, and the edited values
                            // are neither applied nor cleared here.
                            actionIfFinishedWithoutErrors?.Invoke();
                        }
                    }, AppLocalizations.yes, AppLocalizations.no);
            }
            else
            {
                // With no differences, the continuation runs immediately with no popup and no
                // network calls.
                actionIfFinishedWithoutErrors?.Invoke();
            }
        }
    }
}
