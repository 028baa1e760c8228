// Session jobs from the app's start. The start cases of auto-login (no token, stored token with several or one
// thermostat, expired token) and the sign-in are in StartTests; here auto-login's API-error rule, the settings file,
// demo mode and logout.
using System;
using System.Linq;
using FreshMvvm;
using JalnoVel.Helpers;
using JalnoVel.PageModels;
using JalnoVel.PageModels.UserProfilePageModels;
using JalnoVel.Pages;
using JalnoVel.Pages.UserProfilePages;
using JalnoVel.Resources;
using JalnoVel.Services;
using JalnoVel.Services.CacheService;
using JalnoVel.Services.DataService;
using JalnoVel.Services.RestService;
using Evdelia.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace JalnoVel.Tests
{
    public class SessionJobsTests
    {
        [Fact]
        public void SettingsFilePointsLoginRestAndWebsocketAtTheBackend()
        {
            using var h = AppHarness.Start();
            var api = h.BackendUrl + "api/v1/";
            // the login page shown in the web view is the stand-in's, fetched from the file's ms.oauth.endpoint
            // (through its login.do? address, where the progress spinner leaves the form visible)
            Assert.True(h.RunUntil(() => LoginWebView(h)?.Html?.Contains("<form") == true && h.TopPopup == null));
            lock (h.Requests) Assert.Contains(h.Requests, uri => uri.ToString() == api + "identity/login?type=thermoice-app");
            Assert.Equal(api + "identity/login.do?type=thermoice-app", LoginWebView(h).Url);
            Assert.Equal(api, ServerParamsHelper.BackendApiUrl(ServerParamsHelper.ServerEnvironment.Production));
            Assert.Equal("ws://" + api.Substring("http://".Length), ServerParamsHelper.WebSocketApiUrl(ServerParamsHelper.ServerEnvironment.Production));
            Assert.Equal(("127.0.0.1", h.ThermostatAccessPointPort), (ServerParamsHelper.ThermostatAccessPointAddress, ServerParamsHelper.ThermostatAccessPointPort));
            Assert.Equal(("127.0.0.1", h.ThermostatDiscoveryPort, h.ThermostatReplyPort),
                (ServerParamsHelper.ThermostatDiscoveryAddress, ServerParamsHelper.ThermostatDiscoveryPort, ServerParamsHelper.ThermostatDiscoveryListeningPort));
            // TKNavigationService pushing Login leaves it alone on the stack
            Assert.IsType<LoginPage>(Assert.Single(App.CurrentApp.NavigationPage.Navigation.NavigationStack));
        }

        [Fact]
        public void ApiErrorDuringBootstrapShowsAlertThenLogin()
        {
            using var h = AppHarness.Start(user: "anna@example.test");
            // the session is revoked on the server while the app starts: AutoLogin still accepts the unexpired token,
            // the bootstrap calls after it get 401
            h.Store.Revoke(FreshIOC.Container.Resolve<ICacheService>().UserJwtToken);
            Assert.True(h.RunUntil(() => h.CurrentPage is LoginPage && h.Alerts.Count > 0, TimeSpan.FromSeconds(40)));
            Assert.Contains(AppLocalizations.error + "|" + AppLocalizations.api_error_default_message + " 401", h.Alerts);
            Assert.DoesNotContain(h.Shown, p => p is HomePage);
            Assert.IsType<LoginPage>(Assert.Single(App.CurrentApp.NavigationPage.Navigation.NavigationStack));
        }

        [Fact]
        public void DemoLinkOpensHomeWithMockServices()
        {
            using var h = AppHarness.Start();
            Assert.True(h.RunUntil(() => LoginWebView(h)?.Html?.Contains("gwsti://demo/") == true));
            LoginWebView(h).LoadUrl("gwsti://demo/");   // the user taps the demo link
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage));
            Assert.True(App.IsDemo);
            Assert.IsType<MockRestService>(FreshIOC.Container.Resolve<IRestServices>());
            Assert.IsType<InMemoryCacheService>(FreshIOC.Container.Resolve<ICacheService>());
            var home = h.PageModel<HomePageModel>();
            var installation = Assert.Single(home.Installations);
            Assert.StartsWith(AppLocalizations.mock_hall_installation + " ", installation.Name);
            Assert.Equal(new[] { AppLocalizations.mock_kitchen_thermostat, AppLocalizations.mock_guest_room_thermostat, AppLocalizations.mock_living_room_thermostat },
                installation.Thermostats.Select(t => t.Name));
            Assert.Equal(installation.Name, home.HeaderBarTitleText);
            // TKNavigationService pushing Home leaves it alone on the stack
            Assert.IsType<HomePage>(Assert.Single(App.CurrentApp.NavigationPage.Navigation.NavigationStack));
        }

        [Fact]
        public void LogoutRevokesTheTokenAndShowsLogin()
        {
            using var h = AppHarness.Start(user: "anna@example.test");
            Assert.True(h.RunUntil(() => h.CurrentPage is HomePage && h.TopPopup == null));
            var token = FreshIOC.Container.Resolve<ICacheService>().UserJwtToken;
            h.PageModel<HomePageModel>().MenuCommand.Execute(null);
            TapOption(h, AppLocalizations.main_menu_user_profile);
            Assert.True(h.RunUntil(() => h.CurrentPage is UserProfilePage));
            h.PageModel<UserProfilePageModel>().LogoutButtonCommand.Execute(null);
            Assert.True(h.RunUntil(() => h.TopPopup is JalnoVel.Pages.Popups.Popup));
            h.AnswerPopup(true);
            Assert.True(h.RunUntil(() => h.CurrentPage is LoginPage));
            Assert.Null(h.Store.UserOf(token));                                   // revoked on the server
            Assert.Equal("", new CacheService().UserJwtToken);                    // a relaunch finds no token
            Assert.Null(FreshIOC.Container.Resolve<IDataService>().User);
            Assert.Equal("LoginContainer", ((TKNavigationService)App.CurrentApp.MainPage).NavigationServiceName);
        }

        /// <summary>Taps the option with this text in the top popup picker.</summary>
        internal static void TapOption(AppHarness h, string text)
        {
            Assert.True(h.RunUntil(() => h.TopPopup is JalnoVel.Pages.Popups.Picker));
            var button = AppHarness.Descendants(h.TopPopup).OfType<Button>().First(b => b.Text == text);
            ((IButtonController)button).SendClicked();
        }

        static Android.Webkit.WebView LoginWebView(AppHarness h) => h.CurrentPage == null ? null :
            (Platform.GetRenderer(AppHarness.Descendants(h.CurrentPage).OfType<ExtendedWebView>().FirstOrDefault()) as WebViewRenderer)?.Control;
    }
}
