// Stands in for Mono.Android's Android.Content, Android.Content.PM and Android.Content.Res: the Context every
// component shares (system services, resources, starting services, broadcasts), intents and the app's resources.
// Resources are the ones that ship with the app: the generated-like global `Resource` class of the app assembly names
// the ids, its embedded Resources/values/strings.xml holds the strings, Resources/layout/*.xml the layouts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.OS;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";
        public const string NotificationService = "notification";
        public const string LocationService = "location";
        public const string LayoutInflaterService = "layout_inflater";
        public const string WifiService = "wifi";
        public const string ConnectivityService = "connectivity";

        protected Context() { }
        protected Context(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual Context ApplicationContext => (Context)Application.Context ?? this;
        public virtual Res.Resources Resources => Host.Resources;
        public virtual Res.AssetManager Assets => Host.Assets;
        public virtual Res.Resources.Theme Theme => Host.Theme;
        public virtual string PackageName => Host.PackageName;
        public virtual PM.PackageManager PackageManager => new PM.PackageManager();

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ActivityService: return Host.ActivityManager;
                case NotificationService: return Host.NotificationManager;
                case LocationService: return Host.LocationManager;
                case LayoutInflaterService: return new Views.LayoutInflater(this);
                case WifiService: return Net.Wifi.WifiManager.Instance;
                case ConnectivityService: return Net.ConnectivityManager.Instance;
                default: return null;
            }
        }

        public virtual ComponentName StartService(Intent service) => Host.StartService(service, false);
        public virtual ComponentName StartForegroundService(Intent service) => Host.StartService(service, true);
        public virtual bool StopService(Intent service) => Host.StopService(service.Component?.Type);
        public virtual void SendBroadcast(Intent intent) => Host.SendBroadcast(this, intent);
        /// <summary>
        /// Always returns null, even when a sticky broadcast matches the filter; Android returns
        /// the most recent matching sticky intent.
        /// </summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { Host.RegisterReceiver(receiver, filter); return null; }
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => Host.UnregisterReceiver(receiver);
    }

    [Flags]
    public enum ActivityFlags { ClearTop = 0x04000000, SingleTop = 0x20000000, NewTask = 0x10000000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ActionLockedBootCompleted = "android.intent.action.LOCKED_BOOT_COMPLETED";

        readonly Dictionary<string, object> _extras = new Dictionary<string, object>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext?.PackageName ?? Host.PackageName, type); }

        public string Action { get; set; }
        public ComponentName Component { get; }
        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent PutExtra(string name, bool value) { _extras[name] = value; return this; }
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter(string action) { Actions.Add(action); }
        public List<string> Actions { get; } = new List<string>();
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        internal ComponentName(string package, Type type) { PackageName = package; Type = type; }
        internal Type Type { get; }
        public string PackageName { get; }
        public string ClassName => Java.Lang.Class.JavaName(Type);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface IServiceConnection
    {
        void OnServiceConnected(ComponentName name, IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum ForegroundService { TypeLocation = 8 }

    public enum PackageInfoFlags { }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; }
    }

    /// <summary>Reads the installed app's package from its AndroidManifest.xml.</summary>
    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var manifest = Host.Resources.ReadXml("AndroidManifest.xml")?.Root;
            // Any packageName is accepted and echoed back, and flags are ignored, whereas Android
            // throws PackageManager.NameNotFoundException for a package that isn't installed.
            return new PackageInfo { PackageName = packageName, VersionName = (string)manifest?.Attribute(XName.Get("versionName", "http://schemas.android.com/apk/res/android")) };
        }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public class NotFoundException : Java.Lang.Throwable
        {
            public NotFoundException(string message) : base(message) { }
        }

        public class Theme : Java.Lang.Object
        {
            /// <summary>
            /// Empty here: the style's attributes are never applied, unlike Android, which applies
            /// them to the theme.
            /// </summary>
            public void ApplyStyle(int resId, bool force) { }
        }

        readonly Dictionary<string, string> _strings;

        internal Resources(Assembly app)
        {
            App = app;
            _strings = ReadValues("Resources/values/strings.xml");
        }

        internal Assembly App { get; }
        /// <summary>
        /// Fixed metrics that only UpdateConfiguration replaces, rather than those of the device's
        /// display.
        /// </summary>
        public Util.DisplayMetrics DisplayMetrics { get; private set; } = new Util.DisplayMetrics { Density = 2.625f, ScaledDensity = 2.625f, WidthPixels = 1080, HeightPixels = 2220 };
        public Configuration Configuration { get; private set; } = new Configuration { FontScale = 1f };

        public string GetString(int id)
        {
            // Only Resources/values/strings.xml is read, so qualified folders such as a locale's
            // values-xx are never chosen, unlike Android.
            var name = NameOf("String", id);
            return _strings.TryGetValue(name, out var value) ? value : throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
        }

        public void UpdateConfiguration(Configuration config, Util.DisplayMetrics metrics)
        {
            Configuration = config;
            if (metrics != null)
                DisplayMetrics = metrics;
        }

        /// <summary>The id of a resource by name and type ("drawable", "string", ...); 0 when the app has none.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            // defPackage is ignored and name must be a bare entry name; Android also accepts
            // "type/name" and "package:type/name".
            var kind = ResourceClass(char.ToUpperInvariant(defType[0]) + defType.Substring(1));
            return kind?.GetField(name, BindingFlags.Public | BindingFlags.Static)?.GetValue(null) is int id ? id : 0;
        }

        /// <summary>The resource name of an id of the given kind ("String", "Layout", "Id", "Drawable", ...).</summary>
        internal string NameOf(string kind, int id)
        {
            var field = ResourceClass(kind)?.GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => f.GetValue(null) is int v && v == id);
            return field?.Name ?? throw new NotFoundException(kind + " resource ID #0x" + id.ToString("x"));
        }

        internal Type ResourceClass(string kind) => App?.GetType("Resource")?.GetNestedType(kind);

        /// <summary>An XML file that ships with the app (e.g. "Resources/layout/trackball_layout.xml", "AndroidManifest.xml"), or null.</summary>
        internal XDocument ReadXml(string path)
        {
            var name = App?.GetManifestResourceNames().FirstOrDefault(n => n.Replace('\\', '/') == path);
            if (name == null)
                return null;
            using (var stream = App.GetManifestResourceStream(name))
                return XDocument.Load(stream);
        }

        Dictionary<string, string> ReadValues(string path)
        {
            var doc = ReadXml(path);
            return doc == null
                ? new Dictionary<string, string>()
                : doc.Root.Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => Unescape(e.Value));
        }

        static string Unescape(string s) => s.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");
    }

    public class Configuration : Java.Lang.Object
    {
        public float FontScale { get; set; }
    }

    public class AssetManager : Java.Lang.Object { }
}
