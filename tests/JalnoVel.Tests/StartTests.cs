// The app's start: MainApplication and MainActivity on the Android stand-in, Splash, then Login or Home.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using JalnoVel.Pages;
using JalnoVel.Pages.ThermostatPages;
using JalnoVel.Services.CacheService;
using JalnoVel.Services.DataService;
using FreshMvvm;
using Plugin.Geofence;
using Xunit;

namespace JalnoVel.Tests
{
    /// <summary>
    /// Each test starts the app through AppHarness, either signed in as a seeded user or signed
    /// out, then polls RunUntil until the expected page is current. It then checks the app's live
    /// services, resolved from FreshIOC, against the harness's store.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void ValidTokenShowsHome()
        {
            using var h = AppHarness.Start(user: "anna@example.test");
            Assert.IsType<SplashPage>(h.Shown[0]);
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));
            // The signed-in user's installations hold three thermostats in total.
            Assert.Equal(3, FreshIOC.Container.Resolve<IDataService>().Installations.Sum(i => i.Thermostats.Count));
        }

        [Fact]
        public void OneThermostatOpensItOverHome()
        {
            // The seed removes the second user's role from one thermostat, leaving that user a
            // single thermostat, so start opens that thermostat's page directly.
            using var h = AppHarness.Start(user: "bruno@example.test", seed: store =>
                store.Thermostat("f4:0f:24:3a:c3:a0")["roles"].AsObject().Remove("bruno@example.test"));
            Assert.True(h.RunUntil(() => h.CurrentPage is ThermostatPage));
            // NavigationStack lists pages from bottom to top, so reversing it and skipping one
            // gives the page just under ThermostatPage, which must be Home.
            Assert.IsType<HomePage>(App.CurrentApp.NavigationPage.Navigation.NavigationStack.Reverse().Skip(1).First());
        }

        [Fact]
        public void ExpiredTokenIsRefreshedByAutoLogin()
        {
            // The harness hands the app a token that has already expired, so start can only reach
            // Home through a refreshed token.
            using var h = AppHarness.Start(user: "anna@example.test", expiredToken: true);
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));
            var token = FreshIOC.Container.Resolve<ICacheService>().UserJwtToken;
            // The cached token after start must be one the store still maps to the same username,
            // so it has been renewed and not just kept.
            Assert.Equal("anna@example.test", (string)h.Store.UserOf(token)["username"]);
        }

        [Fact]
        public void SignInThroughTheLoginPageShowsHome()
        {
            using var h = AppHarness.Start();
            Assert.True(h.RunUntil(() => h.CurrentPage is LoginPage));
            Assert.IsType<SplashPage>(h.Shown[0]);
            // Signs in through the web login with the seeded user's password.
            h.SignIn("anna@example.test", "anna-pass");
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));
            // the settings file is read before the first request: nothing goes anywhere but the backend stand-in
            lock (h.Requests)
                Assert.All(h.Requests, uri => Assert.Equal("127.0.0.1", uri.Host));
            // At least one request went to the identity/login endpoint.
            Assert.Contains(h.Requests, uri => uri.AbsolutePath.EndsWith("identity/login"));
            Assert.NotNull(h.Store.UserOf(FreshIOC.Container.Resolve<ICacheService>().UserJwtToken));
        }

        [Fact]
        public void GeofenceEnterReachesTheBackendThroughCrossGeofenceListener()
        {
            // The same MAC serves as the thermostat key in the store and as the geofence region
            // id.
            const string mac = "f4:0f:24:3a:c3:a0";
            using var h = AppHarness.Start(user: "anna@example.test", seed: store =>
                store.Thermostat(mac)["smartphones"].AsArray().Add(new JsonObject { ["smartphone_Id"] = "phone-1", ["state"] = "OUT_HOME" }));
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));
            // The cached installation id is set to the smartphone_Id seeded on the thermostat, so
            // the listener's report updates that entry.
            FreshIOC.Container.Resolve<ICacheService>().InstallationUuid = "phone-1";
            Assert.IsType<JalnoVel.Listeners.CrossGeofenceListener>(CrossGeofence.GeofenceListener);
            // A first position far from the region is reported before monitoring starts, so the
            // next position at the region's centre is a move from outside to inside.
            CrossGeofence.Current.ReportLocation(0, 0);
            // A circular region with a radius of 200 m around the coordinates that are reported
            // next.
            CrossGeofence.Current.StartMonitoring(new GeofenceCircularRegion(mac, 45.4642, 9.19, 200));
            CrossGeofence.Current.ReportLocation(45.4642, 9.19);
            // The store is shared with the backend's request handling, so it is read under its
            // lock until the seeded OUT_HOME turns into IN_HOME.
            Assert.True(h.RunUntil(() => { lock (h.Store) return (string)h.Store.Thermostat(mac)["smartphones"][0]["state"] == "IN_HOME"; }));
            // The app also records the last state per region MAC in its cache.
            Assert.Equal("IN_HOME", FreshIOC.Container.Resolve<ICacheService>().LastGeofenceStates[mac].ToString());
        }
    }
}
