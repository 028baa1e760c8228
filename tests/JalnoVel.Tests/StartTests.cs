// The app's start (issues 10 and 12): MainApplication and MainActivity on the Android stand-in, Splash, then Login or Home.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using JalnoVel.Pages;
using JalnoVel.Services.DataService;
using FreshMvvm;
using Plugin.Geofence;
using Xamarin.Forms;
using Xunit;

namespace JalnoVel.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartLoadsTheFormsAppWithTheSplashPage()
        {
            // with a stored token the splash page stays while the data loads (without, Login is pushed within OnCreate)
            using var h = AppHarness.Start(user: "anna@example.test");
            Assert.IsType<App>(Xamarin.Forms.Application.Current);
            Assert.IsType<SplashPage>(h.Shown[0]);
        }

        [Fact]
        public void NoTokenShowsLogin()
        {
            using var h = AppHarness.Start();
            Assert.True(h.RunUntil(() => h.CurrentPage is LoginPage));
        }

        [Fact]
        public void ValidTokenShowsHome()
        {
            using var h = AppHarness.Start(user: "anna@example.test");
            Assert.IsType<SplashPage>(h.Shown[0]);
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));
            Assert.Equal(3, FreshIOC.Container.Resolve<IDataService>().Installations.Sum(i => i.Thermostats.Count));
        }
    }
}
