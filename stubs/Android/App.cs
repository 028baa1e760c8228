// Stands in for Mono.Android's Android.App: Application, Activity, Service and their manifest attributes, the
// activity and notification managers and pending intents; plus the host process that Android itself would be.
// The host keeps the started services, delivers broadcasts to receivers by their [IntentFilter] and posts
// notifications; components run on the main Looper. Instrumentation is how a runner or a test starts components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Icon { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
        public bool MainLauncher { get; set; }
        public bool Exported { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Exported { get; set; }
        public Content.PM.ForegroundService ForegroundServiceType { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }

    public class Application : Context
    {
        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }

        internal readonly List<IActivityLifecycleCallbacks> Callbacks = new List<IActivityLifecycleCallbacks>();

        public Application() { Host.Attach(this); }
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Host.Attach(this); }

        /// <summary>The process's application (null before one is created).</summary>
        public static Context Context => Host.App;

        public override Context ApplicationContext => this;
        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => Callbacks.Add(callback);
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => Callbacks.Remove(callback);
    }

    public class Activity : Context
    {
        public Intent Intent { get; internal set; }
        public Views.Window Window { get; } = new Views.Window();
        public Views.IWindowManager WindowManager { get; } = new Views.WindowManager();
        public Content.PM.ScreenOrientation RequestedOrientation { get; set; } = Content.PM.ScreenOrientation.Unspecified;
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) => Each(c => c.OnActivityCreated(this, savedInstanceState));
        protected virtual void OnStart() => Each(c => c.OnActivityStarted(this));
        protected virtual void OnResume() => Each(c => c.OnActivityResumed(this));
        protected virtual void OnPause() => Each(c => c.OnActivityPaused(this));
        protected virtual void OnStop() => Each(c => c.OnActivityStopped(this));
        protected virtual void OnDestroy() => Each(c => c.OnActivityDestroyed(this));
        public virtual void OnBackPressed() => Finish();
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Content.PM.Permission[] grantResults) { }
        /// <summary>
        /// Only sets IsFinishing, and nothing then calls OnPause, OnStop or OnDestroy; on Android,
        /// finishing an activity leads the system to run them.
        /// </summary>
        public virtual void Finish() => IsFinishing = true;

        /// <summary>
        /// Only stores the layout parameters on the view; the real AddContentView also adds the
        /// view to the activity's content.
        /// </summary>
        public virtual void AddContentView(Views.View view, Views.ViewGroup.LayoutParams @params) => view.LayoutParameters = @params;

        void Each(Action<Application.IActivityLifecycleCallbacks> call)
        {
            foreach (var c in (Host.App?.Callbacks ?? new List<Application.IActivityLifecycleCallbacks>()).ToList())
                call(c);
        }

        internal void PerformCreate(Bundle b) => OnCreate(b);
        internal void PerformStart() => OnStart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();
    }

    public enum StartCommandResult { NotSticky = 2, Sticky = 1, RedeliverIntent = 3 }

    [Flags]
    public enum StartCommandFlags { None = 0, Redelivery = 1, Retry = 2 }

    public abstract class Service : Context
    {
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public abstract IBinder OnBind(Intent intent);
        public virtual void OnDestroy() { }

        /// <summary>Whether StartForeground ran (and the service's notification was posted).</summary>
        public bool IsForeground { get; private set; }

        public void StartForeground(int id, Notification notification)
        {
            IsForeground = true;
            Host.NotificationManager.Notify(id, notification);
        }
    }

    public class ActivityManager : Java.Lang.Object
    {
        public class RunningServiceInfo : Java.Lang.Object
        {
            public ComponentName Service { get; internal set; }
            public bool Foreground { get; internal set; }
        }

        /// <summary>The services the host has started and not stopped.</summary>
        public IList<RunningServiceInfo> GetRunningServices(int maxNum) =>
            Host.Services.Values.Take(maxNum).Select(s => new RunningServiceInfo { Service = new ComponentName(Host.PackageName, s.GetType()), Foreground = s.IsForeground }).ToList();
    }

    public class Notification : Java.Lang.Object
    {
        public string ChannelId { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
    }

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4 }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// Keeps only the id: the name, the importance and the light, vibration and badge settings
        /// below are dropped, while Android stores them on the channel.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; }
        public string Id { get; }
        public void EnableLights(bool lights) { }
        public void EnableVibration(bool vibration) { }
        public void SetShowBadge(bool showBadge) { }
    }

    /// <summary>A notification the manager shows: its tag, id and content.</summary>
    public class StatusBarNotification : Java.Lang.Object
    {
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
        public Notification Notification { get; internal set; }
    }

    /// <summary>Keeps the posted notifications and the created channels.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        readonly List<StatusBarNotification> _active = new List<StatusBarNotification>();
        readonly Dictionary<string, NotificationChannel> _channels = new Dictionary<string, NotificationChannel>();

        public void CreateNotificationChannel(NotificationChannel channel) { lock (_channels) _channels[channel.Id] = channel; }
        public void Notify(int id, Notification notification) => Notify(null, id, notification);

        public void Notify(string tag, int id, Notification notification)
        {
            lock (_active)
            {
                _active.RemoveAll(n => n.Tag == tag && n.Id == id);
                _active.Add(new StatusBarNotification { Tag = tag, Id = id, Notification = notification });
            }
        }

        public void Cancel(int id) => Cancel(null, id);
        public void Cancel(string tag, int id) { lock (_active) _active.RemoveAll(n => n.Tag == tag && n.Id == id); }
        public StatusBarNotification[] GetActiveNotifications() { lock (_active) return _active.ToArray(); }
    }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 0x08000000, Immutable = 0x04000000 }

    public sealed class PendingIntent : Java.Lang.Object
    {
        /// <summary>
        /// Returns a new empty PendingIntent that ignores its context, request code, intent and
        /// flags; Android's is bound to the intent and launches it when sent.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent();
    }

    /// <summary>
    /// Starts the app's components the way Android does at launch (a stand-in for the platform's own Instrumentation):
    /// NewApplication + CallApplicationOnCreate, then NewActivity + CallActivityOnCreate/OnStart/OnResume.
    /// The thread that calls NewApplication becomes the main thread; pump Looper.MainLooper on it afterwards.
    /// </summary>
    public class Instrumentation
    {
        public Application NewApplication(Type type)
        {
            Looper.PrepareMainLooper();
            return (Application)Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }, null);
        }

        public void CallApplicationOnCreate(Application app) => app.OnCreate();

        public Activity NewActivity(Type type, Intent intent)
        {
            if (Looper.MainLooper.Thread == null)
                Looper.PrepareMainLooper();
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            return activity;
        }

        public void CallActivityOnCreate(Activity activity, Bundle icicle) => activity.PerformCreate(icicle);
        public void CallActivityOnStart(Activity activity) => activity.PerformStart();
        public void CallActivityOnResume(Activity activity) => activity.PerformResume();
        public void CallActivityOnPause(Activity activity) => activity.PerformPause();
        public void CallActivityOnStop(Activity activity) => activity.PerformStop();
        public void CallActivityOnDestroy(Activity activity) => activity.PerformDestroy();

        /// <summary>The app's launcher activity: the class marked [Activity(MainLauncher = true)] in the application's assembly.</summary>
        public static Type MainLauncher(Assembly app) =>
            app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        /// <summary>The app's [Application] class.</summary>
        public static Type ApplicationClass(Assembly app) =>
            app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null);
    }

    /// <summary>The process state that Android keeps for the app.</summary>
    static class Host
    {
        internal static Application App;
        static Content.Res.Resources _resources;
        internal static readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service>();
        static readonly List<(BroadcastReceiver receiver, IntentFilter filter)> Registered = new List<(BroadcastReceiver, IntentFilter)>();
        static int _startId;

        internal static readonly ActivityManager ActivityManager = new ActivityManager();
        internal static readonly NotificationManager NotificationManager = new NotificationManager();
        internal static readonly Locations.LocationManager LocationManager = new Locations.LocationManager();
        internal static readonly Content.Res.AssetManager Assets = new Content.Res.AssetManager();
        internal static readonly Content.Res.Resources.Theme Theme = new Content.Res.Resources.Theme();

        internal static void Attach(Application app) { App = app; _resources = null; }

        /// <summary>The assembly that ships the app's resources: the application's, else the first with a global Resource class.</summary>
        internal static Assembly AppAssembly => App?.GetType().Assembly ??
            AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => !a.IsDynamic && a.GetType("Resource") != null);

        internal static Content.Res.Resources Resources => _resources ?? (_resources = new Content.Res.Resources(AppAssembly));

        internal static string PackageName =>
            (string)Resources.ReadXml("AndroidManifest.xml")?.Root.Attribute("package") ?? AppAssembly?.GetName().Name.ToLowerInvariant();

        /// <summary>
        /// The foreground flag is ignored, so a service started this way is not required to call
        /// StartForeground, which Android enforces for foreground starts. The StartCommandResult
        /// that OnStartCommand returns is also discarded.
        /// </summary>
        internal static ComponentName StartService(Intent intent, bool foreground)
        {
            var type = intent.Component.Type;
            Looper.MainLooper.Post(() =>
            {
                Service service;
                lock (Services)
                {
                    if (!Services.TryGetValue(type, out service))
                        Services[type] = service = (Service)Activator.CreateInstance(type);
                    else
                        service = null;
                }
                if (service != null)
                    service.OnCreate();
                Services[type].OnStartCommand(intent, StartCommandFlags.None, ++_startId);
            }, TimeSpan.Zero);
            return intent.Component;
        }

        internal static bool StopService(Type type)
        {
            Service service;
            lock (Services)
            {
                if (type == null || !Services.TryGetValue(type, out service))
                    return false;
                Services.Remove(type);
            }
            Looper.MainLooper.Post(service.OnDestroy, TimeSpan.Zero);
            return true;
        }

        internal static void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { lock (Registered) Registered.Add((receiver, filter)); }
        internal static void UnregisterReceiver(BroadcastReceiver receiver) { lock (Registered) Registered.RemoveAll(r => r.receiver == receiver); }

        /// <summary>Delivers on the main thread to each registered receiver whose filter has the action, and to a new
        /// instance of each manifest receiver of the app whose [IntentFilter] lists it.</summary>
        internal static void SendBroadcast(Context context, Intent intent)
        {
            var receivers = new List<BroadcastReceiver>();
            lock (Registered)
                receivers.AddRange(Registered.Where(r => r.filter.Actions.Contains(intent.Action)).Select(r => r.receiver));
            // A manifest receiver counts only when Enabled is set to true, because the attribute's
            // Enabled defaults to false here; on Android a receiver is enabled unless its manifest
            // entry says otherwise.
            var declared = AppAssembly?.GetTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract
                && t.GetCustomAttribute<BroadcastReceiverAttribute>()?.Enabled == true
                && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action))) ?? Enumerable.Empty<Type>();
            receivers.AddRange(declared.Select(t => (BroadcastReceiver)Activator.CreateInstance(t)));
            foreach (var r in receivers)
                Looper.MainLooper.Post(() => r.OnReceive(App ?? context, intent), TimeSpan.Zero);
        }
    }
}
