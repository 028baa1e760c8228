// Thermostat settings from the app's start, through the page models' commands as the pages bind
// them, popups answered on PopupNavigation's stack, results checked in the app and in the backend stand-in.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.Json.Nodes;
using FreshMvvm;
using JalnoVel.CustomViews;
using JalnoVel.CustomViews.Pickers;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.PageModels;
using JalnoVel.PageModels.ThermostatPageModels;
using JalnoVel.PageModels.ThermostatSettingsPageModels;
using JalnoVel.Pages;
using JalnoVel.Pages.Popups;
using JalnoVel.Pages.ThermostatPages;
using JalnoVel.Pages.ThermostatSettingsPages;
using JalnoVel.Pages.ThermostatAdvancedSettingsPages;
using JalnoVel.PageModels.ThermostatAdvancedSettingsPageModels;
using JalnoVel.PageModels.Profile;
using JalnoVel.Resources;
using JalnoVel.Services.CacheService;
using JalnoVel.Services.DataService;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;
using Picker = JalnoVel.Pages.Popups.Picker;

namespace JalnoVel.Tests
{
    /// <summary>
    /// Each test opens a thermostat's settings through Steps, drives the page models' commands and
    /// answers the popups they raise, then checks the result both in the app's data and in the
    /// harness's store. RequestLog is created just before the step under test, so the asserted
    /// request lists hold only the calls that step caused.
    /// </summary>
    public class ThermostatSettingsJobsTests
    {
        /// <summary>
        /// Three seeded thermostat MACs. The first two share one installation, and the third is in
        /// another installation where the signed-in user is only an end user.
        /// </summary>
        const string Soggiorno = "f4:0f:24:3a:c3:a0", Camera = "f4:0f:24:3a:c3:a1", OpenSpace = "f4:0f:24:3a:c3:b0";

        [Fact]
        public void HeatComfortPresetIsSavedAsOneCommandOnClose()
        {
            using var h = AppHarness.Start(user: "anna@example.test");
            var settings = Steps.OpenSettings(h, Soggiorno);
            // Created after the settings page has loaded, so it records only what the edit and the
            // close send.
            using var log = new RequestLog();
            settings.SettingsCellTapCommand.Execute(SettingType.HEAT_COMFORT);
            // Picking only changes the app's value. Nothing is written until the page is closed.
            Steps.PickTemperature(h, 22.5m);
            Assert.Equal(22.5m, settings.Settings.Single(v => v.SettingType == SettingType.HEAT_COMFORT).Value);
            // Answering yes to the save question is what sends the change.
            Steps.CloseAndAnswer(h, settings.ClosePageButtonCommand, true);
            Assert.True(h.RunUntil(() => h.CurrentPage is ThermostatPage));
            Assert.Equal(22.5f, Steps.Channel(h, Soggiorno, "HeatSetpointCom"));
            // One changed preset gives exactly one command, and no config PUT is sent with it.
            Assert.Equal(new[] { "POST thermoice/" + Soggiorno + "/channels/ThermoICE/commands/SetHeatComTemperature" }, log.Changes());
        }

        [Fact]
        public void PresetPickersKeepTheirRangesAndTheHeatAndCoolOrder()
        {
            // seed: heat off 5, eco 17, pre 19, com 21; cool off 35, eco 28, pre 26, com 24
            using var h = AppHarness.Start(user: "anna@example.test");
            var settings = Steps.OpenSettings(h, Soggiorno);
            (decimal min, decimal max) Range(SettingType type)
            {
                // Range opens a preset's picker, reads its bounds, cancels it and waits until no
                // popup is left, so the next call starts clean.
                settings.SettingsCellTapCommand.Execute(type);
                Assert.True(h.RunUntil(() => h.TopPopup is TemperaturePopupPicker));
                var picker = (TemperaturePopupPicker)h.TopPopup;
                h.AnswerPopup(false);
                Assert.True(h.RunUntil(() => h.TopPopup == null));
                return (picker.MinValue, picker.MaxValue);
            }
            // Antifreeze and high-temperature protection have fixed bounds, 5 to 10 and 35 to 40.
            Assert.Equal((5m, 10m), Range(SettingType.HEAT_ANTIFREEZE));
            Assert.Equal((35m, 40m), Range(SettingType.COOL_HIGH_TEMPERATURE_PROTECTION));
            // Each other heat preset lies between its neighbours. For example, economy runs from
            // 10 up to pre-comfort (19), and comfort runs from pre-comfort (19) up to 35.
            Assert.Equal((10m, 19m), Range(SettingType.HEAT_ECONOMY));
            Assert.Equal((17m, 21m), Range(SettingType.HEAT_PRECOMFORT));
            Assert.Equal((19m, 35m), Range(SettingType.HEAT_COMFORT));
            // Cool presets run the other way. Comfort goes from 10 up to pre-comfort (26), and
            // economy from pre-comfort (26) up to 35.
            Assert.Equal((10m, 26m), Range(SettingType.COOL_COMFORT));
            Assert.Equal((24m, 28m), Range(SettingType.COOL_PRECOMFORT));
            Assert.Equal((26m, 35m), Range(SettingType.COOL_ECONOMY));
            // a value past a neighbour is held at it: heat pre-comfort turned to 21.5 stays at comfort (21)
            settings.SettingsCellTapCommand.Execute(SettingType.HEAT_PRECOMFORT);
            // 21.5 lies above the comfort value 21 that bounds pre-comfort, so the stored value is
            // held at 21.
            Steps.PickTemperature(h, 21.5m);
            Assert.Equal(21m, Steps.Data.SettingsValues[SettingType.HEAT_PRECOMFORT]);
            // and the neighbours' ranges follow the new value
            Assert.Equal((17m, 21m), Range(SettingType.HEAT_PRECOMFORT));
            // With pre-comfort now at 21, comfort's lower bound and economy's upper bound both
            // move to 21.
            Assert.Equal((21m, 35m), Range(SettingType.HEAT_COMFORT));
            Assert.Equal((10m, 21m), Range(SettingType.HEAT_ECONOMY));
        }

        [Fact]
        public void ComfortIntervalAddedOnWinterMondayIsSavedInTheTimetable()
        {
            using var h = AppHarness.Start(user: "anna@example.test");
            var settings = Steps.OpenSettings(h, Soggiorno);
            // Selecting the winter profile makes later interval edits go to timetable profile 1,
            // while the summer profile is index 0 (see the copy test).
            settings.WinterProfileButtonCommand.Execute(null);
            // The day index into the timetables is the DayOfWeek number, so Monday is 1, Tuesday
            // is 2 and Sunday is 0.
            settings.ThermoregulationProfileSelectedDay = DayOfWeek.Monday;
            settings.AddIntervalButtonCommand.Execute(null);
            // Sets the mode first and then the hours 7 to 8.
            Steps.PickInterval(h, ThermoIceMode.Comfort, 7, 8);
            Assert.Contains(settings.ThermoregulationProfileIntervals, i => i.BeginTime.Hour == 7 && i.EndTime.Hour == 8 && i.ThermoIceMode == ThermoIceMode.Comfort);
            Steps.CloseAndAnswer(h, settings.ClosePageButtonCommand, true);
            Assert.True(h.RunUntil(() => h.CurrentPage is ThermostatPage));
            // Path into the stored config: profile 1 (winter), then day 1 (Monday).
            var monday = Steps.Config(h, Soggiorno, "Timetables.1.1").AsArray();
            // The saved timetable stores the interval's start as hour and minute, with type "C"
            // for Comfort.
            Assert.Contains(monday, p => (int)p["H"] == 7 && (int)p["M"] == 0 && (string)p["T"] == "C");
        }

        [Fact]
        public void AtMostEightIntervalsBeginBeforeEndAndDeleteAsksFirst()
        {
            using var h = AppHarness.Start(user: "anna@example.test");
            var settings = Steps.OpenSettings(h, Soggiorno);
            settings.WinterProfileButtonCommand.Execute(null);
            settings.ThermoregulationProfileSelectedDay = DayOfWeek.Tuesday;
            var before = settings.ThermoregulationProfileIntervals.Count;
            // an interval ending before it begins is refused
            settings.AddIntervalButtonCommand.Execute(null);
            // A begin hour of 9 after an end hour of 8 is refused with a popup, and nothing is
            // added.
            Steps.PickInterval(h, ThermoIceMode.Comfort, 9, 8);
            Steps.AssertPopup(h, AppLocalizations.thermostat_settings_page_thermoregulation_profiles_start_date_after_end_date_error);
            Assert.Equal(before, settings.ThermoregulationProfileIntervals.Count);
            // fill the day up to 8 intervals, alternating modes so that none merge
            for (var hour = 1; settings.ThermoregulationProfileIntervals.Count < 8; hour++)
            {
                // Odd hours get Precomfort and even hours get Comfort, each from hour to hour + 1,
                // so neighbouring intervals differ in mode and stay separate.
                settings.AddIntervalButtonCommand.Execute(null);
                Steps.PickInterval(h, hour % 2 == 0 ? ThermoIceMode.Comfort : ThermoIceMode.Precomfort, hour, hour + 1);
                // Fails the test instead of looping on if the count never reaches 8.
                Assert.True(hour < 20);
            }
            settings.AddIntervalButtonCommand.Execute(null);
            // A ninth add is refused with the maximum-count message, formatted with 8.
            Steps.AssertPopup(h, string.Format(AppLocalizations.thermostat_settings_page_thermoregulation_profiles_excedeed_max_number, 8));
            // with 8 intervals a tap on one offers only delete, which asks for confirmation: "No" keeps it, "Yes" deletes it
            var interval = settings.ThermoregulationProfileIntervals[1];
            // Pass 0 answers No and the count stays 8. Pass 1 answers Yes and the count drops to
            // 7.
            for (var confirm = 0; confirm < 2; confirm++)
            {
                settings.EditIntevalCommand.Execute(interval);
                // A single lower option means only delete is offered while the day is full.
                Assert.True(h.RunUntil(() => h.TopPopup is Picker p && p.LowerOptions?.Count == 1));
                Steps.TapOption(h, AppLocalizations.thermostat_settings_page_interval_selector_delete);
                Steps.AssertPopup(h, AppLocalizations.thermostat_settings_page_interval_selector_delete_message, answer: confirm == 1);
                Assert.Equal(confirm == 0 ? 8 : 7, settings.ThermoregulationProfileIntervals.Count);
            }
            Assert.DoesNotContain(interval, settings.ThermoregulationProfileIntervals);
            // The app-side config for winter Tuesday [1,2] already shows the deletion, before any
            // save.
            Assert.Equal(7, Steps.Data.CurrentThermostatConfigParameters.Timetables[1, 2].Length);
        }

        [Fact]
        public void WinterProfileCopiedToAnotherThermostatReachesItsConfig()
        {
            // Gives the source thermostat a winter Monday of a single Comfort point at 00:00.
            using var h = AppHarness.Start(user: "anna@example.test", seed: store =>
                store.Thermostat(Soggiorno)["configParameters"]["Timetables"][1][1] = new JsonArray(new JsonObject { ["H"] = 0, ["M"] = 0, ["T"] = "C" }));
            var settings = Steps.OpenSettings(h, Soggiorno);
            settings.WinterProfileButtonCommand.Execute(null);
            // The target's summer profile is taken before the copy, so the test can show that only
            // the winter profile is replaced.
            var summer = Steps.Config(h, Camera, "Timetables.0").ToJsonString();
            settings.CopyProfileButtonCommand.Execute(null);
            Steps.TapOption(h, AppLocalizations.thermostat_settings_page_copy_profile);
            Assert.True(h.RunUntil(() => h.TopPopup is CopyProfilePopupPicker));
            var copy = (CopyProfilePopupPicker)h.TopPopup;
            copy.OperationType = 1;
            // The target is picked by its app-side Thermostat object.
            copy.SelectedThermostat = Steps.AppThermostat(Camera);
            h.AnswerPopup(true);
            // The completion message is formatted with the target thermostat's name and its
            // installation's name.
            Steps.AssertPopup(h, string.Format(AppLocalizations.thermostat_settings_page_copy_profile_to_complete, "Camera", "Casa Rossi"));
            // After the copy the target's winter profile equals the source's, and its summer
            // profile is unchanged.
            Assert.Equal(Steps.Config(h, Soggiorno, "Timetables.1").ToJsonString(), Steps.Config(h, Camera, "Timetables.1").ToJsonString());
            Assert.Equal(summer, Steps.Config(h, Camera, "Timetables.0").ToJsonString());
        }

        [Fact]
        public void CopyNeedsAdminRoleOnTheOtherInstallationAndAnotherDay()
        {
            using var h = AppHarness.Start(user: "anna@example.test");
            var settings = Steps.OpenSettings(h, Soggiorno);
            settings.WinterProfileButtonCommand.Execute(null);
            // The log records every request, including GETs, so the check below can look at the
            // whole list.
            using var log = new RequestLog();
            // anna is only an end user of "Ufficio": sending a profile there is refused before any request
            settings.CopyProfileButtonCommand.Execute(null);
            Steps.TapOption(h, AppLocalizations.thermostat_settings_page_copy_profile);
            Assert.True(h.RunUntil(() => h.TopPopup is CopyProfilePopupPicker));
            var copy = (CopyProfilePopupPicker)h.TopPopup;
            copy.OperationType = 1;
            // Choosing the other installation preselects its thermostat, as the next line checks.
            copy.SelectedInstallation = Steps.Data.Installations.First(i => i.Name == "Ufficio");
            Assert.Equal(OpenSpace, copy.SelectedThermostat.MacAddress);
            h.AnswerPopup(true);
            Steps.AssertPopup(h, AppLocalizations.thermostat_settings_page_copy_profile_to_wrong_role);
            // No request of any kind mentions the target MAC, so the role check stops the copy
            // before the backend is called.
            Assert.DoesNotContain(log.All(), r => r.Contains(OpenSpace));
            // a day copied onto itself is refused; onto other days it is copied
            var timetables = Steps.Data.CurrentThermostatConfigParameters.Timetables;
            // Holds the Monday array itself. A successful day copy puts that same array into the
            // target day, so Same and NotSame show whether Sunday was copied.
            var monday = timetables[1, 1];
            // The first pass targets Monday and Sunday. Because it includes the source day, the
            // whole copy is refused. The second pass targets only Sunday and succeeds.
            foreach (var days in new[] { new List<DayOfWeek> { DayOfWeek.Monday, DayOfWeek.Sunday }, new List<DayOfWeek> { DayOfWeek.Sunday } })
            {
                settings.CopyProfileButtonCommand.Execute(null);
                Steps.TapOption(h, AppLocalizations.thermostat_settings_page_copy_day);
                Assert.True(h.RunUntil(() => h.TopPopup is CopyDayPopupPicker));
                var day = (CopyDayPopupPicker)h.TopPopup;
                day.CopyDayFrom = DayOfWeek.Monday;
                day.CopyDaysTo = days;
                h.AnswerPopup(true);
                if (days.Count == 2)
                {
                    Steps.AssertPopup(h, AppLocalizations.thermostat_settings_page_copy_day_same_day_error);
                    // Sunday (index 0) still has its own array, so the refused copy changed no
                    // day.
                    Assert.NotSame(monday, timetables[1, 0]);
                }
            }
            // The successful copy ends with a message popup, and the test waits for it before
            // checking Sunday.
            Assert.True(h.RunUntil(() => h.TopPopup is Popup));
            Assert.Same(monday, timetables[1, 0]);
        }

        [Fact]
        public void OnlyTheChangedPresetAndConfigAreSavedOnClose()
        {
            using var h = AppHarness.Start(user: "anna@example.test");
            var settings = Steps.OpenSettings(h, Soggiorno);
            settings.SettingsCellTapCommand.Execute(SettingType.HEAT_ECONOMY);
            // 16 lies inside heat economy's range of 10 to pre-comfort (19).
            Steps.PickTemperature(h, 16m);
            var advanced = Steps.OpenAdvanced(h, settings);
            // Selecting the heat algorithm makes the hysteresis edit apply to the heat parameters
            // checked at the end.
            advanced.HeatControlAlgorithmButtonCommand.Execute(null);
            // Started after both pages have loaded, so only the hysteresis edit and the close are
            // recorded, while the economy pick, made earlier and still unsaved, is sent on close.
            using var log = new RequestLog();
            advanced.HysteresisTemperatureDataEditCommand.Execute(null);
            Steps.PickTemperature(h, 0.5m);
            // Closing the advanced page with Yes saves the changes from both pages.
            Steps.CloseAndAnswer(h, advanced.ClosePageButtonCommand, true);
            Assert.True(h.RunUntil(() => h.CurrentPage is ThermostatPage));
            // The preset command goes before the config PUT, and nothing else that changes state
            // is sent.
            Assert.Equal(new[] { "POST thermoice/" + Soggiorno + "/channels/ThermoICE/commands/SetHeatEcoTemperature", "PUT thermoice/" + Soggiorno + "/config" }, log.Changes());
            Assert.Equal(16f, Steps.Channel(h, Soggiorno, "HeatSetpointEco"));
            // Compared as a double to 3 decimal places.
            Assert.Equal(0.5, (double)Steps.Config(h, Soggiorno, "AlgoParams.Heat.OnOffHysteresis"), 3);
        }

        [Fact]
        public void NoDiscardsTheChangesAndNothingChangedClosesWithoutAsking()
        {
            using var h = AppHarness.Start(user: "anna@example.test");
            var settings = Steps.OpenSettings(h, Soggiorno);
            using var log = new RequestLog();
            settings.SettingsCellTapCommand.Execute(SettingType.HEAT_ECONOMY);
            Steps.PickTemperature(h, 16m);
            // Answering No drops the picked 16. No change request goes out, and the store keeps
            // economy at its seeded 17.
            Steps.CloseAndAnswer(h, settings.ClosePageButtonCommand, false);
            Assert.True(h.RunUntil(() => h.CurrentPage is ThermostatPage));
            Assert.Empty(log.Changes());
            Assert.Equal(17f, Steps.Channel(h, Soggiorno, "HeatSetpointEco"));
            // reopened and closed unchanged: no question, nothing sent
            settings = Steps.OpenSettings(h, null);
            settings.ClosePageButtonCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.CurrentPage is ThermostatPage));
            // With nothing changed, closing asks no question.
            Assert.Null(h.TopPopup);
            Assert.Empty(log.Changes());
        }

        [Fact]
        public void FirmwareUpdateIsRequestedAndItsProgressPolledToCompletion()
        {
            // Camera reports 1.1.0 while 1.2.0 is desired; Soggiorno is up to date
            using var h = AppHarness.Start(user: "anna@example.test");
            var settings = Steps.OpenSettings(h, Soggiorno);
            settings.InfoThermostatButtonCommand.Execute(null);
            // An up-to-date thermostat does not offer an install button.
            Assert.False(settings.InstallUpdateButtonIsVisible);
            settings.ClosePageButtonCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.CurrentPage is ThermostatPage));
            // Goes back to Home so OpenSettings can tap another thermostat's cell.
            h.PageModel<ThermostatPageModel>().PreviousPageButtonCommand.Execute(null);
            settings = Steps.OpenSettings(h, Camera);
            settings.InfoThermostatButtonCommand.Execute(null);
            Assert.True(settings.InstallUpdateButtonIsVisible);
            // The button text names the desired version.
            Assert.Contains("1.2.0", settings.InstallUpdateButtonText);
            settings.InstallUpdateButtonCommand.Execute(null);
            // the request starts the job; the 2 s polling shows its percentage on the HUD
            Assert.True(h.RunUntil(() => Steps.HudShown && Steps.HudProgress() > 0, TimeSpan.FromSeconds(10)));
            // The firmware job node is read and changed under the store's lock, because the
            // backend's request handling shares it.
            lock (h.Store)
            {
                var job = h.Store.Thermostat(Camera)["firmware"];
                Assert.Equal("IN_PROGRESS", (string)job["status"]);
                job["timeStarted"] = DateTime.UtcNow.AddSeconds(-31); // the device finishes
            }
            // Completion is seen only on a later poll, hence the longer wait.
            Steps.AssertPopup(h, AppLocalizations.thermostat_advanced_settings_page_info_thermostat_install_update_completed, TimeSpan.FromSeconds(10));
            // The HUD is closed when the completion popup is answered.
            Assert.False(Steps.HudShown);
            // The version the store reports now matches the one that was desired.
            lock (h.Store) Assert.Equal("1.2.0", (string)h.Store.Thermostat(Camera)["stateInfo"]["reported.all-version"]);
        }

        [Fact]
        public void SoleUserRemovesTheThermostatAfterConfirmAndHomeNoLongerShowsIt()
        {
            using var h = AppHarness.Start(user: "anna@example.test");
            var settings = Steps.OpenSettings(h, Camera);
            settings.RemoveThermostatButtonCommand.Execute(null);
            // The signed-in user is this thermostat's only user, so a single confirm removes it.
            Steps.AssertPopup(h, AppLocalizations.thermostats_admin_delete_thermostat_confirm_message, answer: true);
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage && !Steps.HudShown));
            Assert.DoesNotContain(Steps.Data.Installations.SelectMany(i => i.Thermostats), t => t.MacAddress == Camera);
            Assert.DoesNotContain(App.CurrentApp.NavigationPage.Navigation.NavigationStack, p => p is ThermostatPage);
            // The user's role entry is gone from the store, not just hidden in the app.
            lock (h.Store) Assert.Null(h.Store.Thermostat(Camera)["roles"]["anna@example.test"]);
        }

        [Fact]
        public void SoleAdminDeletesForAllUsersSeveralAdminsChooseHideOrDelete()
        {
            // The seed adds a deep copy of the second thermostat with a new id, MAC, device
            // identifier and name to the same installation, and makes the second user superuser of
            // all three.
            using var h = AppHarness.Start(user: "anna@example.test", seed: store =>
            {
                // a third thermostat in "Casa Rossi"; bruno superuser of all three
                var extra = store.Thermostat(Camera).DeepClone().AsObject();
                extra["id"] = 99; extra["macAddress"] = "f4:0f:24:3a:c3:a2"; extra["deviceIdentifier"] = "TI2-99"; extra["name"] = "Cucina";
                store.Thermostats.Add(extra);
                foreach (var mac in new[] { Soggiorno, Camera, "f4:0f:24:3a:c3:a2" }) store.Thermostat(mac)["roles"]["bruno@example.test"] = "superuser";
            });
            var settings = Steps.OpenSettings(h, Camera);
            settings.RemoveThermostatButtonCommand.Execute(null);
            // With another admin present, removal offers two choices, hide or delete, instead of a
            // confirm.
            Assert.True(h.RunUntil(() => h.TopPopup is Picker p && p.LowerOptions?.Count == 2));
            Steps.TapOption(h, AppLocalizations.generic_hide);
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage && !Steps.HudShown));
            lock (h.Store)
            {
                // Hide drops only the signed-in user's role, and the other admin keeps superuser.
                Assert.Null(h.Store.Thermostat(Camera)["roles"]["anna@example.test"]);
                Assert.Equal("superuser", (string)h.Store.Thermostat(Camera)["roles"]["bruno@example.test"]);
            }
            settings = Steps.OpenSettings(h, "f4:0f:24:3a:c3:a2");
            settings.RemoveThermostatButtonCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.TopPopup is Picker p && p.LowerOptions?.Count == 2));
            Steps.TapOption(h, AppLocalizations.generic_delete);
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage && !Steps.HudShown));
            // Delete empties the roles object for every user.
            lock (h.Store) Assert.Empty(h.Store.Thermostat("f4:0f:24:3a:c3:a2")["roles"].AsObject());
            // Soggiorno, now alone in the installation: confirm, then removed for both admins
            settings = Steps.OpenSettings(h, Soggiorno);
            settings.RemoveThermostatButtonCommand.Execute(null);
            Steps.AssertPopup(h, AppLocalizations.thermostats_admin_delete_thermostat_confirm_message, answer: true);
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage && !Steps.HudShown));
            // Both admins' roles are gone after the confirm.
            lock (h.Store) Assert.Empty(h.Store.Thermostat(Soggiorno)["roles"].AsObject());
        }

        [Fact]
        public void EndUserEnablesThisPhoneAndRemovesAnother()
        {
            // The seed adds another phone with localization enabled to the thermostat before
            // start.
            using var h = AppHarness.Start(user: "bruno@example.test", seed: store =>
                store.Thermostat(Soggiorno)["smartphones"].AsArray().Add(new JsonObject
                    { ["smartphone_Id"] = "phone-x", ["smartphone_Name"] = "Other phone", ["localizationEnabled"] = true, ["state"] = "OUT_HOME" }));
            var settings = Steps.OpenSettings(h, Soggiorno);
            // The second user is an end user here, so the end-user geofencing view is used.
            Assert.False(settings.CurrentUserIsAdministrator);
            settings.EnduserGeofencingButtonCommand.Execute(null);
            // Before enabling, the list shows only the seeded other phone.
            Assert.True(h.RunUntil(() => settings.GeofencingEnabledDevices.Count == 1));
            settings.EnablingCurrentDevice = true;
            // The flag is set before the command runs, so the command enables this phone: its
            // InstallationUuid is added to the thermostat's smartphones and a region keyed by the
            // MAC is registered.
            settings.EnablingCurrentDeviceCommand.Execute(null);
            Assert.True(h.RunUntil(() => settings.GeofencingEnabledDevices.Count == 2 && !Steps.HudShown));
            var uuid = Steps.Cache.InstallationUuid;
            Assert.Contains(Steps.Phones(h, Soggiorno), p => p == uuid);
            Assert.True(Plugin.Geofence.CrossGeofence.Current.Regions.ContainsKey(Soggiorno));
            // the other phone's row in the view's list, tapped on its delete image
            var list = AppHarness.Descendants(AppHarness.Descendants(h.CurrentPage).OfType<ThermostatEnduserGeofencingView>().Single()).OfType<ListView>().Single();
            // The other phone's row is found among the list's templated cells by a label showing
            // its name.
            var row = ((ViewCell)list.TemplatedItems.Single(c => AppHarness.Descendants(((ViewCell)c).View).OfType<Label>().Any(l => l.Text == "Other phone"))).View;
            // The one visible view in that row with a gesture recognizer is the delete image, and
            // SendTapped fires it as a tap would.
            var delete = AppHarness.Descendants(row).OfType<View>().Single(v => v.IsVisible && v.GestureRecognizers.Count > 0);
            ((TapGestureRecognizer)delete.GestureRecognizers[0]).SendTapped(delete);
            Assert.True(h.RunUntil(() => settings.GeofencingEnabledDevices.Count == 1));
            // Only this phone is left on the thermostat in the store.
            Assert.Equal(new[] { uuid }, Steps.Phones(h, Soggiorno));
        }
    }

    /// <summary>The steps the jobs share: open a thermostat's settings from Home, pick in popups, read the backend.</summary>
    static class Steps
    {
        /// <summary>
        /// Resolved on each access, so they return whatever instances the container holds at that
        /// moment.
        /// </summary>
        public static IDataService Data => FreshIOC.Container.Resolve<IDataService>();
        public static ICacheService Cache => FreshIOC.Container.Resolve<ICacheService>();

        /// <summary>
        /// The HUD counts as shown while a Hud is on PopupNavigation's stack. Many waits require it
        /// gone so that commands don't run during a load.
        /// </summary>
        public static bool HudShown => PopupNavigation.Instance.PopupStack.OfType<Hud>().Any();

        /// <summary>
        /// Searches every installation and takes the first match. First throws if the MAC is not
        /// found.
        /// </summary>
        public static Thermostat AppThermostat(string mac) => Data.Installations.SelectMany(i => i.Thermostats).First(t => t.MacAddress == mac);

        /// <summary>Home → tap the thermostat's cell → its page → the gear: the settings page once its config is loaded.</summary>
        public static ThermostatSettingsPageModel OpenSettings(AppHarness h, string mac)
        {
            // A null MAC means the thermostat page is already current, so Home is skipped.
            if (mac != null)
            {
                Assert.True(h.RunUntil(() => h.CurrentPage is HomePage && !HudShown));
                h.PageModel<HomePageModel>().ThermostatCellTapCommand.Execute(AppThermostat(mac));
            }
            Assert.True(h.RunUntil(() => h.CurrentPage is ThermostatPage));
            h.PageModel<ThermostatPageModel>().SettingsButtonCommand.Execute(null);
            // Also waits for SettingsValues to load and the HUD to clear, so commands act on
            // loaded values.
            Assert.True(h.RunUntil(() => h.CurrentPage is ThermostatSettingsPage && Data.SettingsValues != null && !HudShown));
            return h.PageModel<ThermostatSettingsPageModel>();
        }

        /// <summary>Turns the wheels of the top temperature popup (whole degrees, tenths) to the value and taps confirm.</summary>
        public static void PickTemperature(AppHarness h, decimal value)
        {
            Assert.True(h.RunUntil(() => h.TopPopup is TemperaturePopupPicker));
            var wheels = AppHarness.Descendants(h.TopPopup).OfType<XamForms.PickerView.PickerView>().ToList();
            // Wheel 0 takes the whole degrees and wheel 1 the tenths. For example, 22.5 gives "22"
            // and (0.5 × 10) = "5", while 16 gives "16" and "0".
            Turn(wheels[0], decimal.Truncate(value).ToString(System.Globalization.CultureInfo.InvariantCulture));
            Turn(wheels[1], ((int)((value - decimal.Truncate(value)) * 10)).ToString());
            h.AnswerPopup(true);
            h.RunUntil(() => !(h.TopPopup is TemperaturePopupPicker));
        }

        /// <summary>Turns a wheel to the item with that text.</summary>
        public static void Turn(XamForms.PickerView.PickerView wheel, string item)
        {
            // Items are matched by their ToString text. IndexOf returns -1 when the text is
            // absent, which the assert reports.
            var index = wheel.ItemsSource.Cast<object>().Select(o => o.ToString()).ToList().IndexOf(item);
            Assert.True(index >= 0, item + " is not on the wheel");
            wheel.SelectedIndex = index;
        }

        /// <summary>Picks mode, then begin and end hour in the top interval popup (two confirm steps).</summary>
        public static void PickInterval(AppHarness h, ThermoIceMode mode, int begin, int end)
        {
            Assert.True(h.RunUntil(() => h.TopPopup is ThermoregulationIntervalPicker));
            var popup = h.TopPopup;
            // The first confirm accepts the mode. The same popup then holds the time pickers, so
            // its descendants are searched again afterwards.
            AppHarness.Descendants(popup).OfType<ModeSelector>().First().SelectedMode = mode;
            h.AnswerPopup(true);
            var times = AppHarness.Descendants(popup).OfType<JalnoVel.CustomViews.Pickers.TimePicker>().ToList();
            // Only the hours are set, with minutes at 0.
            times[0].Time = new DateTime(1970, 1, 1, begin, 0, 0);
            times[1].Time = new DateTime(1970, 1, 1, end, 0, 0);
            h.AnswerPopup(true);
            // Compares by reference, so the wait ends once this popup is no longer on top, even if
            // an error popup now covers it.
            Assert.True(h.RunUntil(() => h.TopPopup != popup));
        }

        /// <summary>Taps the option with that text in the top picker.</summary>
        public static void TapOption(AppHarness h, string text)
        {
            Button button = null;
            // Polls until a button with that text exists, because the picker may still be opening.
            // The lambda keeps the button for the click.
            Assert.True(h.RunUntil(() => (button = h.TopPopup == null ? null : AppHarness.Descendants(h.TopPopup).OfType<Button>().FirstOrDefault(b => b.Text == text)) != null));
            ((IButtonController)button).SendClicked();
        }

        /// <summary>Waits for a message popup with that text and answers it (OK is the cancel-side button of a plain popup).</summary>
        public static void AssertPopup(AppHarness h, string text, TimeSpan? timeout = null, bool answer = false)
        {
            // If no matching popup appears, the failure message shows the text of the popup on top
            // instead.
            Assert.True(h.RunUntil(() => h.TopPopup is Popup p && p.Text == text, timeout), "popup: " + (h.TopPopup as Popup)?.Text);
            var popup = h.TopPopup;
            h.AnswerPopup(answer);
            // Waits until the answered popup has left the top before the next step.
            Assert.True(h.RunUntil(() => h.TopPopup != popup));
        }

        /// <summary>Settings → advanced, once the page is shown.</summary>
        public static ThermostatAdvancedSettingsPageModel OpenAdvanced(AppHarness h, ThermostatSettingsPageModel settings)
        {
            settings.AdvancedSettingsButtonCommand.Execute(null);
            // Waits for the HUD to clear so the advanced page's values are loaded.
            Assert.True(h.RunUntil(() => h.CurrentPage is ThermostatAdvancedSettingsPage && !HudShown));
            return h.PageModel<ThermostatAdvancedSettingsPageModel>();
        }

        public static double HudProgress()
        {
            // Reads the HUD's private _animationProgressView by reflection and then its Progress
            // property. The result is 0 while no such view exists.
            var view = typeof(Hud).GetField("_animationProgressView", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Hud.Instance);
            return view == null ? 0 : Convert.ToDouble(view.GetType().GetProperty("Progress").GetValue(view));
        }

        public static List<string> Phones(AppHarness h, string mac)
        {
            // Returns the smartphone ids stored on the thermostat, read under the store's lock.
            lock (h.Store) return h.Store.Thermostat(mac)["smartphones"].AsArray().Select(p => (string)p["smartphone_Id"]).ToList();
        }

        /// <summary>Taps a close button and answers the "save changes?" popup.</summary>
        public static void CloseAndAnswer(AppHarness h, System.Windows.Input.ICommand close, bool save)
        {
            close.Execute(null);
            Assert.True(h.RunUntil(() => h.TopPopup is Popup));
            h.AnswerPopup(save);
            // Done when no popup remains, or when the HUD has gone and the popup on top is not a
            // message popup.
            Assert.True(h.RunUntil(() => h.TopPopup == null || (!HudShown && !(h.TopPopup is Popup))));
        }

        public static float Channel(AppHarness h, string mac, string property)
        {
            // Channel values are read as float, so a picked 22.5m is compared as 22.5f.
            lock (h.Store) return (float)h.Store.Thermostat(mac)["channels"]["ThermoICE"][property];
        }

        public static JsonNode Config(AppHarness h, string mac, string path)
        {
            lock (h.Store)
            {
                JsonNode node = h.Store.Thermostat(mac)["configParameters"];
                // Walks a dotted path where numeric keys index arrays and other keys read object
                // properties. For example, "Timetables.1.1" gives Timetables[1][1], and a missing
                // step gives null.
                foreach (var key in path.Split('.')) node = int.TryParse(key, out var i) ? node?[i] : node?[key];
                // A deep copy is returned so the caller never holds a node the backend keeps
                // changing.
                return node?.DeepClone();
            }
        }
    }

    /// <summary>
    /// The requests the backend stand-in receives, read from ASP.NET Core's hosting diagnostics ("METHOD path" under /api/v1/).
    /// </summary>
    sealed class RequestLog : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>, IDisposable
    {
        readonly List<string> _requests = new();
        readonly List<IDisposable> _subscriptions = new();

        /// <summary>
        /// Subscribes to all DiagnosticListeners. OnNext(DiagnosticListener) then subscribes to the
        /// ASP.NET Core one, and every subscription is kept so Dispose can end it.
        /// </summary>
        public RequestLog() => _subscriptions.Add(DiagnosticListener.AllListeners.Subscribe(this));

        public List<string> All() { lock (_requests) return _requests.ToList(); }

        /// <summary>The requests that change state (all but GET).</summary>
        public List<string> Changes() => All().Where(r => !r.StartsWith("GET ")).ToList();

        public void OnNext(DiagnosticListener listener)
        {
            // AllListeners reports listeners that exist now and ones created later. Only the
            // ASP.NET Core listener is subscribed to, under a lock because it may be reported on
            // another thread.
            if (listener.Name == "Microsoft.AspNetCore")
                lock (_subscriptions) _subscriptions.Add(listener.Subscribe(this));
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            // Only the request-start event that carries an HttpContext is recorded.
            if (e.Key != "Microsoft.AspNetCore.Hosting.HttpRequestIn.Start" || !(e.Value is Microsoft.AspNetCore.Http.HttpContext c)) return;
            // The path is unescaped so escaped characters, such as the colons in a MAC, compare as
            // plain text in assertions.
            var path = Uri.UnescapeDataString(c.Request.Path.Value ?? "");
            // The prefix is removed, so "POST /api/v1/thermoice/…" is logged as "POST
            // thermoice/…". Paths outside /api/v1/ are ignored.
            if (path.StartsWith("/api/v1/"))
                lock (_requests) _requests.Add(c.Request.Method + " " + path.Substring("/api/v1/".Length));
        }

        public void OnCompleted() { }
        public void OnError(Exception error) { }

        public void Dispose()
        {
            // Ends both the AllListeners subscription and the ASP.NET Core one, so later tests'
            // requests are not recorded here.
            lock (_subscriptions) _subscriptions.ForEach(s => s.Dispose());
        }
    }
}
