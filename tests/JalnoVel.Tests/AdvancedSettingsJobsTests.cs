// Advanced thermostat settings from the app's start (Home → thermostat → settings → advanced),
// through the page model's commands as the page binds them, popups answered on PopupNavigation's stack, results checked
// in the app and in the backend stand-in.
using System.Linq;
using System.Text.Json.Nodes;
using JalnoVel.CustomViews;
using JalnoVel.CustomViews.Pickers;
using JalnoVel.Models.Enum;
using JalnoVel.PageModels.ThermostatAdvancedSettingsPageModels;
using JalnoVel.Pages.Popups;
using JalnoVel.Pages.ThermostatPages;
using JalnoVel.Resources;
using Xunit;
using Zenbeto.ThermoICE.ObjModel;

namespace JalnoVel.Tests
{
    public class AdvancedSettingsJobsTests
    {
        /// <summary>
        /// MAC address of the seeded thermostat; every test addresses it by this string in the app,
        /// in Steps.Config and in the backend store.
        /// </summary>
        const string Soggiorno = "f4:0f:24:3a:c3:a0";

        /// <summary>
        /// Opens this thermostat's settings page, then its advanced page, and returns the advanced
        /// page's model, which the tests drive as the page's bindings would.
        /// </summary>
        static ThermostatAdvancedSettingsPageModel OpenAdvanced(AppHarness h) => Steps.OpenAdvanced(h, Steps.OpenSettings(h, Soggiorno));

        /// <summary>
        /// Closes the advanced page and confirms the save question. The test then fails unless the
        /// app returns to the thermostat page with the progress HUD gone within the default
        /// timeout.
        /// </summary>
        static void SaveOnClose(AppHarness h, ThermostatAdvancedSettingsPageModel advanced)
        {
            Steps.CloseAndAnswer(h, advanced.ClosePageButtonCommand, true);
            // Waiting for the HUD to go means the save has finished before the test reads the
            // backend with Steps.Config.
            Assert.True(h.RunUntil(() => h.CurrentPage is ThermostatPage && !Steps.HudShown));
        }

        /// <summary>
        /// Answers a value picker popup with the wheel item whose text is item, then waits until
        /// the popup stack is empty.
        /// </summary>
        static void PickValue(AppHarness h, string item)
        {
            Assert.True(h.RunUntil(() => h.TopPopup is ValuePopupPicker));
            // Single fails the test when the popup holds no wheel or more than one.
            Steps.Turn(AppHarness.Descendants(h.TopPopup).OfType<XamForms.PickerView.PickerView>().Single(), item);
            h.AnswerPopup(true);
            // Waiting for an empty stack keeps the next command from opening its popup on top of
            // this one.
            Assert.True(h.RunUntil(() => h.TopPopup == null));
        }

        [Fact]
        public void HotelModeWithItsDeltaIsSavedAndLocksTheThermostat()
        {
            // in °F, where the delta is a temperature difference: 3.6 °F is 2 °C
            using var h = AppHarness.Start(user: "anna@example.test", seed: store =>
                store.Thermostat(Soggiorno)["configParameters"]["LockSettings"] = 2);
            Assert.True(h.RunUntil(() => h.CurrentPage is JalnoVel.Pages.HomePage));
            // The unit is set once Home is shown and before the settings open, so the pickers on
            // the advanced page show °F.
            Steps.Cache.CurrentTemperatureUnitMeasure = TemperatureUnitMeasure.Fahrenheit;
            var advanced = OpenAdvanced(h);
            // Opens the temperature-control section that holds the hotel-mode controls.
            advanced.TemperatureControlButtonCommand.Execute(null);
            // Index 1 turns hotel mode on. The page sets the bound property and then runs its
            // command, so the test does the same in that order.
            advanced.HotelModeControlSelectedIndex = 1;
            advanced.HotelModeSelectedCommand.Execute(null);
            // Turning hotel mode on forces the lock setting to Locked before anything is saved.
            Assert.Equal(LockSettingsValue.Locked, advanced.LockSettingsSelectedItem);
            advanced.HotelSetpointMaxDeltaCommand.Execute(null);
            // The picked difference is stored in °C whatever the display unit.
            Steps.PickTemperature(h, 3.6m);
            SaveOnClose(h, advanced);
            Assert.True((bool)Steps.Config(h, Soggiorno, "HotelMode"));
            Assert.Equal(2.0, (double)Steps.Config(h, Soggiorno, "HotelSetpointMaxDelta"), 3);
            // The seeded LockSettings of 2 is saved as 0, the stored value for Locked.
            Assert.Equal(0, (int)Steps.Config(h, Soggiorno, "LockSettings"));
        }

        [Fact]
        public void PreactivationSwitchedOnIsSaved()
        {
            using var h = AppHarness.Start(user: "anna@example.test");
            var advanced = OpenAdvanced(h);
            // Expands the temperature-control section so its rows exist in the page's logical
            // tree.
            h.Tap(AppLocalizations.thermostat_advanced_settings_page_thermoregulation_temperature_control);
            Xamarin.Forms.Label label = null;
            // The assignment inside the condition keeps the label found on the last poll for the
            // next step.
            Assert.True(h.RunUntil(() => (label = AppHarness.Descendants(h.CurrentPage).OfType<Xamarin.Forms.Label>()
                .FirstOrDefault(l => l.Text == AppLocalizations.thermostat_advanced_settings_page_temperature_preactivation)) != null));
            // The on/off control is looked up under the label's parent, so it is the one on the
            // preactivation row.
            var onOff = AppHarness.Descendants(label.Parent).OfType<SegmentedControl>().Single();
            // The segments show uppercase text, hence generic_on.ToUpper().
            AppHarness.Tap(AppHarness.Descendants(onOff).OfType<Xamarin.Forms.Label>().Single(l => l.Text == AppLocalizations.generic_on.ToUpper()));
            SaveOnClose(h, advanced);
            Assert.True((bool)Steps.Config(h, Soggiorno, "EnablePreactivation"));
        }

        [Fact]
        public void HeatAlgorithmPIWithItsBandwidthIsSaved()
        {
            using var h = AppHarness.Start(user: "anna@example.test");
            var advanced = OpenAdvanced(h);
            // the algorithm field shows the option's label, not the enum name
            var algorithm = AppHarness.Descendants(h.CurrentPage).OfType<PickerEnumField<ThermoregulationAlgorithm>>().Single();
            Assert.Contains(AppHarness.Descendants(algorithm).OfType<Xamarin.Forms.Label>(), l => l.Text == AppLocalizations.thermoregulationalgorithm_heatonly);
            h.Tap(AppLocalizations.thermostat_advanced_settings_page_thermoregulation_temperature_control);
            // The row is found by the text the model currently gives it, whatever algorithm is
            // selected.
            h.Tap(advanced.HeatControlAlgorithmButtonText);
            // On/Off shows its stored hysteresis (0.2 °C)
            Assert.True(h.RunUntil(() => AppHarness.Descendants(h.CurrentPage).OfType<DataEditView>()
                .Any(v => v.Text == AppLocalizations.thermostat_advanced_settings_page_control_algorithm_hysteresis && v.ValueText == "0.2")));
            // Choosing PI replaces the hysteresis row with a bandwidth row.
            h.Tap(AppLocalizations.controlalgoritm_pi);
            h.Tap(AppLocalizations.thermostat_advanced_settings_page_control_algorithm_bandwidth);
            // No unit is set in this test, so 3 is in °C and is stored unchanged.
            Steps.PickTemperature(h, 3m);
            SaveOnClose(h, advanced);
            // PI is stored as 1.
            Assert.Equal(1, (int)Steps.Config(h, Soggiorno, "AlgoParams.Heat.Algo"));
            Assert.Equal(3.0, (double)Steps.Config(h, Soggiorno, "AlgoParams.Heat.Bandwidth"), 3);
            // The cooling algorithm stays 0 because only the heating one was edited.
            Assert.Equal(0, (int)Steps.Config(h, Soggiorno, "AlgoParams.Cool.Algo"));
        }

        [Fact]
        public void OnOffHysteresisInFahrenheitIsPickedFromWholeDegrees()
        {
            // the wheel of whole degrees runs 3 to 0 under the 3.6 °F maximum; 1.8 °F is 1 °C
            using var h = AppHarness.Start(user: "anna@example.test");
            Assert.True(h.RunUntil(() => h.CurrentPage is JalnoVel.Pages.HomePage));
            Steps.Cache.CurrentTemperatureUnitMeasure = TemperatureUnitMeasure.Fahrenheit;
            var advanced = OpenAdvanced(h);
            h.Tap(AppLocalizations.thermostat_advanced_settings_page_thermoregulation_temperature_control);
            h.Tap(advanced.HeatControlAlgorithmButtonText);
            h.Tap(AppLocalizations.thermostat_advanced_settings_page_control_algorithm_hysteresis);
            Steps.PickTemperature(h, 1.8m);
            SaveOnClose(h, advanced);
            // 1.8 °F divided by 1.8 gives the stored 1.0 °C.
            Assert.Equal(1.0, (double)Steps.Config(h, Soggiorno, "AlgoParams.Heat.OnOffHysteresis"), 3);
        }

        [Fact]
        public void DehumidificationThresholdIsSaved()
        {
            using var h = AppHarness.Start(user: "anna@example.test");
            var advanced = OpenAdvanced(h);
            advanced.HumidityControlButtonCommand.Execute(null);
            // The mode property is set first and its command then applies it, as the page does on
            // selection.
            advanced.HumidityRegulationModeSelected = HumidityRegulationMode.Dehumidification;
            advanced.HumidityRegulationModeSelectedCommand.Execute(null);
            advanced.HumidityThresholdButtonCommand.Execute(null);
            // "60" is the text of the wheel item; it is saved as the integer 60.
            PickValue(h, "60");
            SaveOnClose(h, advanced);
            // Dehumidification is stored as 2.
            Assert.Equal(2, (int)Steps.Config(h, Soggiorno, "HumidityRegulation"));
            Assert.Equal(60, (int)Steps.Config(h, Soggiorno, "HumidityThreshold"));
        }

        [Fact]
        public void BacklightAndBuzzerAreSaved()
        {
            using var h = AppHarness.Start(user: "anna@example.test");
            var advanced = OpenAdvanced(h);
            advanced.DisplayAndAudioButtonCommand.Execute(null);
            advanced.BacklightButtonCommand.Execute(null);
            PickValue(h, "50");
            // Switching audio off is saved as Buzzer false.
            advanced.AudioIsOn = false;
            advanced.AudioChangedCommand.Execute(null);
            SaveOnClose(h, advanced);
            Assert.Equal(50, (int)Steps.Config(h, Soggiorno, "Backlight"));
            Assert.False((bool)Steps.Config(h, Soggiorno, "Buzzer"));
        }

        [Fact]
        public void RenameStripsQuotesAndRefusesAnEmptyName()
        {
            using var h = AppHarness.Start(user: "anna@example.test");
            var advanced = OpenAdvanced(h);
            advanced.EditThermostatNameButtonCommand.Execute(null);
            // An empty name disables the Done button.
            advanced.ThermostatNameEntryText = "";
            Assert.False(advanced.DonePageButtonIsEnabled);
            // The setter strips the surrounding double quotes, so the property reads back Office.
            advanced.ThermostatNameEntryText = "\"Office\"";
            Assert.Equal("Office", advanced.ThermostatNameEntryText);
            Assert.True(advanced.DonePageButtonIsEnabled);
            advanced.DonePageButtonCommand.Execute(null);
            // Done asks for confirmation in a plain Popup before renaming.
            Assert.True(h.RunUntil(() => h.TopPopup is Popup));
            h.AnswerPopup(true);
            // After the rename the carousel goes back to its first position and the HUD goes away.
            Assert.True(h.RunUntil(() => advanced.CarouselPosition == 0 && !Steps.HudShown));
            // The new name is checked on the page header, in the app's thermostat model and in the
            // backend store.
            Assert.Equal("Office", advanced.SubheaderLabelText);
            Assert.Equal("Office", Steps.AppThermostat(Soggiorno).Name);
            // The store is shared with the backend's thread, so it is read under its lock.
            lock (h.Store) Assert.Equal("Office", (string)h.Store.Thermostat(Soggiorno)["name"]);
        }

        [Fact]
        public void AdminOnlyGeofencingWithExitActionIsSavedAndDisablingClearsAllPhonesAfterConfirm()
        {
            using var h = AppHarness.Start(user: "anna@example.test", seed: store =>
            {
                // Seeds two phones with localization enabled and marked at home, so the geofencing
                // list has two devices to show and to clear.
                foreach (var id in new[] { "phone-a", "phone-b" })
                    store.Thermostat(Soggiorno)["smartphones"].AsArray().Add(new JsonObject { ["smartphone_Id"] = id, ["smartphone_Name"] = id, ["localizationEnabled"] = true, ["state"] = "IN_HOME" });
            });
            var advanced = OpenAdvanced(h);
            advanced.GeofencingButtonCommand.Execute(null);
            // The device list loads asynchronously, so the test waits for both phones.
            Assert.True(h.RunUntil(() => advanced.GeofencingEnabledDevices.Count == 2));
            advanced.GeofencingEnablingSelected = GeofencingEnabling.AdministratorOnly;
            advanced.GeofencingEnablingSelectedCommand.Execute(null);
            advanced.ExitHomeActionCommand.Execute(null);
            // Choosing set mode as the exit action opens the mode and temperature picker.
            Steps.TapOption(h, AppLocalizations.geofencinghomeaction_setmode);
            Assert.True(h.RunUntil(() => h.TopPopup is ModeAndTemperaturePicker));
            // Precomfort is set on the first mode selector, and it is saved as the exit action.
            AppHarness.Descendants(h.TopPopup).OfType<ModeSelector>().First().SelectedMode = ThermoIceMode.Precomfort;
            h.AnswerPopup(true);
            Assert.True(h.RunUntil(() => h.TopPopup == null));
            // Disabled asks first: cancel keeps the phones, OK unregisters them all
            advanced.GeofencingEnablingSelected = GeofencingEnabling.Disabled;
            advanced.GeofencingEnablingSelectedCommand.Execute(null);
            Steps.AssertPopup(h, AppLocalizations.thermostat_advanced_settings_page_geofencing_disabled_message, answer: false);
            // Cancelling leaves both phones registered in the backend.
            Assert.Equal(2, Steps.Phones(h, Soggiorno).Count);
            // Selecting admin-only again means the first save stores geofencing enabled.
            advanced.GeofencingEnablingSelected = GeofencingEnabling.AdministratorOnly;
            advanced.GeofencingEnablingSelectedCommand.Execute(null);
            SaveOnClose(h, advanced);
            JsonNode server;
            // A deep clone taken under the lock lets the asserts read a snapshot without holding
            // the lock.
            lock (h.Store) server = h.Store.Thermostat(Soggiorno)["serverConfig"].DeepClone();
            Assert.True((bool)server["GeofencingEnable"]);
            Assert.False((bool)server["AllowEndUsersToAddGeofencingDevice"]);
            Assert.Equal("Precomfort", (string)server["ExitHomeAction"]);
            // The enter action was never edited and stays Comfort.
            Assert.Equal("Comfort", (string)server["EnterHomeAction"]);

            // A second pass through settings and advanced, in the same app session, now starts
            // from the saved geofencing.
            advanced = Steps.OpenAdvanced(h, Steps.OpenSettings(h, null));
            advanced.GeofencingButtonCommand.Execute(null);
            Assert.True(h.RunUntil(() => advanced.GeofencingEnabledDevices.Count == 2));
            advanced.GeofencingEnablingSelected = GeofencingEnabling.Disabled;
            advanced.GeofencingEnablingSelectedCommand.Execute(null);
            Steps.AssertPopup(h, AppLocalizations.thermostat_advanced_settings_page_geofencing_disabled_message, answer: true);
            // Confirming unregisters both phones in the backend and in the page's list; the wait
            // also covers the HUD.
            Assert.True(h.RunUntil(() => Steps.Phones(h, Soggiorno).Count == 0 && advanced.GeofencingEnabledDevices.Count == 0 && !Steps.HudShown));
            SaveOnClose(h, advanced);
            // After the second save the server config has geofencing disabled.
            lock (h.Store) Assert.False((bool)h.Store.Thermostat(Soggiorno)["serverConfig"]["GeofencingEnable"]);
        }
    }
}
