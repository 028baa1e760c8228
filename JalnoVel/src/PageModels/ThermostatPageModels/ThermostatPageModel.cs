/*
 * Drives the thermostat screen, a carousel of the user's thermostats in which the selected index
 * picks the thermostat that the headers, WebSocket feed, refreshes and commands act on. Init
 * copies the thermostat list and may set the position. ViewIsAppearing then opens a WebSocket
 * subscription, starts a 29-second timer loop and fetches properties, and ViewIsDisappearing
 * disposes the subscription and the timer. Mode and setpoint changes arrive as commands that
 * update the Thermostat object first and then send REST commands. When a call throws, local state
 * is restored from the thermostat's last-valid subjects and an error popup is shown. A menu popup
 * and a settings button lead to settings, analytics or a heat/cool switch.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Zenbeto.HappyHome20.ObjModel;
using JalnoVel.CustomViews;
using JalnoVel.CustomViews.Pickers;
using JalnoVel.Helpers;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Libraries;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.Pages;
using JalnoVel.Pages.ThermostatPages;
using JalnoVel.PageModels.ThermostatSettingsPageModels;
using JalnoVel.Pages.Popups;
using JalnoVel.Resources;
using JalnoVel.Services;
using JalnoVel.Services.RestService;
using JalnoVel.Services.WebSocketService;
using MR.Gestures;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using static JalnoVel.Pages.UIConstants;

namespace JalnoVel.PageModels.ThermostatPageModels
{
    /// <summary>
    /// Holds the shared state that the lifecycle overrides and the commands read: the carousel
    /// position, the two IDisposable subscriptions and settingsAlreadyOpened. Most members go
    /// through CurrentThermostat, so they depend on Init having filled Thermostats first.
    /// </summary>
    public class ThermostatPageModel : CommonBasePageModel
    {
        public string HeaderLabelText
        {
            get => _headerLabelText;
            set
            {
                _headerLabelText = value;
                RaisePropertyChanged(nameof(HeaderLabelText));
            }
        }

        public string SubheaderLabelText
        {
            get => _subheaderLabelText;
            set
            {
                _subheaderLabelText = value;
                RaisePropertyChanged(nameof(SubheaderLabelText));
            }
        }

        /// <summary>
        /// This property raises no change notification. Only Init assigns it, as a copy of
        /// DataService.CurrentThermostats.
        /// </summary>
        public ObservableCollection<Thermostat> Thermostats
        {
            get => _thermostats;
            set
            {
                _thermostats = value;
            }
        }

        /// <summary>
        /// Returns null when the position is past the end. For example, with 3 thermostats and
        /// position 3 it returns null, and an empty list gives null for the default position 0.
        /// Most callers dereference the result directly.
        /// </summary>
        private Thermostat CurrentThermostat
        {
            get
            {
                if (Thermostats.Count > ThermostatsCarouselPosition)
                {
                    return Thermostats[ThermostatsCarouselPosition];
                }
                return null;
            }
        }

        public bool IsCurrentThermostatConnected
        {
            get => _isCurrentThermostatConnected;
            set
            {
                _isCurrentThermostatConnected = value;
                RaisePropertyChanged(nameof(IsCurrentThermostatConnected));
            }
        }

        /// <summary>
        /// The headers are rewritten on every set, even when the value is unchanged, and they index
        /// the list directly, so value must be in 0..Count-1. Only a real change stores the value,
        /// restarts the WebSocket subscription and REST refresh for the new thermostat, and
        /// notifies the view. For example, setting 0 when the position is already 0 only rewrites
        /// the headers.
        /// </summary>
        public int ThermostatsCarouselPosition
        {
            get => _thermostatsCarouselPosition;
            set
            {
                HeaderLabelText = Thermostats[value].Name;
                SubheaderLabelText = Thermostats[value].Installation.Name;
                if (_thermostatsCarouselPosition != value)
                {
                    _thermostatsCarouselPosition = value;
                    GetInitialThermostatInfoAndStartObservingCurrentThermostat();
                    RaisePropertyChanged(nameof(ThermostatsCarouselPosition));
                }
            }
        }

        /// <summary>
        /// Bound to the carousel's swipe flag. The gauge down and up commands turn swiping off and
        /// back on while the gauge is being touched.
        /// </summary>
        public bool ThermostatDisplayCarouselIsSwipeEnabled
        {
            get => _thermostatDisplayCarouselIsSwipeEnabled;
            set
            {
                _thermostatDisplayCarouselIsSwipeEnabled = value;
                RaisePropertyChanged(nameof(ThermostatDisplayCarouselIsSwipeEnabled));
            }
        }

        /// <summary>
        /// Kept in step with CacheService.CurrentTemperatureUnitMeasureSubject by the subscription
        /// in the constructor.
        /// </summary>
        public TemperatureUnitMeasure TemperatureUnitMeasure
        {
            get => _temperatureUnitMeasure;
            set
            {
                _temperatureUnitMeasure = value;
                RaisePropertyChanged(nameof(TemperatureUnitMeasure));
            }
        }

        public ICommand ThermostatGaugeSetpointTapCommand
        {
            get
            {
                return _thermostatGaugeSetpointTapCommand;
            }
            set
            {
                _thermostatGaugeSetpointTapCommand = value;
                RaisePropertyChanged(nameof(ThermostatGaugeSetpointTapCommand));
            }
        }

        public ICommand ThermostatGaugeViewDownCommand
        {
            get => _thermostatGaugeViewDownCommand;
            set
            {
                _thermostatGaugeViewDownCommand = value;
                RaisePropertyChanged(nameof(ThermostatGaugeViewDownCommand));
            }
        }

        public ICommand ThermostatGaugeViewUpCommand
        {
            get => _thermostatGaugeViewUpCommand;
            set
            {
                _thermostatGaugeViewUpCommand = value;
                RaisePropertyChanged(nameof(ThermostatGaugeViewUpCommand));
            }
        }

        public ICommand ThermoIceModeSelectedCommand
        {
            get => _thermoIceModeSelectedCommand;
            set
            {
                _thermoIceModeSelectedCommand = value;
                RaisePropertyChanged(nameof(ThermoIceModeSelectedCommand));
            }
        }

        public ICommand SetpointCommand
        {
            get => _setpointCommand;
            set
            {
                _setpointCommand = value;
                RaisePropertyChanged(nameof(SetpointCommand));
            }
        }

        public ICommand MenuButtonCommand
        {
            get
            {
                return _menuButtonCommand;
            }
            set
            {
                _menuButtonCommand = value;
                RaisePropertyChanged(nameof(MenuButtonCommand));
            }
        }

        public ICommand SettingsButtonCommand
        {
            get => _settingsButtonCommand;
            set
            {
                _settingsButtonCommand = value;
                RaisePropertyChanged(nameof(SettingsButtonCommand));
            }
        }

        public ICommand PreviousPageButtonCommand
        {
            get => _previousPageButtonCommand;
            set
            {
                _previousPageButtonCommand = value;
                RaisePropertyChanged(nameof(PreviousPageButtonCommand));
            }
        }

        /// <summary>
        /// Parameter object for ThermoIceModeSelectedCommand: the target thermostat and the mode
        /// picked for it.
        /// </summary>
        public class ThermoIceSelectedModeParameters
        {
            public Thermostat Thermostat;
            public ThermoIceMode ThermoIceMode;
        }

        /// <summary>
        /// Parameter object for SetpointCommand. The gauge tap handler fills Setpoint with a value
        /// already converted to Celsius.
        /// </summary>
        public class ThermoIceSetpointParameters
        {
            public Thermostat Thermostat;
            public decimal Setpoint;
        }

        private string _headerLabelText;
        private string _subheaderLabelText;
        private ObservableCollection<Thermostat> _thermostats;
        private bool _isCurrentThermostatConnected;
        private int _thermostatsCarouselPosition;
        private bool _thermostatDisplayCarouselIsSwipeEnabled;

        private TemperatureUnitMeasure _temperatureUnitMeasure;

        private ICommand _thermostatGaugeSetpointTapCommand;
        private ICommand _thermostatGaugeViewDownCommand;
        private ICommand _thermostatGaugeViewUpCommand;
        private ICommand _thermoIceModeSelectedCommand;
        private ICommand _setpointCommand;
        private ICommand _menuButtonCommand;
        private ICommand _settingsButtonCommand;
        private ICommand _previousPageButtonCommand;

        /// <summary>
        /// Subscription to the current thermostat's WebSocket feed.
        /// GetInitialThermostatInfoAndStartObservingCurrentThermostat replaces it and
        /// StopObservingCurrentThermostat clears it.
        /// </summary>
        private IDisposable _webSocketDisposable;
        /// <summary>
        /// The pending 29-second timer. A null value means polling is stopped, and the timer
        /// callback checks this before rescheduling.
        /// </summary>
        private IDisposable _pollingDisposable;
        /// <summary>
        /// Serialises access to _pollingDisposable between the timer thread and the page lifecycle
        /// calls.
        /// </summary>
        private readonly object _pollingLock = new object();

        public ThermostatPageModel(IContainer container) : base(container)
        {
            // Pushes each unit change from the cache subject into TemperatureUnitMeasure so that
            // bindings update.
            CacheService.CurrentTemperatureUnitMeasureSubject.Subscribe(
                (measure) => TemperatureUnitMeasure = measure
            );

            // Applies the chosen mode locally with setMode before any network call, then sends
            // either SetThermostatManualMode or SetHvacMode. If anything throws, the thermostat
            // goes back to its last valid mode (Economy when none is known) and the failure popup
            // is shown.
            ThermoIceModeSelectedCommand = new TKCommand(async (param) =>
            {
                if (param is ThermoIceSelectedModeParameters thermoIceSelectedModeParameters)
                {
                    try
                    {
                        // Default value, used only if no switch case below overwrites it.
                        var hvacMode = HvacMode.Auto;

                        thermoIceSelectedModeParameters.Thermostat.setMode(thermoIceSelectedModeParameters.ThermoIceMode);
                        // Manual mode uses its own REST command and never updates
                        // LastValidHvacModeBs, so a later rollback returns to the last non-manual
                        // mode.
                        if (thermoIceSelectedModeParameters.ThermoIceMode.Equals(ThermoIceMode.Manual))
                        {
                            // The manual command takes one boolean argument, true, boxed into an
                            // object array as CallThermostatCommand expects.
                            await RestServices.CallThermostatCommand(thermoIceSelectedModeParameters.Thermostat, ThermoIceChannel.ThermoICE, "SetThermostatManualMode", new bool[] { true }.Cast<object>().ToArray());
                        }
                        else
                        {
                            switch (thermoIceSelectedModeParameters.ThermoIceMode)
                            {
                                // None leaves the command before any REST call, and the local mode
                                // set above stays None.
                                case ThermoIceMode.None:
                                    return;
                                case ThermoIceMode.Off:
                                    hvacMode = HvacMode.Off;
                                    break;
                                case ThermoIceMode.Auto:
                                    // When no profile interval is current,
                                    // CheckThermoregulationProfile has already shown the failure
                                    // popup. The command then sends the last valid mode instead of
                                    // Auto (Economy if there is none) and also sets that mode
                                    // locally.
                                    if (CheckThermoregulationProfile(thermoIceSelectedModeParameters.Thermostat))
                                    {
                                        hvacMode = HvacMode.Auto;
                                    }
                                    else
                                    {
                                        var lastThermoIceMode = thermoIceSelectedModeParameters.Thermostat.LastValidHvacModeBs.Value ?? ThermoIceMode.Economy;
                                        hvacMode = lastThermoIceMode.ToHvacMode();
                                        thermoIceSelectedModeParameters.Thermostat.setMode(lastThermoIceMode);
                                    }
                                    break;
                                case ThermoIceMode.Comfort:
                                    hvacMode = HvacMode.Comfort;
                                    break;
                                case ThermoIceMode.Economy:
                                    hvacMode = HvacMode.Eco;
                                    break;
                                case ThermoIceMode.Precomfort:
                                    hvacMode = HvacMode.Precomfort;
                                    break;
                            }
                            // The HvacMode's integer value is the only argument. Once the call
                            // succeeds, the mode is mapped back with FromHvacMode and stored as
                            // the last valid one, which later rollbacks read.
                            await RestServices.CallThermostatCommand(thermoIceSelectedModeParameters.Thermostat, ThermoIceChannel.ThermoICE, "SetHvacMode", new int[] { ((int)hvacMode) }.Cast<object>().ToArray());
                            thermoIceSelectedModeParameters.Thermostat.LastValidHvacModeBs.OnNext(hvacMode.FromHvacMode());
                        }
                    }
                    catch (Exception e)
                    {
                        TKLog.Log("Eccezione {0}", e);

                        // The rollback uses Economy when the last valid mode is null, the same
                        // fallback as the Auto branch above.
                        var lastMode = thermoIceSelectedModeParameters.Thermostat.LastValidHvacModeBs.Value;
                        thermoIceSelectedModeParameters.Thermostat.setMode(
                            lastMode ?? ThermoIceMode.Economy
                        );
                        ShowFailedPopup();
                    }
                }
            });

            // Picks the REST method from the thermostat's mode. Manual with
            // HotelModeForCurrentUser true sends SetCurrentSetpoint, any other Manual case sends
            // SetSetpoint, and every non-Manual mode sends SetCurrentSetpoint.
            SetpointCommand = new TKCommand(async (param) =>
            {
                if (param is ThermoIceSetpointParameters thermoIceSetpointParameters)
                {
                    try
                    {
                        if (thermoIceSetpointParameters.Thermostat.Mode == ThermoIceMode.Manual)
                        {
                            // Only an explicit true takes the SetCurrentSetpoint branch for a
                            // Manual thermostat.
                            if (thermoIceSetpointParameters.Thermostat.HotelModeForCurrentUser == true)
                            {
                                await RestServices.CallThermostatCommand(thermoIceSetpointParameters.Thermostat,
                                    ThermoIceChannel.ThermoICE,
                                    "SetCurrentSetpoint",
                                    new[] { thermoIceSetpointParameters.Setpoint }.Cast<object>().ToArray());
                            }
                            else
                            {
                                await RestServices.CallThermostatCommand(thermoIceSetpointParameters.Thermostat,
                                    ThermoIceChannel.ThermoICE,
                                    "SetSetpoint",
                                    new[] { thermoIceSetpointParameters.Setpoint }.Cast<object>().ToArray());
                            }
                        }
                        else
                        {
                            await RestServices.CallThermostatCommand(thermoIceSetpointParameters.Thermostat,
                                ThermoIceChannel.ThermoICE,
                                "SetCurrentSetpoint",
                                new[] { thermoIceSetpointParameters.Setpoint }.Cast<object>().ToArray());
                        }

                        // LastSetpointBs takes the new value only after the call succeeds, so it
                        // holds the last setpoint accepted through this command. The catch block
                        // below relies on this for rollback.
                        thermoIceSetpointParameters.Thermostat.LastSetpointBs.OnNext(
                            thermoIceSetpointParameters.Setpoint.ToDouble()
                        );
                    }
                    catch (Exception e)
                    {
                        TKLog.Log("Eccezione {0}", e);

                        // The rollback writes the last accepted value to both Setpoint and
                        // SetpointObservable. This undoes the change that the tap handler made
                        // before sending.
                        thermoIceSetpointParameters.Thermostat.Setpoint = thermoIceSetpointParameters.Thermostat.LastSetpointBs.Value;
                        thermoIceSetpointParameters.Thermostat.SetpointObservable.OnNext(thermoIceSetpointParameters.Thermostat.LastSetpointBs.Value);

                        ShowFailedPopup();
                    }
                }
            });

            // The hardware back button and PreviousPageButtonCommand both go through Back, which
            // pops this page.
            OnBackPressedSubject.Subscribe(async (value) =>
            {
                Back();
            });

            PreviousPageButtonCommand = new TKCommand(async () =>
            {
                Back();
            });

            MenuButtonCommand = new TKCommand(async () =>
            {
                await PopupNavigation.Instance.PushAsync(CreateMenuPicker());
            });

            // settingsAlreadyOpened stops repeated taps from pushing several settings navigations.
            // ViewIsAppearing clears it when this page shows again.
            SettingsButtonCommand = new TKCommand(async () =>
            {
                if (!settingsAlreadyOpened)
                {
                    settingsAlreadyOpened = true;
                    await OpenThermostatSettings();
                }
            });

            // Swiping starts enabled. The two commands below switch it off while the gauge is
            // pressed and back on when it is released.
            ThermostatDisplayCarouselIsSwipeEnabled = true;
            ThermostatGaugeViewDownCommand = new TKCommand(() =>
            {
                ThermostatDisplayCarouselIsSwipeEnabled = false;
            });
            ThermostatGaugeViewUpCommand = new TKCommand(() =>
            {
                ThermostatDisplayCarouselIsSwipeEnabled = true;
            });

            // Opens a temperature picker in the user's unit, limited by the thermostat's min and
            // max setpoints in that unit. It starts from the stored Celsius setpoint converted to
            // that unit, or from 0 converted when no setpoint is set.
            ThermostatGaugeSetpointTapCommand = new TKCommand(async (param) =>
            {
                if (param is Thermostat thermostat)
                {
                    TemperaturePopupPicker setpointTemperaturePicker = new TemperaturePopupPicker(CacheService.CurrentTemperatureUnitMeasure)
                    {
                        HeaderText = AppLocalizations.thermostat_settings_page_setpoint_header,
                        MinValue = thermostat.HvacMinSetpoint(CacheService.CurrentTemperatureUnitMeasure),
                        MaxValue = thermostat.HvacMaxSetpoint(CacheService.CurrentTemperatureUnitMeasure),
                        TemperatureIntValues = UIConstants.TemperatureIntValues(CacheService.CurrentTemperatureUnitMeasure, thermostat),
                        TemperatureDecimalValues = UIConstants.TemperatureDecimalValues,
                        ForceInitValue = false,
                        TemperatureValue = UnitConversionHelper.Convert(thermostat.Setpoint.GetValueOrDefault().ToDecimal(), TemperatureUnitMeasure.Celsius, CacheService.CurrentTemperatureUnitMeasure),
                        OnDismiss = (bool confirm, int index, object value) =>
                        {
                            // A cancelled picker changes nothing.
                            if (!confirm)
                                return;
                            // Only index -2 with a non-null value leads to an update. The picked
                            // value is converted back to Celsius, written to thermostat.Setpoint
                            // at once, and then sent through SetpointCommand, whose catch block
                            // restores the previous value.
                            if (index == -2 && value != null)
                            {
                                decimal newValue = UnitConversionHelper.Convert((decimal)value, CacheService.CurrentTemperatureUnitMeasure, TemperatureUnitMeasure.Celsius);
                                thermostat.Setpoint = newValue.ToDouble();
                                ThermoIceSetpointParameters setpointParameters = new ThermoIceSetpointParameters
                                {
                                    Thermostat = thermostat,
                                    Setpoint = newValue
                                };
                                SetpointCommand.Execute(setpointParameters);
                            }
                        }
                    };
                    await PopupNavigation.Instance.PushAsync(setpointTemperaturePicker);
                }
            });
        }

        /// <summary>
        /// Set by the settings button and cleared in ViewIsAppearing.
        /// </summary>
        bool settingsAlreadyOpened = false;

        /// <summary>
        /// Must run before any member that reads CurrentThermostat, because it fills the list those
        /// members index into.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            // The new collection copies the current elements, so later changes to
            // DataService.CurrentThermostats do not show up here.
            Thermostats = new ObservableCollection<Thermostat>(DataService.CurrentThermostats);

            // A thermostat passed in that is in the list selects its index, and any other init
            // data keeps position 0. Selecting index 0 does not start observing through the setter
            // because the value is unchanged; ViewIsAppearing starts it instead.
            if (initData is Thermostat selctedThermostat)
            {
                if (Thermostats.Contains(selctedThermostat))
                {
                    ThermostatsCarouselPosition = Thermostats.IndexOf(selctedThermostat);
                }
            }
        }

        /// <summary>
        /// Runs on every appearance. It dismisses the HUD and re-arms the settings button. Only for
        /// a ThermostatPage with a binding context does it go on to start the WebSocket feed, the
        /// polling loop and a background property refresh, and then set the headers.
        /// </summary>
        protected override void ViewIsAppearing(object sender, EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            Hud.Instance.Dismiss();
            settingsAlreadyOpened = false;

            if (!(sender is ThermostatPage thermostatPage)) return;
            if (thermostatPage.BindingContext == null) return;

            GetInitialThermostatInfoAndStartObservingCurrentThermostat();
            PlanAnotherPolling();
            // Runs on a thread-pool thread and is not awaited, so the headers below are set before
            // it finishes. Only RestServicesException is caught, and it is reported to App Center
            // Crashes tagged with the thermostat's MAC address.
            Task.Run(async () =>
                        {
                            //Aggiorno le informazioni
                            try
                            {
                                await RestServices.GetThermostat(CurrentThermostat, GetThermostatInfos.PropertiesAndConfigs);
                                // The profile interval is recomputed right after the fetch, so it
                                // reflects the freshly loaded properties and configs.
                                CurrentThermostat.UpdateAutoThermoregulationProfileInterval();
                            }
                            catch (RestServices.RestServicesException exception)
                            {
                                Microsoft.AppCenter.Crashes.Crashes.TrackError(
                                    exception,
                                    new System.Collections.Generic.Dictionary<string, string>
                                    {
                                        {
                                            "Issue",
                                            "Errore durante chiamata API GetThermostat del termostato "
                                                + CurrentThermostat.MacAddress + " in " +
                                                $"{nameof(GetInitialThermostatInfoAndStartObservingCurrentThermostat)}: {exception.Message}"
                                        }
                                    });
                            }
                        }
            );

            //Aggiorna gli header
            HeaderLabelText = CurrentThermostat.Name;
            // The headers are rewritten here because the position setter only runs from Init or a
            // swipe, not on each appearance.
            SubheaderLabelText = CurrentThermostat.Installation.Name;
        }

        /// <summary>
        /// Disposing the WebSocket subscription and the timer balances the starts in
        /// ViewIsAppearing, so a hidden page stops receiving updates.
        /// </summary>
        protected override void ViewIsDisappearing(object sender, EventArgs e)
        {
            base.ViewIsDisappearing(sender, e);
            StopObservingCurrentThermostat();
            StopPolling();
        }

        /// <summary>
        /// Starts from the main menu picker and adds upper options. Which options are added depends
        /// on whether the user administers the installation, whether the thermostat is connected,
        /// and whether its algorithm is two-way or four-way heat/cool.
        /// </summary>
        private Pages.Popups.Picker CreateMenuPicker()
        {
            Pages.Popups.Picker menuPicker = CreateMainMenuPicker();

            if (CurrentThermostat.Installation.CurrentUserIsAdministrator)
            {
                if (CurrentThermostat.IsConnected)
                {
                    System.Collections.Generic.List<string> upperOptions = new System.Collections.Generic.List<string>();
                    // Heat/cool thermostats get a toggle entry naming the opposite of the current
                    // mode: Cool shows the heat option, and anything else shows the cool option.
                    if (CurrentThermostat.ConfigParameters.Thermoregulation.Equals(Zenbeto.ThermoICE.ObjModel.ThermoregulationAlgorithm.HeatCoolFourWays) ||
                        CurrentThermostat.ConfigParameters.Thermoregulation.Equals(Zenbeto.ThermoICE.ObjModel.ThermoregulationAlgorithm.HeatCoolTwoWays))
                    {
                        upperOptions.Add(
                            CurrentThermostat.CurrentHeatCool.Equals(CoolHeatMode.Cool) ? AppLocalizations.multiple_command_page_menu_heat
                            : AppLocalizations.multiple_command_page_menu_cool);
                    }
                    // Thermostats.ElementAt(ThermostatsCarouselPosition) is the same thermostat as
                    // CurrentThermostat whenever the position is in range.
                    upperOptions.Add(string.Format(AppLocalizations.main_menu_installation_settings, Thermostats.ElementAt(ThermostatsCarouselPosition).Name));
                    upperOptions.Add(AppLocalizations.main_menu_usage_statistics);

                    menuPicker.UpperOptions = new System.Collections.Generic.List<string>(upperOptions);
                }
                else
                {
                    menuPicker.UpperOptions = new System.Collections.Generic.List<string>
                    {
                        string.Format(AppLocalizations.main_menu_installation_settings,Thermostats.ElementAt(ThermostatsCarouselPosition).Name),
                        AppLocalizations.main_menu_usage_statistics
                    };
                }
            }
           else
            {
                menuPicker.UpperOptions = new System.Collections.Generic.List<string>
                {
                    AppLocalizations.main_menu_usage_statistics
                };
            }

            // The indexes follow the upper options built above, with the first upper option
            // arriving as 2. For an admin with a connected heat/cool thermostat, 2 is the toggle,
            // 3 is settings and 4 is statistics. For any other admin, 2 is settings and 3 is
            // statistics. For other users, 2 is statistics. This handler ignores every other
            // index.
            menuPicker.OnDismiss += async (bool confirm, int index, object value) =>
            {
                switch (index)
                {
                    case 2:
                        if (CurrentThermostat.Installation.CurrentUserIsAdministrator)
                        {
                            if (CurrentThermostat.IsConnected)
                            {
                                if (CurrentThermostat.ConfigParameters.Thermoregulation.Equals(Zenbeto.ThermoICE.ObjModel.ThermoregulationAlgorithm.HeatCoolFourWays) ||
                                    CurrentThermostat.ConfigParameters.Thermoregulation.Equals(Zenbeto.ThermoICE.ObjModel.ThermoregulationAlgorithm.HeatCoolTwoWays))
                                {
                                    // Not awaited; the call only opens the confirmation popup, and
                                    // the command runs later if the user confirms.
                                    AskConfirmationAndChangeMode(CurrentThermostat.CurrentHeatCool.Equals(CoolHeatMode.Cool) ? CoolHeatMode.Heat : CoolHeatMode.Cool);
                                }
                                else
                                {
                                    await OpenThermostatSettings();
                                }
                            }
                            else
                            {
                                await OpenThermostatSettings();
                            }
                        }
                        else
                        {
                            await OpenAnalytics();
                        }
                        break;
                    case 3:
                        if (CurrentThermostat.IsConnected)
                        {
                            if (CurrentThermostat.ConfigParameters.Thermoregulation.Equals(Zenbeto.ThermoICE.ObjModel.ThermoregulationAlgorithm.HeatCoolFourWays) ||
                                    CurrentThermostat.ConfigParameters.Thermoregulation.Equals(Zenbeto.ThermoICE.ObjModel.ThermoregulationAlgorithm.HeatCoolTwoWays))
                            {
                                await OpenThermostatSettings();
                            }
                            else
                            {
                                await OpenAnalytics();
                            }
                        }
                        else
                        {
                            await OpenAnalytics();
                        }
                        break;
                    case 4:
                        await OpenAnalytics();
                        break;
                }
            };
            return menuPicker;
        }

        private async System.Threading.Tasks.Task OpenAnalytics()
        {
            await CoreMethods.PushPageModel<AnalyticsPageModel>(CurrentThermostat, true);
        }

        /// <summary>
        /// The settings page receives the carousel index rather than the thermostat, and it is
        /// pushed on a new navigation stack.
        /// </summary>
        private async System.Threading.Tasks.Task OpenThermostatSettings()
        {
            await CoreMethods.PushPageModelWithNewNavigation<ThermostatSettingsPageModel>(
                ThermostatsCarouselPosition);
        }

        /// <summary>
        /// Nothing is sent unless the user confirms. On confirmation a progress HUD is shown,
        /// SetCoolHeatMode is sent with the mode's integer value, and the HUD is dismissed. REST
        /// errors and multiple-call errors go to the shared handlers; other exceptions are not
        /// caught here.
        /// </summary>
        private async System.Threading.Tasks.Task AskConfirmationAndChangeMode(CoolHeatMode coolHeatMode)
        {
            ShowConfirmPopup(coolHeatMode == CoolHeatMode.Cool ? AppLocalizations.thermostat_page_change_to_cool_message : AppLocalizations.thermostat_page_change_to__heat_message, async (confirm) =>
            {
                if (confirm)
                {
                    try
                    {
                        await Hud.Instance.ShowProgress(AppLocalizations.generic_wait, true);
                        await RestServices.CallThermostatCommand(
                            CurrentThermostat,
                            ThermoIceChannel.ThermoICE,
                            "SetCoolHeatMode",
                            new[] { ((int)coolHeatMode) }.Cast<object>().ToArray());

                        await Hud.Instance.Dismiss();
                    }
                    catch (RestServices.RestServicesException restServicesException)
                    {
                        await HandleApiError(restServicesException);
                    }
                    catch (RestServices.MultipleCallsException multipleCallsException)
                    {
                        await HandleMultipleCallsApiError(multipleCallsException);
                    }
                }
            });
        }

        /// <summary>
        /// Declared async void, so callers such as the position setter and ViewIsAppearing cannot
        /// await it and continue as soon as the first await starts.
        /// </summary>
        private async void GetInitialThermostatInfoAndStartObservingCurrentThermostat()
        {
            // Init: Elimino la subscription precedente
            StopObservingCurrentThermostat();

            // A snapshot of the connection flag taken when observing starts. The WebSocket handler
            // below does not refresh it.
            IsCurrentThermostatConnected = CurrentThermostat.IsConnected;

            // Mi sottoscrivo ai dati del thermostato via WebSocket                         
            _webSocketDisposable = WebSocketService
                .OpenWsConnectionForThermostat(CurrentThermostat)
                .Subscribe(
                    (WebSocketService.WebSocketData data) =>
                    {
                        // The handler reads CurrentThermostat for each message, so data goes to
                        // whichever thermostat is selected at that moment. When there is no
                        // current thermostat, the message is dropped.
                        if (CurrentThermostat == null) return;
                        CurrentThermostat.UpdateWithWebsocketData(data);

                    },
                    (exception) =>
                    {
                        // Stream errors are only logged. After an error the Rx subscription ends,
                        // and nothing subscribes again until the next appearance or swipe.
                        TKLog.Log("Errore durante l'ascolto su websocket {0}", exception.Message);
                    });

            //Aggiorno le informazioni
            try
            {
                // The fetch runs after the subscription is opened, so WebSocket messages that
                // arrive during the fetch are still applied.
                await RestServices.GetThermostat(CurrentThermostat, GetThermostatInfos.PropertiesAndConfigs);
                CurrentThermostat.UpdateAutoThermoregulationProfileInterval();

            }
            catch (RestServices.RestServicesException exception)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(
                    exception,
                    new System.Collections.Generic.Dictionary<string, string>
                    {
                        {
                            "Issue",
                            "Errore durante chiamata API GetThermostat del termostato "
                                + CurrentThermostat.MacAddress + " in " +
                                $"{nameof(GetInitialThermostatInfoAndStartObservingCurrentThermostat)}: {exception.Message}"
                        }
                    });
            }
        }

        /// <summary>
        /// A null subscription is skipped. Setting the field to null lets later calls skip it as
        /// well.
        /// </summary>
        private void StopObservingCurrentThermostat()
        {
            _webSocketDisposable?.Dispose();
            _webSocketDisposable = null;
        }

        /// <summary>
        /// Each run recomputes the current profile interval and arms a one-shot 29-second timer
        /// whose callback calls this method again. The refresh therefore repeats every 29 seconds
        /// until StopPolling sets _pollingDisposable to null. The nested lock on the timer thread
        /// is allowed because C# locks are re-entrant on the same thread.
        /// </summary>
        private void PlanAnotherPolling()
        {

            CurrentThermostat.UpdateAutoThermoregulationProfileInterval();

            lock (_pollingLock)
            {
                _pollingDisposable = Observable.Timer(TimeSpan.FromSeconds(29))
                    .Subscribe((x) =>
                    {
                        lock (_pollingLock)
                        {
                            // A timer that fires after StopPolling finds null and ends the loop.
                            // The check and the reschedule run under the same lock as StopPolling,
                            // so the two cannot interleave.
                            if (_pollingDisposable != null)
                            {
                                PlanAnotherPolling();
                            }
                        }
                    });
            }
        }

        private void StopPolling()
        {
            lock (_pollingLock)
            {
                _pollingDisposable?.Dispose();
                _pollingDisposable = null;
            }
        }

        /// <summary>
        /// Declared async void, so the back command and the back subject return at once. The
        /// removal check runs only after the pop completes.
        /// </summary>
        private async void Back()
        {
            //Mando un messaggio per fermare il timer della popup
            MessagingCenter.Send(this, ThermostatPageOnBack);
            //Torno indietro
            await CoreMethods.PopPageModel(false, true);
            //Se il termostato è uno solo rimuovo la pagina del termostato
            if (DataService.User.HasOnlyOneThermostat())
            {
                CoreMethods.RemoveFromNavigation<ThermostatPageModel>(false);
            }
        }

        /// <summary>
        /// Returns true when a current profile interval exists. Otherwise it shows the failure
        /// popup itself before returning false, so callers do not show it again.
        /// </summary>
        private bool CheckThermoregulationProfile(Thermostat thermostat)
        {
            var thermoregulationProfileInterval= thermostat.GetCurrentThermoregulationProfileInterval();
            if (thermoregulationProfileInterval != null)
                return true;
            ShowFailedPopup();
            return false;
        }

        /// <summary>
        /// Shows the no-thermoregulation-profile message in the shared error popup. The mode
        /// failure path, the setpoint failure path and the profile check all call it without
        /// awaiting.
        /// </summary>
        private async void ShowFailedPopup()
        {
            await ShowErrorPopup(AppLocalizations.thermostat_display_no_thermoregulation_profile);
        }
    }
}
