// Background jobs (push notifications, geofence monitoring) and the Android head (orientation, geofencing service
// messages, back press, exported renderers), from the app's start on the Android stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using FreshMvvm;
using Evdelia.Renderers;
using JalnoVel.CustomViews;
using JalnoVel.CustomViews.Pickers;
using JalnoVel.Droid.Receivers;
using JalnoVel.Droid.Services;
using JalnoVel.Models.Enum;
using JalnoVel.PageModels;
using JalnoVel.PageModels.DiscoveryPageModels;
using JalnoVel.PageModels.ThermostatPageModels;
using JalnoVel.PageModels.UserProfilePageModels;
using JalnoVel.Pages;
using JalnoVel.Pages.Popups;
using Picker = JalnoVel.Pages.Popups.Picker;
using JalnoVel.Pages.ThermostatPages;
using JalnoVel.Resources;
using JalnoVel.Services.CacheService;
using JalnoVel.Services.DataService;
using JalnoVel.Services.LocationService;
using Plugin.Geofence;
using Plugin.PushNotification;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace JalnoVel.Tests
{
    /// <summary>
    /// The tests drive the whole app through AppHarness and share process-wide singletons
    /// (CrossGeofence.Current, CrossPushNotification.Current, PopupNavigation.Instance, FreshIOC).
    /// Regions and store data are therefore seeded before Home starts the app, and every check of
    /// app state waits inside RunUntil or after Pump so the app's loop can run first.
    /// </summary>
    public class BackgroundAndAndroidJobsTests
    {
        /// <summary>
        /// Thermostat MAC addresses. They serve as keys into the store, as geofence region ids and
        /// as ThermoICEId in pushes. Push names Soggiorno's thermostat "Soggiorno" and names any
        /// other mac "Camera".
        /// </summary>
        const string Soggiorno = "f4:0f:24:3a:c3:a0", Camera = "f4:0f:24:3a:c3:a1", OpenSpace = "f4:0f:24:3a:c3:b0";
        /// <summary>
        /// This phone's id: Home adds it to the smartphones list of each thermostat in phoneOn and
        /// stores it as Cache.InstallationUuid, and PhoneState finds the phone's entry by it.
        /// </summary>
        const string Phone = "phone-44";

        /// <summary>
        /// Resolved again on each access, so it always reads the cache service registered by the
        /// harness that is currently running.
        /// </summary>
        static ICacheService Cache => FreshIOC.Container.Resolve<ICacheService>();

        /// <summary>
        /// Null when no popup is open or the top one is not a Popup, so a RunUntil condition that
        /// compares the text simply keeps waiting instead of throwing.
        /// </summary>
        static string PopupText(AppHarness h) => (h.TopPopup as Popup)?.Text;

        /// <summary>
        /// Reads under the store lock because the app's server calls write to the same JSON. It
        /// returns the live channel node, so a later read inside RunUntil sees those writes.
        /// </summary>
        static JsonObject Channel(AppHarness h, string mac)
        {
            lock (h.Store) return h.Store.Thermostat(mac)["channels"]["ThermoICE"].AsObject();
        }

        /// <summary>
        /// First throws if the phone has no entry on that thermostat, so callers must have passed
        /// the mac to Home's phoneOn.
        /// </summary>
        static string PhoneState(AppHarness h, string mac)
        {
            lock (h.Store) return (string)h.Store.Thermostat(mac)["smartphones"].AsArray().First(p => (string)p["smartphone_Id"] == Phone)["state"];
        }

        /// <summary>Starts with this phone enabled for geofencing on the thermostats given (its id set before Home loads).</summary>
        static AppHarness Home(Action<Store> seed = null, params string[] phoneOn)
        {
            // the push plugin is one per process: drop the handlers earlier tests' MainApplication added
            foreach (var name in new[] { nameof(PushNotificationManager.OnNotificationReceived), nameof(PushNotificationManager.OnTokenRefresh), nameof(PushNotificationManager.OnNotificationOpened) })
                typeof(PushNotificationManager).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(CrossPushNotification.Current, null);
            // The seed lambda first adds this phone to each phoneOn thermostat as OUT_HOME with
            // localization enabled, then runs the caller's seed, which can therefore override or
            // extend those entries.
            var h = AppHarness.Start(user: "anna@example.test", seed: store =>
            {
                foreach (var mac in phoneOn)
                    store.Thermostat(mac)["smartphones"].AsArray().Add(new JsonObject { ["smartphone_Id"] = Phone, ["state"] = "OUT_HOME", ["localizationEnabled"] = true });
                seed?.Invoke(store);
            });
            // Set before RunUntil pumps the app for the first time, so the home page's load
            // already sees this phone's id.
            Cache.InstallationUuid = Phone;
            // Every test built on Home fails right here if the home page never appears before
            // RunUntil gives up.
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));
            return h;
        }

        /// <summary>
        /// Builds the data of a geofencing push as the plugin hands it to the app. Defaults: ui
        /// DIALOG, direction ENTER, installation "1", action Eco, and a send time of now in
        /// round-trip "o" format. For example, Push("GEOFENCING", mac: Camera) names the thermostat
        /// "Camera".
        /// </summary>
        static Dictionary<string, object> Push(string category, string ui = null, string mac = Soggiorno, DateTimeOffset? sent = null) => new Dictionary<string, object>
        {
            ["category"] = category, ["ui"] = ui ?? "DIALOG", ["direction"] = "ENTER", ["ThermoICEId"] = mac, ["installationId"] = "1",
            ["installationName"] = "Casa Rossi", ["ThermoICEName"] = mac == Soggiorno ? "Soggiorno" : "Camera", ["action"] = "Eco", ["sendTime"] = (sent ?? DateTimeOffset.Now).ToString("o")
        };

        /// <summary>
        /// A service counts only if it is running in the foreground and its class name ends with
        /// GeofenceService. Passing int.MaxValue asks for every running service, not just the first
        /// few.
        /// </summary>
        static bool ServiceRunning(AppHarness h) =>
            ((ActivityManager)h.Activity.GetSystemService("activity")).GetRunningServices(int.MaxValue).Any(s => s.Service.ClassName.EndsWith(nameof(GeofenceService)) && s.Foreground);

        #region push notifications

        [Fact]
        public void PushesReachMainApplicationAndAreActedOn()
        {
            // Soggiorno's EnterHomeAction is seeded as Eco, so executing the dialog must move its
            // mode from the seeded Comfort to Eco.
            using var h = Home(store => store.Thermostat(Soggiorno)["serverConfig"]["EnterHomeAction"] = "Eco");
            // a generic notice: a popup with its title and text
            var generic = new Dictionary<string, object> { ["category"] = "NORMAL", ["title"] = "Avviso", ["body"] = "Manutenzione", ["sendTime"] = DateTimeOffset.Now.ToString("o") };
            // RegisterData hands the dictionary to the push plugin as if a notification had
            // arrived, and the handlers MainApplication installed then react to it.
            PushNotificationManager.RegisterData(generic);
            // The expected text is built from the same localized format as the app's, with title
            // and body filled in, so the check follows the resource rather than a fixed string.
            Assert.True(h.RunUntil(() => PopupText(h) == string.Format(AppLocalizations.geofence_notification_popup_message, "Avviso", "Manutenzione")));
            // Declining closes the notice so that the geofencing dialog sent next becomes the top
            // popup.
            h.AnswerPopup(false);
            // a geofencing dialog: executing it runs the thermostat's enter action at the server
            PushNotificationManager.RegisterData(Push("GEOFENCING"));
            Assert.True(h.RunUntil(() => PopupText(h) == string.Format(AppLocalizations.geofence_notification_popup_message_enter_action, "Casa Rossi", "Soggiorno", "Eco")));
            // The mode is checked before answering, so the later change to Eco can only come from
            // the answer.
            Assert.Equal("Comfort", (string)Channel(h, Soggiorno)["HvacCurrentMode"]);
            h.AnswerPopup(true);
            // RunUntil is needed because the enter action reaches the server asynchronously after
            // the popup closes.
            Assert.True(h.RunUntil(() => (string)Channel(h, Soggiorno)["HvacCurrentMode"] == "Eco"));
        }

        /// <summary>
        /// Two dialogs for two thermostats give two system notifications and two cached pairs. A
        /// HIDE push for Soggiorno must then remove that thermostat's dialog, pair and notification
        /// and leave Camera's in place.
        /// </summary>
        [Fact]
        public void SilenceCancelsTheStoredNoticesAndClosesTheDialog()
        {
            using var h = Home();
            var notifications = (NotificationManager)Android.App.Application.Context.GetSystemService(Context.NotificationService);
            PushNotificationManager.RegisterData(Push("GEOFENCING"));
            PushNotificationManager.RegisterData(Push("GEOFENCING", mac: Camera));
            // Waits only for some popup: the two dialogs may stack, so the per-thermostat checks
            // below use PopupFor.
            Assert.True(h.RunUntil(() => h.TopPopup is Popup));
            Assert.Equal(2, notifications.GetActiveNotifications().Length);
            Assert.Equal(2, Cache.GeofencePushNotificationPairs.Count);
            // Same default thermostat (Soggiorno) as the first push, but with ui HIDE.
            PushNotificationManager.RegisterData(Push("GEOFENCING", ui: "HIDE"));
            Assert.True(h.RunUntil(() => !PopupFor(h, "Soggiorno")));
            Assert.True(PopupFor(h, "Camera"));
            Assert.Equal(Camera, Assert.Single(Cache.GeofencePushNotificationPairs).ThermoICEId);
            Assert.Single(notifications.GetActiveNotifications());
            // the silenced dialog runs no action
            h.Pump(TimeSpan.FromMilliseconds(300));
            Assert.Equal("Comfort", (string)Channel(h, Soggiorno)["HvacCurrentMode"]);
        }

        /// <summary>
        /// Searches the whole popup stack, not only its top, because the two dialogs can be
        /// stacked. A popup matches when its text contains the thermostat name.
        /// </summary>
        static bool PopupFor(AppHarness h, string thermostat) =>
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.OfType<Popup>().Any(p => p.Text?.Contains(thermostat) == true);

        [Fact]
        public void PingReportsTheCachedStateUnderItsAgeRules()
        {
            using var h = Home(phoneOn: Soggiorno);
            // Sends a ping with the given send time. If it should reach the server, it waits for
            // the phone's state to become IN_HOME; otherwise it pumps 300 ms and checks the state
            // is still the seeded OUT_HOME.
            void Ping(DateTimeOffset sent, bool reaches)
            {
                PushNotificationManager.RegisterData(Push("GEOFENCING_PING", sent: sent));
                if (reaches)
                    Assert.True(h.RunUntil(() => PhoneState(h, Soggiorno) == "IN_HOME"));
                else
                {
                    h.Pump(TimeSpan.FromMilliseconds(300));
                    Assert.Equal("OUT_HOME", PhoneState(h, Soggiorno));
                }
            }
            Ping(DateTimeOffset.Now, reaches: false);                         // no state cached yet
            // Caches IN_HOME for Soggiorno, so from here on the ping is blocked only by the age
            // rules checked next.
            Cache.LastGeofenceStates = new Dictionary<string, GeofencingState?> { [Soggiorno] = GeofencingState.IN_HOME };
            Ping(DateTimeOffset.Now.AddMinutes(-11), reaches: false);         // sent more than 10 minutes ago
            // The key "1" matches the installationId every Push carries, so this timestamp applies
            // to the pings below.
            Cache.LastGeofenceUpdateForInstallation = new Dictionary<string, DateTime> { ["1"] = DateTime.Now };
            Ping(DateTimeOffset.Now, reaches: false);                         // the installation was updated less than 1 s ago
            // After one second of pumping, the update stored above is older than 1 s, so the last
            // ping, sent now, reaches the server and reports IN_HOME.
            h.Pump(TimeSpan.FromSeconds(1));
            Ping(DateTimeOffset.Now, reaches: true);
        }

        #endregion

        #region geofence monitoring

        [Fact]
        public void HomeStopsRegionsOfThermostatsThisPhoneIsNotOnAndResetsMovedOnes()
        {
            // Regions are started before Home so that the home page's check finds them already
            // monitored.
            CrossGeofence.Current.StartMonitoring(new GeofenceCircularRegion(Soggiorno, 45.4642, 9.19, 200));
            CrossGeofence.Current.StartMonitoring(new GeofenceCircularRegion(Camera, 45.4642, 9.19, 200));
            CrossGeofence.Current.StartMonitoring(new GeofenceCircularRegion(OpenSpace, 40.0, 10.0, 50));
            // geofencing is on for Camera: only this phone's absence from its list can stop its region
            using var h = Home(store => store.Thermostat(Camera)["serverConfig"]["GeofencingEnable"] = true, Soggiorno, OpenSpace);
            var regions = CrossGeofence.Current;
            // Waits for both effects in one condition, since the removal and the reset may happen
            // in either order.
            Assert.True(h.RunUntil(() => !regions.Regions.ContainsKey(Camera) && regions.Regions.TryGetValue(OpenSpace, out var r) && r.Latitude == 43.6158));
            Assert.True(regions.Regions.ContainsKey(Soggiorno));
            var moved = regions.Regions[OpenSpace];
            // The region moved from the 40.0, 10.0 centre and 50 m radius seeded here to 43.6158,
            // 13.5189 with radius 150.
            Assert.Equal((13.5189, 150d), (moved.Longitude, moved.Radius));
        }

        [Fact]
        public void PollStopsRegionsWhereGeofencingIsOffOrClosedToEndUsers()
        {
            CrossGeofence.Current.StartMonitoring(new GeofenceCircularRegion(Soggiorno, 45.4642, 9.19, 200));
            CrossGeofence.Current.StartMonitoring(new GeofenceCircularRegion(Camera, 45.4642, 9.19, 200));
            CrossGeofence.Current.StartMonitoring(new GeofenceCircularRegion(OpenSpace, 43.6158, 13.5189, 150));
            using var h = Home(store =>
            {
                // geofencing on, closed to end users: she administers Camera, not Open space
                foreach (var mac in new[] { Camera, OpenSpace })
                {
                    store.Thermostat(mac)["serverConfig"]["GeofencingEnable"] = true;
                    store.Thermostat(mac)["serverConfig"]["AllowEndUsersToAddGeofencingDevice"] = false;
                }
            }, Soggiorno, Camera, OpenSpace);
            // Home alone removes none of the three regions, so each removal below comes from a
            // later poll.
            Assert.Equal(3, CrossGeofence.Current.Regions.Count);
            var home = h.PageModel<HomePageModel>();
            var regions = CrossGeofence.Current;
            // Disabled in the store only after Home has loaded, so only a later poll of that
            // installation can see it.
            lock (h.Store) h.Store.Thermostat(Soggiorno)["serverConfig"]["GeofencingEnable"] = false;
            // Ufficio, where she is an end user: its thermostats are fetched at once
            home.InstallationsCarouselPosition = home.Installations.FindIndex(i => i.Name == "Ufficio");
            // Open space's region goes as soon as its installation's thermostats are fetched,
            // while Camera, closed to end users as well, keeps its region.
            Assert.True(h.RunUntil(() => !regions.Regions.ContainsKey(OpenSpace)));
            home.InstallationsCarouselPosition = home.Installations.FindIndex(i => i.Name == "Casa Rossi");
            // Switching back polls the first installation again, which now reports Soggiorno's
            // geofencing as off.
            Assert.True(h.RunUntil(() => !regions.Regions.ContainsKey(Soggiorno)));
            Assert.True(regions.Regions.ContainsKey(Camera));
        }

        [Fact]
        public void ForegroundServiceFromMainActivityMessagesAndBootReceiver()
        {
            CrossGeofence.Current.StartMonitoring(new GeofenceCircularRegion(Soggiorno, 45.4642, 9.19, 200));
            using var h = Home(phoneOn: Soggiorno);
            // MainActivity starts it at launch when regions are monitored
            Assert.True(h.RunUntil(() => ServiceRunning(h)));
            // The empty-string sender and argument are enough; the service reacts to the
            // UIConstants message keys.
            MessagingCenter.Send("", UIConstants.StopGeofencingService, "");
            Assert.True(h.RunUntil(() => !ServiceRunning(h)));
            MessagingCenter.Send("", UIConstants.StartGeofencingService, "");
            Assert.True(h.RunUntil(() => ServiceRunning(h)));
            MessagingCenter.Send("", UIConstants.StopGeofencingService, "");
            Assert.True(h.RunUntil(() => !ServiceRunning(h)));
            // the boot receiver starts it after a full boot only
            h.Activity.SendBroadcast(new Intent(Intent.ActionLockedBootCompleted));
            h.Pump(TimeSpan.FromMilliseconds(200));
            Assert.False(ServiceRunning(h));
            h.Activity.SendBroadcast(new Intent(Intent.ActionBootCompleted));
            Assert.True(h.RunUntil(() => ServiceRunning(h)));
            MessagingCenter.Send("", UIConstants.StopGeofencingService, "");
            Assert.True(h.RunUntil(() => !ServiceRunning(h)));
            // With no region monitored, even a full boot broadcast leaves the service stopped.
            CrossGeofence.Current.StopMonitoring(Soggiorno);
            h.Activity.SendBroadcast(new Intent(Intent.ActionBootCompleted));
            h.Pump(TimeSpan.FromMilliseconds(200));
            Assert.False(ServiceRunning(h));
        }

        [Fact]
        public void GpsStateFollowsTheLocationReceiver()
        {
            using var h = Home();
            var states = new List<bool>();
            // Collects every value the GPS subject emits for the whole test; disposing the
            // subscription at the end stops the collecting.
            using var subscription = FreshIOC.Container.Resolve<ILocationService>().GetGpsIsEnabledSubject().Subscribe(states.Add);
            var location = (LocationManager)Android.App.Application.Context.GetSystemService(Context.LocationService);
            try
            {
                location.SetTestProviderEnabled(LocationManager.GpsProvider, false);
                // LastOrDefault returns false on an empty list too, so the count check stops an
                // empty list from passing and requires at least one value before the false.
                Assert.True(h.RunUntil(() => states.LastOrDefault() == false && states.Count >= 2));
                location.SetTestProviderEnabled(LocationManager.GpsProvider, true);
                Assert.True(h.RunUntil(() => states.LastOrDefault()));
            }
            finally
            {
                // Re-enables the GPS test provider even when an assertion fails, so later tests do
                // not start with GPS off.
                location.SetTestProviderEnabled(LocationManager.GpsProvider, true);
            }
        }

        #endregion

        #region Android head

        [Fact]
        public void AndroidHead_StatisticsTurnTheScreenAndBackPressClosesPopupsFirst()
        {
            using var h = Home();
            var thermostat = FreshIOC.Container.Resolve<IDataService>().Installations.SelectMany(i => i.Thermostats).First(t => t.MacAddress == Soggiorno);
            h.PageModel<HomePageModel>().ThermostatCellTapCommand.Execute(thermostat);
            Assert.True(h.RunUntil(() => h.CurrentPage is ThermostatPage));
            // The thermostat page is portrait, the statistics page turns the activity to
            // landscape, and leaving it returns to portrait.
            Assert.Equal(ScreenOrientation.Portrait, h.Activity.RequestedOrientation);
            h.PageModel<ThermostatPageModel>().MenuButtonCommand.Execute(null);
            Tap(h, AppLocalizations.main_menu_usage_statistics);
            Assert.True(h.RunUntil(() => h.CurrentPage is AnalyticsPage));
            Assert.Equal(ScreenOrientation.Landscape, h.Activity.RequestedOrientation);
            // no close button on Android: back closes the modal statistics page (once its loading popup is gone)
            Assert.True(h.RunUntil(() => h.TopPopup == null));
            h.Activity.OnBackPressed();
            Assert.True(h.RunUntil(() => h.CurrentPage is ThermostatPage));
            Assert.Equal(ScreenOrientation.Portrait, h.Activity.RequestedOrientation);

            // back: first the open popup, then the page
            h.PageModel<ThermostatPageModel>().MenuButtonCommand.Execute(null);
            // Picker here is the app's popup type from Pages.Popups, not the Xamarin.Forms
            // control, because of the alias among the usings.
            Assert.True(h.RunUntil(() => h.TopPopup is Picker));
            // The first back press closes only the menu popup; the thermostat page stays current.
            h.Activity.OnBackPressed();
            Assert.True(h.RunUntil(() => h.TopPopup == null));
            Assert.IsType<ThermostatPage>(h.CurrentPage);
            h.Activity.OnBackPressed();
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));
        }

        [Fact]
        public void AndroidHead_BackOnThermostatSettingsAsksToSaveTheChange()
        {
            using var h = Home();
            var settings = Steps.OpenSettings(h, Soggiorno);
            settings.SettingsCellTapCommand.Execute(SettingType.HEAT_COMFORT);
            Steps.PickTemperature(h, 22.5m);
            // The back press is wrapped in a Command so the same close-and-answer step works with
            // it. Answering true saves the changed setpoint, and the channel must then hold 22.5.
            Steps.CloseAndAnswer(h, new Command(h.Activity.OnBackPressed), true);
            Assert.True(h.RunUntil(() => h.CurrentPage is ThermostatPage));
            Assert.Equal(22.5f, Steps.Channel(h, Soggiorno, "HeatSetpointCom"));
        }

        /// <summary>
        /// Waits until the top popup holds a button whose text matches exactly, assigning it inside
        /// the condition. It then fires it through IButtonController.SendClicked, the way a user
        /// tap would.
        /// </summary>
        static void Tap(AppHarness h, string text)
        {
            Button button = null;
            Assert.True(h.RunUntil(() => (button = h.TopPopup == null ? null : AppHarness.Descendants(h.TopPopup).OfType<Button>().FirstOrDefault(b => b.Text == text)) != null));
            ((IButtonController)button).SendClicked();
        }

        /// <summary>Each element type the Android head exports a renderer for, with that renderer.</summary>
        static readonly (Type Element, Type Renderer)[] Exported =
        {
            (typeof(ExtendedPage), typeof(Evdelia.Droid.Renderers.ExtendedPageRenderer)),
            (typeof(NavigationPage), typeof(Evdelia.Droid.Renderers.AnimationNavigationRenderer)),
            (typeof(Button), typeof(Evdelia.Droid.Renderers.DefaultButtonRenderer)),
            (typeof(CustomButton), typeof(Evdelia.Droid.Renderers.CustomButtonRenderer)),
            (typeof(ScrollView), typeof(Evdelia.Droid.Renderers.ExtendedScrollViewRenderer)),
            (typeof(Evdelia.Renderers.ExtendedListView), typeof(Evdelia.Droid.Renderers.ExtendedListViewRenderer)),
            (typeof(Evdelia.Renderers.ExtendedContentView), typeof(Evdelia.Droid.Renderers.ExtendedContentViewRenderer)),
            (typeof(Evdelia.Renderers.ExtendedWebView), typeof(Evdelia.Droid.Renderers.ExtendedWebViewRenderer)),
            (typeof(JalnoVel.Libraries.Renderers.ExtendedEntry), typeof(Melritra.Droid.Renderers.ExtendedEntryRenderer)),
            (typeof(JalnoVel.Libraries.Renderers.ExtendedDatePicker), typeof(Evdelia.Droid.Renderers.ExtendedDatePickerRenderer)),
            (typeof(CustomMap), typeof(Evdelia.Droid.Renderers.CustomMapRenderer)),
            (typeof(ExtendedRadCartesianChart), typeof(Evdelia.Droid.Renderers.ExtendedRadCartesianChartRenderer)),
            (typeof(XamForms.PickerView.PickerView), typeof(XamForms.PickerView.Droid.PickerViewRenderer)),
        };

        /// <summary>Checks every element of the app's pages (main page, modal pages, popups) against its exported renderer; returns the renderers seen.</summary>
        static IEnumerable<Type> CheckRenderers(AppHarness h)
        {
            // A short pump lets the platform create renderers for elements that were just shown.
            h.Pump(TimeSpan.FromMilliseconds(100));
            var app = Xamarin.Forms.Application.Current;
            var seen = new List<Type>();
            // The roots cover everything on screen: the main page, every modal page and every
            // popup, each searched through all of its descendants.
            foreach (var root in new Element[] { app.MainPage }.Concat(app.MainPage.Navigation.ModalStack).Concat(PopupNavigation.Instance.PopupStack))
                foreach (var element in AppHarness.Descendants(root).OfType<VisualElement>())
                {
                    // Of all the exported element types the element is an instance of, the one
                    // with the most base types wins. So if CustomButton derives from Button, a
                    // CustomButton must get CustomButtonRenderer, not DefaultButtonRenderer.
                    var exported = Exported.Where(e => e.Element.IsInstanceOfType(element)).OrderBy(e => Depth(e.Element)).LastOrDefault();
                    // With no matching entry, LastOrDefault yields the default tuple, whose
                    // Element is null, and the element is skipped.
                    if (exported.Element == null)
                        continue;
                    // A missing renderer gives null, and the assertion message then names the
                    // element's type with an empty renderer.
                    var renderer = Platform.GetRenderer(element);
                    Assert.True(renderer?.GetType() == exported.Renderer, element.GetType() + " rendered by " + renderer?.GetType());
                    seen.Add(exported.Renderer);
                }
            return seen;
        }

        /// <summary>
        /// Counts base types up to object, which has depth 0; a class deriving directly from object
        /// has depth 1.
        /// </summary>
        static int Depth(Type type) => type.BaseType == null ? 0 : 1 + Depth(type.BaseType);

        [Fact]
        public void AndroidHead_EachExportedRendererIsCreatedForItsElementOnShownPages()
        {
            // Collects the renderers seen over several screens; the last assertion needs every
            // exported renderer to appear at least once.
            var seen = new HashSet<Type>();
            // The login screen needs its own harness with no user; it is disposed before Home
            // starts a logged-in one.
            using (var login = AppHarness.Start())
            {
                Assert.True(login.RunUntil(() => login.CurrentPage is LoginPage));
                seen.UnionWith(CheckRenderers(login));
            }
            using var h = Home();
            seen.UnionWith(CheckRenderers(h));
            // statistics (chart)
            var thermostat = FreshIOC.Container.Resolve<IDataService>().Installations.SelectMany(i => i.Thermostats).First(t => t.MacAddress == Soggiorno);
            h.PageModel<HomePageModel>().ThermostatCellTapCommand.Execute(thermostat);
            Assert.True(h.RunUntil(() => h.CurrentPage is ThermostatPage));
            // popups: the setpoint wheels with their buttons, the menu
            h.PageModel<ThermostatPageModel>().ThermostatGaugeSetpointTapCommand.Execute(thermostat);
            Assert.True(h.RunUntil(() => h.TopPopup is TemperaturePopupPicker));
            seen.UnionWith(CheckRenderers(h));
            h.AnswerPopup(false);
            Assert.True(h.RunUntil(() => h.TopPopup == null));
            h.PageModel<ThermostatPageModel>().MenuButtonCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.TopPopup is Picker));
            seen.UnionWith(CheckRenderers(h));
            Tap(h, AppLocalizations.main_menu_usage_statistics);
            Assert.True(h.RunUntil(() => h.CurrentPage is AnalyticsPage));
            seen.UnionWith(CheckRenderers(h));
            // Here the statistics page is closed by its command rather than a back press; both
            // lead back to the thermostat page.
            h.PageModel<AnalyticsPageModel>().CloseButtonCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.CurrentPage is ThermostatPage));
            h.Activity.OnBackPressed();
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));
            // profile editing (date picker)
            h.PageModel<HomePageModel>().MenuCommand.Execute(null);
            Tap(h, AppLocalizations.main_menu_user_profile);
            Assert.True(h.RunUntil(() => h.PageModel<UserProfilePageModel>() != null));
            h.Pump(TimeSpan.FromMilliseconds(600));
            h.PageModel<UserProfilePageModel>().EditDataButtonCommand.Execute(null);
            seen.UnionWith(CheckRenderers(h));
            h.PageModel<UserProfilePageModel>().ClosePageButtonCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));
            // a new installation's location (map)
            h.PageModel<HomePageModel>().AddThermostatCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.PageModel<DiscoveryPageModel>() != null));
            h.PageModel<DiscoveryPageModel>().CarouselPosition = 3;
            seen.UnionWith(CheckRenderers(h));
            // Except leaves each exported renderer never seen on the visited screens, and the list
            // must be empty.
            Assert.Empty(Exported.Select(e => e.Renderer).Except(seen));
        }

        #endregion
    }
}
