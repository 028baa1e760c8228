// The shared test harness: starts the app as Android does (MainApplication, then MainActivity) on the test's thread,
// against a fresh seeded backend stand-in running in-process on a free 127.0.0.1 port. One harness at a time.
//
//   using var h = AppHarness.Start(user: "anna@example.test");  // stored valid token for a seeded user (null: no token;
//                                                                // expiredToken: an expired id token + valid refresh token;
//                                                                // seed: changes the backend's Store before the app starts)
//   h.RunUntil(() => h.CurrentPage is HomePage)   pumps the main queue until the condition holds (false on timeout, default 20 s)
//   h.Pump(TimeSpan)                              pumps the main queue for that long
//   h.Run(async () => ...)                        runs an async action on the main thread, pumping until it completes
//   h.CurrentPage, h.PageModel<T>(), h.Shown      the shown page; its page model as T (null when it is another); pages shown so far
//   h.SignIn(user, password)                      types the form of the login page's web view and submits it
//   h.Store / h.Change(mac, t => ...)             the backend's state; a change to a thermostat, pushed as RT lines to websockets
//   h.Alerts, h.Answers                           DisplayAlert/ActionSheet shown ("Title|Message"); queued answers (bool for an
//                                                 alert, string for an action sheet; none queued: accept / cancel)
//   h.TopPopup, h.AnswerPopup(confirm)            the top Rg popup; taps its confirm or cancel button (BasePopup)
//   h.Requests                                    every HttpClient request the process made since Start
//   h.StartThermostat()                           the thermostat stand-in on the ports written to customparams.json
//   h.Activity, h.Instrumentation, h.ExternalFolder, h.AppDataFolder, h.BackendUrl
// Dispose stops the app, the backend and the thermostat and resets the static state the next test would see.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reactive;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Evdelia.Renderers;
using FreshMvvm;
using JalnoVel.Droid;
using JalnoVel.Helpers;
using JalnoVel.Services.DataService;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Plugin.Geofence;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalnoVel.Tests
{
    public sealed class AppHarness : IDisposable
    {
        public static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(20);
        static readonly Type[] StaticTypes = { typeof(ServerParamsHelper), typeof(App), typeof(MainActivity), typeof(MainApplication) };
        static Dictionary<FieldInfo, object> _statics;

        public Store Store { get; private set; }
        public string BackendUrl { get; private set; }
        public string ExternalFolder { get; }
        public string AppDataFolder { get; }
        public Instrumentation Instrumentation { get; } = new Instrumentation();
        public FormsAppCompatActivity Activity { get; private set; }
        public List<string> Alerts { get; } = new List<string>();
        public Queue<object> Answers { get; } = new Queue<object>();
        public int ThermostatDiscoveryPort { get; } = FreeUdpPort();
        public int ThermostatReplyPort { get; } = FreeUdpPort();
        public int ThermostatAccessPointPort { get; } = FreeTcpPort();

        /// <summary>Every HttpClient request made in the process since Start (the app's, its web view's), by URL.</summary>
        public List<Uri> Requests { get; } = new List<Uri>();

        WebApplication _backend;
        IDisposable _requestRecorder;
        Thread _backendThread;
        CancellationTokenSource _thermostat;
        readonly SynchronizationContext _testContext = SynchronizationContext.Current;

        AppHarness()
        {
            var root = Path.Combine(Path.GetTempPath(), "jv-test-" + Guid.NewGuid().ToString("N"));
            ExternalFolder = Directory.CreateDirectory(Path.Combine(root, "sdcard")).FullName;
            AppDataFolder = Directory.CreateDirectory(Path.Combine(root, "appdata")).FullName;
        }

        /// <summary>Starts backend and app; the app is left right after MainActivity's OnResume (pump to see Splash, then Login or Home).</summary>
        public static AppHarness Start(string user = null, bool expiredToken = false, Action<Store> seed = null)
        {
            _statics ??= StaticTypes.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
            var h = new AppHarness();
            h._requestRecorder = DiagnosticListener.AllListeners.Subscribe(Observer.Create<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(Observer.Create<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key == "System.Net.Http.HttpRequestOut.Start" && e.Value.GetType().GetProperty("Request")?.GetValue(e.Value) is HttpRequestMessage request)
                            lock (h.Requests) h.Requests.Add(request.RequestUri);
                    }));
            }));
            try
            {
                h.StartBackend();
                seed?.Invoke(h.Store);
                h.WriteSettings(user, expiredToken);
                h.StartApp();
            }
            catch
            {
                h.Dispose();
                throw;
            }
            return h;
        }

        #region backend and device settings

        void StartBackend()
        {
            var port = FreeTcpPort();
            BackendUrl = $"http://127.0.0.1:{port}/";
            var started = new ManualResetEventSlim();
            Store.Started = (app, store) => { _backend = app; Store = store; app.Lifetime.ApplicationStarted.Register(started.Set); };
            _backendThread = new Thread(() => typeof(Store).Assembly.EntryPoint.Invoke(null, new object[]
                { new[] { "--urls", BackendUrl.TrimEnd('/'), "--Logging:LogLevel:Default", "Warning", "--shutdownTimeoutSeconds", "1" } })) { IsBackground = true };
            _backendThread.Start();
            if (!started.Wait(TimeSpan.FromSeconds(30)))
                throw new TimeoutException("backend stand-in did not start");
            Store.Started = null;
        }

        void WriteSettings(string user, bool expiredToken)
        {
            var api = BackendUrl + "api/v1/";
            File.WriteAllText(Path.Combine(ExternalFolder, "customparams.json"), new JsonObject
            {
                ["backend"] = api, ["wsbackend"] = "ws://" + api.Substring("http://".Length), ["ms.oauth.endpoint"] = api + "identity/login?type=thermoice-app",
                ["thermostat.discovery.address"] = "127.0.0.1", ["thermostat.discovery.port"] = ThermostatDiscoveryPort,
                ["thermostat.discovery.listening.port"] = ThermostatReplyPort, ["thermostat.ap.address"] = "127.0.0.1", ["thermostat.ap.port"] = ThermostatAccessPointPort
            }.ToJsonString());
            Android.OS.Environment.ExternalStorageFolder = ExternalFolder;
            Plugin.Settings.SettingsImplementation.Folder = AppDataFolder;
            if (user == null)
                return;
            var account = Store.Users.First(u => (string)u["username"] == user);
            var (idToken, refreshToken) = Store.Issue(account);
            if (expiredToken)
            {
                // the same user's token issued with a past expiry; its refresh token stays valid
                var lifetime = Store.Data["tokenLifetimeSeconds"].GetValue<int>();
                Store.Data["tokenLifetimeSeconds"] = -600;
                idToken = Store.Issue(account).id;
                Store.Data["tokenLifetimeSeconds"] = lifetime;
            }
            Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("thermoice.usertoken_key", idToken);
            Plugin.Settings.CrossSettings.Current.AddOrUpdateValue("thermoice.refreshtoken_key", refreshToken);
        }

        /// <summary>Changes a thermostat's stored state under the store lock; the changed properties go to its websocket subscribers.</summary>
        public void Change(string mac, Action<JsonObject> change)
        {
            lock (Store)
            {
                var t = Store.Thermostat(mac);
                Store.Change(t, () => { change(t); return Results.Ok(); });
            }
        }

        /// <summary>Runs the thermostat stand-in (its discovery, reply and access-point ports are those in customparams.json).</summary>
        public ThermostatDevice StartThermostat(ThermostatDevice device = null)
        {
            device ??= new ThermostatDevice();
            device.DiscoveryPort = ThermostatDiscoveryPort;
            device.ReplyPort = ThermostatReplyPort;
            device.AccessPointPort = ThermostatAccessPointPort;
            _thermostat = new CancellationTokenSource();
            _ = device.RunAsync(_thermostat.Token);
            return device;
        }

        #endregion

        #region app

        void StartApp()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, a) =>
            {
                Alerts.Add(a.Title + "|" + a.Message);
                a.SetResult(Answers.Count > 0 ? (bool)Answers.Dequeue() : true);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, a) =>
            {
                Alerts.Add(a.Title + "|" + string.Join(",", a.Buttons ?? Enumerable.Empty<string>()));
                a.SetResult(Answers.Count > 0 ? (string)Answers.Dequeue() : a.Cancel);
            });
            Platform.PageShown += Shown.Add;
            var evdelia = typeof(MainApplication).Assembly;
            var app = Instrumentation.NewApplication(Instrumentation.ApplicationClass(evdelia));
            Instrumentation.CallApplicationOnCreate(app);
            Activity = (FormsAppCompatActivity)Instrumentation.NewActivity(Instrumentation.MainLauncher(evdelia), null);
            Instrumentation.CallActivityOnCreate(Activity, null);
            Instrumentation.CallActivityOnStart(Activity);
            Instrumentation.CallActivityOnResume(Activity);
        }

        /// <summary>The pages that came on screen, in order.</summary>
        public List<Page> Shown { get; } = new List<Page>();

        public Page CurrentPage => Activity?.Platform?.CurrentPage;

        public T PageModel<T>() where T : class => CurrentPage?.BindingContext as T;

        public void Pump(TimeSpan time) => Looper.MainLooper.RunFor(time);

        public bool RunUntil(Func<bool> condition, TimeSpan? timeout = null) => Looper.MainLooper.RunUntil(condition, timeout ?? DefaultTimeout);

        public void Run(Func<Task> action, TimeSpan? timeout = null)
        {
            var task = action();
            if (!RunUntil(() => task.IsCompleted, timeout))
                throw new TimeoutException("action did not complete");
            task.GetAwaiter().GetResult();
        }

        /// <summary>Waits for the login form in the login page's web view, fills user name and password and submits it.</summary>
        public void SignIn(string user, string password)
        {
            Android.Webkit.WebView view = null;
            if (!RunUntil(() => (view = LoginWebView())?.Html?.Contains("<form") == true))
                throw new TimeoutException("no login form shown");
            view.SubmitForm(new Dictionary<string, string> { ["username"] = user, ["password"] = password });
        }

        Android.Webkit.WebView LoginWebView() => CurrentPage == null ? null :
            (Platform.GetRenderer(Descendants(CurrentPage).OfType<ExtendedWebView>().FirstOrDefault()) as WebViewRenderer)?.Control;

        /// <summary>The element and all its logical descendants.</summary>
        public static IEnumerable<Element> Descendants(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(Descendants));

        /// <summary>Taps the view as a finger would: the first tap recognizer on it or on a view holding it, if that view is enabled.</summary>
        public static void Tap(View view)
        {
            for (Element e = view; e != null; e = e.Parent)
                if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                {
                    Assert.True(v.IsEnabled, v + " is disabled");
                    tap.SendTapped(v);
                    return;
                }
            throw new InvalidOperationException(view + " takes no tap");
        }

        /// <summary>Taps the label showing this text on the shown page, once the page has it.</summary>
        public void Tap(string text)
        {
            Label label = null;
            if (!RunUntil(() => (label = Descendants(CurrentPage).OfType<Label>().FirstOrDefault(l => l.Text == text)) != null))
                throw new TimeoutException(text + " not shown");
            Tap(label);
        }

        public PopupPage TopPopup => PopupNavigation.Instance.PopupStack.LastOrDefault();

        /// <summary>Taps the confirm (or cancel) button of the top popup, a BasePopup.</summary>
        public void AnswerPopup(bool confirm)
        {
            var button = (Button)typeof(JalnoVel.Pages.Popups.BasePopup).GetField(confirm ? "_rightButton" : "_leftButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(TopPopup);
            ((IButtonController)button).SendClicked();
        }

        #endregion

        public void Dispose()
        {
            Platform.PageShown -= Shown.Add;
            _requestRecorder?.Dispose();
            if (Activity != null)
            {
                Instrumentation.CallActivityOnPause(Activity);
                Instrumentation.CallActivityOnStop(Activity);
                Instrumentation.CallActivityOnDestroy(Activity);
                Looper.MainLooper.RunPending();
                // the app's thermostats go with it: a Home polling the ended app left running finds none, so it cannot stop a
                // later test's geofence regions from what it last saw
                FreshIOC.Container.Resolve<IDataService>().CurrentThermostats = new System.Collections.ObjectModel.ObservableCollection<JalnoVel.Models.Thermostat>();
                // DependencyService keeps the platform helpers for the whole test run, while each test's host starts with no
                // receivers: the location helper must register its receiver again, as in a new process
                typeof(Evdelia.Droid.Helpers.LocationHelper).GetField("_locationReceiver", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(DependencyService.Get<ILocationHelper>(), null);
            }
            _thermostat?.Cancel();
            if (_backend != null)
            {
                Task.Run(() => _backend.StopAsync()).Wait(TimeSpan.FromSeconds(10));
                _backendThread.Join(TimeSpan.FromSeconds(10));
            }
            ResetStatics();
            SynchronizationContext.SetSynchronizationContext(_testContext);
            try { Directory.Delete(Path.GetDirectoryName(ExternalFolder), true); } catch (IOException) { }
        }

        /// <summary>The process state a test leaves behind: the main queue, the host (services, receivers, notifications),
        /// popups, messaging subscriptions, geofence regions, the app's statics and the device folders.</summary>
        void ResetStatics()
        {
            foreach (var popup in PopupNavigation.Instance.PopupStack)
                PopupNavigation.Instance.RemovePageAsync(popup);
            Looper.MainLooper.Quit();
            typeof(Looper).GetField("_main", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            var host = typeof(Instrumentation).Assembly.GetType("Android.App.Host");
            host.GetField("App", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            ((System.Collections.IDictionary)host.GetField("Services", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
            ((System.Collections.IList)host.GetField("Registered", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
            var notifications = (NotificationManager)host.GetField("NotificationManager", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            foreach (var n in notifications.GetActiveNotifications())
                notifications.Cancel(n.Tag, n.Id);
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.Static | BindingFlags.NonPublic)?.Invoke(null, null);
            foreach (var region in CrossGeofence.Current.Regions.Keys)
                CrossGeofence.Current.StopMonitoring(region);
            typeof(Geofence).GetField("_location", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(CrossGeofence.Current, null);
            foreach (var s in _statics)
                s.Key.SetValue(null, s.Value);
            Xamarin.Forms.Application.Current = null;
            Android.OS.Environment.ExternalStorageFolder = null;
            Plugin.Settings.SettingsImplementation.Folder = null;
        }

        static int FreeTcpPort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static int FreeUdpPort()
        {
            using var u = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            return ((IPEndPoint)u.Client.LocalEndPoint).Port;
        }
    }
}
