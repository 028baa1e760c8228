/*
 * Sets up the application: it registers the shared services in FreshIOC, loads the server
 * configuration, builds a splash and a login navigation container, and shows the splash one as the
 * main page. Each container is a TKNavigationService wrapping a page resolved together with its
 * page model, so service registration has to happen before any container is built. Lifecycle
 * callbacks broadcast background and foreground messages through MessagingCenter and clear the
 * push badge. Static fields carry device and mode flags.
 */
using FreshMvvm;
using JalnoVel.Helpers;
using JalnoVel.PageModels;
using JalnoVel.Pages;
using JalnoVel.Services;
using JalnoVel.Services.CacheService;
using JalnoVel.Services.ConfigurationService;
using JalnoVel.Services.DataService;
using JalnoVel.Services.DiscoveryService;
using JalnoVel.Services.LocationService;
using JalnoVel.Services.NetworkService;
using JalnoVel.Services.PushNotificationService;
using JalnoVel.Services.RestService;
using JalnoVel.Services.WebSocketService;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.DeviceInfo;
using Xamarin.Forms;

namespace JalnoVel
{
    public partial class App : Xamarin.Forms.Application
    {
        /// <summary>
        /// Must hold the screen height before the constructor runs, because AddSafeArea reads it
        /// there; left at its default 0 the safe-area check comes out false.
        /// </summary>
        public static int ScreenHeight;
        public static bool IsiPhoneX = false;
        public static bool IsDemo;
        public static bool HapticFeedbackEnabled;

        public NavigationPage NavigationPage => (NavigationPage)MainPage;

        private TKNavigationService _splashContainer;
        private TKNavigationService _loginContainer;

        public static App CurrentApp { get; private set; }

        public App()
        {
            // Runs first because resolving page models and each container's self-registration
            // below both go through FreshIOC.
            SetupIOC();
            // Assigned before the containers are built, since TKNavigationService reaches the
            // current NavigationPage through this property.
            CurrentApp = this;
            ServerParamsHelper.LoadConfigurationFile();
            RefreshNavigationContainers();
            AddSafeArea();
            // The login container is built too, but only the splash container is shown. MainPage
            // must be set before the status-bar call, because NavigationPage casts MainPage and is
            // null until then.
            MainPage = _splashContainer;
            SetStatusBarWhiteColor();
        }

        private void RefreshNavigationContainers()
        {
            RefreshSplashNavigationContainer();
            RefreshLoginNavigationContainer();
        }

        /// <summary>
        /// Each call builds a new container around a freshly resolved splash page and page model,
        /// and the new TKNavigationService registers itself in FreshIOC under the same container
        /// name.
        /// </summary>
        public void RefreshSplashNavigationContainer()
        {
			var splashPage = FreshPageModelResolver.ResolvePageModel<SplashPageModel>();
			_splashContainer = new TKNavigationService(splashPage, NavigationContainerNames.SplashContainer);
        }

		public void RefreshLoginNavigationContainer()
        {
			var loginPage = FreshPageModelResolver.ResolvePageModel<LoginPageModel>();
			_loginContainer = new TKNavigationService(loginPage, NavigationContainerNames.LoginContainer);
        }

        public void SetStatusBarWhiteColor()
        {
            NavigationPage.BarTextColor = Color.White;
        }

        protected override void OnSleep()
        {
            TKLog.Log(">> Go in background?");
            // Sent with App as the sender, so subscribers must subscribe with the App type and
            // this message name to receive it.
            MessagingCenter.Send(this, UIConstants.AppWentInBackground);
        }

        protected override void OnResume()
        {
            TKLog.Log(">> Resume from background");
            MessagingCenter.Send(this, UIConstants.AppReturnsInForeground);
            DependencyService.Get<IPushNotificationHelper>().ClearPushNotificationBadge();
        }

		protected override void OnStart()
		{
			base.OnStart();

			// Starts App Center with analytics and crash reporting on every launch, using one
			// configuration string with an entry per platform.
			AppCenter.Start("android={android-app-secret};" +
				"ios={ios-app-secret}",
				   typeof(Analytics), typeof(Crashes));
		   
            // Clearing the badge here and in OnResume covers both a fresh launch and a return from
            // background.
            DependencyService.Get<IPushNotificationHelper>().ClearPushNotificationBadge();
		}

        private void SetupIOC()
        {
            // Register as singleton so that it'll always be same instance across the entire project
            FreshIOC.Container.Register<ICacheService, CacheService>().AsSingleton();

            FreshIOC.Container.Register<IDataService, MemorySingletonDataService>().AsSingleton();
            FreshIOC.Container.Register<IRestServices, RestServices>().AsSingleton();
            FreshIOC.Container.Register<IDiscoveryService, DiscoveryService>().AsSingleton();
            FreshIOC.Container.Register<IConfigurationService, ConfigurationService>().AsSingleton();
			FreshIOC.Container.Register<INetworkService, NetworkService>().AsSingleton();
			FreshIOC.Container.Register<ILocationService, LocationService>().AsSingleton();
			FreshIOC.Container.Register<IPushNotificationService, PushNotificationService>().AsSingleton();
            FreshIOC.Container.Register<IWebSocketService, WebSocketService>();

            // Registered last so every service it takes is already registered. The arguments
            // follow Container's parameter order: cache, data, rest, discovery, configuration,
            // network, location, push, web socket. As a singleton, one Container is shared by
            // every resolver.
            FreshIOC.Container.Register<IContainer, Container>().UsingConstructor(() => new Container(
                                                                                      FreshIOC.Container.Resolve<ICacheService>(),
                                                                                      FreshIOC.Container.Resolve<IDataService>(),
                                                                                      FreshIOC.Container.Resolve<IRestServices>(),
                                                                                      FreshIOC.Container.Resolve<IDiscoveryService>(),
                                                                                      FreshIOC.Container.Resolve<IConfigurationService>(),
                                                                                      FreshIOC.Container.Resolve<INetworkService>(),
                                                                                      FreshIOC.Container.Resolve<ILocationService>(),
                                                                                      FreshIOC.Container.Resolve<IPushNotificationService>(),
                                                                                      FreshIOC.Container.Resolve<IWebSocketService>())).AsSingleton();
        }

        private void AddSafeArea()
        {
            // True only on iOS phones whose ScreenHeight is at least 812. For example, 812 or 896
            // gives true and 736 gives false, while any Android device or any tablet gives false.
            IsiPhoneX = Device.RuntimePlatform == Device.iOS && CrossDeviceInfo.Current.Idiom == Plugin.DeviceInfo.Abstractions.Idiom.Phone && !(ScreenHeight < 812);
        }

        /// <summary>
        /// Names that each container registers itself under in FreshIOC and stores on its root page
        /// model.
        /// </summary>
        public static class NavigationContainerNames
        {
            public const string SplashContainer = "SplashContainer";
            public const string LoginContainer = "LoginContainer";
        }
    }
}
