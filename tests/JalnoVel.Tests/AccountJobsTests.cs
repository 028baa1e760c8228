// The account from the app's start: profile, password, account deletion, language, local preferences, push
// notifications, against the backend stand-in.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using FreshMvvm;
using JalnoVel.CustomViews;
using JalnoVel.CustomViews.Pickers;
using JalnoVel.Helpers;
using JalnoVel.Models.Enum;
using JalnoVel.PageModels;
using JalnoVel.PageModels.ThermostatPageModels;
using JalnoVel.PageModels.UserProfilePageModels;
using JalnoVel.Pages;
using JalnoVel.Pages.Popups;
using JalnoVel.Pages.ThermostatPages;
using JalnoVel.Pages.UserProfilePages;
using JalnoVel.Resources;
using JalnoVel.Services.CacheService;
using JalnoVel.Services.DataService;
using Xamarin.Forms;
using Xunit;

namespace JalnoVel.Tests
{
    public class AccountJobsTests
    {
        /// <summary>
        /// The MAC of a thermostat that both the seeded store and the app's installation list hold.
        /// It is written in lower case, as the store keys it. The Fahrenheit test finds it on both
        /// sides.
        /// </summary>
        const string Soggiorno = "f4:0f:24:3a:c3:a0";

        /// <summary>
        /// Resolved on each read rather than kept. It therefore returns whatever ICacheService the
        /// container holds at that moment.
        /// </summary>
        static ICacheService Cache => FreshIOC.Container.Resolve<ICacheService>();

        /// <summary>
        /// Reads the seeded user's JSON under the store's lock. It gives null once that account is
        /// gone, which the deletion test asserts.
        /// </summary>
        static JsonObject Anna(AppHarness h)
        {
            lock (h.Store) return h.Store.Users.FirstOrDefault(u => (string)u["username"] == "anna@example.test");
        }

        /// <summary>
        /// Tests wait for this to be false together with their own condition. That way they don't
        /// go on while the loading popup is still on top.
        /// </summary>
        static bool HudShown => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.OfType<Hud>().Any();

        /// <summary>Home's menu, then the option with this text: the page it opens.</summary>
        static T Open<T>(AppHarness h, string option) where T : class
        {
            // The menu is opened only on Home with no loading popup. The option is searched for in
            // TopPopup, so a Hud on top would hide the menu's buttons.
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage && !HudShown));
            h.PageModel<HomePageModel>().MenuCommand.Execute(null);
            Button button = null;
            // The lambda both searches for the button and stores it. When RunUntil sees a non-null
            // result, the variable already holds the button. With no popup on top it yields null
            // and the wait goes on.
            Assert.True(h.RunUntil(() => (button = h.TopPopup == null ? null : AppHarness.Descendants(h.TopPopup).OfType<Button>().FirstOrDefault(b => b.Text == option)) != null));
            ((IButtonController)button).SendClicked();
            // PageModel<T>() stays null until the chosen page is current. This wait covers the
            // navigation that the tap starts.
            Assert.True(h.RunUntil(() => h.PageModel<T>() != null));
            return h.PageModel<T>();
        }

        /// <summary>
        /// The optional seed goes to AppHarness.Start with the user. It lets a test change the
        /// store's data for that run before the wait for Home.
        /// </summary>
        static AppHarness Home(string user = "anna@example.test", Action<Store> seed = null)
        {
            var h = AppHarness.Start(user: user, seed: seed);
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));
            return h;
        }

        [Fact]
        public void EditedProfileReachesTheServer()
        {
            using var h = Home();
            var model = Open<UserProfilePageModel>(h, AppLocalizations.main_menu_user_profile);
            model.EditDataButtonCommand.Execute(null);
            // Edit opens the data view at carousel position 2. Position 0 is the plain profile
            // that a finished save returns to.
            Assert.Equal(2, model.CarouselPosition);
            Assert.Equal("Milano", model.CityEntryText);
            model.CityEntryText = "Torino";
            model.PhoneNumberEntryText = "3330000001";
            model.DonePageButtonCommand.Execute(null);
            // Carousel back at 0 with no loading popup means the save's round trip is over. After
            // that, the page model's user and the store's profile both hold the new city.
            Assert.True(h.RunUntil(() => model.CarouselPosition == 0 && !HudShown));
            Assert.Equal("Torino", model.User.AddressCity);
            lock (h.Store) Assert.Equal("Torino", (string)Anna(h)["profile"]["city"]);
        }

        [Fact]
        public void ProfileNotSavedOnTheServerIsNotKept()
        {
            using var h = Home();
            var model = Open<UserProfilePageModel>(h, AppLocalizations.main_menu_user_profile);
            model.EditDataButtonCommand.Execute(null);
            model.CityEntryText = "Torino";
            // the session ends on the server before Done: the save is refused (after the retries)
            h.Store.Revoke(Cache.UserJwtToken);
            model.DonePageButtonCommand.Execute(null);
            // The 40 s limit leaves time for the retries. Alerts are recorded as title and message
            // joined by "|". The message ends with the refused status, 401.
            Assert.True(h.RunUntil(() => h.Alerts.Contains(AppLocalizations.error + "|" + AppLocalizations.api_error_default_message + " 401") && !HudShown, TimeSpan.FromSeconds(40)));
            // The data service's user still has the old city, because the edited value is kept
            // only once the server has accepted it.
            Assert.Equal("Milano", FreshIOC.Container.Resolve<IDataService>().User.AddressCity);
        }

        [Fact]
        public void DoneFollowsTheValidationGroup()
        {
            using var h = Home();
            var model = Open<UserProfilePageModel>(h, AppLocalizations.main_menu_user_profile);
            // This is the page's own button, so IsEnabled is checked as the view shows it after
            // binding, not on the model.
            var done = ((UserProfilePage)h.CurrentPage).DonePageButton;
            // the page follows carousel moves at most every 0.5 s (a user's tap comes later than that)
            h.Pump(TimeSpan.FromMilliseconds(600));
            model.EditDataButtonCommand.Execute(null);
            h.Pump(TimeSpan.FromMilliseconds(100));   // the carousel lays the edit view out
            // With a valid phone every field is valid, which is the starting state for the loop.
            model.PhoneNumberEntryText = "3330000001";
            Assert.True(done.IsEnabled);
            // Each pair makes one field invalid and then restores it. Done must turn off and come
            // back each time, so every field's rule is checked alone while the others stay valid.
            foreach (var (set, reset) in new (Action, Action)[]
            {
                (() => model.NameEntryText = "", () => model.NameEntryText = "Anna"),
                (() => model.SurnameEntryText = "", () => model.SurnameEntryText = "Rossi"),
                (() => model.EmailEntryText = "anna@", () => model.EmailEntryText = "anna@example.test"),
                (() => model.PhoneNumberEntryText = "+39 333", () => model.PhoneNumberEntryText = "3330000001"),
            })
            {
                set();
                Assert.False(done.IsEnabled);
                reset();
                Assert.True(done.IsEnabled);
            }
        }

        [Fact]
        public void ACountryWithoutProvincesAndAJobWithoutSpecializationsDropTheOldOnes()
        {
            using var h = Home(seed: store =>
            {
                // The added country's province array is empty, so choosing it leaves no province
                // that could be kept.
                store.Data["countries"].AsArray().Add(JsonNode.Parse("{\"value\":\"100000200\",\"data-country\":\"SM\",\"text\":\"SAN MARINO\",\"province\":[]}"));
                // A user type made of just an oid and a name, added to the profile values the app
                // loads at start.
                store.Data["profileValues"]["data.Type"].AsArray().Add(JsonNode.Parse("{\"oid\":425960002,\"name\":\"Privato\"}"));
            });
            var model = Open<UserProfilePageModel>(h, AppLocalizations.main_menu_user_profile);
            model.EditDataButtonCommand.Execute(null);
            // The profile starts with a province chosen, so dropping it is a visible change.
            Assert.Equal("Milano", model.SelectedProvince?.Text);
            model.SelectedCountry = Cache.Countries.Single(c => c.Text == "SAN MARINO");
            model.SelectedJob = Cache.UserProfileValues.UserTypes.Single(t => t.Name == "Privato");
            model.DonePageButtonCommand.Execute(null);
            Assert.True(h.RunUntil(() => model.CarouselPosition == 0 && !HudShown));
            lock (h.Store)
            {
                var profile = Anna(h)["profile"];
                Assert.Equal(100000200, (int)profile["country"]["value"]);
                // Neither stateOrProvince nor userSubType is left on the stored profile. The old
                // province and sub-type did not survive the new country and type.
                Assert.Null(profile["stateOrProvince"]);
                Assert.Equal(425960002, (int)profile["userType"]["value"]);
                Assert.Null(profile["userSubType"]);
            }
        }

        [Fact]
        public void ChangePasswordWrongOldPasswordAlerts()
        {
            using var h = Home();
            var model = Open<UserProfilePageModel>(h, AppLocalizations.main_menu_user_profile);
            Assert.True(model.EditPasswordButtonIsVisible);
            model.EditPasswordButtonCommand.Execute(null);
            // The password view is carousel position 1.
            Assert.Equal(1, model.CarouselPosition);
            model.CurrentPasswordText = "sbagliata";
            model.NewPasswordText = "nuova-pass";
            model.DonePageButtonCommand.Execute(null);
            // With the wrong current password, exactly one alert appears, the view stays at 1, and
            // the stored password is unchanged.
            Assert.True(h.RunUntil(() => h.Alerts.Count == 1));
            Assert.Equal(1, model.CarouselPosition);
            lock (h.Store) Assert.Equal("anna-pass", (string)Anna(h)["password"]);
            // The same view is retried with the right password. Done then returns to 0, and the
            // store holds the new one.
            model.CurrentPasswordText = "anna-pass";
            model.DonePageButtonCommand.Execute(null);
            Assert.True(h.RunUntil(() => model.CarouselPosition == 0));
            lock (h.Store) Assert.Equal("nuova-pass", (string)Anna(h)["password"]);
        }

        [Fact]
        public void PasswordEditHiddenWhenTheAccountCannotChangeIt()
        {
            // The seed edits the user's JSON before start, so the app loads an account whose
            // canChangePassword is false.
            using var h = Home(seed: store => store.Users.First(u => (string)u["username"] == "anna@example.test")["canChangePassword"] = false);
            var model = Open<UserProfilePageModel>(h, AppLocalizations.main_menu_user_profile);
            Assert.False(model.EditPasswordButtonIsVisible);
        }

        [Fact]
        public void DeleteAccountRemovesItAndShowsLogin()
        {
            using var h = Home();
            var model = Open<UserProfilePageModel>(h, AppLocalizations.main_menu_user_profile);
            model.DeleteAccountButtonCommand.Execute(null);
            Assert.True(h.RunUntil(() => (h.TopPopup as Popup)?.Text == AppLocalizations.user_profile_page_delete_account_message));
            // true answers the confirmation popup with yes.
            h.AnswerPopup(true);
            // If the wait fails, the message shows the current page, the alerts and the top popup,
            // to see where the flow stopped.
            Assert.True(h.RunUntil(() => h.CurrentPage is LoginPage), h.CurrentPage + " " + string.Join(";", h.Alerts) + " " + (h.TopPopup as Popup)?.Text + " " + h.TopPopup);
            Assert.Null(Anna(h));
            // she was the only administrator of Casa Rossi: its other users were taken off it too
            lock (h.Store) Assert.Empty(h.Store.Thermostat(Soggiorno)["roles"].AsObject());
            // The stored session token is emptied along with the account.
            Assert.True(string.IsNullOrEmpty(Cache.UserJwtToken));
            lock (h.Requests) Assert.All(h.Requests, uri => Assert.Equal("127.0.0.1", uri.Host));
        }

        [Fact]
        public void LanguageGoesToTheServerTheCultureAndTheReferenceLists()
        {
            using var h = Home();
            int countries;
            lock (h.Store)
            {
                // the server's lists change: the app must fetch them again
                var list = h.Store.Data["countries"].AsArray();
                // Removing the last country makes the server's count differ from the cached one.
                // The equality at the end then shows the list was fetched again.
                list.RemoveAt(list.Count - 1);
                countries = list.Count;
            }
            Assert.NotEqual(countries, Cache.Countries.Count);
            var model = Open<GeneralSettingsPageModel>(h, AppLocalizations.main_menu_general_settings);
            Assert.Equal(Language.Italian, model.LanguageSelectedItem);
            model.LanguageSelectedItem = Language.German;
            // The command applies the chosen item. After it, the app comes back to Home once its
            // requests are done.
            model.LanguageSelectedItemCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage && !HudShown));
            // The new language is checked in three places: the account on the server, the cache,
            // and the resource culture.
            lock (h.Store) Assert.Equal("de", (string)Anna(h)["language"]);
            Assert.Equal(Language.German, Cache.Language);
            Assert.Equal("de", AppLocalizations.Culture.Name);
            Assert.Equal(countries, Cache.Countries.Count);
        }

        [Fact]
        public void FahrenheitShownWhileCommandsStayInCelsius()
        {
            using var h = Home();
            var model = Open<GeneralSettingsPageModel>(h, AppLocalizations.main_menu_general_settings);
            Assert.Equal(string.Format(AppLocalizations.general_settings_page_app_version, DependencyService.Get<IAppInfo>().AppVersion()), model.AppVersion);
            Assert.False(string.IsNullOrEmpty(DependencyService.Get<IAppInfo>().AppVersion()));
            // Inactive feedback is written straight to the cache when the command runs, with no
            // wait needed.
            model.TapticFeedbackEnabled = TapticFeedbackStatus.INACTIVE;
            model.TapticFeedbackEnabledCommand.Execute(null);
            Assert.False(Cache.TapticFeedbackEnabled);
            model.UnitMeasureSelectedItem = TemperatureUnitMeasure.Fahrenheit;
            // Fahrenheit is chosen here. Closing the page brings Home back showing that unit, and
            // the thermostat page opened from it uses it too.
            model.UnitMeasureSelectedItemCommand.Execute(null);
            model.ClosePageButtonCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));
            var home = h.PageModel<HomePageModel>();
            Assert.Equal(TemperatureUnitMeasure.Fahrenheit, home.TemperatureUnitMeasure);

            var thermostat = FreshIOC.Container.Resolve<IDataService>().Installations.SelectMany(i => i.Thermostats).First(t => t.MacAddress == Soggiorno);
            home.ThermostatCellTapCommand.Execute(thermostat);
            Assert.True(h.RunUntil(() => h.CurrentPage is ThermostatPage));
            var page = h.PageModel<ThermostatPageModel>();
            Assert.Equal(TemperatureUnitMeasure.Fahrenheit, page.TemperatureUnitMeasure);
            page.ThermostatGaugeSetpointTapCommand.Execute(thermostat);
            Assert.True(h.RunUntil(() => h.TopPopup is TemperaturePopupPicker));
            var picker = (TemperaturePopupPicker)h.TopPopup;
            // 21.5 °C stored in the store becomes 21.5 × 1.8 + 32 = 70.7 °F in the picker.
            Assert.Equal(70.7m, picker.TemperatureValue);      // 21.5 °C
            // 71.6 °F on the wheels
            var wheels = AppHarness.Descendants(picker).OfType<XamForms.PickerView.PickerView>().ToList();
            // The first wheel holds the whole degrees and the second the tenths.
            Turn(wheels[0], "71");
            Turn(wheels[1], "6");
            h.AnswerPopup(true);
            // The wait ends when the store's setpoint moves off 21.5. The value is then checked
            // separately, within 0.01.
            Assert.True(h.RunUntil(() => { lock (h.Store) return (float)h.Store.Thermostat(Soggiorno)["channels"]["ThermoICE"]["CurrentSetpoint"] != 21.5f; }));
            // The Fahrenheit choice is turned back to Celsius before it is sent: (71.6 − 32) / 1.8
            // = 39.6 / 1.8 = 22.0 °C.
            lock (h.Store) Assert.Equal(22.0f, (float)h.Store.Thermostat(Soggiorno)["channels"]["ThermoICE"]["CurrentSetpoint"], 0.01f);
        }

        static void Turn(XamForms.PickerView.PickerView wheel, string item)
        {
            // Items are matched by their ToString text. IndexOf takes the first match and gives -1
            // when the text is absent.
            var index = wheel.ItemsSource.Cast<object>().Select(o => o.ToString()).ToList().IndexOf(item);
            Assert.True(index >= 0, item + " is not on the wheel");
            // Setting SelectedIndex raises SelectedIndexChanged, as turning the wheel by hand
            // would.
            wheel.SelectedIndex = index;
        }

        [Fact]
        public void PushNotificationsOffAndOnAtTheServer()
        {
            using var h = Home();
            // The push plugin is handed a token, as on a real registration. The app then registers
            // the device at the server under its installation UUID.
            Plugin.PushNotification.PushNotificationManager.RegisterToken("token-42");
            var uuid = Cache.InstallationUuid;
            Assert.True(h.RunUntil(() => h.Store.Devices.ContainsKey(uuid)));
            var model = Open<GeneralSettingsPageModel>(h, AppLocalizations.main_menu_general_settings);
            model.PushNotificationStatusSelectedItem = PushNotificationStatus.INACTIVE;
            model.PushNotificationStatusSelectedItemCommand.Execute(null);
            // Turning notifications off removes this device's record from the server and clears
            // the cached flag.
            Assert.True(h.RunUntil(() => !h.Store.Devices.ContainsKey(uuid) && !HudShown));
            Assert.False(Cache.NotificationsActive);
            model.PushNotificationStatusSelectedItem = PushNotificationStatus.ACTIVE;
            model.PushNotificationStatusSelectedItemCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.Store.Devices.ContainsKey(uuid) && !HudShown));
            Assert.True(Cache.NotificationsActive);
            // Turned back on, the device record is created again and carries the same token.
            Assert.Contains("token-42", h.Store.Devices[uuid].ToJsonString());
        }
    }
}
