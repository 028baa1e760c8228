// Home and thermostat-control jobs from the app's start against the backend stand-in, with these checks where they
// fall: a setpoint command seen in GetThermostat and on the websocket, a 403 as RestServicesException with that code,
// one failing thermostat of two as MultipleCallsException(2, 1), shown "1 of 2".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using FreshMvvm;
using JalnoVel.CustomViews;
using JalnoVel.CustomViews.Pickers;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using JalnoVel.PageModels;
using JalnoVel.PageModels.ThermostatPageModels;
using JalnoVel.Pages;
using JalnoVel.Pages.Cells;
using JalnoVel.Pages.ThermostatPages;
using JalnoVel.Resources;
using JalnoVel.Services.DataService;
using JalnoVel.Services.RestService;
using Xamarin.Forms;
using Xunit;
using Zenbeto.HappyHome20.ObjModel;
using Popup = JalnoVel.Pages.Popups.Popup;

namespace JalnoVel.Tests
{
    public class HomeThermostatJobsTests
    {
        const string Soggiorno = "f4:0f:24:3a:c3:a0", Camera = "f4:0f:24:3a:c3:a1", OpenSpace = "f4:0f:24:3a:c3:b0";
        const string Anna = "anna@example.test";
        static readonly TimeSpan Retries = TimeSpan.FromSeconds(30);   // a failing call is tried 4 times over 14 s

        [Fact]
        public void BrowseInstallationsSearchAndOpenAThermostat()
        {
            using var h = StartOnHome(Anna);
            var home = h.PageModel<HomePageModel>();
            Assert.Equal("Casa Rossi", home.HeaderBarTitleText);
            Assert.Equal(string.Format(AppLocalizations.home_page_thermostat_count_label, 2), home.TotalThermostatLabelText);
            // search by name in the installation's thermostat list
            home.SearchEntryText = "cam";
            Assert.True(h.RunUntil(() => ListCell(h)?.VisibleThermostats?.Select(t => t.Name).SequenceEqual(new[] { "Camera" }) == true));
            home.SearchEntryText = "";
            // a change on the server shows once the other installation is picked (its thermostats are polled at once)
            h.Change(OpenSpace, t => t["channels"]["TemperatureSensor"]["Temperature"] = JsonNode.Parse("24.5"));
            home.InstallationsCarouselPosition = 1;
            Assert.Equal("Ufficio", home.HeaderBarTitleText);
            Assert.Equal(string.Format(AppLocalizations.home_page_thermostat_count_label, 1), home.TotalThermostatLabelText);
            var openSpace = Current(OpenSpace);
            Assert.True(h.RunUntil(() => openSpace.Temperature == 24.5f));
            // tapping the cell opens the thermostat page
            home.ThermostatCellTapCommand.Execute(openSpace);
            Assert.True(h.RunUntil(() => h.CurrentPage is ThermostatPage));
            Assert.Equal("Open space", h.PageModel<ThermostatPageModel>().HeaderLabelText);
        }

        [Fact]
        public void LiveStateOverTheWebsocket()
        {
            using var h = StartOnHome(Anna);
            var soggiorno = OpenThermostat(h, Soggiorno);
            Assert.True(soggiorno.HeatOnOff);
            h.Change(Soggiorno, t => t["channels"]["TemperatureSensor"]["Temperature"] = JsonNode.Parse("23.4"));   // above the setpoint: heating stops
            Assert.True(h.RunUntil(() => soggiorno.Temperature == 23.4f && soggiorno.HeatOnOff == false));
            h.Change(Soggiorno, t => t["channels"]["HumiditySensor"]["Humidity"] = JsonNode.Parse("0.55"));
            Assert.True(h.RunUntil(() => soggiorno.Humidity == 55m));
            h.Change(Soggiorno, t => t["stateInfo"]["isConnected"] = false);
            Assert.True(h.RunUntil(() => !soggiorno.IsConnected));
        }

        [Fact]
        public void ChangeMode()
        {
            using var h = StartOnHome(Anna);
            Steps.Cache.CurrentTemperatureUnitMeasure = TemperatureUnitMeasure.Fahrenheit;
            var camera = OpenThermostat(h, Camera);
            Assert.True(h.RunUntil(() => Gauge(h).SetpointLabel.Text == "65.3°"));   // 18.5 °C
            TapMode(h, ThermoIceMode.Comfort);
            Assert.True(h.RunUntil(() => Channel(h, Camera, "HvacCurrentMode") == "Comfort"));
            Assert.Equal(ThermoIceMode.Comfort, camera.Mode);
        }

        [Fact]
        public void ModeChangeInFahrenheitKeepsTheSetpointInCelsius()
        {
            using var h = StartOnHome(Anna);
            Steps.Cache.CurrentTemperatureUnitMeasure = TemperatureUnitMeasure.Fahrenheit;
            OpenThermostat(h, Camera);
            TapMode(h, ThermoIceMode.Comfort);
            // the gauge's up right after the change: a tenth more than the comfort setpoint (21 °C)
            AppHarness.Tap((View)typeof(ThermostatGaugeView).GetField("_increseSetpointImage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Gauge(h)));
            Assert.True(h.RunUntil(() => Number(h, Camera, "CurrentSetpoint") == 21.1));
        }

        [Fact]
        public void AutoWithoutProfileIntervalFallsBackAndAFailedCommandReverts()
        {
            using var h = StartOnHome(Anna, store =>
            {
                // no profile interval today, in either season
                var timetables = store.Thermostat(Soggiorno)["configParameters"]["Timetables"];
                foreach (var season in timetables.AsArray())
                    season[(int)DateTime.Now.DayOfWeek] = new JsonArray();
            });
            var soggiorno = OpenThermostat(h, Soggiorno);
            // Auto: the popup, and the last valid mode (none yet: Economy) is sent instead
            TapMode(h, ThermoIceMode.Auto);
            Assert.True(h.RunUntil(() => (h.TopPopup as Popup)?.Text == AppLocalizations.thermostat_display_no_thermoregulation_profile));
            Assert.True(h.RunUntil(() => Channel(h, Soggiorno, "HvacCurrentMode") == "Eco"));
            Assert.Equal(ThermoIceMode.Economy, soggiorno.Mode);
            h.AnswerPopup(false);
            TapMode(h, ThermoIceMode.Precomfort);
            // the server's new state back on the websocket (the precomfort setpoint), before the next tap
            Assert.True(h.RunUntil(() => Channel(h, Soggiorno, "HvacCurrentMode") == "Precomfort" && soggiorno.Setpoint == 19));
            h.Pump(TimeSpan.FromMilliseconds(300));
            // the server refuses the next command: the mode goes back to the last valid one, with the popup
            lock (h.Store) h.Store.Thermostat(Soggiorno)["roles"].AsObject().Remove(Anna);
            TapMode(h, ThermoIceMode.Off);
            Assert.Equal(ThermoIceMode.Off, soggiorno.Mode);
            Assert.True(h.RunUntil(() => soggiorno.Mode == ThermoIceMode.Precomfort && h.TopPopup is Popup, Retries));
            Assert.Equal(AppLocalizations.thermostat_display_no_thermoregulation_profile, ((Popup)h.TopPopup).Text);
            Assert.Equal("Precomfort", Channel(h, Soggiorno, "HvacCurrentMode"));
        }

        [Fact]
        public void ChangeSetpointOutsideManualSendsSetCurrentSetpoint()
        {
            using var h = StartOnHome(Anna);
            var soggiorno = OpenThermostat(h, Soggiorno);   // Comfort, not manual
            var picker = OpenSetpointPicker(h);
            Assert.Equal((10m, 35m, 21.5m), (picker.MinValue, picker.MaxValue, picker.TemperatureValue));
            PickTemperature(h, picker, 22.5m);
            // the override reaches the server, comes back on the websocket, and GetThermostat reads it
            Assert.True(h.RunUntil(() => Number(h, Soggiorno, "CurrentSetpoint") == 22.5));
            Assert.Equal((21.5, "true"), (Number(h, Soggiorno, "Setpoint"), Channel(h, Soggiorno, "IsSetpointForced")));
            Assert.True(h.RunUntil(() => soggiorno.Setpoint == 22.5 && soggiorno.IsSetpointForced));
            var read = new Thermostat { MacAddress = Soggiorno };
            h.Run(() => FreshIOC.Container.Resolve<IRestServices>().GetThermostat(read, GetThermostatInfos.OnlyProperties));
            Assert.Equal((22.5, true), (read.Setpoint, read.IsSetpointForced));
            // the gauge's up: a tenth more, sent once the taps have stopped for 3 s
            AppHarness.Tap((View)typeof(ThermostatGaugeView).GetField("_increseSetpointImage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Gauge(h)));
            Assert.True(h.RunUntil(() => Number(h, Soggiorno, "CurrentSetpoint") == 22.6));
        }

        [Fact]
        public void SetpointCommandByModeAndRoleLimitsAndRevertOnFailure()
        {
            using var h = StartOnHome(Anna, store =>
            {
                var ice = store.Thermostat(Soggiorno)["channels"]["ThermoICE"];
                ice["IsThermostatInManualMode"] = true;
                ice["SetpointMode"] = "Manual";
            });
            // manual, administrator: SetSetpoint
            var soggiorno = OpenThermostat(h, Soggiorno);
            PickTemperature(h, OpenSetpointPicker(h), 23m);
            Assert.True(h.RunUntil(() => Number(h, Soggiorno, "Setpoint") == 23));
            h.PageModel<ThermostatPageModel>().PreviousPageButtonCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));
            // manual, hotel mode for an end user: SetCurrentSetpoint (the server refuses SetSetpoint to him), within
            // the manual setpoint ± HotelSetpointMaxDelta (22 ± 3), the wheel offering no other whole degrees
            var openSpace = OpenThermostat(h, OpenSpace);
            var picker = OpenSetpointPicker(h);
            Assert.Equal((19m, 25m), (picker.MinValue, picker.MaxValue));
            Assert.Equal(new[] { "25", "24", "23", "22", "21", "20", "19" }, picker.TemperatureIntValues);
            PickTemperature(h, picker, 24m);
            Assert.True(h.RunUntil(() => Number(h, OpenSpace, "CurrentSetpoint") == 24));
            Assert.Equal(22, Number(h, OpenSpace, "Setpoint"));
            // refused by the server (403): the setpoint shown goes back to the last one sent, with the popup; the call
            // itself fails with RestServicesException 403
            lock (h.Store) h.Store.Thermostat(OpenSpace)["roles"].AsObject().Remove(Anna);
            var shown = new List<double>();
            using var _ = openSpace.SetpointObservable.Subscribe(shown.Add);
            var direct = FreshIOC.Container.Resolve<IRestServices>().CallThermostatCommand(openSpace, ThermoIceChannel.ThermoICE, "SetCurrentSetpoint", 21m);
            h.PageModel<ThermostatPageModel>().SetpointCommand.Execute(new ThermostatPageModel.ThermoIceSetpointParameters { Thermostat = openSpace, Setpoint = 21m });
            Assert.True(h.RunUntil(() => direct.IsCompleted && h.TopPopup is Popup, Retries));
            Assert.Equal(403, Assert.IsType<RestServices.RestServicesException>(direct.Exception.InnerException).Code);
            Assert.Equal(24.0, shown.Last());
            Assert.Equal(AppLocalizations.thermostat_display_no_thermoregulation_profile, ((Popup)h.TopPopup).Text);
        }

        [Fact]
        public void SwitchHeatingToCooling()
        {
            using var h = StartOnHome(Anna, store => store.Thermostat(Soggiorno)["configParameters"]["Thermoregulation"] = 2);  // HeatCoolTwoWays
            var soggiorno = OpenThermostat(h, Soggiorno);
            h.PageModel<ThermostatPageModel>().MenuButtonCommand.Execute(null);
            SessionJobsTests.TapOption(h, AppLocalizations.multiple_command_page_menu_cool);
            Assert.True(h.RunUntil(() => (h.TopPopup as Popup)?.Text == AppLocalizations.thermostat_page_change_to_cool_message));
            h.AnswerPopup(true);
            Assert.True(h.RunUntil(() => Channel(h, Soggiorno, "CurrentHeatCool") == "Cool"));
            Assert.True(h.RunUntil(() => soggiorno.CurrentHeatCool == CoolHeatMode.Cool));   // the live update
        }

        [Fact]
        public void UsageStatistics()
        {
            using var h = StartOnHome(Anna);
            OpenThermostat(h, Soggiorno);
            h.PageModel<ThermostatPageModel>().MenuButtonCommand.Execute(null);
            SessionJobsTests.TapOption(h, AppLocalizations.main_menu_usage_statistics);
            Assert.True(h.RunUntil(() => h.CurrentPage is AnalyticsPage));
            var analytics = h.PageModel<AnalyticsPageModel>();
            // today, hour by hour: the three series with the stored samples of the hours gone by
            Assert.True(h.RunUntil(() => Filled(analytics, 24)));
            analytics.TelemetryAggregationSelectedItem = TelemetryAggregationType.Weekly;
            Assert.True(h.RunUntil(() => Filled(analytics, 7)));
            foreach (var term in new[] { "Temperature", "Humidity", "Ignitions" })
                lock (h.Requests) Assert.Contains(h.Requests, u => u.AbsolutePath.EndsWith("/telemetry/" + term) && u.Query.Contains("aggregation=Weekly"));
        }

        [Fact]
        public void CommandSeveralThermostats()
        {
            using var h = StartOnHome(Anna);
            var page = OpenMultipleCommand(h);
            Assert.Equal(new[] { "Soggiorno", "Camera" }, page.Thermostats.Select(t => t.Name));
            SendMode(h, page, ThermoIceMode.Comfort, Soggiorno, Camera);
            Assert.True(h.RunUntil(() => Channel(h, Camera, "HvacCurrentMode") == "Comfort" && Channel(h, Soggiorno, "HvacCurrentMode") == "Comfort"));
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));   // closed after a second
        }

        [Fact]
        public void HotelModeThermostatsExcludedAndPartialFailureCounted()
        {
            using var h = StartOnHome(Anna);
            // Ufficio holds only a hotel-mode thermostat of which Anna is an end user: nothing to command
            h.PageModel<HomePageModel>().InstallationsCarouselPosition = 1;
            var page = OpenMultipleCommand(h);
            Assert.Empty(page.Thermostats);
            Assert.True(page.ThermostatNotFoundIsVisible);
            Assert.Equal(AppLocalizations.multiple_command_page_permission, page.ThermostatNotFoundText);
            page.CloseButtonCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));
            // Casa Rossi, one of two refused: MultipleCallsException(2, 1), shown as 1 of 2; the page stays
            h.PageModel<HomePageModel>().InstallationsCarouselPosition = 0;
            lock (h.Store) h.Store.Thermostat(Camera)["roles"].AsObject().Remove(Anna);
            page = OpenMultipleCommand(h);
            SendMode(h, page, ThermoIceMode.Precomfort, Soggiorno, Camera);
            Assert.True(h.RunUntil(() => (h.TopPopup as Popup)?.Text == string.Format(AppLocalizations.api_server_error_failed_operations, 1, 2), Retries));
            Assert.Equal(("Precomfort", "Eco"), (Channel(h, Soggiorno, "HvacCurrentMode"), Channel(h, Camera, "HvacCurrentMode")));
            Assert.IsType<MultipleCommandPage>(h.CurrentPage);
        }

        #region helpers

        static AppHarness StartOnHome(string user, Action<Store> seed = null)
        {
            var h = AppHarness.Start(user: user, seed: seed);
            if (!h.RunUntil(() => h.CurrentPage is HomePage && h.TopPopup == null))
            {
                h.Dispose();
                throw new TimeoutException("Home not shown");
            }
            return h;
        }

        static Thermostat Current(string mac) => FreshIOC.Container.Resolve<IDataService>().CurrentThermostats.First(t => t.MacAddress == mac);

        /// <summary>From Home: picks the thermostat's installation, taps its cell, waits for its websocket subscription.</summary>
        static Thermostat OpenThermostat(AppHarness h, string mac)
        {
            var home = h.PageModel<HomePageModel>();
            var index = home.Installations.FindIndex(i => i.Thermostats.Any(t => t.MacAddress == mac));
            if (home.InstallationsCarouselPosition != index)
                home.InstallationsCarouselPosition = index;
            var thermostat = Current(mac);
            home.ThermostatCellTapCommand.Execute(thermostat);
            Assert.True(h.RunUntil(() => h.CurrentPage is ThermostatPage && Subscribed(h, mac)));
            h.Pump(TimeSpan.FromMilliseconds(300));   // the current values sent on subscribing
            return thermostat;
        }

        /// <summary>Whether the backend has a websocket subscriber to this thermostat's channels.</summary>
        static bool Subscribed(AppHarness h, string mac)
        {
            lock (h.Store)
            {
                var subscribers = (System.Collections.IEnumerable)typeof(Store).GetField("_subscribers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(h.Store);
                return subscribers.Cast<Store.Subscriber>().Any(s => string.Equals(s.Mac, mac, StringComparison.OrdinalIgnoreCase) && s.Channels.Count > 0);
            }
        }

        static string Channel(AppHarness h, string mac, string property)
        {
            lock (h.Store)
                return h.Store.Thermostat(mac)["channels"]["ThermoICE"][property]?.ToJsonString().Trim('"');
        }

        static double Number(AppHarness h, string mac, string property) =>
            double.Parse(Channel(h, mac, property), System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>The display cell the thermostat page shows, once its carousel has laid it out.</summary>
        static ThermostatDisplayCell Cell(AppHarness h)
        {
            ThermostatDisplayCell cell = null;
            Assert.True(h.RunUntil(() => (cell = AppHarness.Descendants(h.CurrentPage).OfType<ThermostatDisplayCell>().FirstOrDefault(c => c.IsVisible)) != null));
            return cell;
        }

        static ThermostatGaugeView Gauge(AppHarness h) => AppHarness.Descendants(Cell(h)).OfType<ThermostatGaugeView>().Single();

        /// <summary>Taps a mode's icon in the mode selector of the shown display cell.</summary>
        static void TapMode(AppHarness h, ThermoIceMode mode) =>
            AppHarness.Tap((View)typeof(ModeSelector).GetField("_" + mode.ToString().ToLowerInvariant() + "Mode", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(AppHarness.Descendants(Cell(h)).OfType<ModeSelector>().Single()));

        /// <summary>Taps the setpoint on the shown display cell's gauge.</summary>
        static TemperaturePopupPicker OpenSetpointPicker(AppHarness h)
        {
            Gauge(h).SetpointLabel.RaiseTapped();
            Assert.True(h.RunUntil(() => h.TopPopup is TemperaturePopupPicker));
            return (TemperaturePopupPicker)h.TopPopup;
        }

        /// <summary>Turns the picker's wheel to the value and confirms.</summary>
        static void PickTemperature(AppHarness h, TemperaturePopupPicker picker, decimal value)
        {
            var wheel = AppHarness.Descendants(picker).OfType<TemperaturePicker>().FirstOrDefault();
            if (wheel != null)
                wheel.TemperatureValue = value;
            else
                picker.TemperatureValue = value;
            h.AnswerPopup(true);
        }

        static MultipleCommandPageModel OpenMultipleCommand(AppHarness h)
        {
            h.PageModel<HomePageModel>().MultipleCommandsCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.CurrentPage is MultipleCommandPage));
            return h.PageModel<MultipleCommandPageModel>();
        }

        /// <summary>Selects the thermostats, then menu → send command → mode → confirm.</summary>
        static void SendMode(AppHarness h, MultipleCommandPageModel page, ThermoIceMode mode, params string[] macs)
        {
            foreach (var mac in macs)
                page.ThermostatCellTapCommand.Execute(page.Thermostats.First(t => t.MacAddress == mac));
            Assert.True(page.MenuButtonIsEnabled);
            page.MenuButtonCommand.Execute(null);
            SessionJobsTests.TapOption(h, AppLocalizations.multiple_command_page_menu_send_command);
            Assert.True(h.RunUntil(() => h.TopPopup is ModeAndTemperaturePicker));
            var picker = (ModeAndTemperaturePicker)h.TopPopup;
            picker.HVACModeSelected = mode;
            Assert.Equal(mode, page.SelectedThermoIceMode);
            h.AnswerPopup(true);
        }

        static bool Filled(AnalyticsPageModel analytics, int count) =>
            new[] { analytics.TemperatureData, analytics.HumidityData, analytics.IgnitionData }.All(d => d?.Count == count && d.Any(v => v.Value != null));

        static InstallationThermostatsListCell ListCell(AppHarness h) =>
            AppHarness.Descendants(h.CurrentPage).OfType<InstallationThermostatsListCell>().FirstOrDefault(c => (c.BindingContext as Installation)?.Name == "Casa Rossi");

        #endregion
    }
}
