/*
 * Shared base for the app's page models, built on FreshMvvm: it holds an IContainer and exposes
 * the cache, data, REST, discovery, configuration, network, location, push notification and web
 * socket services through protected shortcut properties that subclasses use. Its helpers show
 * popups and push notification dialogs, check location permission, swap the IoC registrations
 * between demo and real services, and run the startup sequence that settles the language, loads
 * the user and chooses the first page. Other helpers turn API failures into alerts, refresh
 * installation users, hide or delete thermostats, remove installations, query Google Places, drive
 * geofence monitoring and switch the app language. Most server-backed flows follow one order: show
 * the Hud, await the REST call, update DataService only on success, then dismiss the Hud before
 * any popup appears. The error handlers dismiss the Hud themselves, so callers can hand failures
 * straight to them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Timers;
using CarouselView.FormsPlugin.Abstractions;
using FreshMvvm;
using JalnoVel.CustomViews;
using JalnoVel.Helpers;
using JalnoVel.Helpers.Extensions;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.PageModels.ConfigurationThermostatPageModels.AccessPointPageModels;
using JalnoVel.PageModels.ConfigurationThermostatPageModels.ESPTouchPageModels;
using JalnoVel.PageModels.ThermostatPageModels;
using JalnoVel.PageModels.UserProfilePageModels;
using JalnoVel.Pages;
using JalnoVel.Pages.Popups;
using JalnoVel.Resources;
using JalnoVel.Services;
using JalnoVel.Services.CacheService;
using JalnoVel.Services.DataService;
using JalnoVel.Services.DiscoveryService;
using JalnoVel.Services.RestService;
using JalnoVel.Services.ConfigurationService;
using JalnoVel.Services.LocationService;
using JalnoVel.Services.NetworkService;
using JalnoVel.Services.PushNotificationService;
using JalnoVel.Services.WebSocketService;
using GoogleApi.Entities.Common;
using GoogleApi.Entities.Places.AutoComplete.Request;
using GoogleApi.Entities.Places.AutoComplete.Request.Enums;
using GoogleApi.Entities.Places.Common;
using GoogleApi.Entities.Places.Details.Request;
using GoogleApi.Entities.Places.Details.Response;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Polly;
using Polly.CircuitBreaker;
using Polly.Timeout;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Internals;
using Plugin.Multilingual;
using System.Net.Http;
using Plugin.Geofence;
using Picker = JalnoVel.Pages.Popups.Picker;

namespace JalnoVel.PageModels
{
    /// <summary>
    /// Base page model.
    /// </summary>
    public class BasePageModel : FreshBasePageModel
    {
        #region variables
        /// <summary>
        /// Tracks the geofence notification popups this page model has put on screen, each tagged
        /// with a notification id, so HideGeofencePushNotificationPopup can close them from
        /// outside. An entry leaves the list when its popup is dismissed, when it is hidden by id,
        /// or when DismissPopups clears everything.
        /// </summary>
        private List<PushNotificationPopup> _pushNotificationPopups;
        /// <summary>
        /// Service container handed in by the constructor. Every protected service shortcut below
        /// reads through this field on each access, so it must not be null, and replacing it
        /// through Container switches all shortcuts at once.
        /// </summary>
        private IContainer _container;
        private string _temperatureMeasureUnitText;
        #endregion

        #region public properties
        /// <summary>
        /// The setter raises PropertyChanged so bindings refresh. Because the shortcuts do not
        /// cache, the new container takes effect on the next access to any of them.
        /// </summary>
        public IContainer Container
        {
            get => _container;

            set
            {
                _container = value;
                RaisePropertyChanged();
            }
        }
        
        /// <summary>
        /// Each shortcut reads _container at call time instead of storing the service, so a page
        /// model keeps whichever container it currently holds even after SetServicesForDemo or
        /// ResetServiceNotDemo re-register the IoC entries.
        /// </summary>
        protected ICacheService CacheService => _container.CacheService;
        protected IDataService DataService => _container.DataService;
        protected IRestServices RestServices => _container.RestService;
        protected IDiscoveryService DiscoveryService => _container.DiscoveryService;
        protected IConfigurationService ConfigurationService => _container.ConfigurationService;
        protected INetworkService NetworkService => _container.NetworkService;
        protected ILocationService LocationService => _container.LocationService;
        protected IPushNotificationService PushNotificationService => _container.PushNotificationService;
        protected IWebSocketService WebSocketService => _container.WebSocketService;
        /// <summary>
        /// Builds a fresh CultureInfo on every read from the string form of the cached Language
        /// enum. SetAppLanguage depends on this: it writes CacheService.Language first and only
        /// then reads this property, so the culture always matches the newly stored language.
        /// </summary>
        protected CultureInfo AppCultureInfo => new CultureInfo(EnumExtensions<Language>.GetEnumValueString(CacheService.Language));

        /// <summary>
        /// Gets or sets the temperature measure unit text.
        /// </summary>
        public string TemperatureMeasureUnitText
        {
            get => _temperatureMeasureUnitText;

            set
            {
                // Filled in by Init from the cached unit, so views that bind to it show the label
                // only after Init has run.
                _temperatureMeasureUnitText = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        /// <summary>
        /// Every page model forces portrait orientation when it is constructed, through the
        /// platform IOrientationHelper, before the container is stored and the popup tracking list
        /// is created empty.
        /// </summary>
        public BasePageModel(IContainer container)
        {
            DependencyService.Get<IOrientationHelper>().ForcePortrait();
            _container = container;
            _pushNotificationPopups = new List<PushNotificationPopup>();
        }

        /// <summary>
        /// Turns the thermostat's schedule periods, each of which has only a start hour H, a start
        /// minute M and a value T, into intervals with explicit start and end times on one fixed
        /// date, so only the time of day matters. Each interval ends where the next period begins,
        /// and the last one ends at 23:59. A null array yields an empty list. Example: a period at
        /// 06:30 with T = "C" and one at 22:00 with T = 18 give 06:30–22:00 in Comfort mode and
        /// 22:00–23:59 in Manual mode at 18.
        /// </summary>
        public static List<ThermoregulationProfileInterval> ConvertThermoIceCronoPeriodsToInterval(Zenbeto.ThermoICE.ObjModel.ThermoICECronoPeriod[] thermoIceCronoPeriods)
        {
            var thermoregulationProgramIntervals = new List<ThermoregulationProfileInterval>();
            if (thermoIceCronoPeriods != null)
            {
                for (var i = 0; i < thermoIceCronoPeriods.Length; i++)
                {
                    // isLast guards the lookahead at i + 1; without it the final element would
                    // index one past the end of the array.
                    var isLast = i + 1 == thermoIceCronoPeriods.Length;
                    // Example: periods starting at 06:00, 08:30 and 17:00 produce end times 08:30,
                    // 17:00 and 23:59. The last interval stops at 23:59 because DateTime does not
                    // accept hour 24.
                    var endTime = new DateTime(1970, 1, 1, isLast ? 23 : thermoIceCronoPeriods[i + 1].H, isLast ? 59 : thermoIceCronoPeriods[i + 1].M, 0);
                    var interval = new ThermoregulationProfileInterval
                    {
                        BeginTime = new DateTime(1970, 1, 1, thermoIceCronoPeriods[i].H, thermoIceCronoPeriods[i].M, 0),
                        EndTime = endTime
                    };
                    
                    // T carries either a mode letter or a number. A string selects a named mode
                    // and leaves Temperature null; any other value, including null, falls to the
                    // default branch and becomes a Manual setpoint.
                    switch (thermoIceCronoPeriods[i].T)
                    {
                        case string temp:
                            interval.Temperature = null;
                            // Matching is case-insensitive through ToUpper, so "c" and "C" both
                            // give Comfort; any letter not listed falls back to Economy.
                            switch (temp.ToUpper())
                            {
                                case "C":
                                    interval.ThermoIceMode = ThermoIceMode.Comfort;
                                    break;
                                case "P":
                                    interval.ThermoIceMode = ThermoIceMode.Precomfort;
                                    break;
                                case "E":
                                    interval.ThermoIceMode = ThermoIceMode.Economy;
                                    break;
                                case "O":
                                    interval.ThermoIceMode = ThermoIceMode.Off;
                                    break;
                                default:
                                    interval.ThermoIceMode = ThermoIceMode.Economy;
                                    break;
                            }

                            break;
                        default:
                            // Only float, double, int and long values are converted to decimal;
                            // any other type, and null, gives a temperature of zero while still
                            // selecting Manual. Example: T = 21.5 as a double gives 21.5m.
                            interval.Temperature = thermoIceCronoPeriods[i].T is float
                                                   || thermoIceCronoPeriods[i].T is double
                                                   || thermoIceCronoPeriods[i].T is int
                                                   || thermoIceCronoPeriods[i].T is long
                                ? Convert.ToDecimal(thermoIceCronoPeriods[i].T)
                                : decimal.Zero;
                            interval.ThermoIceMode = ThermoIceMode.Manual;
                            break;
                    }

                    thermoregulationProgramIntervals.Add(interval);
                }
            }


            return thermoregulationProgramIntervals;
        }

        #region public methods

        /// <inheritdoc />
        public override void Init(object initData)
        {
            // Calls the FreshMvvm base Init first, then builds the unit label as a degree sign
            // followed by the string form of the cached CurrentTemperatureUnitMeasure.
            base.Init(initData);
            TemperatureMeasureUnitText = "°" + EnumExtensions<TemperatureUnitMeasure>.GetEnumValueString(CacheService.CurrentTemperatureUnitMeasure);
        }

        /// <summary>
        /// Shows a generic push notification as a one-button popup filled from its title and
        /// message, and completes with the popup's close result. Dismissing it clears the app badge
        /// through the platform IPushNotificationHelper. Unlike the geofence variant, this popup is
        /// not added to _pushNotificationPopups, so HideGeofencePushNotificationPopup has no entry
        /// to close it by.
        /// </summary>
        public async Task<bool> ShowPushNotification(PushNotification pushNotification)
        {
            var popup = new Popup
            {
                Text = string.Format(AppLocalizations.geofence_notification_popup_message, pushNotification.Title, pushNotification.Message),
                CancelButtonText = AppLocalizations.ok,
                CancelButtonTextColor = UIConstants.DarkTealColor,
                OnDismiss = _ =>
                {
                    DependencyService.Get<IPushNotificationHelper>().ClearPushNotificationBadge();
                }
            };
            // PushAsync completes once the popup is on the stack; the method's result comes from
            // then awaiting PopupClosedTask, so the caller resumes only after the popup closes.
            await PopupNavigation.Instance.PushAsync(popup, true);
            return await popup.PopupClosedTask;
        }

        /// <summary>
        /// Shows the push notification.
        /// </summary>
        /// <param name="pushNotification">Push notification.</param>
        public async Task<bool> ShowGeofencePushNotification(PushNotification pushNotification)
        {
            // The message text is chosen by Direction: ENTER uses the enter template, anything
            // else the exit template, and both are filled with installation name, thermostat name
            // and the pending command. Confirming means Execute, cancelling means Cancel.
            var popup = new Popup
            {
                Text = string.Format(pushNotification.Direction.Equals(PushNotification.DirectionType.ENTER) ? AppLocalizations.geofence_notification_popup_message_enter_action : AppLocalizations.geofence_notification_popup_message_exit_action, pushNotification.InstallationName, pushNotification.ThermoIceName, pushNotification.NewCommand),
                CancelButtonText = AppLocalizations.generic_cancel,
                CancelButtonTextColor = UIConstants.DarkTealColor,
                ConfirmButtonText = AppLocalizations.generic_execute,
                ConfirmButtonTextColor = UIConstants.DarkTealColor,
                OnDismiss = result =>
                {
                    // On dismissal the tracking entry is dropped first, then the user's choice is
                    // reported to PushNotificationService as Execute or Cancel, and finally the
                    // badge is cleared.
                    _pushNotificationPopups.RemoveAll(pnPopup => pnPopup.PushNotificationId.Equals(pushNotification.ThermoIceId));
                    PushNotificationService.OnGeofenceNotificationAction(pushNotification, result ? PushNotification.ActionType.Execute : PushNotification.ActionType.Cancel);
                    DependencyService.Get<IPushNotificationHelper>().ClearPushNotificationBadge();
                }
            };
            await PopupNavigation.Instance.PushAsync(popup, true);

            // The tracking entry is added only after PushAsync returns, so the popup is already on
            // the stack when HideGeofencePushNotificationPopup can find it. A null ThermoIceId is
            // stored as "0" so later Equals calls on PushNotificationId have a value to work with.
            var pushNotificationPopup = new PushNotificationPopup
            {
                Popup = popup,
                PushNotificationId = pushNotification.ThermoIceId ?? "0"
            };
            _pushNotificationPopups.Add(pushNotificationPopup);
            return await popup.PopupClosedTask;
        }

        /// <summary>
        /// Hides the geofence push notification popup.
        /// </summary>
        public void HideGeofencePushNotificationPopup(string pushNotificationId)
        {
            // Starts removal of every tracked popup whose id matches without awaiting
            // RemovePageAsync, then drops the matching entries. The removal from the list comes
            // after ForEach so the list is not changed while it is being iterated.
            _pushNotificationPopups.ForEach(popup =>
            {
                if (popup.PushNotificationId.Equals(pushNotificationId))
                {
                    PopupNavigation.Instance.RemovePageAsync(popup.Popup);
                }
            });
            _pushNotificationPopups.RemoveAll(popup => popup.PushNotificationId.Equals(pushNotificationId));
        }
        
        /// <summary>
        /// Pops every popup on the global Rg.Plugins.Popup stack, not just those opened by this
        /// page model, and then empties the tracking list. If a pop throws, the method returns
        /// quietly and the tracking list is left as it was.
        /// </summary>
        public async Task DismissPopups(bool animated = true)
        {
            try
            {
                // The stack count is re-read after each pop, so the loop continues until the stack
                // is empty.
                while (PopupNavigation.Instance.PopupStack.Count > 0)
                {
                    await PopupNavigation.Instance.PopAsync(animated);
                }
                _pushNotificationPopups.Clear();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Is the location permission granted?
        /// </summary>
        /// <returns><c>true</c>, if location permission granted was ised, <c>false</c> otherwise.</returns>
        /// <param name="requestMessage">Request message.</param>
        protected async Task<bool> IsLocationPermissionGranted(string requestMessage = null)
        {
            // The permission check and request run on the main thread; the outcome comes back
            // through this TaskCompletionSource so the caller can await it from any thread.
            var tcs = new TaskCompletionSource<bool>();
            Device.BeginInvokeOnMainThread(async () =>
            {
                var status = PermissionStatus.Unknown;
                try
                {
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                    if (status != PermissionStatus.Granted)
                    {
                        // On Android an explanatory popup with requestMessage is shown before the
                        // system prompt. ShowPopup waits until it is closed, so the prompt appears
                        // only afterwards; ShowPopup also dismisses any other open popups first.
                        if (Device.RuntimePlatform.Equals("Android"))
                        {
                            await ShowPopup(requestMessage);
                        }

                        // If the returned dictionary has no Location entry, status keeps the value
                        // from the earlier check.
                        var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
                        if (results.ContainsKey(Permission.Location))
                        {
                            status = results[Permission.Location];
                        }
                    }

                    // Granted needs no further step. Any other final status except Unknown, for
                    // example Denied, shows the location error popup before the result is set.
                    if (status == PermissionStatus.Granted)
                    {

                    }
                    else if (status != PermissionStatus.Unknown)
                    {
                        await ShowPopup(AppLocalizations.location_popup_error_message);
                    }
                }
                catch (Exception)
                {
                    // On any exception the result is set to false. The TrySetResult after the
                    // catch then has no effect, because a TaskCompletionSource keeps only its
                    // first result.
                    tcs.TrySetResult(false);
                }

                // On the normal path the caller receives true only when the final status is
                // Granted.
                tcs.TrySetResult(status.Equals(PermissionStatus.Granted));
            });
            return await tcs.Task;
        }

        /// <summary>
        /// Checks the current Location status without prompting. The geofence helpers use it so
        /// monitoring changes happen only when permission is already granted.
        /// </summary>
        protected async Task<bool> CheckPermissionStatusAsync()
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
            return status == PermissionStatus.Granted;
        }

        /// <summary>
        /// Switches the app into demo mode by replacing the cache, REST, discovery and web socket
        /// registrations in the FreshMvvm IoC with in-memory or mock implementations, then
        /// registering IContainer again with a factory that resolves all nine services. Data,
        /// configuration, network, location and push notification services keep their existing
        /// registrations. ResetServiceNotDemo mirrors this with the real implementations.
        /// </summary>
        protected void SetServicesForDemo()
        {       
            App.IsDemo = true;

            // IContainer is unregistered before the services and registered again only after all
            // replacements, so its factory resolves the services that are registered at that
            // point.
            FreshMvvm.FreshIOC.Container.Unregister<IContainer>();

            FreshMvvm.FreshIOC.Container.Unregister<ICacheService>();
            FreshMvvm.FreshIOC.Container.Register<ICacheService, InMemoryCacheService>().AsSingleton();

            FreshMvvm.FreshIOC.Container.Unregister<IRestServices>();
            FreshMvvm.FreshIOC.Container.Register<IRestServices, MockRestService>().AsSingleton();

            FreshMvvm.FreshIOC.Container.Unregister<IDiscoveryService>();
            FreshMvvm.FreshIOC.Container.Register<IDiscoveryService, MockDiscoveryService>().AsSingleton();

            FreshMvvm.FreshIOC.Container.Unregister<IWebSocketService>();
            FreshMvvm.FreshIOC.Container.Register<IWebSocketService, MockWebSockerService>();
            
            // The factory resolves each service when IContainer itself is resolved, so page models
            // created after this call receive the demo services; page models that already exist
            // keep the container they were given.
            FreshMvvm.FreshIOC.Container.Register<IContainer, Container>().UsingConstructor(
                () => new Container(
                      FreshMvvm.FreshIOC.Container.Resolve<ICacheService>(),
                      FreshMvvm.FreshIOC.Container.Resolve<IDataService>(),
                      FreshMvvm.FreshIOC.Container.Resolve<IRestServices>(),
                      FreshMvvm.FreshIOC.Container.Resolve<IDiscoveryService>(),
                      FreshMvvm.FreshIOC.Container.Resolve<IConfigurationService>(),
                      FreshMvvm.FreshIOC.Container.Resolve<INetworkService>(),
                      FreshMvvm.FreshIOC.Container.Resolve<ILocationService>(),
                      FreshMvvm.FreshIOC.Container.Resolve<IPushNotificationService>(),
                      FreshMvvm.FreshIOC.Container.Resolve<IWebSocketService>())).AsSingleton();
        }

        protected void ResetServiceNotDemo()
        {
            // Clears the demo flag and restores the real cache, REST, discovery and web socket
            // implementations, in the same order as SetServicesForDemo, before registering the
            // container factory again.
            App.IsDemo = false;
            
            FreshMvvm.FreshIOC.Container.Unregister<IContainer>();

            FreshMvvm.FreshIOC.Container.Unregister<ICacheService>();
            FreshMvvm.FreshIOC.Container.Register<ICacheService, CacheService>().AsSingleton();

            FreshMvvm.FreshIOC.Container.Unregister<IRestServices>();
            FreshMvvm.FreshIOC.Container.Register<IRestServices, RestServices>().AsSingleton();

            FreshMvvm.FreshIOC.Container.Unregister<IDiscoveryService>();
            FreshMvvm.FreshIOC.Container.Register<IDiscoveryService, DiscoveryService>().AsSingleton();

            FreshMvvm.FreshIOC.Container.Unregister<IWebSocketService>();
            FreshMvvm.FreshIOC.Container.Register<IWebSocketService, WebSocketService>();
            
            FreshMvvm.FreshIOC.Container.Register<IContainer, Container>().UsingConstructor(
                () => new Container(
                      FreshMvvm.FreshIOC.Container.Resolve<ICacheService>(),
                      FreshMvvm.FreshIOC.Container.Resolve<IDataService>(),
                      FreshMvvm.FreshIOC.Container.Resolve<IRestServices>(),
                      FreshMvvm.FreshIOC.Container.Resolve<IDiscoveryService>(),
                      FreshMvvm.FreshIOC.Container.Resolve<IConfigurationService>(),
                      FreshMvvm.FreshIOC.Container.Resolve<INetworkService>(),
                      FreshMvvm.FreshIOC.Container.Resolve<ILocationService>(),
                      FreshMvvm.FreshIOC.Container.Resolve<IPushNotificationService>(),
                      FreshMvvm.FreshIOC.Container.Resolve<IWebSocketService>())).AsSingleton();
        }

        /// <summary>
        /// Closes every open popup first so this one is the only one visible, then shows a single
        /// OK button. It returns the close result and runs the optional action on dismissal.
        /// </summary>
        protected async Task<bool> ShowPopup(string message, Action<bool> action = null)
        {			
            await DismissPopups();
            var popup = new Popup
            {
                Text = message,
                CancelButtonText = AppLocalizations.ok,
                CancelButtonTextColor = UIConstants.DarkTealColor,
                OnDismiss = action
            };
            await PopupNavigation.Instance.PushAsync(popup, true);
            return await popup.PopupClosedTask;
        }

        /// <summary>
        /// Unlike ShowPopup, it leaves existing popups in place and returns as soon as the popup is
        /// pushed, without waiting for it to close; callers react through action, which receives
        /// the close result. The text and the button use the failure color.
        /// </summary>
        protected async Task ShowErrorPopup(string message, Action<bool> action = null)
        {
            var popup = new Popup
            {
                Text = message,
                TextColor = UIConstants.FailureTextColor,
                CancelButtonText = AppLocalizations.ok,
                CancelButtonTextColor = UIConstants.FailureTextColor,
                OnDismiss = action
            };
            await PopupNavigation.Instance.PushAsync(popup, true);
        }

        /// <summary>
        /// Returns once the popup is pushed; callers react through action, which receives true on
        /// confirm and false on cancel. Missing button texts default to the localized yes and no. A
        /// color equal to default(Color) means dark teal, so passing default(Color) explicitly also
        /// gives teal.
        /// </summary>
        protected async Task ShowConfirmPopup(string message, Action<bool> action = null, string confirmText = null, string cancelText = null, Color confirmTextColor = default(Color), Color cancelTextColor = default(Color))
        {
            var logoutPopup = new Popup
            {
                Text = message,
                ConfirmButtonText = confirmText ?? AppLocalizations.yes,
                CancelButtonText = cancelText ?? AppLocalizations.no,
                ConfirmButtonTextColor = confirmTextColor.Equals(default(Color)) ? UIConstants.DarkTealColor : confirmTextColor,
                CancelButtonTextColor = cancelTextColor.Equals(default(Color)) ? UIConstants.DarkTealColor : cancelTextColor,
                OnDismiss = result =>
                {
                    action?.Invoke(result);
                }
            };
            await PopupNavigation.Instance.PushAsync(logoutPopup, true);
        }
        
        /// <summary>
        /// Builds the main menu picker. A cancelled picker does nothing; on confirm, index 0 pushes
        /// general settings and index 1 the user profile, both modally. The switch indexes must
        /// stay in the same order as LowerOptions.
        /// </summary>
        protected Picker CreateMainMenuPicker()
        {
            return new Picker
            {
                CancelButtonImage = "cancel_blue",
                LowerOptions = new List<string>
                {
                    AppLocalizations.main_menu_general_settings,
                    AppLocalizations.main_menu_user_profile
                },
                OnDismiss = async (confirm, index, value) =>
                {
                    if (!confirm)
                    {
                        return;
                    }

                    switch (index)
                    {
                        case 0:
                            await CoreMethods.PushPageModel<GeneralSettingsPageModel>(null, true);
                            break;
                        case 1:
                            await CoreMethods.PushPageModel<UserProfilePageModel>(null, true);
                            break;
                    }
                }
            };
        }
        
        /// <summary>
        /// Startup sequence: settle the app language, load the user, refresh the user lists of
        /// installations the current user administers, then choose the first page. A user with one
        /// thermostat goes straight to its page, with Home inserted beneath it, when its
        /// configuration loads; otherwise Home is opened. The splash page is removed from
        /// navigation on each path. Failures of GetCurrentLanguageSetting, SetAppLanguage or
        /// GetUser are not caught here and reach the caller.
        /// </summary>
        protected async Task RefreshDataFromApiAndOpenApp()
        {
            var language = await RestServices.GetCurrentLanguageSetting();
            // The API language is applied when none is cached (Language.None) or when it differs
            // from the cached one; otherwise the cached language is applied again. Both branches
            // go through SetAppLanguage, which also reloads the countries and user profile values
            // that GetUser needs.
            if (CacheService.Language.Equals(Language.None) || !language.Equals(EnumExtensions<Language>.GetEnumValueString(CacheService.Language)))
            {
                // If the API string does not map to a Language value, parsing throws
                // SerializationException, which is logged, and English is used.
                var newLanguage = Language.English;
                try
                {
                    newLanguage = EnumExtensions<Language>.GetEnumValueFromString(language);
                }
                catch (System.Runtime.Serialization.SerializationException exception)
                {
                    TKLog.Log("Errore durante il recupero della lingua da API: {0}", exception.Message);
                }

                await SetAppLanguage(newLanguage);
            }
            else
            {
                await SetAppLanguage(CacheService.Language);
            }
            // GetUser receives the countries and profile values that SetAppLanguage has just
            // stored in the cache.
            DataService.User = await RestServices.GetUser(CacheService.Countries, CacheService.UserProfileValues);

            if (DataService.User.Installations.Count > 0)
            {
                // Only installations where the current user is administrator and that have
                // thermostats are refreshed, forced and silent so no popup appears. A failure is
                // logged for that installation and the loop moves on to the next.
                foreach (var installation in DataService.User.Installations.Where(installation => installation.CurrentUserIsAdministrator && installation.Thermostats.Count > 0))
                {
                    try
                    {
                        await UpdateInstallationUsersIfNeeded(installation, true, true);
                    }
                    catch (RestServices.RestServicesException exception)
                    {
                        TKLog.Log("Errore durante il recupero degli utenti dell'impianto {0} all'avvio' - {1}", installation.Name, exception.Message);
                    }
                    catch (RestServices.MultipleCallsException multipleCallsException)
                    {
                        TKLog.Log("Errore M durante il recupero degli utenti dell'impianto {0} all'avvio' - {1}", installation.Name, multipleCallsException.Message);
                    }
                }
            }

            if (DataService.User.HasOnlyOneThermostat())
            {
                // The single thermostat is taken as the first thermostat of the first installation
                // returned by GetThermoICEInstallations, and that installation's thermostat list
                // becomes the current one.
                DataService.CurrentThermostats = DataService.User.GetThermoICEInstallations()[0].Thermostats;
                try
                {
                    // Loads properties and configuration into the thermostat object in place. If
                    // ConfigParameters is still null afterwards, Home is opened instead of the
                    // thermostat page.
                    await RestServices.GetThermostat(DataService.CurrentThermostats[0], Models.Enum.GetThermostatInfos.PropertiesAndConfigs);
                    if (DataService.CurrentThermostats[0].ConfigParameters != null)
                    {
                        await CoreMethods.PushPageModel<ThermostatPageModel>(DataService.CurrentThermostats[0],
                                                                             false, true);
                        // The splash page is removed only when the main page's navigation stack
                        // has entries.
                        if (Application.Current.MainPage.Navigation.NavigationStack.Count > 0)
                        {
                            CoreMethods.RemoveFromNavigation<SplashPageModel>(true);
                        }
                        // Home is inserted below the current page, so going back from the
                        // thermostat page leads to Home. This happens only when the app's
                        // navigation page is a TKNavigationService.
                        if (App.CurrentApp.NavigationPage is TKNavigationService navigationPage)
                        {
                            navigationPage.InsertPageModelBefore<HomePageModel, HomePage>(App.CurrentApp.NavigationPage.CurrentPage);
                        }
                    }
                    else
                    {
                        await CoreMethods.PushPageModel<HomePageModel>(true);
                        if (Application.Current.MainPage.Navigation.NavigationStack.Count > 0)
                        {
                            CoreMethods.RemoveFromNavigation<SplashPageModel>(true);
                        }
                    }
                }
                catch (RestServices.RestServicesException exception)
                {
                    TKLog.Log("Errore durante il recupero dei dettagli del termostato {0}", exception.Message);
                    // A failed thermostat load is reported to the user, and the app still
                    // continues to Home, so startup always ends on a page.
                    await HandleApiError(exception);
                    await CoreMethods.PushPageModel<HomePageModel>(true);
                    if (Application.Current.MainPage.Navigation.NavigationStack.Count > 0)
                    {
                        CoreMethods.RemoveFromNavigation<SplashPageModel>(true);
                    }
                }
                catch (RestServices.MultipleCallsException multipleCallsException)
                {
                    TKLog.Log("Errore M durante il recupero dei dettagli del termostato {0}", multipleCallsException.Message);
                    await HandleMultipleCallsApiError(multipleCallsException);
                    await CoreMethods.PushPageModel<HomePageModel>(true);
                    if (Application.Current.MainPage.Navigation.NavigationStack.Count > 0)
                    {
                        CoreMethods.RemoveFromNavigation<SplashPageModel>(true);
                    }
                }
            }
            else
            {
                await CoreMethods.PushPageModel<HomePageModel>(true);
                try
                {
                    // On this path the splash removal is not guarded by the stack count; any
                    // exception it raises is logged instead of stopping the method.
                    CoreMethods.RemoveFromNavigation<SplashPageModel>(false);
                }
                catch (Exception exception)
                {
                    TKLog.Log("RefreshDataFromApiAndOpenApp - error: {0}", exception.Message);
                }
            }
        }

        protected async Task HandleApiError(RestServices.RestServicesException error)
        {		
            // A null error returns without any UI. Otherwise the message starts as the default
            // text followed by the code; a code defined in ErrorCodes replaces it with a specific
            // text for network unreachable, timeout or forbidden, or with a generic text formatted
            // with code and message for other defined codes.
            if (error == null)
            {
                return;
            }

            TKLog.Log("RESPONSE ERROR {0}, {1}", error.Code, error.Message);
            var alertTitle = AppLocalizations.error;
            var alertMessage = AppLocalizations.api_error_default_message + " " + error.Code;

            // Enum.IsDefined keeps codes outside ErrorCodes on the default message. Example: a
            // code with no matching ErrorCodes member shows the default text followed by that
            // number.
            if (Enum.IsDefined(typeof(ErrorCodes), error.Code))
            {
                var errorCode = (ErrorCodes)error.Code;
                switch (errorCode)
                {
                    case ErrorCodes.NetworkUnreachable:
                        alertMessage = AppLocalizations.api_error_network_unreachable;
                        break;
                    case ErrorCodes.NetworkTimeout:
                        alertMessage = AppLocalizations.api_error_network_timeout;
                        break;
                    case ErrorCodes.Forbidden:
                        alertMessage = AppLocalizations.api_error_network_forbidden;
                        break;
                    default:
                        alertMessage = string.Format(AppLocalizations.api_server_error_generic, error.Code,
                                                     error.Message);
                        break;
                }
            }

            // The Hud is dismissed before the alert so the progress overlay does not cover it. The
            // alert is posted to the main thread without being awaited, so this method returns
            // before the user closes the alert.
            await Hud.Instance.Dismiss();

            Device.BeginInvokeOnMainThread(async () =>
            {
                await CoreMethods.DisplayAlert(alertTitle, alertMessage, AppLocalizations.ok);
            });
        }

        protected async Task HandleMultipleCallsApiError(RestServices.MultipleCallsException multipleCallsException)
        {
            if (multipleCallsException == null)
            {
                return;
            }

            // Example: totalCalls 5 and failedCalls 2 give 3 succeeded, and the popup is formatted
            // with 3 and 5. When every call failed, the all-failed message is shown instead. Both
            // messages go through ShowPopup, which first dismisses any open popups.
            var succeded = multipleCallsException.totalCalls - multipleCallsException.failedCalls;
            TKLog.Log("MultipleCallsException: {0}/{1}", succeded, multipleCallsException.totalCalls);

            await Hud.Instance.Dismiss();

            if (succeded == 0)
            {
                await ShowPopup(AppLocalizations.api_server_error_failed_all_operations);
                return;
            }

            await ShowPopup(string.Format(AppLocalizations.api_server_error_failed_operations,
                                           multipleCallsException.totalCalls - multipleCallsException.failedCalls,
                                           multipleCallsException.totalCalls));
        }
        
        /// <summary>
        /// Declared async void, so callers cannot await it and continue before the alert appears. A
        /// null debugMessage shows the default message; otherwise the generic server text is
        /// formatted with it. As in HandleApiError, the Hud is dismissed first and the alert is
        /// posted to the main thread.
        /// </summary>
        protected async void ShowGenericError(string debugMessage)
        {			
            var alertTitle = AppLocalizations.error;
            var alertMessage = debugMessage == null ? AppLocalizations.api_error_default_message
                                : string.Format(AppLocalizations.api_server_error_generic, debugMessage);

            await Hud.Instance.Dismiss();

            Device.BeginInvokeOnMainThread(async () =>
            {
                await CoreMethods.DisplayAlert(alertTitle, alertMessage, AppLocalizations.ok);
            });
        }

        /// <summary>
        /// Builds the thermostat configuration picker, where the index selects the setup method: 0
        /// shows WPS instructions only, 1 starts ESP Touch, 2 starts access point setup. For 1 and
        /// 2 the next page is pushed modally once the instruction popup is dismissed. The cases
        /// must stay in the same order as LowerOptions.
        /// </summary>
        protected Picker CreateConfigurationThermostatPicker()
        {
            var configThermostatPicker = new Picker
            {
                CancelButtonImage = "cancel_blue",
                LowerOptions = new List<string>
                {
                    AppLocalizations.configuration_thermostat_page_config_wps,
                    AppLocalizations.configuration_thermostat_page_config_esp_touch,
                    AppLocalizations.configuration_thermostat_page_config_wifi
                },
                OnDismiss = async (confirm, index, value) =>
                {
                    if (!confirm)
                    {
                        return;
                    }

                    switch (index)
                    {
                        case 0:
                            await ShowPopup(AppLocalizations.configuration_thermostat_page_config_wps_popup_message);
                            break;
                        case 1:
                            // ESP Touch needs the phone on a Wi-Fi network; a null or empty SSID
                            // blocks the flow with an error popup instead of the instructions.
                            if (string.IsNullOrEmpty(NetworkService.GetCurrentSSID()))
                            {
                                await ShowErrorPopup(AppLocalizations.configuration_esp_touch_not_wifi_connected);
                            }
                            else
                            {
                                // The callback ignores result, so closing the instruction popup
                                // always continues to the ESP Touch page.
                                await
                                    ShowPopup(AppLocalizations.configuration_thermostat_page_config_esp_touch_popup_message,
                                              async result => { await CoreMethods.PushPageModel<ESPTouchPageModel>(null, true); });
                            }

                            break;
                        case 2:
                            // Same pattern as ESP Touch, but no Wi-Fi check is made before the
                            // access point page is pushed.
                            await
                                ShowPopup(AppLocalizations.configuration_thermostat_page_config_wifi_popup_message,
                                          async result => { await CoreMethods.PushPageModel<AccessPointPageModel>(null, true); });
                            break;
                    }
                }
            };
            return configThermostatPicker;
        }

        protected async Task<bool> UpdateInstallationUsersIfNeeded(Installation installation, bool silent = false, bool force = false)
        {
            // Reloads the installation's users when the list is null or empty, or when force is
            // set. Returns true when no reload was needed or it succeeded, and false on any
            // failure. REST and multiple-call failures show their popups unless silent; other
            // exceptions are only logged. A null installation throws ArgumentNullException.
            if (installation == null)
            {
                throw new ArgumentNullException(nameof(installation));
            }
            if ((installation.Users == null || installation.Users.Count == 0) | force)
            {
                // Users is reset to an empty collection before the call, so after a failure the
                // installation is left with an empty list and the next call without force will try
                // again.
                installation.Users = new System.Collections.ObjectModel.ObservableCollection<User>();
                // returnCode records the outcome for the switch below: 0 success, 1
                // RestServicesException, 2 MultipleCallsException; error keeps the caught
                // exception for the matching handler.
                var returnCode = 0;
                object error = null;
                try
                {
                    installation.Users =
                        new System.Collections.ObjectModel.ObservableCollection<User>(
                                                                                       await RestServices.GetUsersForInstallation(installation));
                }
                catch (RestServices.RestServicesException exception)
                {
                    error = exception;
                    returnCode = 1;
                }
                catch (RestServices.MultipleCallsException multipleCallsException)
                {
                    error = multipleCallsException;
                    returnCode = 2;
                }
                catch (Exception exception)
                {
                    TKLog.Log("Errore durante il recupero degli utenti dell'impianto {0}", exception.Message);
                    return false;
                }

                switch (returnCode)
                {
                    case 1:
                        var restServicesException = (RestServices.RestServicesException)error;
                        if (!silent)
                        {
                            await HandleApiError(restServicesException);
                        }
                        return false;
                    case 2:
                        var multipleCallsException = (RestServices.MultipleCallsException)error;
                        if (!silent)
                        {
                            await HandleMultipleCallsApiError(multipleCallsException);
                        }
                        return false;
                    default:
                        // After a successful load, the entry whose Email equals the current user's
                        // is shown as the localized "you" with an empty surname.
                        installation.Users.ForEach(user =>
                        {
                            if (user.Email == DataService.User.Email)
                            {
                                user.Surname = "";
                                user.Name = AppLocalizations.you;
                            }
                        });

                        return true;
                }
            }

            return true;
        }

        /// <summary>
        /// Decides how thermostats can be removed based on the installation's users. Users are
        /// refreshed first with popups on failure; if that fails, only the Hud is dismissed. One
        /// set of user counts leads to a confirm popup and full disassociation; otherwise, with
        /// several users, a picker offers hide or delete. The optional action runs only after the
        /// server calls and the local removal succeed.
        /// </summary>
        protected async Task HideDeleteThermostatsOfInstallation(List<Thermostat> thermostats, Installation installation, Action afterThermostatsWillBeDeletedSuccessfullyAction = null)
        {
            await Hud.Instance.ShowProgress(AppLocalizations.generic_wait);
            var success = await UpdateInstallationUsersIfNeeded(installation);
            if (success)
            {
                await Hud.Instance.Dismiss();
                // The confirm path is taken when there is exactly one user, exactly one
                // administrator, or several administrators and at most one thermostat. Example:
                // three users with one administrator take the confirm path; three users with two
                // administrators and three thermostats get the hide/delete picker.
                if (installation.Users?.Count == 1 || installation.Users?.Count(user => user.RoleForInstallation(installation) == UserRole.Administrator) == 1 || (installation.Users?.Count(user => user.RoleForInstallation(installation) == UserRole.Administrator) > 1 && installation.Thermostats.Count <= 1))
                {
                    await ShowConfirmPopup(AppLocalizations.thermostats_admin_delete_thermostat_confirm_message,
                                           async confirm =>
                                           {
                                               if (confirm)
                                               {
                                                   await Hud.Instance.ShowProgress(AppLocalizations.thermostats_delete_thermostats_progress);
                                                   try
                                                   {
                                                       // When other users exist, each of them is
                                                       // disassociated in parallel through Task.Run and all
                                                       // are awaited before the current user's own
                                                       // disassociation. If any call throws, WhenAll
                                                       // rethrows, and the local removal and the action are
                                                       // skipped.
                                                       if (installation.Users?.Count > 1)
                                                       {
                                                           var tasks = new List<Task>();
                                                           installation.Users?.ForEach(user =>
                                                           {
                                                               TKLog.Log("2 - user email = {0}, currentUser email = {1}", user.Email, DataService.User.Email);
                                                               if (user.Email != DataService.User.Email)
                                                               {
                                                                   TKLog.Log("2 - user email and currentUser email are not the same");
                                                                   tasks.Add(Task.Run(async () => { await RestServices.DisassociateThermostats(thermostats, user); }));
                                                               }
                                                           });
                                                           await Task.WhenAll(tasks);
                                                       }
                                                       await RestServices.DisassociateThermostats(thermostats);
                                                       // Local state is updated only after every server
                                                       // call has succeeded, so a failure leaves
                                                       // DataService as it was.
                                                       RemoveThermostatsFromApp(thermostats);
                                                       await Hud.Instance.Dismiss();
                                                       afterThermostatsWillBeDeletedSuccessfullyAction?.Invoke();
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
                else if (installation.Users?.Count > 1)
                {
                    // Offered when the installation has several users and the confirm conditions
                    // above do not hold. Index 0 hides by disassociating the thermostats for the
                    // current user only; index 1 deletes them from the installation.
                    // RedLowerOptions shows the delete option in red, and the option order must
                    // match the switch cases.
                    var hideDeleteCommandPicker = new Picker
                    {
                        HeaderLabelText = AppLocalizations.thermostats_admin_hide_delete_thermostat_tip_message,
                        CancelButtonImage = "cancel_blue",
                        LowerOptions = new List<string>
                        {
                            AppLocalizations.generic_hide,
                            AppLocalizations.generic_delete
                        },
                        RedLowerOptions = new[] {false, true},
                        OnDismiss = async (confirmDelete, indexDelete, valueDelete) =>
                        {
                            if (!confirmDelete)
                            {
                                return;
                            }

                            switch (indexDelete)
                            {
                                // hide thermostat
                                case 0:
                                    await Hud.Instance.ShowProgress(AppLocalizations.thermostats_hide_thermostats_progress);
                                    try
                                    {
                                        await RestServices.DisassociateThermostats(thermostats);
                                        RemoveThermostatsFromApp(thermostats);
                                        await Hud.Instance.Dismiss();
                                        afterThermostatsWillBeDeletedSuccessfullyAction?.Invoke();
                                    }
                                    catch (RestServices.RestServicesException restServicesException)
                                    {
                                        await HandleApiError(restServicesException);
                                    }
                                    catch (RestServices.MultipleCallsException multipleCallsException)
                                    {
                                        await HandleMultipleCallsApiError(multipleCallsException);
                                    }
                                    break;
                                // delete thermostat
                                case 1:
                                    await Hud.Instance.ShowProgress(AppLocalizations.thermostats_delete_thermostats_progress);
                                    try
                                    {
                                        await RestServices.DeleteThermostatsFromInstallation(thermostats, DataService.User);
                                        RemoveThermostatsFromApp(thermostats);
                                        await Hud.Instance.Dismiss();
                                        afterThermostatsWillBeDeletedSuccessfullyAction?.Invoke();
                                    }
                                    catch (RestServices.RestServicesException restServicesException)
                                    {
                                        await HandleApiError(restServicesException);
                                    }
                                    catch (RestServices.MultipleCallsException multipleCallsException)
                                    {
                                        await HandleMultipleCallsApiError(multipleCallsException);
                                    }
                                    break;
                            }
                        }
                    };
                    // The picker is pushed directly, without first dismissing other popups.
                    await PopupNavigation.Instance.PushAsync(hideDeleteCommandPicker, true);
                }
            }
            else
            {
                await Hud.Instance.Dismiss();
            }
        }

        #region private methods

        /// <summary>
        /// Requests Location permission without a prior check or explanation. A result without a
        /// Location entry counts as Denied, and any non-granted status other than Unknown shows the
        /// error popup.
        /// </summary>
        private async Task<bool> RequestLocationPermissionAsync()
        {
            var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
            var status = results.ContainsKey(Permission.Location) ? results[Permission.Location] : PermissionStatus.Denied;
            if (status != PermissionStatus.Granted && status != PermissionStatus.Unknown)
            {
                await ShowErrorPopup(AppLocalizations.location_popup_error_message);
            }

            return status.Equals(PermissionStatus.Granted);
        }

        /// <summary>
        /// Removes the thermostats from the current list and from their installation in
        /// DataService.Installations, which is located by the first thermostat's InstallationId.
        /// The list must therefore be non-empty and all its thermostats must belong to that same
        /// installation. A null list throws ArgumentNullException.
        /// </summary>
        private void RemoveThermostatsFromApp(List<Thermostat> thermostats)
        {
            if (thermostats == null)
            {
                throw new ArgumentNullException(nameof(thermostats));
            }

            thermostats.ForEach(thermostat => { DataService.CurrentThermostats.Remove(thermostat); });


            // Remove installation from list if installation has no thermostats
            var installationOfThermostats =
                DataService.Installations.FirstOrDefault(installation =>
                                                             installation.InstallationId ==
                                                             thermostats[0].Installation.InstallationId);
            if (installationOfThermostats != null)
            {
                thermostats.ForEach(thermostat => { installationOfThermostats.Thermostats.Remove(thermostat); });

                // When the installation has no thermostats left it is dropped, User.Installations
                // is rebuilt as a new list from the remaining installations, and
                // CurrentThermostats falls back to the first remaining installation's thermostats,
                // or to an empty collection when none remain.
                if (installationOfThermostats.Thermostats.Count == 0)
                {
                    DataService.Installations.Remove(installationOfThermostats);
                    DataService.User.Installations = DataService.Installations.ToList();
                    DataService.CurrentThermostats = DataService.Installations.Count > 0
                        ? DataService.Installations[0].Thermostats
                        : new System.Collections.ObjectModel.ObservableCollection<Thermostat>();
                }
            }
        }

        /// <summary>
        /// Asks for confirmation and removes the installation for the current user.
        /// </summary>
        /// <param name="installation">Installation.</param>
        /// <param name="popModalRequired">Whether the current modal page is popped afterwards.</param>
        protected async Task RemoveInstallation(Installation installation, bool popModalRequired = true)
        {
            if (installation == null)
            {
                throw new ArgumentNullException(nameof(installation));
            }

            // The confirm popup uses a red delete button. On confirm, the server deletion runs
            // first, then the installation is removed from both User.Installations and
            // DataService.Installations, and the current modal page is popped if requested. On
            // failure the local lists stay unchanged and the error is shown.
            await ShowConfirmPopup(string.Format(AppLocalizations.installation_settings_page_remove_installation_message, installation.Name),
                                   async confirm =>
                                   {
                                       if (confirm)
                                       {
                                           await Hud.Instance.ShowProgress(string.Format(AppLocalizations.installation_settings_page_remove_installation_progress_message, installation.Name));
                                           try
                                           {
                                               await RestServices.DeleteInstallationForCurrentUser(installation);
                                               DataService.User.Installations.Remove(installation);
                                               DataService.Installations.Remove(installation);
                                               await Hud.Instance.Dismiss();
                                               if (popModalRequired)
                                               {
                                                   await CoreMethods.PopPageModel(true);
                                               }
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
                                   },
                                   AppLocalizations.generic_delete,
                                   AppLocalizations.generic_cancel,
                                   UIConstants.FailureTextColor);
        }

        #endregion

        /// <summary>
        /// Remove installation.
        /// </summary>
        /// <returns>The remove installation.</returns>
        /// <param name="installation">Installation.</param>
        /// <param name="checkIfAnotherSuperuserIsPresent">check if another superuser is present.</param>
        protected async Task RemoveInstallation(Installation installation, bool checkIfAnotherSuperuserIsPresent, bool popModalRequired = true)
        {
            // With the check on, users are refreshed and removal proceeds only if the installation
            // has a single user or more than one administrator; otherwise a warning explains that
            // another superuser is needed. Example: four users with one administrator get the
            // warning; three users with two administrators proceed. When the refresh fails only
            // the Hud is dismissed.
            if (checkIfAnotherSuperuserIsPresent)
            {
                await Hud.Instance.ShowProgress(AppLocalizations.generic_wait);
                var success = await UpdateInstallationUsersIfNeeded(installation);
                if (success)
                {
                    if (((checkIfAnotherSuperuserIsPresent && (installation.Users.Count == 1 ||
                            installation.Users.Where(user => user.RoleForInstallation(installation) == UserRole.Administrator).GetList().Count > 1))))
                    {
                        await Hud.Instance.Dismiss();
                        // With two arguments this call binds to the overload without
                        // checkIfAnotherSuperuserIsPresent, because C# prefers the candidate that
                        // needs no default arguments; it therefore goes straight to the confirm
                        // flow instead of calling this method again.
                        await RemoveInstallation(installation, popModalRequired);
                    }
                    else
                    {
                        await Hud.Instance.Dismiss();
                        await ShowErrorPopup(
                            AppLocalizations.installation_settings_page_remove_installation_no_superuser_but_users_warning_message);
                    }
                }
                else
                {
                    await Hud.Instance.Dismiss();
                }
            }
            else
            {
                await RemoveInstallation(installation, popModalRequired);
            }
        }
        #endregion

        /// <summary>
        /// Setups the style map.
        /// </summary>
        /// <returns>The style map.</returns>
        protected MapStyle SetupStyleMap()
        {
            MapStyle style;
            // The style JSON is read from an embedded resource in the assembly that contains
            // BasePage. A missing resource throws InvalidOperationException instead of handing a
            // null stream to StreamReader.
            var asm = typeof(BasePage).GetTypeInfo().Assembly;
            using (var reader = new System.IO.StreamReader(
                       asm.GetManifestResourceStream(UIConstants.MapStyleJsonResource) ??
                       throw new InvalidOperationException()))
            {
                style = MapStyle.FromJson(reader.ReadToEnd());
            }

            return style;
        }

        /// <summary>
        /// Gets the places.
        /// </summary>
        /// <returns>The places.</returns>
        /// <param name="position">Position.</param>
        /// <param name="keyString">Key string.</param>
        protected async Task<List<Prediction>> GetPlaces(Position position, string keyString)
        {
            // Queries Google Places autocomplete for addresses only, biased to a 1000 m radius
            // around position, with results in Italian. Any failure is logged and yields an empty
            // list, so callers never receive null.
            var location = new Location
            {
                Latitude = position.Latitude,
                Longitude = position.Longitude
            };

            var request = new PlacesAutoCompleteRequest
            {
                Key = UIConstants.GoogleApiKey,
                Input = keyString,
                Language = GoogleApi.Entities.Common.Enums.Language.Italian,
                Location = location,
                Radius = 1000,
                Types = new[]
                {
                    RestrictPlaceType.Address
                }
            };

            var googlePlaces = new List<Prediction>();
            try
            {
                var googlePlacesList = await GoogleApi.GooglePlaces.AutoComplete.QueryAsync(request);
                // The predictions are copied into a new list for the caller.
                googlePlaces = new List<Prediction>(googlePlacesList.Predictions);
            }
            catch
            {
                TKLog.Log("Error nel recupero dei places");
            }

            return googlePlaces;
        }

        /// <summary>
        /// Gets the details.
        /// </summary>
        /// <returns>The details.</returns>
        /// <param name="placeId">Place identifier.</param>
        protected async Task<DetailsResult> GetDetails(string placeId)
        {
            // Requests the details of one place in Italian. Any failure is logged and returns
            // null, so callers must handle a null result.
            var request = new PlacesDetailsRequest
            {
                Key = UIConstants.GoogleApiKey,
                Language = GoogleApi.Entities.Common.Enums.Language.Italian,
                PlaceId = placeId
            };
            try
            {
                var googlePlaces = await GoogleApi.GooglePlaces.Details.QueryAsync(request);
                return googlePlaces.Result;
            }
            catch
            {
                TKLog.Log("Error nel recupero dei details");
                return null;
            }
        }

        /// <summary>
        /// Acts only when Location permission is already granted. The region's id is the
        /// thermostat's MacAddress and its center is the installation's coordinates, with missing
        /// values becoming 0; the radius is the installation's Radius, or 100 when that is null.
        /// On-stay notifications and notifications shown by the plugin are turned off, and a
        /// StartGeofencingService message is sent after registration.
        /// </summary>
        protected async Task GeofencingStartMonitoring(Thermostat thermostat)
        {
            if (await CheckPermissionStatusAsync())
            {
                CrossGeofence.Current.StartMonitoring(new GeofenceCircularRegion(thermostat.MacAddress, thermostat.Installation.Latitude.GetValueOrDefault(), thermostat.Installation.Longitude.GetValueOrDefault(), thermostat.Installation.Radius ?? 100, true, true, false, true, true, true, true, true) { NotifyOnStay = false, ShowNotification = false });
                MessagingCenter.Send("", UIConstants.StartGeofencingService, "");
            }
        }

        protected async Task GeofencingStopMonitoring(Thermostat thermostat)
        {
            if (await CheckPermissionStatusAsync())
            {
                // The key is checked first so StopMonitoring is called only for a region that is
                // registered.
                if (CrossGeofence.Current.Regions.ContainsKey(thermostat.MacAddress))
                {
                    CrossGeofence.Current.StopMonitoring(thermostat.MacAddress);
                }
            }
        }
        
        /// <summary>
        /// Stops and then starts again so changed coordinates or radius take effect. Both steps use
        /// the MacAddress as the region id, and each is skipped when permission is not granted.
        /// </summary>
        protected async Task ResetGeofenceMonitoring(Thermostat thermostat)
        {
            await GeofencingStopMonitoring(thermostat);
            await GeofencingStartMonitoring(thermostat);
        }

        /// <summary>
        /// Order matters: the language is stored first because AppCultureInfo reads it from the
        /// cache; the culture is then set on the multilingual plugin and on AppLocalizations so
        /// later localized strings follow; finally the countries and user profile values are
        /// fetched in parallel and cached.
        /// </summary>
        protected async Task SetAppLanguage(Language language)
        {
            CacheService.Language = language;
            CrossMultilingual.Current.CurrentCultureInfo = AppCultureInfo;
            AppLocalizations.Culture = CrossMultilingual.Current.CurrentCultureInfo;
            var taskCountries = RestServices.GetCountryAndProvince();
            var taskUserProfileValues = RestServices.GetUserProfileValues();
            // Reading Result after WhenAll does not block because both tasks have completed. If
            // either call fails, WhenAll throws, so the cache and the profile preparation are not
            // updated.
            await Task.WhenAll(taskCountries, taskUserProfileValues);
            CacheService.Countries = taskCountries.Result;
            CacheService.UserProfileValues = taskUserProfileValues.Result;
            CacheService.UserProfileValues.PrepareUserTypesAndSubTypes();
        }

        /// <summary>
        /// Returns true only when the response status is exactly 200 OK; any other status,
        /// including other success codes, gives false. The five-second timeout and any other
        /// exception also give false. The client is disposed by the using block whether or not the
        /// request succeeds.
        /// </summary>
        protected async Task<bool> UrlIsReachable(string url)
        {
            try
            {
                var client = new HttpClient();
                using (client)
                {
                    client.Timeout = TimeSpan.FromSeconds(5);
                    var response = await client.GetAsync(url);
                    return response.StatusCode == System.Net.HttpStatusCode.OK;
                }
            }
            catch (Exception e)
            {
                TKLog.Log("Errore durante la creazione del client http. Error:" + e.Message);
                return false;
            }
        }
    }
}
