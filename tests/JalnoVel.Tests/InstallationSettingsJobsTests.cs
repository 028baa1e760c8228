// Installation settings from the app's start (Home header → installation settings), through the
// page model's commands as the page binds them, popups answered on PopupNavigation's stack, results checked in the app and
// in the backend stand-in.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using JalnoVel.CustomViews;
using JalnoVel.PageModels;
using JalnoVel.PageModels.InstallationSettingsPageModels;
using JalnoVel.Pages;
using JalnoVel.Pages.InstallationSettingsPages;
using JalnoVel.Pages.Popups;
using JalnoVel.Resources;
using Plugin.Geofence;
using Xamarin.Forms;
using Xunit;

namespace JalnoVel.Tests
{
    public class InstallationSettingsJobsTests
    {
        /// <summary>
        /// Soggiorno and Camera belong to the installation at carousel position 0 ("Casa Rossi"),
        /// OpenSpace to the one at position 1 ("Ufficio"); the tests below open settings and leave
        /// installations by these positions.
        /// </summary>
        const string Soggiorno = "f4:0f:24:3a:c3:a0", Camera = "f4:0f:24:3a:c3:a1", OpenSpace = "f4:0f:24:3a:c3:b0";
        /// <summary>
        /// Anna is the signed-in user in every test here and Bruno is already known to the store;
        /// Carla, Dario and Elena are users only once AddInvitees has seeded them.
        /// </summary>
        const string Anna = "anna@example.test", Bruno = "bruno@example.test", Carla = "carla@example.test", Dario = "dario@example.test", Elena = "elena@example.test";

        /// <summary>Home → the header's gear of the installation at that carousel position (admin) → its settings with the users loaded.</summary>
        static InstallationSettingsPageModel OpenInstallationSettings(AppHarness h, int position = 0)
        {
            // Both waits also require the HUD to be hidden, so no earlier call is still running
            // when the header command fires; UserList.Count > 0 means the installation's users
            // have arrived before the page model is handed back.
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage && !Steps.HudShown));
            var home = h.PageModel<HomePageModel>();
            home.InstallationsCarouselPosition = position;
            home.UserActionHeaderCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.CurrentPage is InstallationSettingsPage && !Steps.HudShown && h.PageModel<InstallationSettingsPageModel>().UserList.Count > 0));
            return h.PageModel<InstallationSettingsPageModel>();
        }

        static string Role(AppHarness h, string mac, string user)
        {
            lock (h.Store) return (string)h.Store.Thermostat(mac)["roles"][user];
        }

        /// <summary>
        /// Used as a seed: each invitee is a deep clone of Users[1], so it has the same JSON shape,
        /// with its own id, username, first name and e-mail. The id is taken before Add, so ids
        /// keep rising: with two users stored, Carla gets 3, Dario 4 and Elena 5.
        /// </summary>
        static void AddInvitees(Store store)
        {
            foreach (var email in new[] { Carla, Dario, Elena })
            {
                var user = store.Users[1].DeepClone().AsObject();
                user["id"] = store.Users.Count + 1;
                user["username"] = email;
                // The first name is the e-mail, which lets the tests find the new row by Name ==
                // e-mail.
                user["profile"]["firstName"] = email;
                user["profile"]["email"] = email;
                store.Users.Add(user);
            }
        }

        /// <summary>Add user: the e-mail, the role (0 user, 1 administrator) and the thermostats ticked; Done, confirm, back on the settings.</summary>
        static void Invite(AppHarness h, InstallationSettingsPageModel settings, string email, int role, params string[] macs)
        {
            // Each mac is tapped once to tick it; the Done button must already be enabled, and the
            // wait at the end brings the settings back to the users list with no call running, so
            // Invite can be called again in the same visit.
            settings.AddUserButtonCommand.Execute(null);
            settings.NewUserEmailEntryText = email;
            settings.NewUserRoleSelected = role;
            foreach (var mac in macs)
                settings.AddUserThermostatCellTapCommand.Execute(settings.AllThermostatsList.Single(t => t.MacAddress == mac));
            Assert.True(settings.DonePageButtonIsEnabled);
            settings.DonePageButtonCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.TopPopup is Popup));
            h.AnswerPopup(true);
            Assert.True(h.RunUntil(() => settings.CarouselPosition == InstallationSetupPosition.AssociatedThermostats && !Steps.HudShown));
        }

        [Fact]
        public void AdminGrantsAdminToAnEndUserThenDeletesHim()
        {
            // The seed gives Bruno an end-user role on Camera as well, so he starts with two
            // thermostats and one can be unticked.
            using var h = AppHarness.Start(user: Anna, seed: store => store.Thermostat(Camera)["roles"][Bruno] = "enduser");
            var settings = OpenInstallationSettings(h);
            var bruno = settings.UserList.Single(u => u.Email == Bruno);
            // his thermostat list: untick Camera and confirm → he keeps only Soggiorno, at the backend and in his row
            settings.UserCellTapCommand.Execute(bruno);
            Steps.TapOption(h, AppLocalizations.installation_settings_page_settings_menu_thermostat_list);
            // This command toggles Camera in Bruno's list, which was ticked, so confirming leaves
            // him with Soggiorno only.
            settings.UserThermostatSelectedCommand.Execute(settings.AllThermostatsList.Single(t => t.MacAddress == Camera));
            settings.DonePageButtonCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.TopPopup is Popup));
            h.AnswerPopup(true);
            Assert.True(h.RunUntil(() => Role(h, Camera, Bruno) == null && !Steps.HudShown));
            Assert.Equal("enduser", Role(h, Soggiorno, Bruno));
            // The row is looked up again after each save so the asserts read the list's current
            // entry for Bruno.
            bruno = settings.UserList.Single(u => u.Email == Bruno);
            Assert.Single(bruno.ThermostatsForInstallation(settings.Installation));
            settings.UserCellTapCommand.Execute(bruno);
            Steps.TapOption(h, AppLocalizations.installation_settings_page_settings_menu_grant_admin);
            Assert.True(h.RunUntil(() => h.TopPopup is Popup));
            h.AnswerPopup(true);
            // Granting admin makes him superuser on both thermostats, Camera included, even though
            // he had just lost it.
            Assert.True(h.RunUntil(() => Role(h, Camera, Bruno) == "superuser" && !Steps.HudShown));
            Assert.Equal("superuser", Role(h, Soggiorno, Bruno));
            bruno = settings.UserList.Single(u => u.Email == Bruno);
            Assert.Equal(Models.Enum.UserRole.Administrator, bruno.RoleForInstallation(settings.Installation));
            // an admin's picker offers revoke and delete
            settings.UserCellTapCommand.Execute(bruno);
            // The delete option's text carries the user's full name, so the option is matched with
            // the same formatted string.
            Steps.TapOption(h, string.Format(AppLocalizations.installation_settings_page_settings_menu_delete_user, bruno.FullName));
            Assert.True(h.RunUntil(() => h.TopPopup is Popup));
            h.AnswerPopup(true);
            Assert.True(h.RunUntil(() => settings.UserList.All(u => u.Email != Bruno) && !Steps.HudShown));
            Assert.Null(Role(h, Soggiorno, Bruno));
            Assert.Null(Role(h, Camera, Bruno));
        }

        [Fact]
        public void InvitedUserGetsTheSelectedThermostat()
        {
            using var h = AppHarness.Start(user: Anna, seed: AddInvitees);
            var settings = OpenInstallationSettings(h);
            Invite(h, settings, Carla, 0, Camera);
            Assert.Contains(settings.UserList, u => u.Name == Carla); // the new user is listed under the e-mail given
            Assert.Equal("enduser", Role(h, Camera, Carla));
            Assert.Null(Role(h, Soggiorno, Carla));
            // an administrator (no thermostat list shown) gets every thermostat
            Invite(h, settings, Dario, 1);
            // Role 1 ticks nothing, yet the backend ends up with superuser on both of the
            // installation's thermostats.
            Assert.Equal("superuser", Role(h, Soggiorno, Dario));
            Assert.Equal("superuser", Role(h, Camera, Dario));
            // a second invite in the same visit starts with nothing ticked
            Invite(h, settings, Elena, 0, Soggiorno);
            Assert.Equal("enduser", Role(h, Soggiorno, Elena));
            Assert.Null(Role(h, Camera, Elena));
            Assert.Single(settings.UserList.Single(u => u.Name == Elena).ThermostatsForInstallation(settings.Installation));
        }

        [Fact]
        public void DoneNeedsAValidEmailAndAThermostatOrAdminRoleAndAnUnknownEmailShowsCode666()
        {
            using var h = AppHarness.Start(user: Anna);
            var settings = OpenInstallationSettings(h);
            settings.AddUserButtonCommand.Execute(null);
            // Each value lacks a part of a valid address (the "@", the domain, has a space, or the
            // local part); the value is passed as the assert's message so a failure names it.
            foreach (var invalid in new[] { "nobody", "nobody@", "no body@example.test", "@example.test" })
            {
                settings.NewUserEmailEntryText = invalid;
                Assert.False(settings.DonePageButtonIsEnabled, invalid);
            }
            settings.NewUserEmailEntryText = "nobody@example.test";
            // A well-formed e-mail alone is not enough for role 0; either role 1 or at least one
            // ticked thermostat enables Done.
            Assert.False(settings.DonePageButtonIsEnabled); // base role, no thermostat
            settings.NewUserRoleSelected = 1;
            Assert.True(settings.DonePageButtonIsEnabled); // an admin gets them all
            settings.NewUserRoleSelected = 0;
            settings.AddUserThermostatCellTapCommand.Execute(settings.AllThermostatsList.First());
            Assert.True(settings.DonePageButtonIsEnabled);
            settings.DonePageButtonCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.TopPopup is Popup));
            h.AnswerPopup(true);
            // the app retries a refused request three times (2 + 4 + 8 s) before it shows the error
            Assert.True(h.RunUntil(() => h.Alerts.Any(a => a.Contains("666")), System.TimeSpan.FromSeconds(30)), string.Join(";", h.Alerts));
            // The refused invite adds no row for the unknown e-mail.
            Assert.DoesNotContain(settings.UserList, u => u.Name == "nobody@example.test");
        }

        [Fact]
        public void RenamedInstallationIsSavedAndShownOnHome()
        {
            using var h = AppHarness.Start(user: Anna);
            var settings = OpenInstallationSettings(h);
            settings.EditInstallationNameCommand.Execute(null);
            settings.InstallationNameEntryText = "Casa Bianchi";
            settings.DonePageButtonCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.TopPopup is Popup));
            h.AnswerPopup(true);
            Assert.True(h.RunUntil(() => settings.CarouselPosition == InstallationSetupPosition.AssociatedThermostats && !Steps.HudShown));
            // Installation id 1 is the one at carousel position 0, the same record the geofence
            // tests read.
            lock (h.Store) Assert.Equal("Casa Bianchi", (string)h.Store.Installations.Single(i => (int)i["id"] == 1)["installationName"]);
            settings.ClosePageButtonCommand.Execute(null);
            // Closing the settings must bring the new name into Home's header, not just into the
            // backend.
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage && h.PageModel<HomePageModel>().HeaderBarTitleText == "Casa Bianchi"));
        }

        /// <summary>
        /// True only when the element and every VisualElement above it are visible; a null parent
        /// ends the walk with true and non-visual elements are passed over. A visible slider inside
        /// a hidden layout gives false.
        /// </summary>
        static bool Shown(Element element) => element == null || (!(element is VisualElement v) || v.IsVisible) && Shown(element.Parent);

        [Fact]
        public void NewLocationAndRadiusAreSavedAndTheMonitoredRegionIsRecreated()
        {
            // this phone follows Soggiorno (enabled at the backend before Home checks the monitored regions)
            using var h = AppHarness.Start(user: Anna, seed: store => store.Thermostat(Soggiorno)["smartphones"].AsArray().Add(new JsonObject { ["smartphone_Id"] = "phone-1", ["localizationEnabled"] = true }));
            // The cache holds the same id as the seeded smartphone record, so the app treats this
            // device as the phone following Soggiorno.
            Steps.Cache.InstallationUuid = "phone-1";
            var settings = OpenInstallationSettings(h);
            // A region for Soggiorno is already monitored before the change; the checks at the end
            // prove it is replaced with the new centre and radius.
            CrossGeofence.Current.StartMonitoring(new GeofenceCircularRegion(Soggiorno, 45.4642, 9.19, 200));
            settings.GeofencingCommand.Execute(null);
            Assert.True(h.RunUntil(() => settings.GeofencingRadius == 200));
            h.Pump(TimeSpan.FromSeconds(0.5)); // the map takes one new position each half second
            // search an address and pick it: the map goes there, the list closes and the radius slider is back
            var search = AppHarness.Descendants(h.CurrentPage).OfType<SearchTextFieldView>().Single();
            search.SearchIconCommand.Execute(true);
            AppHarness.Descendants(search).OfType<Entry>().Single().Text = "Torino";
            // The search for "Torino" must yield exactly one place, which is the one picked next.
            Assert.True(h.RunUntil(() => settings.PlacesListIsVisible && settings.PlacesItemsList?.Count == 1));
            settings.SelectedPlaceCommand.Execute(settings.PlacesItemsList[0]);
            // The radius slider is told apart from other sliders by its Maximum of 3000 m.
            var slider = AppHarness.Descendants(h.CurrentPage).OfType<Slider>().Single(s => s.Maximum == 3000);
            // Both the map's move to the place and the slider showing again are needed before the
            // radius is set, because Shown(slider) is false while the places list covers it.
            Assert.True(h.RunUntil(() => settings.LocationMapCameraPosition.Target.Latitude == 45.0712 && Shown(slider)));
            slider.Value = 300;
            settings.DonePageButtonCommand.Execute(null);
            Assert.True(h.RunUntil(() => settings.CarouselPosition == InstallationSetupPosition.AssociatedThermostats && !Steps.HudShown));
            lock (h.Store)
            {
                var installation = h.Store.Installations.Single(i => (int)i["id"] == 1);
                // Coordinates are compared to five decimals, since the stored values are doubles.
                Assert.Equal(45.0712, (double)installation["locationLat"], 5);
                Assert.Equal(7.6853, (double)installation["locationLong"], 5);
                Assert.Equal(300, (int)installation["locationRadiusMeters"]);
            }
            Assert.True(h.RunUntil(() => CrossGeofence.Current.Regions.TryGetValue(Soggiorno, out var r) && r.Radius == 300));
            var region = CrossGeofence.Current.Regions[Soggiorno];
            Assert.Equal(45.0712, region.Latitude, 5);
            Assert.Equal(7.6853, region.Longitude, 5);
            // Only Soggiorno's seeded phone record has localization enabled, so Camera has no
            // monitored region.
            Assert.False(CrossGeofence.Current.Regions.ContainsKey(Camera));
        }

        [Fact]
        public void RadiusNotSavedOnTheServerIsNotKept()
        {
            using var h = AppHarness.Start(user: Anna);
            var settings = OpenInstallationSettings(h);
            settings.GeofencingCommand.Execute(null);
            Assert.True(h.RunUntil(() => settings.GeofencingRadius == 200));
            AppHarness.Descendants(h.CurrentPage).OfType<Slider>().Single(s => s.Maximum == 3000).Value = 300;
            // the session ends on the server before Done: the save is refused (after the retries)
            h.Store.Revoke(Steps.Cache.UserJwtToken);
            settings.DonePageButtonCommand.Execute(null);
            // Alerts are recorded as "title|message", so the expected text is the error title, a
            // bar, then the default message with the code.
            Assert.True(h.RunUntil(() => h.Alerts.Contains(AppLocalizations.error + "|" + AppLocalizations.api_error_default_message + " 401") && !Steps.HudShown, TimeSpan.FromSeconds(40)));
            // back and to the geofence again: the stored radius, not the refused one
            settings.PreviousPageButtonCommand.Execute(null);
            settings.GeofencingCommand.Execute(null);
            // Back on the geofence, the radius is read again as 200, the value stored, not the
            // refused 300.
            Assert.True(h.RunUntil(() => settings.CarouselPosition == InstallationSetupPosition.Geofencing && settings.GeofencingRadius == 200));
        }

        [Fact]
        public void RadiusStaysBetween100And3000Metres()
        {
            // A stored radius of 50 m is below the slider's range, so the page shows 100.
            using var h = AppHarness.Start(user: Anna, seed: store => store.Installations.Single(i => (int)i["id"] == 1)["locationRadiusMeters"] = 50);
            var settings = OpenInstallationSettings(h);
            settings.GeofencingCommand.Execute(null);
            Assert.True(h.RunUntil(() => settings.GeofencingRadius == 100));
            var slider = AppHarness.Descendants(h.CurrentPage).OfType<Slider>().Single(s => s.Maximum == 3000);
            Assert.Equal(100, slider.Minimum);
        }

        [Fact]
        public void EndUserLeavesAnInstallationFromHomeAfterConfirm()
        {
            // anna is an end user of "Ufficio" (the second installation): its header action removes it
            using var h = AppHarness.Start(user: Anna);
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage && !Steps.HudShown));
            var home = h.PageModel<HomePageModel>();
            home.InstallationsCarouselPosition = 1;
            // Anna is not an administrator here, so the header action asks to leave the
            // installation instead of opening its settings.
            Assert.False(home.Installations[1].CurrentUserIsAdministrator);
            home.UserActionHeaderCommand.Execute(null);
            Steps.AssertPopup(h, string.Format(AppLocalizations.installation_settings_page_remove_installation_message, "Ufficio"), answer: true);
            Assert.True(h.RunUntil(() => Steps.Data.Installations.All(i => i.Name != "Ufficio") && !Steps.HudShown));
            Assert.Null(Role(h, OpenSpace, Anna));
            // Leaving removes only Anna's role; Bruno keeps superuser on OpenSpace.
            Assert.Equal("superuser", Role(h, OpenSpace, Bruno));
        }

        [Fact]
        public void AdminLeavingWarnsWhenOtherUsersWouldHaveNoSuperuser()
        {
            // "Casa Rossi": anna is its only admin and bruno an end user → warning, nothing removed
            using (var h = AppHarness.Start(user: Anna))
            {
                var settings = OpenInstallationSettings(h);
                // Anna is the only administrator while Bruno is an end user, so the removal only
                // shows a warning: her role and the page stay as they were.
                settings.RemoveInstallationCommand.Execute(null);
                Steps.AssertPopup(h, AppLocalizations.installation_settings_page_remove_installation_no_superuser_but_users_warning_message);
                Assert.Equal("superuser", Role(h, Soggiorno, Anna));
                Assert.IsType<InstallationSettingsPage>(h.CurrentPage);
            }
            // with bruno admin too, anna may leave: confirm, removed, settings closed
            using (var h = AppHarness.Start(user: Anna, seed: store =>
                   { foreach (var mac in new[] { Soggiorno, Camera }) store.Thermostat(mac)["roles"][Bruno] = "superuser"; }))
            {
                var settings = OpenInstallationSettings(h);
                settings.RemoveInstallationCommand.Execute(null);
                Steps.AssertPopup(h, string.Format(AppLocalizations.installation_settings_page_remove_installation_message, "Casa Rossi"), answer: true);
                Assert.True(h.RunUntil(() => h.CurrentPage is HomePage && !Steps.HudShown));
                Assert.Null(Role(h, Soggiorno, Anna));
                Assert.Equal("superuser", Role(h, Soggiorno, Bruno));
                Assert.DoesNotContain(Steps.Data.Installations, i => i.Name == "Casa Rossi");
            }
        }
    }
}
