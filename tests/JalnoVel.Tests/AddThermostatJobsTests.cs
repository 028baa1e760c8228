// Adding a thermostat from the app's start, against the backend and thermostat stand-ins on 127.0.0.1.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using FreshMvvm;
using JalnoVel.PageModels;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.PageModels.ConfigurationThermostatPageModels.AccessPointPageModels;
using JalnoVel.PageModels.ConfigurationThermostatPageModels.ESPTouchPageModels;
using JalnoVel.PageModels.DiscoveryPageModels;
using JalnoVel.Pages;
using JalnoVel.Pages.ConfigurationThermostatPages.AccessPointPages;
using JalnoVel.Pages.ConfigurationThermostatPages.ESPTouchPages;
using JalnoVel.Pages.DiscoveryPages;
using JalnoVel.Pages.Popups;
using Picker = JalnoVel.Pages.Popups.Picker;
using JalnoVel.Resources;
using JalnoVel.Services.DataService;
using JalnoVel.Services.DiscoveryService;
using JalnoVel.CustomViews;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xunit;

namespace JalnoVel.Tests
{
    public class AddThermostatJobsTests
    {
        /// <summary>
        /// A wait limit for steps that need the app to send a discovery round and hear the
        /// thermostat's answer.
        /// </summary>
        static readonly TimeSpan Discovery = TimeSpan.FromSeconds(12);
        static readonly TimeSpan Pause = TimeSpan.FromMilliseconds(600);   // the page follows carousel moves at most every 0.5 s, a user's taps come later

        static AppHarness Home(string user = "anna@example.test")
        {
            var h = AppHarness.Start(user: user);
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));
            return h;
        }

        /// <summary>
        /// The add-thermostat command on Home opens Discovery directly, without the menu.
        /// </summary>
        static DiscoveryPageModel OpenDiscovery(AppHarness h)
        {
            h.PageModel<HomePageModel>().AddThermostatCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.CurrentPage is DiscoveryPage));
            return h.PageModel<DiscoveryPageModel>();
        }

        /// <summary>
        /// Null when the top popup is not a Popup or there is none.
        /// </summary>
        static string PopupText(AppHarness h) => (h.TopPopup as Popup)?.Text;

        /// <summary>Taps the option of the top popup (a Picker) that shows this text.</summary>
        static void Tap(AppHarness h, string text)
        {
            // First throws when no button has this text, which fails the test at once.
            var button = AppHarness.Descendants(h.TopPopup).OfType<Button>().First(b => b.Text == text);
            ((IButtonController)button).SendClicked();
        }

        /// <summary>A discovery reply as a thermostat sends it, to the port the app listens on.</summary>
        static void Reply(AppHarness h, string line)
        {
            // Port 0 lets the system pick a free local port to send from. Only the destination
            // port matters to the app.
            using var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            var bytes = Encoding.UTF8.GetBytes(line);
            // The reply is a UTF-8 line of tab-separated fields, as the tests below write them: a
            // GWTHERMOICE2 prefix, 1, the MAC, the name, the device identifier and, if given, an
            // installation name.
            udp.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Loopback, h.ThermostatReplyPort));
        }

        [Fact]
        public void DiscoveryListsTheThermostatThatAnswers()
        {
            using var h = Home();
            // The started thermostat answers the app's discovery broadcasts by itself, so no Reply
            // call is needed.
            h.StartThermostat(new ThermostatDevice { Mac = "AA:BB:CC:00:00:31", Name = "TI-1", DeviceIdentifier = "DEV31" });
            var model = OpenDiscovery(h);
            // Matched on both the name and the MAC the thermostat gave.
            Assert.True(h.RunUntil(() => model.ThermostatsAdd.Any(t => t.Name == "TI-1" && t.MacAddress == "AA:BB:CC:00:00:31"), Discovery));
            Assert.False(model.ThermostatsAddNotFoundViewIsVisible);
        }

        [Fact]
        public void RepliesAreSortedSearchedAndIgnoredInBackground()
        {
            using var h = Home();
            var model = OpenDiscovery(h);
            var discovered = FreshIOC.Container.Resolve<IDiscoveryService>().DiscoveredThermostats;
            // the listener is up once the first broadcast is planned; a reply with too few fields is ignored
            Reply(h, "GWTHERMOICE2\t1\tAA:00:00:00:00:09\tShort");
            Reply(h, "GWTHERMOICE2\t1\tAA:00:00:00:00:01\tNuovo 1\tNEW1");
            // Only the complete reply was kept.
            Assert.True(h.RunUntil(() => discovered.Count == 1));
            // the same MAC again replaces the first reply
            Reply(h, "GWTHERMOICE2\t1\tAA:00:00:00:00:01\tNuovo A\tNEW1");
            Reply(h, "GWTHERMOICE2\t1\tAA:00:00:00:00:02\tSoggiorno\tTI2-0011\tCasa Rossi");   // already in her installation
            Reply(h, "GWTHERMOICE2\t1\tAA:00:00:00:00:03\tNascosto\tHID3\tCasa Rossi");        // her admin installation, not in it: addable
            Reply(h, "GWTHERMOICE2\t1\tAA:00:00:00:00:04\tOpen space 2\tOFF4\tUfficio");      // she is not its admin
            Reply(h, "GWTHERMOICE2\t1\tAA:00:00:00:00:05\tAltro\tOTH5\tCasa Bianchi");        // not hers
            // Three outcomes: one thermostat already associated, a non-empty label for those the
            // user may not add, and two addable ones.
            Assert.True(h.RunUntil(() => model.ThermostatsAlreadyAssociated.Count == 1 && model.NotAllowedLabelText != "" && model.ThermostatsAdd.Count == 2));
            // The names are sorted before comparing, so the list's own order is not part of the
            // check.
            Assert.Equal(new[] { "Nascosto", "Nuovo A" }, model.ThermostatsAdd.Select(t => t.Name).OrderBy(n => n));
            Assert.Single(discovered, t => t.MacAddress == "AA:00:00:00:00:01");
            Assert.DoesNotContain(discovered, t => t.MacAddress == "AA:00:00:00:00:09");
            Assert.Equal("TI2-0011", model.ThermostatsAlreadyAssociated[0].DeviceIdentifier);
            Assert.True(model.ThermostatInInstallationsLabelIsVisible);
            // Two thermostats are not allowed: the one in an installation she doesn't administer
            // and the one in an installation not hers. That gives the plural text with 2.
            Assert.Equal(string.Format(AppLocalizations.discovery_page_thermostats_not_allowed_multiple, 2), model.NotAllowedLabelText);

            // The lower-case "nuo" finds "Nuovo A", so the search ignores case.
            model.SearchEntryText = "nuo";
            Assert.Equal("Nuovo A", Assert.Single(model.ThermostatsAdd).Name);
            // the next round's replies keep the search
            Reply(h, "GWTHERMOICE2\t1\tAA:00:00:00:00:03\tNascosto\tHID3\tCasa Rossi");
            // The repeated MAC ends up last in the discovered list, which shows this reply was
            // handled.
            Assert.True(h.RunUntil(() => discovered.Last().MacAddress == "AA:00:00:00:00:03"));
            // The repeated reply redoes the list, and the search still filters it.
            Assert.Equal("Nuovo A", Assert.Single(model.ThermostatsAdd).Name);
            model.SearchEntryText = "";
            Assert.Equal(2, model.ThermostatsAdd.Count);

            // in background discovery stops: what it found is dropped and later replies are not heard
            h.Instrumentation.CallActivityOnStop(h.Activity);
            // 200 ms is enough for the stop to clear the discovered list.
            h.Pump(TimeSpan.FromMilliseconds(200));
            Assert.Empty(discovered);
            Reply(h, "GWTHERMOICE2\t1\tAA:00:00:00:00:06\tTardivo\tLATE6");
            // The 500 ms pause gives a late reply time to arrive. Nothing was kept, so nothing
            // listens any more.
            h.Pump(TimeSpan.FromMilliseconds(500));
            Assert.Empty(discovered);
            Assert.DoesNotContain(model.ThermostatsAdd, t => t.Name == "Tardivo");
        }

        /// <summary>Opens Discovery, lets one new thermostat answer and taps it (the name view).</summary>
        static DiscoveryPageModel PickNewThermostat(AppHarness h, string mac)
        {
            var model = OpenDiscovery(h);
            // The name is always ThermoICE, and the identifier is "ID-" followed by the MAC.
            Reply(h, $"GWTHERMOICE2\t1\t{mac}\tThermoICE\tID-{mac}");
            Assert.True(h.RunUntil(() => model.ThermostatsAdd.Count == 1));
            // The pause keeps the tap outside the carousel's 0.5 s window.
            h.Pump(Pause);
            model.SelectedThermostatCommand.Execute(model.ThermostatsAdd[0]);
            // Tapping a thermostat opens the name view at position 1.
            Assert.Equal(1, model.CarouselPosition);
            return model;
        }

        static JsonObject StoredThermostat(AppHarness h, string mac)
        {
            // The store keeps MACs in lower case, so the upper-case MACs the tests use are lowered
            // before comparing.
            lock (h.Store) return h.Store.Thermostats.FirstOrDefault(t => (string)t["macAddress"] == mac.ToLowerInvariant());
        }

        [Fact]
        public void AddToAnExistingInstallationWithItsBaseUsers()
        {
            const string mac = "AA:00:00:00:00:32";
            using var h = Home();
            var model = PickNewThermostat(h, mac);
            Assert.Equal("ThermoICE", model.ThermostatNameEntryText);
            model.ThermostatNameEntryText = "";
            // An empty name disables Done.
            Assert.False(model.DonePageButtonIsEnabled);
            model.ThermostatNameEntryText = "Studio";
            model.DonePageButtonCommand.Execute(null);
            // Done on the name view leads to the installations list at position 2.
            Assert.Equal(2, model.CarouselPosition);
            // Casa Rossi has a base user (Bruno): the users view comes first
            model.SelectedInstallationCommand.Execute(model.Installations.Single(i => i.Name == "Casa Rossi"));
            Assert.Equal(4, model.CarouselPosition);
            var bruno = Assert.Single(model.Users);
            Assert.Equal("bruno@example.test", bruno.Email);
            model.SelectedUserCommand.Execute(bruno);
            model.DonePageButtonCommand.Execute(null);
            // The confirmation names the thermostat and the installation it joined.
            Assert.True(h.RunUntil(() => PopupText(h) == string.Format(AppLocalizations.discovery_page_thermostat_create_message, "Studio", "Casa Rossi")));
            // Answered with false, as AnswerOk does for messages.
            h.AnswerPopup(false);
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));
            var stored = StoredThermostat(h, mac);
            // The stored thermostat is in installation 1, the seeded first installation. The
            // creator is superuser and the chosen base user is enduser.
            Assert.Equal(1, (int)stored["installationId"]);
            Assert.Equal("Studio", (string)stored["name"]);
            Assert.Equal("superuser", (string)stored["roles"]["anna@example.test"]);
            Assert.Equal("enduser", (string)stored["roles"]["bruno@example.test"]);
            Assert.Contains(FreshIOC.Container.Resolve<IDataService>().Installations.Single(i => i.Name == "Casa Rossi").Thermostats, t => t.Name == "Studio");
            // one association request, with the users
            lock (h.Requests) Assert.Single(h.Requests, u => Uri.UnescapeDataString(u.AbsolutePath).EndsWith("installations/1/thermoice/" + mac));
        }

        [Fact]
        public void NameMustBeNewInTheInstallationAndOtherAdminsAreAdded()
        {
            const string mac = "AA:00:00:00:00:33";
            using var h = AppHarness.Start(user: "anna@example.test", seed: store =>
            {
                // Carla administers Casa Rossi too
                store.Users.Add(new JsonObject { ["id"] = 3, ["username"] = "carla@example.test", ["password"] = "carla-pass", ["canChangePassword"] = true, ["language"] = "it",
                    ["profile"] = new JsonObject { ["firstName"] = "Carla", ["lastName"] = "Verdi", ["email"] = "carla@example.test" } });
                // Every thermostat of installation 1 gets the second administrator as superuser.
                foreach (var t in store.ThermostatsIn(1)) t["roles"]["carla@example.test"] = "superuser";
                // Camera moves to a new installation "Baita": Anna and Carla administer it, no base user
                var baita = store.Installations[0].DeepClone().AsObject();
                baita["id"] = 3; baita["installationName"] = "Baita";
                store.Installations.Add(baita);
                store.Thermostat("f4:0f:24:3a:c3:a1")["installationId"] = 3;
            });
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));
            var model = PickNewThermostat(h, mac);
            // A name that installation 1 already uses.
            model.ThermostatNameEntryText = "Soggiorno";
            model.DonePageButtonCommand.Execute(null);
            model.SelectedInstallationCommand.Execute(model.Installations.Single(i => i.Name == "Casa Rossi"));
            // With one other administrator, the label takes its single form.
            Assert.Equal(AppLocalizations.discovery_page_users_selection_admin_single, model.AdministrationUsersLabelText);
            model.DonePageButtonCommand.Execute(null);
            // The name is refused only after Done, and nothing reaches the store.
            Assert.True(h.RunUntil(() => PopupText(h) == AppLocalizations.discovery_page_thermostat_already_used_name_error_message));
            Assert.Null(StoredThermostat(h, mac));
            h.AnswerPopup(false);
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));

            // The second try starts again from Home with the same MAC.
            model = PickNewThermostat(h, mac);
            model.ThermostatNameEntryText = "Studio";
            model.DonePageButtonCommand.Execute(null);
            model.SelectedInstallationCommand.Execute(model.Installations.Single(i => i.Name == "Casa Rossi"));
            model.DonePageButtonCommand.Execute(null);
            // The other administrator is added as superuser without being chosen. No base user is
            // chosen, so none is added.
            Assert.True(h.RunUntil(() => StoredThermostat(h, mac)?["roles"]?["carla@example.test"] != null));
            Assert.Equal("superuser", (string)StoredThermostat(h, mac)["roles"]["carla@example.test"]);
            Assert.Null(StoredThermostat(h, mac)["roles"]["bruno@example.test"]);

            // The confirmation comes after the store is updated.
            Assert.True(h.RunUntil(() => PopupText(h) == string.Format(AppLocalizations.discovery_page_thermostat_create_message, "Studio", "Casa Rossi")));
            h.AnswerPopup(false);
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));
            // in Baita the refusal leaves the installations view: back, another name, Baita again
            model = PickNewThermostat(h, "AA:00:00:00:00:35");
            model.ThermostatNameEntryText = "Camera";
            model.DonePageButtonCommand.Execute(null);
            // Baita has no base user, so choosing it sends the request at once, with no users view
            // or Done. The same step, with a free name, stores the thermostat at 638.
            model.SelectedInstallationCommand.Execute(model.Installations.Single(i => i.Name == "Baita"));
            Assert.True(h.RunUntil(() => PopupText(h) == AppLocalizations.discovery_page_thermostat_already_used_name_error_message));
            h.AnswerPopup(false);
            // After the refusal the test goes back one view to the name and changes it.
            model.PreviousPageButtonCommand.Execute(null);
            model.ThermostatNameEntryText = "Cucina";
            model.DonePageButtonCommand.Execute(null);
            model.SelectedInstallationCommand.Execute(model.Installations.Single(i => i.Name == "Baita"));
            Assert.True(h.RunUntil(() => (string)StoredThermostat(h, "AA:00:00:00:00:35")?["roles"]?["carla@example.test"] == "superuser"));
            // The thermostat lands in the seeded installation 3.
            Assert.Equal(3, (int)StoredThermostat(h, "AA:00:00:00:00:35")["installationId"]);
        }

        [Fact]
        public void CreateAnInstallationWithTheThermostatAndItsTimeZone()
        {
            const string mac = "AA:00:00:00:00:34";
            using var h = Home();
            var model = PickNewThermostat(h, mac);
            var page = (DiscoveryPage)h.CurrentPage;
            h.Pump(Pause);
            // The page's own button is tapped on the name view, as a user would.
            AppHarness.Tap(page.DonePageButton);
            // the phone is in Paris: the new installation's map centres on it
            Environment.SetEnvironmentVariable("JV_LATITUDE", "48.85");
            Environment.SetEnvironmentVariable("JV_LONGITUDE", "2.35");
            h.Pump(Pause);
            h.Tap(AppLocalizations.discovery_page_installation_selection_new_installation);
            // The wait's result is kept so the variables are cleared before the assert. A failed
            // wait therefore doesn't leave the location set for other tests.
            var centred = h.RunUntil(() => model.LocationMapCameraPosition?.Target.Equals(new Position(48.85, 2.35)) == true);
            Environment.SetEnvironmentVariable("JV_LATITUDE", null);
            Environment.SetEnvironmentVariable("JV_LONGITUDE", null);
            Assert.True(centred);
            var creation = AppHarness.Descendants(page).OfType<InstallationCreationView>().Single();
            // The name goes into the creation view's only ValidableEntry, on its inner entry.
            AppHarness.Descendants(creation).OfType<ValidableEntry>().Single().ExtendedEntry.Text = "Parigi";
            AppHarness.Tap(page.DonePageButton);
            // The thermostat keeps its default name, ThermoICE, in the confirmation.
            Assert.True(h.RunUntil(() => PopupText(h) == string.Format(AppLocalizations.discovery_page_installation_and_thermostat_create_message, "Parigi", "ThermoICE")));
            h.AnswerPopup(false);
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));
            Assert.Contains(h.PageModel<HomePageModel>().Installations, i => i.Name == "Parigi");
            JsonObject installation;
            lock (h.Store) installation = h.Store.Installations.Single(i => (string)i["installationName"] == "Parigi");
            // The new installation at the Paris position is stored with the Europe/Paris time zone
            // and holds the thermostat.
            Assert.Equal("Europe/Paris", (string)installation["timezone"]);
            Assert.Equal((int)installation["id"], (int)StoredThermostat(h, mac)["installationId"]);
        }

        [Fact]
        public void InstallationNameOfAnExistingOneIsRefused()
        {
            const string mac = "AA:00:00:00:00:35";
            using var h = Home();
            var model = PickNewThermostat(h, mac);
            // Done on the name view keeps the default name.
            model.DonePageButtonCommand.Execute(null);
            model.AddInstallationCommand.Execute(null);
            // The camera position is set on the model directly as the new installation's place.
            model.LocationMapCameraPosition = new CameraPosition(new Position(45.46, 9.19), 15);
            model.InstallationNameEntryText = "Casa Rossi";
            model.DonePageButtonCommand.Execute(null);
            Assert.True(h.RunUntil(() => PopupText(h) == AppLocalizations.discovery_page_add_new_installation_same_name));
            // The duplicate name leaves the two seeded installations alone and stores no
            // thermostat.
            lock (h.Store) Assert.Equal(2, h.Store.Installations.Count);
            Assert.Null(StoredThermostat(h, mac));
        }

        /// <summary>The stand-in phone's Wi-Fi: the home network and the thermostat's access point in range, on "Home" or on none.</summary>
        sealed class Wifi : IDisposable
        {
            /// <summary>
            /// Field initialisers run before the constructor body, so these fields keep the values
            /// from before this instance changed them. Dispose puts those values back.
            /// </summary>
            readonly System.Collections.Generic.List<Android.Net.Wifi.ScanResult> _networks = Android.Net.Wifi.WifiManager.NetworksInRange;
            readonly string _connected = Android.Net.Wifi.WifiManager.ConnectedSsid;

            public Wifi(string connected)
            {
                // Two networks are in range: the home network with WPA2, and the thermostat's open
                // access point named with the GWTHERMOICE2 prefix.
                Android.Net.Wifi.WifiManager.NetworksInRange = new System.Collections.Generic.List<Android.Net.Wifi.ScanResult>
                {
                    new Android.Net.Wifi.ScanResult { Ssid = "Home", Bssid = "aa:bb:cc:dd:ee:ff", Capabilities = "[WPA2-PSK-CCMP][ESS]" },
                    new Android.Net.Wifi.ScanResult { Ssid = "GWTHERMOICE2_1234", Bssid = "11:22:33:44:55:66", Capabilities = "[ESS]" }
                };
                // null means the phone is on no network.
                Android.Net.Wifi.WifiManager.ConnectedSsid = connected;
            }

            public void Dispose()
            {
                Android.Net.Wifi.WifiManager.NetworksInRange = _networks;
                Android.Net.Wifi.WifiManager.ConnectedSsid = _connected;
            }
        }

        /// <summary>Home menu, "new thermostat", then the setup method with this text.</summary>
        static void ChooseSetupMethod(AppHarness h, string method)
        {
            h.PageModel<HomePageModel>().MenuCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.TopPopup is Picker));
            Tap(h, AppLocalizations.main_menu_new_thermostat);
            // The wait ends when the next picker lists the method, so the tap below is not made on
            // the first menu.
            Assert.True(h.RunUntil(() => h.TopPopup is Picker p && p.LowerOptions.Contains(method)));
            Tap(h, method);
        }

        static void AnswerOk(AppHarness h, string text)
        {
            // If the wait fails, the message shows the text that was actually on top.
            Assert.True(h.RunUntil(() => PopupText(h) == text), PopupText(h));
            h.AnswerPopup(false);
        }

        [Fact]
        public void SetupMethodsAndEspTouchNeedsWifi()
        {
            using var h = Home();
            using var wifi = new Wifi(connected: null);
            // The WPS method only shows its message and opens no page.
            ChooseSetupMethod(h, AppLocalizations.configuration_thermostat_page_config_wps);
            AnswerOk(h, AppLocalizations.configuration_thermostat_page_config_wps_popup_message);
            ChooseSetupMethod(h, AppLocalizations.configuration_thermostat_page_config_esp_touch);
            // With no Wi-Fi, ESPTouch stops at a message, and Home stays current.
            AnswerOk(h, AppLocalizations.configuration_esp_touch_not_wifi_connected);
            Assert.IsType<HomePage>(h.CurrentPage);
            Android.Net.Wifi.WifiManager.ConnectedSsid = "Home";
            ChooseSetupMethod(h, AppLocalizations.configuration_thermostat_page_config_esp_touch);
            AnswerOk(h, AppLocalizations.configuration_thermostat_page_config_esp_touch_popup_message);
            Assert.True(h.RunUntil(() => h.CurrentPage is ESPTouchPage));
        }

        static AccessPointPageModel OpenAccessPointSetup(AppHarness h)
        {
            ChooseSetupMethod(h, AppLocalizations.configuration_thermostat_page_config_wifi);
            AnswerOk(h, AppLocalizations.configuration_thermostat_page_config_wifi_popup_message);
            Assert.True(h.RunUntil(() => h.CurrentPage is AccessPointPage));
            return h.PageModel<AccessPointPageModel>();
        }

        /// <summary>Home network with its password, then the thermostat's name: the access-point list (view 3).</summary>
        static void FillWifiAndName(AppHarness h, AccessPointPageModel model, string name)
        {
            Assert.True(h.RunUntil(() => model.WiFiNetworks.Any(n => n.SSID == "Home")));
            model.SelectedWiFiCommand.Execute(model.WiFiNetworks.First(n => n.SSID == "Home"));
            Assert.Equal(1, model.CarouselPosition);
            // The security mode comes from the network's WPA2-PSK capabilities.
            Assert.Equal(WiFiSecurityMode.WPA_WPA2, model.WiFiSecurityModeSelectedItem);
            model.WiFiPasswordEntryText = "segreto";
            model.DonePageButtonCommand.Execute(null);
            model.ThermostatNameEntryText = name;
            model.DonePageButtonCommand.Execute(null);
            // After the password and then the name, the carousel is at 3, the access-point list.
            Assert.Equal(3, model.CarouselPosition);
            // Only the thermostat's own access point is listed there, not the home network.
            Assert.True(h.RunUntil(() => model.WiFiNetworks.Count == 1 && model.WiFiNetworks[0].SSID == "GWTHERMOICE2_1234"));
        }

        [Fact]
        public void AccessPointSetupSendsTheLineAndOpensDiscovery()
        {
            using var h = Home();
            using var wifi = new Wifi(connected: "Home");
            // The returned device records the configuration line it received and the network it
            // joined.
            var device = h.StartThermostat(new ThermostatDevice { Mac = "AA:BB:CC:00:00:35" });
            var model = OpenAccessPointSetup(h);
            FillWifiAndName(h, model, "Studio");
            model.SelectedThermoIceWiFiCommand.Execute(model.WiFiNetworks[0]);
            Assert.True(h.RunUntil(() => PopupText(h) == AppLocalizations.configuration_thermostat_page_config_wifi_success));
            // SSID, passphrase, security mode, static IP flag, IP, gateway, subnet mask, DNS 1, DNS 2, thermostat name
            Assert.Equal("GWTHERMOICE2\tHome\tsegreto\t2\t0\t\t\t\t\t\tStudio", device.LastConfiguration);
            Assert.Equal("Home", device.Ssid);
            h.AnswerPopup(false);
            Assert.True(h.RunUntil(() => h.CurrentPage is DiscoveryPage));
            // the thermostat now answers discovery with the name it was given
            var discovery = h.PageModel<DiscoveryPageModel>();
            // The thermostat joined the home network and now answers discovery under its new name.
            Assert.True(h.RunUntil(() => discovery.ThermostatsAdd.Any(t => t.Name == "Studio"), Discovery));
        }

        [Fact]
        public void WifiFormChecksAndConnectionErrors()
        {
            using var h = Home();
            using var wifi = new Wifi(connected: "Home");
            var model = OpenAccessPointSetup(h);
            model.AddManualSsidCommand.Execute(null);
            model.WiFiSSIDEntryText = "";
            Assert.False(model.DonePageButtonIsEnabled);
            model.WiFiSSIDEntryText = "Ospiti";
            // Ospiti is open by default, so no password is needed.
            Assert.True(model.DonePageButtonIsEnabled);                 // open network: no password needed
            model.WiFiSecurityModeSelectedItem = WiFiSecurityMode.WEP;
            // WEP needs a password, so Done turns off until one is given.
            Assert.False(model.DonePageButtonIsEnabled);
            model.WiFiPasswordEntryText = "chiave";
            Assert.True(model.DonePageButtonIsEnabled);
            model.PreviousPageButtonCommand.Execute(null);
            Assert.Equal(0, model.CarouselPosition);

            FillWifiAndName(h, model, "Studio");
            // an access point the phone cannot join
            model.SelectedThermoIceWiFiCommand.Execute(new WiFiNetwork { SSID = "GWTHERMOICE2_9999", BSSID = "11:22:33:44:55:99" });
            AnswerOk(h, AppLocalizations.configuration_thermostat_page_config_wifi_connection_error);
            // joined, but nothing takes the configuration on the thermostat's port
            model.SelectedThermoIceWiFiCommand.Execute(model.WiFiNetworks[0]);
            // The phone joined the listed access point, but no thermostat was started, so nothing
            // received the line.
            AnswerOk(h, AppLocalizations.configuration_thermostat_page_config_wifi_connection_error_1);
            Assert.IsType<AccessPointPage>(h.CurrentPage);
        }

        [Fact]
        public void EspTouchReturnsTheThermostatAddress()
        {
            using var h = Home();
            using var wifi = new Wifi(connected: "Home");
            ChooseSetupMethod(h, AppLocalizations.configuration_thermostat_page_config_esp_touch);
            AnswerOk(h, AppLocalizations.configuration_thermostat_page_config_esp_touch_popup_message);
            Assert.True(h.RunUntil(() => h.CurrentPage is ESPTouchPage));
            var model = h.PageModel<ESPTouchPageModel>();
            // Done stays off until a Wi-Fi password is entered.
            Assert.False(model.DonePageButtonIsEnabled);
            model.WiFiPasswordEntryText = "segreto";
            Assert.True(model.DonePageButtonIsEnabled);
            // no thermostat in smart-config mode answers
            model.DonePageButtonCommand.Execute(null);
            // With no thermostat started, the attempt ends in the failure message.
            AnswerOk(h, AppLocalizations.esp_touch_page_popup_failure_message);
            var device = h.StartThermostat(new ThermostatDevice { Mac = "AA:BB:CC:00:00:36" });
            model.DonePageButtonCommand.Execute(null);
            // Once a thermostat is started, success reports its address, 127.0.0.1. It joins the
            // phone's network, and Discovery opens.
            AnswerOk(h, string.Format(AppLocalizations.esp_touch_page_popup_success_message, "127.0.0.1"));
            Assert.Equal("Home", device.Ssid);
            Assert.True(h.RunUntil(() => h.CurrentPage is DiscoveryPage));
        }
    }
}
