// Stands in for Plugin.PushNotification (Android): the manager's settings, the token and the
// received/opened events. There is no Firebase: the stand-in device hands a push's data to RegisterData, a new token
// to RegisterToken and a tap on a notification to RegisterAction. A received push that is not "silent" is posted
// with the NotificationManager under its "tag" and "id", titled by "title", with "body" (or the content-text key).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Plugin.PushNotification
{
    public class NotificationUserAction
    {
        public NotificationUserAction(string id, string title) { Id = id; Title = title; }
        public string Id { get; }
        public string Title { get; }
    }

    public class NotificationUserCategory
    {
        public NotificationUserCategory(string category, List<NotificationUserAction> actions) { Category = category; Actions = actions; }
        public string Category { get; }
        public List<NotificationUserAction> Actions { get; }
    }

    public class PushNotificationDataEventArgs : EventArgs
    {
        public PushNotificationDataEventArgs(IDictionary<string, object> data) { Data = data; }
        public IDictionary<string, object> Data { get; }
    }

    public class PushNotificationResponseEventArgs : EventArgs
    {
        public PushNotificationResponseEventArgs(IDictionary<string, object> data, string identifier) { Data = data; Identifier = identifier; }
        public IDictionary<string, object> Data { get; }
        public string Identifier { get; }
    }

    public class PushNotificationTokenEventArgs : EventArgs
    {
        public PushNotificationTokenEventArgs(string token) { Token = token; }
        public string Token { get; }
    }

    public delegate void PushNotificationDataEventHandler(object source, PushNotificationDataEventArgs e);
    public delegate void PushNotificationResponseEventHandler(object source, PushNotificationResponseEventArgs e);
    public delegate void PushNotificationTokenEventHandler(object source, PushNotificationTokenEventArgs e);

    public interface IPushNotification
    {
        string Token { get; }
        event PushNotificationTokenEventHandler OnTokenRefresh;
        event PushNotificationDataEventHandler OnNotificationReceived;
        event PushNotificationResponseEventHandler OnNotificationOpened;
    }

    public static class CrossPushNotification
    {
        public static IPushNotification Current => PushNotificationManager.Instance;
    }

    public class PushNotificationManager : IPushNotification
    {
        internal static readonly PushNotificationManager Instance = new PushNotificationManager();

        public static string DefaultNotificationChannelId { get; set; } = "PushNotificationChannel";
        public static string DefaultNotificationChannelName { get; set; } = "General";
        public static string NotificationContentTextKey { get; set; }
        public static int IconResource { get; set; }

        static Context _context;

        public string Token { get; private set; }
        public event PushNotificationTokenEventHandler OnTokenRefresh;
        public event PushNotificationDataEventHandler OnNotificationReceived;
        public event PushNotificationResponseEventHandler OnNotificationOpened;

        /// <summary>
        /// The notificationCategories and autoRegistration arguments are ignored in this stub,
        /// while the real plugin keeps the categories as notification action buttons and, when
        /// autoRegistration is true, registers with Firebase to obtain a token.
        /// </summary>
        public static void Initialize(Context context, NotificationUserCategory[] notificationCategories, bool resetToken, bool createDefaultNotificationChannel = true, bool autoRegistration = true)
        {
            _context = context;
            if (resetToken)
                Instance.Token = null;
            if (createDefaultNotificationChannel && (int)Android.OS.Build.VERSION.SdkInt >= 26)
                (context.GetSystemService(Context.NotificationService) as NotificationManager)?.CreateNotificationChannel(
                    new NotificationChannel(DefaultNotificationChannelId, DefaultNotificationChannelName, NotificationImportance.Default));
        }

        /// <summary>A new registration token from the push service.</summary>
        public static void RegisterToken(string token)
        {
            Instance.Token = token;
            Instance.OnTokenRefresh?.Invoke(Instance, new PushNotificationTokenEventArgs(token));
        }

        /// <summary>A push's data arrived: handlers see (and may add to) the data, then it is shown unless silent.</summary>
        public static void RegisterData(IDictionary<string, object> data)
        {
            Instance.OnNotificationReceived?.Invoke(Instance, new PushNotificationDataEventArgs(data));
            if (data.TryGetValue("silent", out var silent) && string.Equals(silent?.ToString(), "true", StringComparison.OrdinalIgnoreCase))
                return;
            var manager = _context?.GetSystemService(Context.NotificationService) as NotificationManager;
            // The notification gets no content intent here, so tapping it starts nothing, while
            // the real plugin attaches an intent that opens the app and reports the tap through
            // OnNotificationOpened.
            var notification = new AndroidX.Core.App.NotificationCompat.Builder(_context, DefaultNotificationChannelId)
                .SetSmallIcon(IconResource)
                .SetContentTitle(Value(data, "title"))
                .SetContentText(Value(data, "body") ?? (NotificationContentTextKey == null ? null : Value(data, NotificationContentTextKey)))
                .SetAutoCancel(true)
                .Build();
            manager?.Notify(Value(data, "tag"), data.TryGetValue("id", out var id) && int.TryParse(id?.ToString(), out var n) ? n : 0, notification);
        }

        /// <summary>The user opened a notification (identifier: the action's id, or null for the notification itself).</summary>
        public static void RegisterAction(IDictionary<string, object> data, string identifier)
        {
            Instance.OnNotificationOpened?.Invoke(Instance, new PushNotificationResponseEventArgs(data, identifier));
        }

        static string Value(IDictionary<string, object> data, string key) => data.TryGetValue(key, out var v) ? v?.ToString() : null;
    }
}
